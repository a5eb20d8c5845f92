/*
 * Builds and runs a settings page that edits a VT0Ecu ROM in place: rev limit and restart, VTEC
 * engage and disengage points, launch control, sensor and check toggles, checksum, speed limiter
 * and disabled CEL codes. setupPage creates and lays out the controls, wires their event handlers
 * and loads the state of the toggles it owns from the ROM. The main constructor then fills the rev
 * and VTEC boxes and the remaining checkboxes. Edits go straight to the ROM: numeric boxes commit
 * on Leave or on Enter, and checkboxes commit on CheckStateChanged. Each numeric commit first
 * compares the box with the stored value, then shows what the ROM getter returns after the write.
 */
using System;
using System.Drawing;

using System.Windows.Forms;

using RomRep;

namespace zaldaria
{
	public partial class VT0Param : ParamPage {

		/// <summary>
		/// Controls for the rev limit, rev restart and VTEC engage and disengage values. setupPage
		/// creates all of them, so none can be used before it runs.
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
		/// Toggle, launch and CEL-code controls. setupPage creates each of them and places it in
		/// one of the group boxes.
		/// </summary>
		protected System.Windows.Forms.CheckBox vssCheck;
		protected System.Windows.Forms.CheckBox tempCheck;
		protected System.Windows.Forms.CheckBox celCheck;
		protected System.Windows.Forms.CheckBox psCheck;
		protected System.Windows.Forms.GroupBox revGroup;
		protected System.Windows.Forms.GroupBox launchGroup;
		protected System.Windows.Forms.GroupBox genGroup;
		protected System.Windows.Forms.CheckBox launchEnable;
		protected System.Windows.Forms.TextBox launchSpeedBox;
		protected System.Windows.Forms.TextBox launchRpmBox;
		protected System.Windows.Forms.Label speedLabel;
		protected System.Windows.Forms.Label rpmLabel;
		protected System.Windows.Forms.CheckBox knock;
		protected System.Windows.Forms.CheckBox o2sensors;
		protected System.Windows.Forms.CheckBox checksum;
		protected System.Windows.Forms.CheckBox speedlimiter;
		protected System.Windows.Forms.CheckBox o2sensor2;
		protected System.Windows.Forms.CheckBox discodes;
		protected System.Windows.Forms.GroupBox discodesgroup;
		protected System.Windows.Forms.ComboBox discodesbox;
		protected System.Windows.Forms.Button discodesadd;
		protected System.Windows.Forms.Button discodesrem;

		/// <summary>
		/// Index of the VTEC entry shown in the engage box. The disengage box shows the entry at
		/// vtecbyte - 1, so with vtecbyte 1 the pair shown is entries 1 and 0.
		/// </summary>
		protected int vtecbyte;
		/// <summary>
		/// Number of VTEC entries. The Leave handlers treat them as numvtec / 2 pairs, with engage
		/// values at odd indices and disengage values at even ones.
		/// </summary>
		protected int numvtec;


		/// <summary>
		/// Reads the rev and VTEC values before setupPage builds the boxes and fills the boxes
		/// afterwards. The setCheckBox calls run after setupPage has attached the CheckStateChanged
		/// handlers, so any box whose state changes fires its handler, which writes back the state
		/// just read.
		/// </summary>
		public VT0Param(HondaEcu ecu, int vtecbytenum, int numvtec) : base (ecu) {

			vtecbyte = vtecbytenum;
			this.numvtec = numvtec;

			int dis, en, rest, rev;

			// rom is inherited from ParamPage and is cast to VT0Ecu at every use on this page.
			rev = ((VT0Ecu)rom).getRevlimit();
			rest = ((VT0Ecu)rom).getRevRestart();
			// Engage is read at vtecbytenum and disengage at vtecbytenum - 1, the same pair the
			// Leave handlers read back after writing.
			en = ((VT0Ecu)rom).getVtecEngage(vtecbytenum);
			dis = ((VT0Ecu)rom).getVtecDisengage(vtecbytenum-1);

			setupPage();

			setCheckBox(speedlimiter, ((VT0Ecu)rom).isSpeedLimiterDisabled());
			setCheckBox(knock, ((VT0Ecu)rom).isKnockSensorDisabled());
			setCheckBox(vssCheck, ((VT0Ecu)rom).isVssCheckDisabled());
			setCheckBox(tempCheck, ((VT0Ecu)rom).isTempCheckDisabled());
			setCheckBox(celCheck, ((VT0Ecu)rom).isCelCheckDisabled());
			setCheckBox(psCheck, ((VT0Ecu)rom).isPsCheckDisabled());
			// The boxes show the raw getter values as decimal text. The Leave handlers later
			// compare that text, through getBoxVal, against the same getters.
			revbox.Text = rev.ToString();
			vtecdisbox.Text = dis.ToString();
			vtecenbox.Text = en.ToString();
			restartbox.Text = rest.ToString();
		}

		/// <summary>
		/// Builds the controls only. The rev and VTEC boxes stay empty, vtecbyte and numvtec stay
		/// 0, and the checkboxes that the other constructor sets through setCheckBox keep their
		/// defaults.
		/// </summary>
		public VT0Param() {
			setupPage();
		}

		/// <summary>
		/// Rebuilds the CEL-code list from the ROM and enables its controls. Codes come from two
		/// sources: the byte list at the CEL vector location, and the code bits 1 to 24 that
		/// isCodeBitDisabled reports as 1.
		/// </summary>
		protected void enableDisCodesGroup() {

			int c, i, disabled;
			VT0Ecu r = (VT0Ecu)rom;
			// Cleared first, so repeated calls, such as each time the Disable Codes box is
			// checked, do not append to the old list.
			discodesbox.Items.Clear();
			
			c = r.getCelVectorLocation();
			// Walks bytes from the vector location, pre-incrementing c, and stops at a 0 or 255
			// byte. For example, bytes 12, 41, 0 add "12" and "41". A 0 or 255 at the start adds
			// nothing.
			for (i=rom.getByte(c); i != 0 && i != 255; i=rom.getByte(++c)) {
				discodesbox.Items.Add(i.ToString());
			}

			
			// Only bits 1 through 24 are checked. c is reused here as the code number after the
			// byte walk.
			for (c=1; c<25; c++) {
				disabled = r.isCodeBitDisabled(c);
				if (disabled == 1) {
					discodesbox.Items.Add(c.ToString());
				}
			}
			// Selects the first entry only when the list has one. The combo box and buttons are
			// enabled even when the list is empty.
			if (discodesbox.Items.Count > 0) {
				discodesbox.SelectedIndex = 0;
			}
			discodesbox.Enabled = true;
			discodesadd.Enabled = true;
			discodesrem.Enabled = true;
		}

		/// <summary>
		/// Maps the ROM's tri-state disabled flag to a checkbox. 1 (disabled) unchecks it and 0
		/// (active) checks it. Any other value leaves Checked as it is and greys the box out.
		/// </summary>
		protected void setCheckBox(CheckBox box, int val) {

			if (val == 1) {
				box.Checked = false;
			}
			else if (val == 0) {
				box.Checked = true;
			}
			else {
				box.Enabled = false;
			}
		}
	
		////////////////////////////////////////////////////
		private void setupPage() {

			// Every control is created before any layout, so the Controls.Add calls and the
			// ROM-driven state below can refer to any of them.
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
			
			// The page itself holds the name label and the five groups. Every other control sits
			// inside one of the groups.
			this.Controls.Add(this.namelabel);
			this.Controls.Add(this.genGroup);
			this.Controls.Add(this.launchGroup);
			this.Controls.Add(this.revGroup);
			this.Controls.Add(this.vtecGroup);
			this.Controls.Add(this.discodesgroup);
			
			//vtec group
			vtecGroup.Controls.Add(this.vtecdislabel);
			vtecGroup.Controls.Add(this.vtecenlabel);
			vtecGroup.Controls.Add(this.vtecenbox);
			vtecGroup.Controls.Add(this.vtecdisbox);
			vtecGroup.Controls.Add(psCheck);
			vtecGroup.Controls.Add(celCheck);
			vtecGroup.Controls.Add(tempCheck);
			vtecGroup.Controls.Add(vssCheck);
			
			vtecGroup.Location = new System.Drawing.Point(400, 24);
			vtecGroup.Name = "vtecGroup";
			vtecGroup.Size = new System.Drawing.Size(216, 136);
			vtecGroup.TabIndex = 3;
			vtecGroup.TabStop = false;
			vtecGroup.Text = "VTEC";
			vtecGroup.FlatStyle = FlatStyle.System;

			vssCheck.Location = new System.Drawing.Point(112, 24);
			vssCheck.Name = "vssCheck";
			vssCheck.Size = new System.Drawing.Size(80, 16);
			vssCheck.TabIndex = 2;
			vssCheck.Text = "Vss check";
			vssCheck.FlatStyle = FlatStyle.System;
			// These four handlers are attached here, before the constructor sets the boxes, so the
			// constructor's setCheckBox calls can fire them.
			vssCheck.CheckStateChanged += new System.EventHandler(this.vsscheck_CheckStateChanged);

			tempCheck.Location = new System.Drawing.Point(112, 48);
			tempCheck.Name = "tempCheck";
			tempCheck.Size = new System.Drawing.Size(88, 16);
			tempCheck.TabIndex = 3;
			tempCheck.Text = "Temp check";
			tempCheck.FlatStyle = FlatStyle.System;
			tempCheck.CheckStateChanged += new System.EventHandler(this.tempcheck_CheckStateChanged);

			celCheck.Location = new System.Drawing.Point(112, 72);
			celCheck.Name = "celCheck";
			celCheck.Size = new System.Drawing.Size(96, 16);
			celCheck.TabIndex = 4;
			celCheck.Text = "Cel check";
			celCheck.FlatStyle = FlatStyle.System;
			celCheck.CheckStateChanged += new System.EventHandler(this.celcheck_CheckStateChanged);

			psCheck.Location = new System.Drawing.Point(112, 96);
			psCheck.Name = "psCheck";
			psCheck.Size = new System.Drawing.Size(96, 16);
			psCheck.TabIndex = 5;
			psCheck.Text = "Press. switch";
			psCheck.FlatStyle = FlatStyle.System;
			psCheck.CheckStateChanged += new System.EventHandler(this.pscheck_CheckStateChanged);

			revGroup.Controls.Add(this.revbox);
			revGroup.Controls.Add(this.restartbox);
			revGroup.Controls.Add(this.revlabel);
			revGroup.Controls.Add(this.restartlabel);
			revGroup.Location = new System.Drawing.Point(16, 24);
			revGroup.Name = "revGroup";
			revGroup.Size = new System.Drawing.Size(104, 136);
			revGroup.TabIndex = 5;
			revGroup.TabStop = false;
			revGroup.Text = "Revlimit";
			revGroup.FlatStyle = FlatStyle.System;
			
			//launch group

			launchGroup.Controls.Add(this.rpmLabel);
			launchGroup.Controls.Add(this.speedLabel);
			launchGroup.Controls.Add(this.launchRpmBox);
			launchGroup.Controls.Add(this.launchSpeedBox);
			launchGroup.Controls.Add(this.launchEnable);
			launchGroup.Location = new System.Drawing.Point(136, 24);
			launchGroup.Name = "launchGroup";
			launchGroup.Size = new System.Drawing.Size(104, 136);
			launchGroup.TabIndex = 6;
			launchGroup.TabStop = false;
			launchGroup.Text = "Launch";
			launchGroup.FlatStyle = FlatStyle.System;

			//general group

			genGroup.Controls.Add(this.knock);
			genGroup.Controls.Add(this.o2sensor2);
			genGroup.Controls.Add(this.o2sensors);
			genGroup.Controls.Add(this.checksum);
			genGroup.Controls.Add(this.speedlimiter);
			genGroup.Location = new System.Drawing.Point(256, 24);
			genGroup.Name = "genGroup";
			genGroup.Size = new System.Drawing.Size(128, 136);
			genGroup.TabIndex = 7;
			genGroup.TabStop = false;
			genGroup.Text = "General";
			genGroup.FlatStyle = FlatStyle.System;
			
			knock.Location = new System.Drawing.Point(12, 110);
			knock.Name = "knock";
			knock.Size = new System.Drawing.Size(100, 16);
			knock.TabIndex = 10;
			knock.Text = "Knocksensor";
			knock.FlatStyle = FlatStyle.System;
			knock.CheckStateChanged += new System.EventHandler(this.knock_CheckStateChanged);
			// On a ROM whose type string is "Euro PW0", the knock box is greyed out, although the
			// constructor still sets its checked state.
			if (rom.getType().Equals("Euro PW0")) {
				knock.Enabled = false;
			}
			
			o2sensor2.Location = new System.Drawing.Point(12, 30);
			o2sensor2.Name = "o2sensor2";
			o2sensor2.Size = new System.Drawing.Size(100, 16);
			o2sensor2.TabIndex = 10;
			o2sensor2.Text = "2nd O2 sensor";
			o2sensor2.FlatStyle = FlatStyle.System;
			// The handler is attached before the state below is set, so checking the box here
			// fires it and writes the active state straight back to the ROM.
			o2sensor2.CheckStateChanged += new System.EventHandler(this.o2sensor2_CheckStateChanged);
			{
				// Tri-state like setCheckBox, except that an unknown value hides the box instead
				// of greying it.
				int x = ((VT0Ecu)rom).is2ndOxygenSensorDisabled();
				o2sensor2.Visible = true;
				if (x == 1) {
					o2sensor2.Checked = false;
				}
				else if (x == 0) {
					o2sensor2.Checked = true;
				}
				else {
					o2sensor2.Visible = false;
				}
			}
			
			o2sensors.Location = new System.Drawing.Point(12, 50);
			o2sensors.Name = "o2sensors";
			o2sensors.Size = new System.Drawing.Size(110, 16);
			o2sensors.TabIndex = 10;
			o2sensors.Text = "Oxygen Sensors";
			o2sensors.FlatStyle = FlatStyle.System;
			o2sensors.CheckStateChanged += new System.EventHandler(this.o2sensors_CheckStateChanged);
			
			// Two-state: any value other than 1 shows the sensors as active. The handler is
			// already attached, so moving the box to checked writes that state back.
			if (((VT0Ecu)rom).isOxygenSensorsDisabled() == 1) {
				o2sensors.Checked = false;
			}
			else {
				o2sensors.Checked = true;
			}
			
			speedlimiter.Location = new System.Drawing.Point(12, 70);
			speedlimiter.Name = "speedlimiter";
			speedlimiter.Size = new System.Drawing.Size(110, 16);
			speedlimiter.TabIndex = 10;
			// Preset to checked before its handler is attached, so this line writes nothing. The
			// constructor's setCheckBox then sets the real state, and only a change to unchecked
			// fires the handler.
			speedlimiter.Checked = true;
			speedlimiter.Text = "Speed Limiter";
			speedlimiter.FlatStyle = FlatStyle.System;
			speedlimiter.CheckStateChanged += new System.EventHandler(this.speedlimiter_CheckStateChanged);
			
			checksum.Location = new System.Drawing.Point(12, 90);
			checksum.Name = "checksum";
			checksum.Size = new System.Drawing.Size(100, 16);
			checksum.TabIndex = 10;
			checksum.Text = "Checksum";
			checksum.FlatStyle = FlatStyle.System;
			checksum.CheckStateChanged += new System.EventHandler(this.checksum_CheckStateChanged);
			// Same two-state rule as the oxygen sensors: only 1 unchecks the box.
			if (((VT0Ecu)rom).isChecksumDisabled() == 1) {
				checksum.Checked = false;
			}
			else {
				checksum.Checked = true;
			}



			launchSpeedBox.Location = new System.Drawing.Point(16, 56);
			launchSpeedBox.Name = "launchSpeedBox";
			launchSpeedBox.Size = new System.Drawing.Size(72, 20);
			launchSpeedBox.TabIndex = 1;
			// The speed and RPM boxes commit when they lose focus, or on Enter through their
			// KeyPress handlers.
			launchSpeedBox.Leave += new System.EventHandler(this.launchspeedbox_Leave);
			launchSpeedBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.launchspeed_KeyPress);

			launchRpmBox.Location = new System.Drawing.Point(16, 104);
			launchRpmBox.Name = "launchRpmBox";
			launchRpmBox.Size = new System.Drawing.Size(72, 20);
			launchRpmBox.TabIndex = 2;
			launchRpmBox.Leave += new System.EventHandler(this.launchrevbox_Leave);
			launchRpmBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.launchrev_KeyPress);

			launchEnable.Location = new System.Drawing.Point(16, 16);
			launchEnable.Name = "launchEnable";
			launchEnable.Size = new System.Drawing.Size(72, 16);
			launchEnable.TabIndex = 0;
			launchEnable.Text = "Enabled";
			launchEnable.FlatStyle = FlatStyle.System;
			// When launch is disabled, both boxes are greyed and left empty. Otherwise they show
			// the stored speed and RPM.
			if (((VT0Ecu)rom).isLaunchDisabled() == 1) {
				launchEnable.Checked = false;
				launchSpeedBox.Enabled = false;
				launchRpmBox.Enabled = false;
			}
			else {
				int rpm, speed;
				rpm = ((VT0Ecu)rom).getLaunchRpm();
				speed = ((VT0Ecu)rom).getLaunchSpeed();
				launchEnable.Checked = true;
				launchSpeedBox.Text = speed.ToString();
				launchRpmBox.Text = rpm.ToString();
			}
			// Attached only after the initial Checked value is set, so loading the page does not
			// fire it.
			launchEnable.CheckStateChanged += new System.EventHandler(this.launchenable_CheckStateChanged);

			speedLabel.Location = new System.Drawing.Point(16, 40);
			speedLabel.Name = "speedLabel";
			speedLabel.Size = new System.Drawing.Size(72, 16);
			speedLabel.TabIndex = 3;
			speedLabel.Text = "Speed (mph)";

			rpmLabel.Location = new System.Drawing.Point(16, 88);
			rpmLabel.Name = "rpmLabel";
			rpmLabel.Size = new System.Drawing.Size(72, 16);
			rpmLabel.TabIndex = 4;
			rpmLabel.Text = "RPM";


			revlabel.Location = new System.Drawing.Point(24, 24);
			revlabel.Name = "revlabel";
			revlabel.Size = new System.Drawing.Size(48, 16);
			revlabel.TabIndex = 5;
			revlabel.Text = "Revlimit:";

			restartlabel.Location = new System.Drawing.Point(24, 72);
			restartlabel.Name = "restartlabel";
			restartlabel.Size = new System.Drawing.Size(65, 16);
			restartlabel.TabIndex = 6;
			restartlabel.Text = "Revrestart:";

			// vtecdislabel has the same coordinates as restartlabel, but the two sit in different
			// groups, and each position is relative to its own group.
			vtecdislabel.Location = new System.Drawing.Point(24, 72);
			vtecdislabel.Name = "vtecdislabel";
			vtecdislabel.Size = new System.Drawing.Size(65, 16);
			vtecdislabel.TabIndex = 7;
			vtecdislabel.Text = "Disengage:";
		
			revbox.Location = new System.Drawing.Point(24, 40);
			revbox.Name = "revbox";
			revbox.Size = new System.Drawing.Size(64, 20);
			revbox.TabIndex = 2;
			// The rev and VTEC boxes start empty. The main constructor fills them with the ROM
			// values.
			revbox.Text = "";
			revbox.Leave += new System.EventHandler(this.revbox_Leave);
			revbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.rev_KeyPress);

			restartbox.Location = new System.Drawing.Point(24, 88);
			restartbox.Name = "restartbox";
			restartbox.Size = new System.Drawing.Size(64, 20);
			restartbox.TabIndex = 3;
			restartbox.Text = "";
			restartbox.Leave += new System.EventHandler(this.restartbox_Leave);
			restartbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.restart_KeyPress);

			vtecenlabel.Location = new System.Drawing.Point(24, 24);
			vtecenlabel.Name = "vtecenlabel";
			vtecenlabel.Size = new System.Drawing.Size(55, 16);
			vtecenlabel.TabIndex = 8;
			vtecenlabel.Text = "Engage:";

			vtecenbox.Location = new System.Drawing.Point(24, 40);
			vtecenbox.Name = "vtecenbox";
			vtecenbox.Size = new System.Drawing.Size(64, 20);
			vtecenbox.TabIndex = 0;
			vtecenbox.Text = "";
			vtecenbox.Leave += new System.EventHandler(this.vtecenbox_Leave);
			vtecenbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.vtecen_KeyPress);

			vtecdisbox.Location = new System.Drawing.Point(24, 88);
			vtecdisbox.Name = "vtecdisbox";
			vtecdisbox.Size = new System.Drawing.Size(64, 20);
			vtecdisbox.TabIndex = 1;
			vtecdisbox.Text = "";
			vtecdisbox.Leave += new System.EventHandler(this.vtecdisbox_Leave);
			vtecdisbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.vtecdis_KeyPress);

			namelabel.Location = new System.Drawing.Point(376, 8);
			namelabel.Name = "namelabel";
			namelabel.Size = new System.Drawing.Size(136, 16);
			namelabel.TabIndex = 9;
			namelabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// Shows the ROM's type string, the same value tested above for the knock box.
			namelabel.Text = rom.getType();
			
			//discodes group

			discodesgroup.Controls.Add(discodes);
			discodesgroup.Controls.Add(discodesbox);
			discodesgroup.Controls.Add(discodesadd);
			discodesgroup.Controls.Add(discodesrem);
			
			discodesgroup.Location = new System.Drawing.Point(16, 172);
			discodesgroup.Name = "discodesgroup";
			discodesgroup.Size = new System.Drawing.Size(220, 70);
			discodesgroup.TabIndex = 3;
			discodesgroup.TabStop = false;
			discodesgroup.Text = "Disable CEL Codes";
			discodesgroup.FlatStyle = FlatStyle.System;

			discodes.Location = new System.Drawing.Point(16, 16);
			discodes.Name = "discodes";
			discodes.Size = new System.Drawing.Size(100, 16);
			discodes.TabIndex = 0;
			discodes.Text = "Disable Codes";
			discodes.FlatStyle = FlatStyle.System;
			
			discodesbox.Location = new System.Drawing.Point(16, 40);
			discodesbox.Name = "discodesbox";
			discodesbox.Size = new System.Drawing.Size(118, 16);
			discodesbox.TabIndex = 1;
			discodesbox.Text = "";
			// DropDownList stops typing into the code list, so its entries come only from
			// enableDisCodesGroup.
			discodesbox.DropDownStyle = ComboBoxStyle.DropDownList;

			discodesadd.Location = new System.Drawing.Point(145, 16);
			discodesadd.Name = "discodesadd";
			discodesadd.Size = new System.Drawing.Size(58, 20);
			discodesadd.TabIndex = 2;
			discodesadd.Text = "Add...";
			discodesadd.FlatStyle = FlatStyle.System;
			discodesadd.Click += new System.EventHandler(this.discodeadd_Click);

			discodesrem.Location = new System.Drawing.Point(145, 42);
			discodesrem.Name = "discodesrem";
			discodesrem.Size = new System.Drawing.Size(58, 20);
			discodesrem.TabIndex = 3;
			discodesrem.Text = "Remove";
			discodesrem.FlatStyle = FlatStyle.System;
			discodesrem.Click += new System.EventHandler(this.discoderemove_Click);

			// Tri-state: 1 checks the box and fills the code list, 0 unchecks it and greys the
			// list and buttons, and any other value hides the whole group.
			int stat = ((VT0Ecu)rom).isCodesDisabled();
			if (stat == 1) {
				discodes.Checked = true;
				enableDisCodesGroup();
			}
			else if (stat == 0) {
				discodes.Checked = false;
				discodesbox.Enabled = false;
				discodesadd.Enabled = false;
				discodesrem.Enabled = false;
			}
			else {
				discodesgroup.Visible = false;
			}
			// Attached last, so setting discodes.Checked above does not call disableCodes during
			// setup.
			discodes.CheckStateChanged += new System.EventHandler(this.discodes_CheckStateChanged);
		}

		/// <summary>
		/// Commits the rev limit. Nothing happens if the box equals the stored value. A value below
		/// 1000 restores the stored text without writing. Otherwise the value is written and then
		/// read back, so the box shows what the ROM now holds. For example, 950 is rejected and
		/// 7000 is written.
		/// </summary>
		private void revbox_Leave(object sender, System.EventArgs e) {

			int cur, val;

			cur = ((VT0Ecu)rom).getRevlimit();
			val = getBoxVal(revbox);
			if (cur != val) {
				if (val < 1000) {
					revbox.Text = cur.ToString();
				}
				else {
					((VT0Ecu)rom).setRevlimit(val);
					cur = ((VT0Ecu)rom).getRevlimit();
					revbox.Text = cur.ToString();
				}
			}
		}

		/// <summary>
		/// Applies the rev-limit rules, including the 1000 floor, to the restart value. The two
		/// values are not checked against each other.
		/// </summary>
		private void restartbox_Leave(object sender, System.EventArgs e) {

			int cur, restart;

			cur = ((VT0Ecu)rom).getRevRestart();
			restart = getBoxVal(restartbox);
			if (cur != restart) {
				if (restart < 1000) {
					restartbox.Text = cur.ToString();
				}
				else {
					((VT0Ecu)rom).setRevRestart(restart);
					cur = ((VT0Ecu)rom).getRevRestart();
					restartbox.Text = cur.ToString();
				}
			}
		}

		/// <summary>
		/// Writes the engage value to every odd index below numvtec, not just to vtecbyte. For
		/// example, numvtec 4 writes indices 1 and 3, and numvtec 5 also writes only 1 and 3. Zero
		/// or negative input restores the stored text.
		/// </summary>
		private void vtecenbox_Leave(object sender, System.EventArgs e) {

			int i, engage, cur, lim;

			cur = ((VT0Ecu)rom).getVtecEngage(vtecbyte);
			engage = getBoxVal(vtecenbox);

			if (cur != engage) {

				if(engage <= 0) {
					vtecenbox.Text = cur.ToString();
				}
				else {
					// (i<<1)+1 yields 1, 3, 5, ...; the loop runs numvtec / 2 times.
					for (i=0, lim=numvtec/2; i<lim; i++) {
						((VT0Ecu)rom).setVtecEngage((i<<1)+1, engage);
					}
					// Read back from vtecbyte only, so the box reflects that one entry.
					cur = ((VT0Ecu)rom).getVtecEngage(vtecbyte);
					vtecenbox.Text = cur.ToString();
				}
			}
		}

		/// <summary>
		/// Mirror of the engage handler for the even indices 0, 2, .... For example, numvtec 4
		/// writes indices 0 and 2, and the display is read back from vtecbyte - 1.
		/// </summary>
		private void vtecdisbox_Leave(object sender, System.EventArgs e) {

			int i, cur, num, disengage;

			cur = ((VT0Ecu)rom).getVtecDisengage(vtecbyte-1);
			disengage = getBoxVal(vtecdisbox);

			if (cur != disengage) {
				if (disengage <= 0) {
					vtecdisbox.Text = cur.ToString();
				}
				else {
					for (i=0, num=numvtec/2; i<num; i++) {
						((VT0Ecu)rom).setVtecDisengage(i<<1, disengage);
					}
					cur = ((VT0Ecu)rom).getVtecDisengage(vtecbyte-1);
					vtecdisbox.Text = cur.ToString();
				}
			}
		}

		/// <summary>
		/// Launch speed commit, with the same compare, reject and read-back pattern, but any
		/// positive value is accepted.
		/// </summary>
		private void launchspeedbox_Leave(object sender, System.EventArgs e) {

			int cur, speed;

			cur = ((VT0Ecu)rom).getLaunchSpeed();
			speed = getBoxVal(launchSpeedBox);

			if (cur != speed) {
				if (speed <= 0) {
					launchSpeedBox.Text = cur.ToString();
				}
				else {
					((VT0Ecu)rom).setLaunchSpeed(speed);
					cur = ((VT0Ecu)rom).getLaunchSpeed();
					launchSpeedBox.Text = cur.ToString();
				}
			}
		}

		/// <summary>
		/// Launch RPM commit, with the same rules as the speed box. Unlike the rev limit, it has no
		/// 1000 floor.
		/// </summary>
		private void launchrevbox_Leave(object sender, System.EventArgs e) {

			int cur, rev;

			cur = ((VT0Ecu)rom).getLaunchRpm();
			rev = getBoxVal(launchRpmBox);

			if (cur != rev) {
				if (rev <= 0) {
					launchRpmBox.Text = cur.ToString();
				}
				else {
					((VT0Ecu)rom).setLaunchRpm(rev);
					cur = ((VT0Ecu)rom).getLaunchRpm();
					launchRpmBox.Text = cur.ToString();
				}
			}
		}

		/// <summary>
		/// Each toggle handler passes the negation of Checked. A checked box means the check or
		/// feature is active, so unchecking it asks the ROM to disable it.
		/// </summary>
		private void vsscheck_CheckStateChanged(object sender, System.EventArgs e) {
			((VT0Ecu)rom).disableVssCheck(!vssCheck.Checked);
		}
		private void tempcheck_CheckStateChanged(object sender, System.EventArgs e) {
			((VT0Ecu)rom).disableTempCheck(!tempCheck.Checked);
		}
		private void pscheck_CheckStateChanged(object sender, System.EventArgs e) {
			((VT0Ecu)rom).disablePsCheck(!psCheck.Checked);
		}
		private void celcheck_CheckStateChanged(object sender, System.EventArgs e) {
			((VT0Ecu)rom).disableCelCheck(!celCheck.Checked);
		}
		private void knock_CheckStateChanged(object sender, System.EventArgs e) {
			((VT0Ecu)rom).disableKnockSensor(!knock.Checked);
		}
		private void o2sensors_CheckStateChanged(object sender, System.EventArgs e) {
			((VT0Ecu)rom).disableOxygenSensors(!o2sensors.Checked);
		}
		private void o2sensor2_CheckStateChanged(object sender, System.EventArgs e) {
			((VT0Ecu)rom).disable2ndOxygenSensor(!o2sensor2.Checked);
		}

		/// <summary>
		/// Checking writes the disable flag first and only then rebuilds the list, so
		/// enableDisCodesGroup reads the ROM after the change. Unchecking clears the list and greys
		/// its controls.
		/// </summary>
		private void discodes_CheckStateChanged(object sender, System.EventArgs e) {

			if (discodes.Checked) {
				((VT0Ecu)rom).disableCodes(true);
				enableDisCodesGroup();
			}
			else {
				discodesbox.Items.Clear();
				((VT0Ecu)rom).disableCodes(false);
				discodesbox.Enabled = false;
				discodesadd.Enabled = false;
				discodesrem.Enabled = false;
			}
		}

		private void checksum_CheckStateChanged(object sender, System.EventArgs e) {
			((VT0Ecu)rom).disableChecksum(!checksum.Checked);
		}

		private void speedlimiter_CheckStateChanged(object sender, System.EventArgs e) {
			((VT0Ecu)rom).disableSpeedLimiter(!speedlimiter.Checked);
		}

		/// <summary>
		/// Enter commits the box at once through the Leave logic. Null sender and args are passed
		/// because the Leave handlers do not use them.
		/// </summary>
		private void launchspeed_KeyPress(object sender, KeyPressEventArgs e) {
			if (e.KeyChar == '\r') {
				launchspeedbox_Leave(null, null);
			}
		}

		private void launchrev_KeyPress(object sender, KeyPressEventArgs e) {
			if (e.KeyChar == '\r') {
				launchrevbox_Leave(null, null);
			}
		}

		/// <summary>
		/// Same Enter shortcut for the rev limit and restart boxes.
		/// </summary>
		private void rev_KeyPress(object sender, KeyPressEventArgs e) {
			if (e.KeyChar == '\r') {
				revbox_Leave(null, null);
			}
		}

		private void restart_KeyPress(object sender, KeyPressEventArgs e) {
			if (e.KeyChar == '\r') {
				restartbox_Leave(null, null);
			}
		}

		/// <summary>
		/// Same Enter shortcut for the VTEC boxes. The value is still written to every engage or
		/// disengage index.
		/// </summary>
		private void vtecen_KeyPress(object sender, KeyPressEventArgs e) {
			if (e.KeyChar == '\r') {
				vtecenbox_Leave(null, null);
			}
		}

		private void vtecdis_KeyPress(object sender, KeyPressEventArgs e) {
			if (e.KeyChar == '\r') {
				vtecdisbox_Leave(null, null);
			}
		}
	}
}
