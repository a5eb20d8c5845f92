// This page displays the application data.

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SimpleGrid;

namespace zaldaria
{
	public partial class VT0Param : ParamPage
	{  
		/// <summary>
		/// The labels and text boxes from here down are created in setupPage, not here, so they are
		/// null until setupPage runs. The revbox, restartbox, vtecenbox and vtecdisbox boxes write
		/// to the rom when the user leaves the box or presses Enter.
		/// </summary>
		protected System.Windows.Forms.Label revlabel;
		protected System.Windows.Forms.Label restartlabel;
		protected System.Windows.Forms.Label vtecdislabel;
		protected System.Windows.Forms.Label vtecenlabel; 
		protected System.Windows.Forms.TextBox vtecenbox;
		protected System.Windows.Forms.TextBox revbox; 
		protected System.Windows.Forms.TextBox restartbox;
		protected System.Windows.Forms.TextBox vtecdisbox;
		protected System.Windows.Forms.Label namelabel;
		protected System.Windows.Forms.GroupBox vtecGroup;
		/// <summary>
		/// These four checkboxes sit in the VTEC group. Each is ticked when the rom reports that
		/// check as active and unticked when it reports it disabled.
		/// </summary>
		protected System.Windows.Forms.CheckBox vssCheck;
		protected System.Windows.Forms.CheckBox tempCheck;
		protected System.Windows.Forms.CheckBox celCheck;
		protected System.Windows.Forms.CheckBox psCheck;
		protected System.Windows.Forms.GroupBox revGroup;
		protected System.Windows.Forms.GroupBox launchGroup;
		protected System.Windows.Forms.GroupBox genGroup;
		/// <summary>
		/// When unticked, launchEnable also disables the speed and RPM boxes below it, both at load
		/// time and in launchenable_CheckStateChanged.
		/// </summary>
		protected System.Windows.Forms.CheckBox launchEnable;
		protected System.Windows.Forms.TextBox launchSpeedBox;
		protected System.Windows.Forms.TextBox launchRpmBox;
		protected System.Windows.Forms.Label speedLabel;
		protected System.Windows.Forms.Label rpmLabel;
		/// <summary>
		/// The general options: a ticked box means the feature is active, so each handler passes
		/// the opposite of Checked to the rom's disable call.
		/// </summary>
		protected System.Windows.Forms.CheckBox knock;
		protected System.Windows.Forms.CheckBox o2sensors;
		protected System.Windows.Forms.CheckBox checksum;
		protected System.Windows.Forms.CheckBox speedlimiter;
      protected System.Windows.Forms.CheckBox o2sensor2;
		protected System.Windows.Forms.CheckBox discodes;
		protected System.Windows.Forms.GroupBox discodesgroup;
		/// <summary>
		/// The combo box uses the DropDownList style and holds the disabled codes as decimal
		/// strings. discoderemove_Click converts the selected item back with Convert.ToInt32, so
		/// only numeric text may be added to it.
		/// </summary>
		protected System.Windows.Forms.ComboBox discodesbox;
		protected System.Windows.Forms.Button discodesadd;
		protected System.Windows.Forms.Button discodesrem;
      /// <summary>
      /// x is the number of grid columns, taken from rom.getWidth() in setupPage and used by
      /// fillGrid. Several leave handlers declare a local x that hides this field.
      /// </summary>
      protected int x; 
		/// <summary>
		/// vtecbyte is the VTEC index shown in the boxes. Engage is read at vtecbyte and disengage
		/// at vtecbyte-1, so vtecbyte must be at least 1 for the disengage read.
		/// </summary>
		protected int vtecbyte;
		/// <summary>
		/// numvtec is the number of VTEC entries. The leave handlers write numvtec/2 engage and
		/// numvtec/2 disengage points, so an odd count leaves the last entry untouched.
		/// </summary>
		protected int numvtec;
		/// <summary>
		/// nummaps is the number of grid rows, one per fuel map; setupPage sets it to 2 to match
		/// the two rows filled by fillGrid.
		/// </summary>
		protected int nummaps;		
      /// <summary>
      /// The field holds the constructor's typ argument. The page title and name label come from a
      /// local read of rom.getType() in setupPage, not from this field.
      /// </summary>
      protected string type;

		// Constructor.
		public VT0Param(RomRep.HondaEcu ecu, int vtecbytenum, 
               int numvtec, string typ)
		{
			type = typ;
         // rom must be assigned before setupPage is called, because setupPage reads the width, the
         // type and every flag from it. Every rom call here casts it to RomRep.VT0Ecu, so ecu has
         // to be that type or the cast throws.
         rom = ecu;
			vtecbyte = vtecbytenum;
			this.numvtec = numvtec;
			
			int vtecdishold;            //holds vtec disengage RPM
			int vtecenhold;             //holds vtec engage RPM
			int revrlimit;              //holds revlimit RPM
			int revresthold;            //holds revrestart RPM
			// Read the rom.
	 		
			revrlimit = ((RomRep.VT0Ecu)rom).getRevlimit();
			// Engage is read at vtecbytenum and disengage at the entry below it, the same pairing
			// the two VTEC leave handlers use when they read back.
			revresthold = ((RomRep.VT0Ecu)rom).getRevRestart();
			vtecenhold = ((RomRep.VT0Ecu)rom).getVtecEngage(vtecbytenum);
			vtecdishold = ((RomRep.VT0Ecu)rom).getVtecDisengage(vtecbytenum-1);
	
			// setupPage builds the controls and sets the o2, checksum, launch and code controls
			// itself; the six checkboxes set below are only filled after it returns.
			setupPage();
			// setCheckBox maps the rom's 1 to unticked, 0 to ticked and any other value to a
			// disabled box, so a feature this rom lacks shows greyed out.
			setCheckBox(speedlimiter, ((RomRep.VT0Ecu)rom).isSpeedLimiterDisabled());
			setCheckBox(knock, ((RomRep.VT0Ecu)rom).isKnockSensorDisabled());
			setCheckBox(vssCheck, ((RomRep.VT0Ecu)rom).isVssCheckDisabled());
			setCheckBox(tempCheck, ((RomRep.VT0Ecu)rom).isTempCheckDisabled());
			setCheckBox(celCheck, ((RomRep.VT0Ecu)rom).isCelCheckDisabled());
			setCheckBox(psCheck, ((RomRep.VT0Ecu)rom).isPsCheckDisabled());
			// the handlers go on once the boxes show the rom, so that opening the page writes nothing
			this.vssCheck.CheckStateChanged += new System.EventHandler(this.vsscheck_CheckStateChanged);
			this.tempCheck.CheckStateChanged += new System.EventHandler(this.tempcheck_CheckStateChanged);
			this.celCheck.CheckStateChanged += new System.EventHandler(this.celcheck_CheckStateChanged);
			this.psCheck.CheckStateChanged += new System.EventHandler(this.pscheck_CheckStateChanged);
			this.knock.CheckStateChanged += new System.EventHandler(this.knock_CheckStateChanged);
			this.speedlimiter.CheckStateChanged += new System.EventHandler(this.speedlimiter_CheckStateChanged);
			// Setting Text from code does not raise the Leave events, so filling the boxes here
			// writes nothing back to the rom.
			revbox.Text = revrlimit.ToString();
			vtecdisbox.Text = vtecdishold.ToString();
			vtecenbox.Text = vtecenhold.ToString();
			restartbox.Text = revresthold.ToString();
         // Rows 0 and 1 of the grid get the integer multipliers of fuel maps 0 and 1; fillGrid
         // indexes both arrays up to x, so each must hold at least rom.getWidth() entries.
         fillGrid(rom.getFuelMap(0).getIntMultipliers(), rom.getFuelMap(1).getIntMultipliers());
		}




		// Alternative constructor for the designer only.
		public VT0Param()
		{
			// Required for Windows.Forms Class Composition Designer support
			setupPage();
		}
       
		// This method is called to fill and enable the disabled codes group
		protected void enableDisCodesGroup()
		{
			// The list is rebuilt from the rom each time rather than edited in place, which is why
			// the add and remove handlers simply call this method after changing the rom.
			int i;
         int code;
         int covloc;
         RomRep.VT0Ecu myrom = (RomRep.VT0Ecu)rom;
			discodesbox.Items.Clear();
			// The codes in the CEL vector are stored one per byte starting at this location.
			covloc = myrom.getCelVectorLocation();
			
         code = rom.getByte(covloc);
					  
			// The scan stops at the first byte that is 0 or 255. For example, bytes 12, 41, 0 add
			// "12" and "41" and stop, and a first byte of 0 adds nothing. There is no other bound,
			// so the vector must end in one of those values.
			while(code != 0 && code != 255)
			{
			   covloc = covloc + 1;
			   discodesbox.Items.Add(code.ToString());
            code = rom.getByte(covloc);
			}

			// Codes 1 to 24 can also be switched off one by one. Each that the rom reports as
			// disabled is appended after the vector codes, so a code held both ways appears twice.
			for(i = 1; i < 25; i++)
			{
				if(myrom.isCodeBitDisabled(i) == 1)
				   discodesbox.Items.Add( i.ToString());
			}
			// The first entry is selected only when there is one; on an empty list nothing is
			// selected, and the remove handler returns early on a null selection.
			if(discodesbox.Items.Count > 0)
			    discodesbox.SelectedIndex = 0;
			// The box and both buttons are enabled even when the list is empty, so codes can still
			// be added.
			discodesbox.Enabled = true;
			discodesadd.Enabled = true;
			discodesrem.Enabled = true;
		}

		/// <summary>
		/// The rom getters return 1 for disabled and 0 for enabled. Any other value leaves Checked
		/// as it was and greys the box out. The method never sets Enabled back to true, so a box
		/// disabled earlier stays disabled.
		/// </summary>
		protected void setCheckBox(System.Windows.Forms.CheckBox box, int val)
		{
			// A value of 1 means the feature is disabled, so the box is unticked.
			if(val == 1)
				box.Checked = false;
			else if(0 == val)
				box.Checked = true;
         else 
            box.Enabled = false;
		}

		// This method is called to setup this page.
		private void setupPage()
		{
			int i;
         string type;
            
         // The rom width sets the column count for both the grid size and fillGrid, so it must be
         // read before the grid is configured below.
         x = rom.getWidth();
         // Two rows, matching the two fuel maps passed to fillGrid.
         nummaps = 2;
			grid = new SimpleGrid.Grid();
         namelabel = new System.Windows.Forms.Label();
			vtecdislabel = new System.Windows.Forms.Label();
			vtecenlabel = new System.Windows.Forms.Label();
			revlabel = new System.Windows.Forms.Label();
			restartlabel = new System.Windows.Forms.Label();
			vtecenbox = new System.Windows.Forms.TextBox();
			revbox = new System.Windows.Forms.TextBox();
			restartbox = new System.Windows.Forms.TextBox();
			vtecdisbox = new System.Windows.Forms.TextBox();
			
			knock = new System.Windows.Forms.CheckBox();
			o2sensors = new System.Windows.Forms.CheckBox();
			o2sensor2 = new System.Windows.Forms.CheckBox();
			discodes = new System.Windows.Forms.CheckBox();
			discodesgroup = new System.Windows.Forms.GroupBox();
			discodesbox = new System.Windows.Forms.ComboBox();
			discodesadd = new System.Windows.Forms.Button();
			discodesrem = new System.Windows.Forms.Button();
			checksum = new System.Windows.Forms.CheckBox();
			speedlimiter = new System.Windows.Forms.CheckBox();
		   vtecGroup = new System.Windows.Forms.GroupBox();
		   vssCheck = new System.Windows.Forms.CheckBox();
		   tempCheck = new System.Windows.Forms.CheckBox();
		   celCheck = new System.Windows.Forms.CheckBox();
		   psCheck = new System.Windows.Forms.CheckBox();
		   revGroup = new System.Windows.Forms.GroupBox();
		   launchGroup = new System.Windows.Forms.GroupBox();
		   genGroup = new System.Windows.Forms.GroupBox();
		   launchEnable = new System.Windows.Forms.CheckBox();
		   launchSpeedBox = new System.Windows.Forms.TextBox();
		   launchRpmBox = new System.Windows.Forms.TextBox();
		   speedLabel = new System.Windows.Forms.Label();
		   rpmLabel = new System.Windows.Forms.Label();
		   // Layout of the five group boxes is suspended while their children are added and
		   // positioned.
		   vtecGroup.SuspendLayout();
		   discodesgroup.SuspendLayout();
		   launchGroup.SuspendLayout();
		   revGroup.SuspendLayout();
		   genGroup.SuspendLayout();
			
			//  Setup components on the page.
			this.Controls.Add(grid);
			// The groups are added to the page before their children are configured. Each child is
			// attached to its group further down.
			this.Controls.Add(namelabel);
			this.Controls.Add(genGroup);
			this.Controls.Add(launchGroup);
			this.Controls.Add(revGroup);
			this.Controls.Add(vtecGroup);
			this.Controls.Add(discodesgroup);
			vtecGroup.Controls.Add(vtecdislabel);
			vtecGroup.Controls.Add(vtecenlabel);
			vtecGroup.Controls.Add(vtecenbox);
			vtecGroup.Controls.Add(vtecdisbox);
			vtecGroup.Controls.Add(psCheck);
			vtecGroup.Controls.Add(celCheck);
			vtecGroup.Controls.Add(tempCheck);
			vtecGroup.Controls.Add(vssCheck);
			// 
			// vtecGroup
			// 
			this.vtecGroup.Location = new System.Drawing.Point(400, 24);
			this.vtecGroup.Name = "vtecGroup";
			this.vtecGroup.Size = new System.Drawing.Size(216, 136);
			this.vtecGroup.TabIndex = 3;
			this.vtecGroup.TabStop = false;
			this.vtecGroup.Text = "VTEC";
			// 
			// vssCheck
			// 
			this.vssCheck.Location = new System.Drawing.Point(112, 24);
			this.vssCheck.Name = "vssCheck";
			this.vssCheck.Size = new System.Drawing.Size(80, 16);
			this.vssCheck.TabIndex = 2;
			this.vssCheck.Text = "Vss check";
			// 
			// tempCheck
			// 
			this.tempCheck.Location = new System.Drawing.Point(112, 48);
			this.tempCheck.Name = "tempCheck";
			this.tempCheck.Size = new System.Drawing.Size(88, 16);
			this.tempCheck.TabIndex = 3;
			this.tempCheck.Text = "Temp check";
			// 
			// celCheck
			// 
			this.celCheck.Location = new System.Drawing.Point(112, 72);
			this.celCheck.Name = "celCheck";
			this.celCheck.Size = new System.Drawing.Size(96, 16);
			this.celCheck.TabIndex = 4;
			this.celCheck.Text = "Cel check";
			// 
			// psCheck
			// 
			this.psCheck.Location = new System.Drawing.Point(112, 96);
			this.psCheck.Name = "psCheck";
			this.psCheck.Size = new System.Drawing.Size(96, 16);
			this.psCheck.TabIndex = 5;
			this.psCheck.Text = "Press. switch";
			// 
			// revGroup
			// 
			revGroup.Controls.Add(revbox);
			revGroup.Controls.Add(restartbox);
			revGroup.Controls.Add(revlabel);
			revGroup.Controls.Add(restartlabel);
			this.revGroup.Location = new System.Drawing.Point(16, 24);
			this.revGroup.Name = "revGroup";
			this.revGroup.Size = new System.Drawing.Size(104, 136);
			this.revGroup.TabIndex = 5;
			this.revGroup.TabStop = false;
			this.revGroup.Text = "Revlimit";
			// 
			// launchGroup
			// 
			launchGroup.Controls.Add(rpmLabel);
			launchGroup.Controls.Add(speedLabel);
			launchGroup.Controls.Add(launchRpmBox);
			launchGroup.Controls.Add(launchSpeedBox);
			launchGroup.Controls.Add(launchEnable);
			this.launchGroup.Location = new System.Drawing.Point(136, 24);
			this.launchGroup.Name = "launchGroup";
			this.launchGroup.Size = new System.Drawing.Size(104, 136);
			this.launchGroup.TabIndex = 6;
			this.launchGroup.TabStop = false;
			this.launchGroup.Text = "Launch";
			// 
			// genGroup
			// 
			genGroup.Controls.Add(knock);
			genGroup.Controls.Add(o2sensor2);
			genGroup.Controls.Add(o2sensors);
			genGroup.Controls.Add(checksum);
			genGroup.Controls.Add(speedlimiter);
			this.genGroup.Location = new System.Drawing.Point(256, 24);
			this.genGroup.Name = "genGroup";
			this.genGroup.Size = new System.Drawing.Size(128, 136);
			this.genGroup.TabIndex = 7;
			this.genGroup.TabStop = false;
			this.genGroup.Text = "General";
			// 
			// knock
			// 
			this.knock.Location = new System.Drawing.Point(12, 110);
			this.knock.Name = "knock";
			this.knock.Size = new System.Drawing.Size(100, 16);
			this.knock.TabIndex = 10;
			this.knock.Text = "Knocksensor";

         // This local type hides the field of the same name, so the checks and titles below use
         // the rom's own type string.
         type = rom.getType();
         // For this rom type the knock box is greyed out. setCheckBox cannot re-enable it later,
         // because it only ever sets Enabled to false.
         if(type.Equals("Euro PW0"))
			    this.knock.Enabled = false;
			// 
			// o2sensor2
			// 
			this.o2sensor2.Location = new System.Drawing.Point(12, 30);
			this.o2sensor2.Name = "o2sensor2";
			this.o2sensor2.Size = new System.Drawing.Size(100, 16);
			this.o2sensor2.TabIndex = 10;
			this.o2sensor2.Text = "2nd O2 sensor";
		   // The second O2 sensor has three states: 1 unticks the box, 0 ticks it, and any other
		   // value hides it entirely instead of greying it out.
		   i = ((RomRep.VT0Ecu)rom).is2ndOxygenSensorDisabled();
			this.o2sensor2.Visible = true;
			if(i == 1)
				this.o2sensor2.Checked = false;
			else if(0 == i)
				this.o2sensor2.Checked = true;
			else
			    this.o2sensor2.Visible = false;
			// The handler is attached only after Checked has been set from the rom, so loading the
			// value does not write it straight back.
			this.o2sensor2.CheckStateChanged += new System.EventHandler(this.o2sensor2_CheckStateChanged);
			// 
			// o2sensors
			// 
			this.o2sensors.Location = new System.Drawing.Point(12, 50);
			this.o2sensors.Name = "o2sensors";
			this.o2sensors.Size = new System.Drawing.Size(110, 16);
			this.o2sensors.TabIndex = 10;
			this.o2sensors.Text = "Oxygen Sensors";
		   // Unlike o2sensor2, any value other than 1 ticks this box, so a rom without the feature
		   // still shows it as active.
		   i = ((RomRep.VT0Ecu)rom).isOxygenSensorsDisabled();
			if(i == 1)
				this.o2sensors.Checked = false;
			else
				this.o2sensors.Checked = true;
			this.o2sensors.CheckStateChanged += new System.EventHandler(this.o2sensors_CheckStateChanged);
			// 
			// speedlimiter
			// 
			this.speedlimiter.Location = new System.Drawing.Point(12, 70);
			this.speedlimiter.Name = "speedlimiter";
			this.speedlimiter.Size = new System.Drawing.Size(110, 16);
			this.speedlimiter.TabIndex = 10;
         // This default is overwritten in the constructor by setCheckBox from the rom flag, and
         // that happens before the speed limiter handler is attached.
         this.speedlimiter.Checked = true; 
			this.speedlimiter.Text = "Speed Limiter";
			// 
			// checksum
			// 
			this.checksum.Location = new System.Drawing.Point(12, 90);
			this.checksum.Name = "checksum";
			this.checksum.Size = new System.Drawing.Size(100, 16);
			this.checksum.TabIndex = 10;
			this.checksum.Text = "Checksum";
		   // Same two-state mapping as the oxygen sensors: 1 unticks, anything else ticks.
		   i = ((RomRep.VT0Ecu)rom).isChecksumDisabled();
			if(i == 1)
				this.checksum.Checked = false;
			else
				this.checksum.Checked = true;
			this.checksum.CheckStateChanged += new System.EventHandler(this.checksum_CheckStateChanged);
			// 
			// launchSpeedBox
			// 
			this.launchSpeedBox.Location = new System.Drawing.Point(16, 56);
			this.launchSpeedBox.Name = "launchSpeedBox";
			this.launchSpeedBox.Size = new System.Drawing.Size(72, 20);
			this.launchSpeedBox.TabIndex = 1;
			// Leave writes the speed to the rom. The KeyPress handler calls the same method on
			// Enter, so both paths apply the same checks.
			this.launchSpeedBox.Leave += new System.EventHandler(this.launchspeedbox_Leave);
			this.launchSpeedBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.launchspeed_KeyPress);
			// 
			// launchRpmBox
			// 
			this.launchRpmBox.Location = new System.Drawing.Point(16, 104);
			this.launchRpmBox.Name = "launchRpmBox";
			this.launchRpmBox.Size = new System.Drawing.Size(72, 20);
			this.launchRpmBox.TabIndex = 2;
			this.launchRpmBox.Leave += new System.EventHandler(this.launchrevbox_Leave);
			this.launchRpmBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.launchrev_KeyPress);
			// 
			// launchEnable
			// 
			this.launchEnable.Location = new System.Drawing.Point(16, 16);
			this.launchEnable.Name = "launchEnable";
			this.launchEnable.Size = new System.Drawing.Size(72, 16);
			this.launchEnable.TabIndex = 0;
			this.launchEnable.Text = "Enabled";
			// When launch is disabled, the speed and RPM boxes stay empty and greyed out. They are
			// filled from the rom only when the user ticks Enabled.
			if(((RomRep.VT0Ecu)rom).isLaunchDisabled() == 1)
			{
			   this.launchEnable.Checked = false;
			   launchSpeedBox.Enabled = false;
			   launchRpmBox.Enabled = false;
			}
			else
			{
			   int rpm;
			   int speed;
			   rpm = ((RomRep.VT0Ecu)rom).getLaunchRpm();
			   speed = ((RomRep.VT0Ecu)rom).getLaunchSpeed();
			   this.launchEnable.Checked = true;
			   this.launchSpeedBox.Text = speed.ToString();
			   this.launchRpmBox.Text = rpm.ToString();
			}
			// The handler is attached after the initial state is set, so building the page does
			// not call enableLaunch.
			this.launchEnable.CheckStateChanged += new System.EventHandler(this.launchenable_CheckStateChanged);
			// 
			// speedLabel
			// 
			this.speedLabel.Location = new System.Drawing.Point(16, 40);
			this.speedLabel.Name = "speedLabel";
			this.speedLabel.Size = new System.Drawing.Size(72, 16);
			this.speedLabel.TabIndex = 3;
			this.speedLabel.Text = "Speed (mph)";
			// 
			// rpmLabel
			// 
			this.rpmLabel.Location = new System.Drawing.Point(16, 88);
			this.rpmLabel.Name = "rpmLabel";
			this.rpmLabel.Size = new System.Drawing.Size(72, 16);
			this.rpmLabel.TabIndex = 4;
			this.rpmLabel.Text = "RPM";
			// The page title and the name label below both use the type string read from the rom.
			this.Text = type+" Parameters";
			// 
			// revlabel
			// 
			this.revlabel.Location = new System.Drawing.Point(24, 24);
			this.revlabel.Name = "revlabel";
			this.revlabel.Size = new System.Drawing.Size(48, 16);
			this.revlabel.TabIndex = 5;
			this.revlabel.Text = "Revlimit:";
			// 
			// restartlabel
			// 
			this.restartlabel.Location = new System.Drawing.Point(24, 72);
			this.restartlabel.Name = "restartlabel";
			this.restartlabel.Size = new System.Drawing.Size(65, 16);
			this.restartlabel.TabIndex = 6;
			this.restartlabel.Text = "Revrestart:";
			// 
			// vtecdislabel
			// 
			this.vtecdislabel.Location = new System.Drawing.Point(24, 72);
			this.vtecdislabel.Name = "vtecdislabel";
			this.vtecdislabel.Size = new System.Drawing.Size(65, 16);
			this.vtecdislabel.TabIndex = 7;
			this.vtecdislabel.Text = "Disengage:";
			// 
			// revbox
			// 
			this.revbox.Location = new System.Drawing.Point(24, 40);
			this.revbox.Name = "revbox";
			this.revbox.Size = new System.Drawing.Size(64, 20);
			this.revbox.TabIndex = 2;
			this.revbox.Text = "";
			// The revlimit box writes to the rom on leaving the box or on Enter; values under 1000
			// are refused, as revbox_Leave shows.
			this.revbox.Leave += new System.EventHandler(this.revbox_Leave);
			this.revbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.rev_KeyPress);
			// 
			// restartbox
			// 
			this.restartbox.Location = new System.Drawing.Point(24, 88);
			this.restartbox.Name = "restartbox";
			this.restartbox.Size = new System.Drawing.Size(64, 20);
			this.restartbox.TabIndex = 3;
			this.restartbox.Text = "";
			this.restartbox.Leave += new System.EventHandler(this.restartbox_Leave);
			this.restartbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.restart_KeyPress);
			// 
			// vtecenlabel
			// 
			this.vtecenlabel.Location = new System.Drawing.Point(24, 24);
			this.vtecenlabel.Name = "vtecenlabel";
			this.vtecenlabel.Size = new System.Drawing.Size(55, 16);
			this.vtecenlabel.TabIndex = 8;
			this.vtecenlabel.Text = "Engage:";
			// 
			// vtecenbox
			// 
			this.vtecenbox.Location = new System.Drawing.Point(24, 40);
			this.vtecenbox.Name = "vtecenbox";
			this.vtecenbox.Size = new System.Drawing.Size(64, 20);
			this.vtecenbox.TabIndex = 0;
			this.vtecenbox.Text = "";
			this.vtecenbox.Leave += new System.EventHandler(this.vtecenbox_Leave);
			this.vtecenbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.vtecen_KeyPress);
			// 
			// vtecdisbox
			// 
			this.vtecdisbox.Location = new System.Drawing.Point(24, 88);
			this.vtecdisbox.Name = "vtecdisbox";
			this.vtecdisbox.Size = new System.Drawing.Size(64, 20);
			this.vtecdisbox.TabIndex = 1;
			this.vtecdisbox.Text = "";
			this.vtecdisbox.Leave += new System.EventHandler(this.vtecdisbox_Leave);
			this.vtecdisbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.vtecdis_KeyPress);
			// 
			// namelabel
			// 
			this.namelabel.Location = new System.Drawing.Point(376, 8);
			this.namelabel.Name = "namelabel";
			this.namelabel.Size = new System.Drawing.Size(136, 16);
			this.namelabel.TabIndex = 9;
			this.namelabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// The name label shows the rom type string read earlier in setupPage.
			this.namelabel.Text = type;
			// 
			// discodesgroup
			// 
			this.discodesgroup.Controls.Add(discodes);
			this.discodesgroup.Controls.Add(discodesbox);
			this.discodesgroup.Controls.Add(discodesadd);
			this.discodesgroup.Controls.Add(discodesrem);
			this.discodesgroup.Location = new System.Drawing.Point(16, 172);
			this.discodesgroup.Name = "discodesgroup";
			this.discodesgroup.Size = new System.Drawing.Size(220, 70);
			this.discodesgroup.TabIndex = 3;
			this.discodesgroup.TabStop = false;
			this.discodesgroup.Text = "Disable CEL Codes";
			// 
			// discodes
			// 
			this.discodes.Location = new System.Drawing.Point(16, 16);
			this.discodes.Name = "discodes";
			this.discodes.Size = new System.Drawing.Size(100, 16);
			this.discodes.TabIndex = 0;
			this.discodes.Text = "Disable Codes";
			// 
			// discodesbox
			// 
			this.discodesbox.Location = new System.Drawing.Point(16, 40);
			this.discodesbox.Name = "discodesbox";
			this.discodesbox.Size = new System.Drawing.Size(118, 16);
			this.discodesbox.TabIndex = 1;
			this.discodesbox.Text = "";
			// DropDownList stops the user typing into the box, so every item is one of the numeric
			// strings added by enableDisCodesGroup.
			this.discodesbox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// discodesadd
			// 
			this.discodesadd.Location = new System.Drawing.Point(145, 16);
			this.discodesadd.Name = "discodesadd";
			this.discodesadd.Size = new System.Drawing.Size(58, 20);
			this.discodesadd.TabIndex = 2;
			this.discodesadd.Text = "Add...";
			this.discodesadd.Click += new System.EventHandler(this.discodeadd_Click);
			// 
			// discodesrem
			// 
			this.discodesrem.Location = new System.Drawing.Point(145, 42);
			this.discodesrem.Name = "discodesrem";
			this.discodesrem.Size = new System.Drawing.Size(58, 20);
			this.discodesrem.TabIndex = 3;
			this.discodesrem.Text = "Remove";
			this.discodesrem.Click += new System.EventHandler(this.discoderemove_Click);
		   // Three states: 1 ticks the box and fills the list, 0 unticks it and greys out the list
		   // and buttons, and any other value hides the whole group.
		   i = ((RomRep.VT0Ecu)rom).isCodesDisabled();
			if (i == 1)
			{
				this.discodes.Checked = true;
				enableDisCodesGroup();
			}
			else if (i == 0)
			{
				this.discodes.Checked = false;
				discodesbox.Enabled = false;
				discodesadd.Enabled = false;
				discodesrem.Enabled = false;
			}
			else
				discodesgroup.Visible = false;
			this.discodes.CheckStateChanged += new System.EventHandler(this.discodes_CheckStateChanged);
         // 
			// grid
			// 
         grid.GridSize = new System.Drawing.Size(x, nummaps);
			// GridSize takes columns first, then rows: x columns by 2 rows.
			grid.LastSelectedColumn = -1;
			grid.LastSelectedRow = -1;
			this.grid.Location = new System.Drawing.Point(16, 250);
			this.grid.Name = "grid";
			grid.RowHeaderWidth = 100;
			grid.RowHeight = 17;
			grid.SelectedColumn = -1;
			grid.SelectedForeColor = System.Drawing.Color.White;
			grid.SelectedRow = -1;
			grid.SelectedRowColor = System.Drawing.Color.Blue;
			this.grid.TabIndex = 4;
			this.grid.TabStop = false;
         // The column width must be set before getColumnWidth(0) is read below to size the grid.
         grid.setAllColumnWidths(25);
         grid.Mode = 1;

         int tempsize;
         // The width is the row header, plus x columns, plus 2. For example, with 8 columns that
         // is 100 + 25*8 + 2 = 302. The height of 52 fits the header and two rows of 17.
         tempsize = grid.RowHeaderWidth+grid.getColumnWidth(0)*x+2;
         grid.Size = new System.Drawing.Size(tempsize, 52);
         
			// Cell edits are forwarded through grid_CellChanged to the base page's onCellChanged.
			this.grid.CellChanged+= new System.EventHandler(this.grid_CellChanged);
         
		}  

      /// <summary>
      /// mult fills row 0 and mult2 fills row 1. Both are read at indexes 0 to x-1.
      /// </summary>
      private void fillGrid(byte[] mult, byte[] mult2)
      {
         int val;
         int col;
         grid.getColumnWidth(0);
         grid.setRowHeader(0,"Fuel Multipliers");
         // Column headers are numbered from 1: column 0 shows "1", and with x = 8 the last column
         // shows "8". Only row 0 gets a header text here.
         for(col = 0; col < x; col++)
         {
            val = col+1;
            grid.setHeader(col, val.ToString());
            grid.setValue(col, 0, mult[col]);
            grid.setValue(col, 1, mult2[col]);
         }
      }

      /// <summary>
      /// The box value is compared with the rom, not with the box's earlier text. Leaving without a
      /// change, or pressing Enter twice, returns without writing.
      /// </summary>
      private void revbox_Leave(object sender,System.EventArgs e)
      {
         int revrlimit;
         int x;

         revrlimit = ((RomRep.VT0Ecu)rom).getRevlimit();
         x = getBoxVal(revbox);
         if(revrlimit == x)
            return;
         
         // Values below 1000 are refused and the box is reset to the rom's current limit; for
         // example, 800 restores the old value, while 7200 is written.
         if(x < 1000)
            revbox.Text = revrlimit.ToString();
         else
         {
            ((RomRep.VT0Ecu)rom).setRevlimit(x);
            // The value is read back after the write so the box shows what the rom now holds
            // rather than what was typed.
            revrlimit = ((RomRep.VT0Ecu)rom).getRevlimit(); 
            revbox.Text = revrlimit.ToString();
         }
      }

      /// <summary>
      /// Works like revbox_Leave for the restart RPM: unchanged values return, values under 1000
      /// restore the old text, and others are written and read back.
      /// </summary>
      private void restartbox_Leave(object sender,System.EventArgs e)
      {
         int revresthold;
         int x;

         revresthold = ((RomRep.VT0Ecu)rom).getRevRestart();
         x = getBoxVal(restartbox);
         if(revresthold == x)
            return;
         
         if(x < 1000)
            restartbox.Text = revresthold.ToString();
         else
         {
            ((RomRep.VT0Ecu)rom).setRevRestart(x);
            revresthold = ((RomRep.VT0Ecu)rom).getRevRestart(); 
            restartbox.Text = revresthold.ToString();
         }
      }

      private void vtecenbox_Leave(object sender,System.EventArgs e)
      {
         int y;
         int i;
         int x;
         int k;

         // The current value is read at vtecbyte, the same index the constructor used to fill this
         // box.
         k = ((RomRep.VT0Ecu)rom).getVtecEngage(vtecbyte);
         i = getBoxVal(vtecenbox);
         if(k == i)
            return;
         
         // Zero and negative values are refused and the box shows the rom value again; any
         // positive value is accepted.
         if(i <= 0)
            vtecenbox.Text = k.ToString();
         else
         {
            // One typed value is written to every odd entry. For example, numvtec = 4 gives y = 2
            // and writes entries 1 and 3.
            y = numvtec/2;
            for(x = 0; x < y; x++)
            {
               ((RomRep.VT0Ecu)rom).setVtecEngage(2*x+1, i);
            }
            // The box is refreshed from entry vtecbyte, so it reflects a written value only if
            // vtecbyte is one of the odd entries set by the loop.
            k = ((RomRep.VT0Ecu)rom).getVtecEngage(vtecbyte);
            vtecenbox.Text = k.ToString();
         }
      }

      /// <summary>
      /// The disengage point mirrors vtecenbox_Leave, but it reads at vtecbyte-1 and writes the
      /// even entries.
      /// </summary>
      private void vtecdisbox_Leave(object sender,System.EventArgs e)
      {
         int y;
         int i;
         int x;
         int k;

         // This reads at vtecbyte-1, the index the constructor used for this box.
         k = ((RomRep.VT0Ecu)rom).getVtecDisengage(vtecbyte-1);
         i = getBoxVal(vtecdisbox);
         if(k == i)
            return;
         
         if(i <= 0)
            vtecdisbox.Text = k.ToString();
         else
         {
            // With numvtec = 4, y is 2 and the loop writes entries 0 and 2.
            y = numvtec/2;
            for(x = 0; x < y; x++)
            {
               ((RomRep.VT0Ecu)rom).setVtecDisengage(2*x, i);
            }
            k = ((RomRep.VT0Ecu)rom).getVtecDisengage(vtecbyte-1);
            vtecdisbox.Text = k.ToString();
         }
      }

		// This method is called when a cell event occurs.
		// It sends this event up the chain.
		private void grid_CellChanged(object sender,EventArgs e)
		{
			CellEvent ce = null;

			// The incoming event must be a CellEvent, as the grid raises it; any other EventArgs
			// type would make this cast throw.
			int col = ((CellEvent)e).Column;
			int row = ((CellEvent)e).Row;

			// A new event carrying only the column and row is passed on, not the grid's own
			// object.
			ce = new CellEvent();
			ce.Column = col;
			ce.Row = row;

			this.onCellChanged( ce );
		}

      /// <summary>
      /// Unlike the rev limit, launch speed accepts any positive value; only zero or less is
      /// refused and replaced with the rom value.
      /// </summary>
      private void launchspeedbox_Leave(object sender,System.EventArgs e)
      {
         int oldval;
         int x;

         oldval = ((RomRep.VT0Ecu)rom).getLaunchSpeed();
         x = getBoxVal(launchSpeedBox);
         if(oldval == x)
            return;
         
         // A value of zero or less also covers whatever getBoxVal returns for the box, so that
         // result leaves the rom unchanged.
         if(x <= 0)
            launchSpeedBox.Text = oldval.ToString();
         else
         {
            ((RomRep.VT0Ecu)rom).setLaunchSpeed(x);
            oldval = ((RomRep.VT0Ecu)rom).getLaunchSpeed();
            launchSpeedBox.Text = oldval.ToString();
         }
      }

      /// <summary>
      /// Same checks as launchspeedbox_Leave, applied to the launch RPM: unchanged values return,
      /// values of zero or less restore the old text, and others are written and read back.
      /// </summary>
      private void launchrevbox_Leave(object sender,System.EventArgs e)
      {
         int oldval;
         int x;

         oldval = ((RomRep.VT0Ecu)rom).getLaunchRpm();
         x = getBoxVal(launchRpmBox);
         if(oldval == x)
            return;
         
         if(x <= 0)
            launchRpmBox.Text = oldval.ToString();
         else
         {
            ((RomRep.VT0Ecu)rom).setLaunchRpm(x);
            oldval = ((RomRep.VT0Ecu)rom).getLaunchRpm(); 
            launchRpmBox.Text = oldval.ToString();
         }
      }

      /// <summary>
      /// A ticked box means the check is active, so disableVssCheck receives the opposite of
      /// Checked. The remaining checkbox handlers follow the same pattern.
      /// </summary>
      private void vsscheck_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(this.vssCheck.Checked)
				((RomRep.VT0Ecu)rom).disableVssCheck(false);
			else
				((RomRep.VT0Ecu)rom).disableVssCheck(true);
				
		}

      private void tempcheck_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(this.tempCheck.Checked)
				((RomRep.VT0Ecu)rom).disableTempCheck(false);
			else
				((RomRep.VT0Ecu)rom).disableTempCheck(true);
				
		}

      private void pscheck_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(this.psCheck.Checked)
				((RomRep.VT0Ecu)rom).disablePsCheck(false);
			else
				((RomRep.VT0Ecu)rom).disablePsCheck(true);
				
		}

      private void celcheck_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(this.celCheck.Checked)
				((RomRep.VT0Ecu)rom).disableCelCheck(false);
			else
				((RomRep.VT0Ecu)rom).disableCelCheck(true);
				
		}

      /// <summary>
      /// If the knock box was greyed out in setupPage for the Euro PW0 type, the user cannot toggle
      /// it, so this handler does not run from a click.
      /// </summary>
      private void knock_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(this.knock.Checked)
				((RomRep.VT0Ecu)rom).disableKnockSensor(false);
			else
				((RomRep.VT0Ecu)rom).disableKnockSensor(true);
				
		}

      private void o2sensors_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(this.o2sensors.Checked)
				((RomRep.VT0Ecu)rom).disableOxygenSensors(false);
			else
				((RomRep.VT0Ecu)rom).disableOxygenSensors(true);
				
		}

      /// <summary>
      /// This handler is attached even when the box is hidden; while hidden the user cannot tick
      /// it, so it does not run from a click.
      /// </summary>
      private void o2sensor2_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(this.o2sensor2.Checked)
				((RomRep.VT0Ecu)rom).disable2ndOxygenSensor(false);
			else
				((RomRep.VT0Ecu)rom).disable2ndOxygenSensor(true);
				
		}
		
		/// <summary>
		/// Unlike the other checkboxes, ticking this one disables codes, so disableCodes receives
		/// Checked itself.
		/// </summary>
		private void discodes_CheckStateChanged(object sender, System.EventArgs e)
		{
			// The rom flag is set first so that enableDisCodesGroup reads the codes from the
			// updated rom.
			if(this.discodes.Checked)
			{
				((RomRep.VT0Ecu)rom).disableCodes(true);
				enableDisCodesGroup();
			}
			else
			{
				// Unticking clears only the displayed list and greys out the controls. The code
				// entries in the rom are not removed here.
				discodesbox.Items.Clear();
				((RomRep.VT0Ecu)rom).disableCodes(false);
				discodesbox.Enabled = false;
               discodesadd.Enabled = false;
               discodesrem.Enabled = false;
			}				
		}
		
		private void checksum_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(this.checksum.Checked)
				((RomRep.VT0Ecu)rom).disableChecksum(false);
			else
				((RomRep.VT0Ecu)rom).disableChecksum(true);
				
		}

      /// <summary>
      /// The speed limiter follows the same inverted pattern: ticked means the limiter is active.
      /// </summary>
      private void speedlimiter_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(this.speedlimiter.Checked)
				((RomRep.VT0Ecu)rom).disableSpeedLimiter(false);
			else
				((RomRep.VT0Ecu)rom).disableSpeedLimiter(true);
				
		}

      /// <summary>
      /// enableLaunch takes Checked directly, unlike the disable calls in the other handlers.
      /// </summary>
      private void launchenable_CheckStateChanged(object sender, System.EventArgs e)
      {
         ((RomRep.VT0Ecu)rom).enableLaunch(launchEnable.Checked);
         // The boxes follow the tick state, so launch values can only be edited while launch is
         // enabled.
         launchSpeedBox.Enabled = launchEnable.Checked;
         launchRpmBox.Enabled = launchEnable.Checked;
         // When launch is turned off the boxes keep their last text; they are refilled from the
         // rom only when it is turned on.
         if(launchEnable.Checked)
         {
            launchSpeedBox.Text = ((RomRep.VT0Ecu)rom).getLaunchSpeed().ToString();
            launchRpmBox.Text = ((RomRep.VT0Ecu)rom).getLaunchRpm().ToString();
         }
      }

      // codes the rom can disable one by one are switched off there, the others go in the cel vector
      private void discodeadd_Click(object sender, System.EventArgs e)
      {
         // The dialog is shown modally, and a code is applied only when it returns OK with a code
         // above zero.
         AddCode dlg = new AddCode();
         if(dlg.ShowDialog() == DialogResult.OK && dlg.getCode() > 0)
         {
            // The code is used unchecked beyond being positive; it is passed straight to the rom
            // calls below.
            int code = dlg.getCode();
            if(((RomRep.VT0Ecu)rom).isCodeBitDisable(code) == 1)
               ((RomRep.VT0Ecu)rom).codeBitDisable(code, true);
            else
               ((RomRep.VT0Ecu)rom).addCelDisable(code);
            // The list is rebuilt from the rom, so the new code appears in the same place it would
            // after reloading the page.
            enableDisCodesGroup();
         }
      }

      /// <summary>
      /// Removes the selected code from wherever the rom holds it, then rebuilds the list from the
      /// rom.
      /// </summary>
      private void discoderemove_Click(object sender, System.EventArgs e)
      {
         // With no selection there is nothing to remove; this covers the empty list left by
         // enableDisCodesGroup.
         if(discodesbox.SelectedItem == null)
            return;
         // The items are decimal strings, so Convert.ToInt32 gives back the code number.
         int code = Convert.ToInt32(discodesbox.SelectedItem);
         // removeCelDisable is always tried first. The single code bit is cleared only when that
         // call does not return 1 and the rom reports the bit as disabled; because of the &&,
         // isCodeBitDisabled is not called when the removal returns 1.
         if(((RomRep.VT0Ecu)rom).removeCelDisable(code) != 1 && ((RomRep.VT0Ecu)rom).isCodeBitDisabled(code) == 1)
            ((RomRep.VT0Ecu)rom).codeBitDisable(code, false);
         // The list is rebuilt even when nothing was removed, so it always matches the rom.
         enableDisCodesGroup();
      }

      /// <summary>
      /// Enter runs the same handler as leaving the box, so the value can be applied without moving
      /// focus. The leave handlers ignore their arguments, so passing nulls is enough.
      /// </summary>
      private void launchspeed_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
      {
         // Character 13 is the carriage return sent by the Enter key.
         if(e.KeyChar == (char)13)
            launchspeedbox_Leave(null,null);
      }

      private void launchrev_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
      {
         if(e.KeyChar == (char)13)
            launchrevbox_Leave(null,null);
      }

      /// <summary>
      /// Enter on the rev limit box applies the value through revbox_Leave, with its check against
      /// 1000.
      /// </summary>
      private void rev_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
      {
         if(e.KeyChar == (char)13)
            revbox_Leave(null,null);
      }

      private void restart_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
      {
         if(e.KeyChar == (char)13)
            restartbox_Leave(null,null);
      }

      private void vtecen_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
      {
         if(e.KeyChar == (char)13)
            vtecenbox_Leave(null,null);
      }

      /// <summary>
      /// Enter on the disengage box applies the value to every even VTEC entry through
      /// vtecdisbox_Leave.
      /// </summary>
      private void vtecdis_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
      {
         if(e.KeyChar == (char)13)
            vtecdisbox_Leave(null,null);
      }

   }
}
