/*
 * Lets callers load and read the datalogger settings shown on this two-tab dialog, using the
 * integer codes declared below. Setters copy values into the controls, and getters turn the
 * control state back into those codes. Change handlers keep dependent controls consistent. The
 * trace-type radios follow the "In Logger" box and the chosen sensor. The auto-start box switches
 * its condition groups and the new-file option. Typed keys in the numeric boxes are passed through
 * Common's key-press helpers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace zaldaria
{
	public partial class DatalogOptions : System.Windows.Forms.Form
	{

		/// <summary>
		/// Sensor codes double as o2box item indexes, so they must stay in the same order as the
		/// Items list built in InitializeComponent (index 0 through 5).
		/// </summary>
		public const int STOCKO2 = 0;
		public const int TENARROW = 1;
		public const int TEWIDEABND = 2;
		public const int INNOVATELM1 = 3;
		public const int ZEITRONIX = 4;
		public const int PLX = 5;

		/// <summary>
		/// Highest sensor code that setO2Type accepts; it must equal the last o2box index.
		/// </summary>
		public const int WBMAX = 5;

		public const int METRIC = 1;
		public const int SAE = 0;

		public const int MIXAFR = 0;
		public const int MIXLAMBDA = 1;

		public const int NOTRACE = 0;
		public const int AFRTRACE = 1;
		public const int KNOCKTRACE = 2;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label speedstoplab;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label speedlab;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TabPage autoStartPage;
		private System.Windows.Forms.GroupBox startGrp;
		private System.Windows.Forms.TextBox tpsBox;
		private System.Windows.Forms.TextBox speedbox;
		private System.Windows.Forms.TextBox rpmbox;
		private System.Windows.Forms.GroupBox stopnGrp;
		private System.Windows.Forms.TextBox rpmstopbox;
		private System.Windows.Forms.TextBox tespeedstopbox;
		private System.Windows.Forms.TextBox tpsstopbox;
		private System.Windows.Forms.GroupBox genGrp;
		private System.Windows.Forms.CheckBox asEnabled;
		private System.Windows.Forms.CheckBox newFile;
		private System.Windows.Forms.Button okbutton;
		private System.Windows.Forms.GroupBox tracegroup;
		private System.Windows.Forms.RadioButton mtknock;
		private System.Windows.Forms.RadioButton mtafr;
		private System.Windows.Forms.RadioButton mtnothing;
		private System.Windows.Forms.GroupBox unitsgroup;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage genOptions;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox sampleinterval;
		private System.Windows.Forms.Label samplelabel;
		private System.Windows.Forms.ComboBox o2box;
		private System.Windows.Forms.RadioButton sae1;
		private System.Windows.Forms.RadioButton metric;
		private System.Windows.Forms.CheckBox traceEnabled;
		private System.Windows.Forms.Label addlab;
		private System.Windows.Forms.TextBox compAdd;
		private System.Windows.Forms.GroupBox o2Comp;
		private System.Windows.Forms.Label multlab;
		private System.Windows.Forms.TextBox compMult;
		private System.Windows.Forms.Button comphelp;
		private System.Windows.Forms.GroupBox mixtUnitGrp;
		private System.Windows.Forms.RadioButton afrUnit;
		private System.Windows.Forms.RadioButton lambdaUnit;
		private System.Windows.Forms.CheckBox chkMapTInRom;
		private System.Windows.Forms.CheckBox chkInterpTrace;
		private System.Windows.Forms.GroupBox grpOther;
		private System.Windows.Forms.TextBox txtNumTimeoutErrors;
		private System.Windows.Forms.Label labNumTries;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
	

		public bool addTabPage(TabPage newpage)
		{
			// A null page is rejected with false and nothing is added to the tab control.
			if (newpage == null) return false;
			tabControl1.TabPages.Add(newpage);
			return true;
		}

		public void setInterval(int inter)
		{
			sampleinterval.Text = inter.ToString();
		}

		public void setO2Type(int type)
		{
			// Codes outside 0..WBMAX leave the current selection unchanged; for example,
			// setO2Type(6) does nothing.
			if (type >= STOCKO2 & type <= WBMAX)
			{
				o2box.SelectedIndex = type;
			}
		}
		
		public int getO2Type()
		{
			// Returns -1 while the combo box has no selection, which matches none of the sensor
			// codes.
			return o2box.SelectedIndex;
		}

		public void setUnitsType(int type)
		{
			if ( type == SAE )
				sae1.Checked = true;
			else if (type == METRIC )
				metric.Checked = true;
		
			// Runs even for an unknown code, so the labels are refreshed from whichever units
			// radio is already checked.
			setSpeedLabels(sae1.Checked);
		}

		public int getUnitsType()
		{
			if (sae1.Checked == true) return SAE;
			if (metric.Checked == true) return METRIC;
			// Neither units radio is checked by the designer, so an untouched form reports SAE.
			return SAE;
		}

		public bool isMapTraceEnabled() {return traceEnabled.Checked;}
		public bool isRomTraceEnabled() {return chkMapTInRom.Checked;}
		public bool isIntepTraceEnabled() {return chkInterpTrace.Checked;}
		

		public void setTraceType(int type)
		{
			if ( type == NOTRACE )
				mtnothing.Checked = true;
			
			else if ( type == AFRTRACE)
				mtafr.Checked = true;
	
			else if ( type == KNOCKTRACE)
				mtknock.Checked = true;
		}

		public int getTraceType()
		{
	
			if (mtnothing.Checked) return NOTRACE;
			if (mtafr.Checked) return AFRTRACE;
			if (mtknock.Checked) return KNOCKTRACE;
			// With no trace radio checked this returns 0, which is the same value as NOTRACE.
			return 0;
		}
	
		/// <summary>
		/// Any state other than AFR checked, including neither radio checked, reports MIXLAMBDA.
		/// </summary>
		public int getMixtureUnits() { return afrUnit.Checked ? MIXAFR : MIXLAMBDA;}



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.okbutton = new System.Windows.Forms.Button();
			this.tracegroup = new System.Windows.Forms.GroupBox();
			this.chkInterpTrace = new System.Windows.Forms.CheckBox();
			this.chkMapTInRom = new System.Windows.Forms.CheckBox();
			this.traceEnabled = new System.Windows.Forms.CheckBox();
			this.mtknock = new System.Windows.Forms.RadioButton();
			this.mtafr = new System.Windows.Forms.RadioButton();
			this.mtnothing = new System.Windows.Forms.RadioButton();
			this.unitsgroup = new System.Windows.Forms.GroupBox();
			this.sae1 = new System.Windows.Forms.RadioButton();
			this.metric = new System.Windows.Forms.RadioButton();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.genOptions = new System.Windows.Forms.TabPage();
			this.grpOther = new System.Windows.Forms.GroupBox();
			this.labNumTries = new System.Windows.Forms.Label();
			this.txtNumTimeoutErrors = new System.Windows.Forms.TextBox();
			this.mixtUnitGrp = new System.Windows.Forms.GroupBox();
			this.lambdaUnit = new System.Windows.Forms.RadioButton();
			this.afrUnit = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.o2Comp = new System.Windows.Forms.GroupBox();
			this.comphelp = new System.Windows.Forms.Button();
			this.compMult = new System.Windows.Forms.TextBox();
			this.multlab = new System.Windows.Forms.Label();
			this.addlab = new System.Windows.Forms.Label();
			this.compAdd = new System.Windows.Forms.TextBox();
			this.o2box = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.sampleinterval = new System.Windows.Forms.TextBox();
			this.samplelabel = new System.Windows.Forms.Label();
			this.autoStartPage = new System.Windows.Forms.TabPage();
			this.genGrp = new System.Windows.Forms.GroupBox();
			this.newFile = new System.Windows.Forms.CheckBox();
			this.asEnabled = new System.Windows.Forms.CheckBox();
			this.startGrp = new System.Windows.Forms.GroupBox();
			this.rpmbox = new System.Windows.Forms.TextBox();
			this.speedbox = new System.Windows.Forms.TextBox();
			this.tpsBox = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.speedlab = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.stopnGrp = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.speedstoplab = new System.Windows.Forms.Label();
			this.rpmstopbox = new System.Windows.Forms.TextBox();
			this.tespeedstopbox = new System.Windows.Forms.TextBox();
			this.tpsstopbox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tracegroup.SuspendLayout();
			this.unitsgroup.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.genOptions.SuspendLayout();
			this.grpOther.SuspendLayout();
			this.mixtUnitGrp.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.o2Comp.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.autoStartPage.SuspendLayout();
			this.genGrp.SuspendLayout();
			this.startGrp.SuspendLayout();
			this.stopnGrp.SuspendLayout();
			this.SuspendLayout();
			// 
			// okbutton
			// 
			this.okbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okbutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.okbutton.Location = new System.Drawing.Point(278, 358);
			this.okbutton.Name = "okbutton";
			this.okbutton.Size = new System.Drawing.Size(120, 32);
			this.okbutton.TabIndex = 2;
			this.okbutton.Text = "OK";
			this.okbutton.Click += new System.EventHandler(this.okbutton_Click);
			// 
			// tracegroup
			// 
			this.tracegroup.Controls.Add(this.chkInterpTrace);
			this.tracegroup.Controls.Add(this.chkMapTInRom);
			this.tracegroup.Controls.Add(this.traceEnabled);
			this.tracegroup.Controls.Add(this.mtknock);
			this.tracegroup.Controls.Add(this.mtafr);
			this.tracegroup.Controls.Add(this.mtnothing);
			this.tracegroup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.tracegroup.Location = new System.Drawing.Point(8, 88);
			this.tracegroup.Name = "tracegroup";
			this.tracegroup.Size = new System.Drawing.Size(160, 120);
			this.tracegroup.TabIndex = 4;
			this.tracegroup.TabStop = false;
			this.tracegroup.Text = "Map Trace";
			// 
			// chkInterpTrace
			// 
			this.chkInterpTrace.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkInterpTrace.Location = new System.Drawing.Point(16, 96);
			this.chkInterpTrace.Name = "chkInterpTrace";
			this.chkInterpTrace.Size = new System.Drawing.Size(128, 16);
			this.chkInterpTrace.TabIndex = 5;
			this.chkInterpTrace.Text = "Interpolation Trace";
			// 
			// chkMapTInRom
			// 
			this.chkMapTInRom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkMapTInRom.Location = new System.Drawing.Point(16, 72);
			this.chkMapTInRom.Name = "chkMapTInRom";
			this.chkMapTInRom.Size = new System.Drawing.Size(64, 16);
			this.chkMapTInRom.TabIndex = 4;
			this.chkMapTInRom.Text = "In Rom";
			this.chkMapTInRom.CheckedChanged += new System.EventHandler(this.chkMapTInRom_CheckedChanged);
			// 
			// traceEnabled
			// 
			this.traceEnabled.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.traceEnabled.Location = new System.Drawing.Point(16, 32);
			this.traceEnabled.Name = "traceEnabled";
			this.traceEnabled.Size = new System.Drawing.Size(72, 16);
			this.traceEnabled.TabIndex = 0;
			this.traceEnabled.Text = "In Logger";
			this.traceEnabled.CheckedChanged += new System.EventHandler(this.traceEnabled_CheckedChanged);
			// 
			// mtknock
			// 
			this.mtknock.Enabled = false;
			this.mtknock.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.mtknock.Location = new System.Drawing.Point(88, 48);
			this.mtknock.Name = "mtknock";
			this.mtknock.Size = new System.Drawing.Size(64, 16);
			this.mtknock.TabIndex = 3;
			this.mtknock.Text = "Knock";
			// 
			// mtafr
			// 
			this.mtafr.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.mtafr.Location = new System.Drawing.Point(88, 32);
			this.mtafr.Name = "mtafr";
			this.mtafr.Size = new System.Drawing.Size(64, 16);
			this.mtafr.TabIndex = 2;
			this.mtafr.Text = "Mixture";
			// 
			// mtnothing
			// 
			this.mtnothing.Checked = true;
			this.mtnothing.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.mtnothing.Location = new System.Drawing.Point(88, 16);
			this.mtnothing.Name = "mtnothing";
			this.mtnothing.Size = new System.Drawing.Size(64, 16);
			this.mtnothing.TabIndex = 1;
			this.mtnothing.TabStop = true;
			this.mtnothing.Text = "Nothing";
			// 
			// unitsgroup
			// 
			this.unitsgroup.Controls.Add(this.sae1);
			this.unitsgroup.Controls.Add(this.metric);
			this.unitsgroup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.unitsgroup.Location = new System.Drawing.Point(8, 216);
			this.unitsgroup.Name = "unitsgroup";
			this.unitsgroup.Size = new System.Drawing.Size(160, 40);
			this.unitsgroup.TabIndex = 3;
			this.unitsgroup.TabStop = false;
			this.unitsgroup.Text = "Units";
			// 
			// sae1
			// 
			this.sae1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.sae1.Location = new System.Drawing.Point(24, 16);
			this.sae1.Name = "sae1";
			this.sae1.Size = new System.Drawing.Size(48, 16);
			this.sae1.TabIndex = 0;
			this.sae1.Text = "SAE";
			this.sae1.CheckedChanged += new System.EventHandler(this.sae1_CheckedChanged);
			// 
			// metric
			// 
			this.metric.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.metric.Location = new System.Drawing.Point(80, 16);
			this.metric.Name = "metric";
			this.metric.Size = new System.Drawing.Size(56, 16);
			this.metric.TabIndex = 1;
			this.metric.Text = "Metric";
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.genOptions);
			this.tabControl1.Controls.Add(this.autoStartPage);
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(406, 350);
			this.tabControl1.TabIndex = 3;
			// 
			// genOptions
			// 
			this.genOptions.Controls.Add(this.grpOther);
			this.genOptions.Controls.Add(this.mixtUnitGrp);
			this.genOptions.Controls.Add(this.groupBox2);
			this.genOptions.Controls.Add(this.groupBox1);
			this.genOptions.Controls.Add(this.unitsgroup);
			this.genOptions.Controls.Add(this.tracegroup);
			this.genOptions.Location = new System.Drawing.Point(4, 22);
			this.genOptions.Name = "genOptions";
			this.genOptions.Size = new System.Drawing.Size(398, 324);
			this.genOptions.TabIndex = 0;
			this.genOptions.Text = "General";
			// 
			// grpOther
			// 
			this.grpOther.Controls.Add(this.labNumTries);
			this.grpOther.Controls.Add(this.txtNumTimeoutErrors);
			this.grpOther.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.grpOther.Location = new System.Drawing.Point(8, 264);
			this.grpOther.Name = "grpOther";
			this.grpOther.Size = new System.Drawing.Size(384, 56);
			this.grpOther.TabIndex = 8;
			this.grpOther.TabStop = false;
			this.grpOther.Text = "Other";
			// 
			// labNumTries
			// 
			this.labNumTries.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.labNumTries.Location = new System.Drawing.Point(136, 24);
			this.labNumTries.Name = "labNumTries";
			this.labNumTries.Size = new System.Drawing.Size(160, 16);
			this.labNumTries.TabIndex = 1;
			this.labNumTries.Text = "errors before logger times out";
			this.labNumTries.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtNumTimeoutErrors
			// 
			this.txtNumTimeoutErrors.Location = new System.Drawing.Point(88, 24);
			this.txtNumTimeoutErrors.Name = "txtNumTimeoutErrors";
			this.txtNumTimeoutErrors.Size = new System.Drawing.Size(40, 20);
			this.txtNumTimeoutErrors.TabIndex = 0;
			this.txtNumTimeoutErrors.Text = "";
			this.txtNumTimeoutErrors.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.box_KeyPress);
			// 
			// mixtUnitGrp
			// 
			this.mixtUnitGrp.Controls.Add(this.lambdaUnit);
			this.mixtUnitGrp.Controls.Add(this.afrUnit);
			this.mixtUnitGrp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.mixtUnitGrp.Location = new System.Drawing.Point(176, 216);
			this.mixtUnitGrp.Name = "mixtUnitGrp";
			this.mixtUnitGrp.Size = new System.Drawing.Size(216, 40);
			this.mixtUnitGrp.TabIndex = 7;
			this.mixtUnitGrp.TabStop = false;
			this.mixtUnitGrp.Text = "Mixture Unit";
			// 
			// lambdaUnit
			// 
			this.lambdaUnit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lambdaUnit.Location = new System.Drawing.Point(120, 16);
			this.lambdaUnit.Name = "lambdaUnit";
			this.lambdaUnit.Size = new System.Drawing.Size(64, 16);
			this.lambdaUnit.TabIndex = 1;
			this.lambdaUnit.Text = "Lambda";
			// 
			// afrUnit
			// 
			this.afrUnit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.afrUnit.Location = new System.Drawing.Point(40, 16);
			this.afrUnit.Name = "afrUnit";
			this.afrUnit.Size = new System.Drawing.Size(48, 16);
			this.afrUnit.TabIndex = 0;
			this.afrUnit.Text = "AFR";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.o2Comp);
			this.groupBox2.Controls.Add(this.o2box);
			this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.groupBox2.Location = new System.Drawing.Point(176, 16);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(216, 192);
			this.groupBox2.TabIndex = 6;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Oxygen Sensor";
			// 
			// o2Comp
			// 
			this.o2Comp.Controls.Add(this.comphelp);
			this.o2Comp.Controls.Add(this.compMult);
			this.o2Comp.Controls.Add(this.multlab);
			this.o2Comp.Controls.Add(this.addlab);
			this.o2Comp.Controls.Add(this.compAdd);
			this.o2Comp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.o2Comp.Location = new System.Drawing.Point(16, 72);
			this.o2Comp.Name = "o2Comp";
			this.o2Comp.Size = new System.Drawing.Size(184, 104);
			this.o2Comp.TabIndex = 3;
			this.o2Comp.TabStop = false;
			// 
			// comphelp
			// 
			this.comphelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.comphelp.Location = new System.Drawing.Point(112, 72);
			this.comphelp.Name = "comphelp";
			this.comphelp.Size = new System.Drawing.Size(56, 24);
			this.comphelp.TabIndex = 2;
			this.comphelp.Text = "Help";
			this.comphelp.Click += new System.EventHandler(this.comphelp_Click);
			// 
			// compMult
			// 
			this.compMult.Location = new System.Drawing.Point(24, 40);
			this.compMult.Name = "compMult";
			this.compMult.Size = new System.Drawing.Size(56, 20);
			this.compMult.TabIndex = 0;
			this.compMult.Text = "1";
			this.compMult.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.compMult_KeyPress);
			// 
			// multlab
			// 
			this.multlab.Location = new System.Drawing.Point(16, 24);
			this.multlab.Name = "multlab";
			this.multlab.Size = new System.Drawing.Size(56, 16);
			this.multlab.TabIndex = 3;
			this.multlab.Text = "Multiply";
			// 
			// addlab
			// 
			this.addlab.Location = new System.Drawing.Point(104, 24);
			this.addlab.Name = "addlab";
			this.addlab.Size = new System.Drawing.Size(56, 16);
			this.addlab.TabIndex = 4;
			this.addlab.Text = "Add";
			// 
			// compAdd
			// 
			this.compAdd.Location = new System.Drawing.Point(112, 40);
			this.compAdd.Name = "compAdd";
			this.compAdd.Size = new System.Drawing.Size(56, 20);
			this.compAdd.TabIndex = 1;
			this.compAdd.Text = "0";
			this.compAdd.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.compAdd_KeyPress);
			// 
			// o2box
			// 
			this.o2box.Items.AddRange(new object[] {
														"Stock O2",
														"TechEdge Narrow",
														"TechEdge 2A0",
														"Innovate LM-1",
														"Zeitronix",
														"PLX"});
			this.o2box.Location = new System.Drawing.Point(16, 24);
			this.o2box.Name = "o2box";
			this.o2box.Size = new System.Drawing.Size(184, 21);
			this.o2box.TabIndex = 0;
			this.o2box.SelectedIndexChanged += new System.EventHandler(this.o2box_SelectedIndexChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.sampleinterval);
			this.groupBox1.Controls.Add(this.samplelabel);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.groupBox1.Location = new System.Drawing.Point(8, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(160, 64);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Interval (ms)";
			// 
			// sampleinterval
			// 
			this.sampleinterval.Location = new System.Drawing.Point(40, 32);
			this.sampleinterval.Name = "sampleinterval";
			this.sampleinterval.Size = new System.Drawing.Size(80, 20);
			this.sampleinterval.TabIndex = 0;
			this.sampleinterval.Text = "";
			this.sampleinterval.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sampleinterval_KeyPress);
			// 
			// samplelabel
			// 
			this.samplelabel.Location = new System.Drawing.Point(32, 16);
			this.samplelabel.Name = "samplelabel";
			this.samplelabel.Size = new System.Drawing.Size(80, 16);
			this.samplelabel.TabIndex = 1;
			this.samplelabel.Text = "Interval (ms)";
			this.samplelabel.Visible = false;
			// 
			// autoStartPage
			// 
			this.autoStartPage.Controls.Add(this.genGrp);
			this.autoStartPage.Controls.Add(this.startGrp);
			this.autoStartPage.Controls.Add(this.stopnGrp);
			this.autoStartPage.Location = new System.Drawing.Point(4, 22);
			this.autoStartPage.Name = "autoStartPage";
			this.autoStartPage.Size = new System.Drawing.Size(398, 324);
			this.autoStartPage.TabIndex = 1;
			this.autoStartPage.Text = "Auto-Start";
			// 
			// genGrp
			// 
			this.genGrp.Controls.Add(this.newFile);
			this.genGrp.Controls.Add(this.asEnabled);
			this.genGrp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.genGrp.Location = new System.Drawing.Point(16, 152);
			this.genGrp.Name = "genGrp";
			this.genGrp.Size = new System.Drawing.Size(176, 160);
			this.genGrp.TabIndex = 7;
			this.genGrp.TabStop = false;
			this.genGrp.Text = "General";
			// 
			// newFile
			// 
			this.newFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.newFile.Location = new System.Drawing.Point(16, 56);
			this.newFile.Name = "newFile";
			this.newFile.Size = new System.Drawing.Size(144, 16);
			this.newFile.TabIndex = 1;
			this.newFile.Text = "Create new file on start";
			// 
			// asEnabled
			// 
			this.asEnabled.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.asEnabled.Location = new System.Drawing.Point(16, 32);
			this.asEnabled.Name = "asEnabled";
			this.asEnabled.Size = new System.Drawing.Size(128, 16);
			this.asEnabled.TabIndex = 0;
			this.asEnabled.Text = "Auto-Start Enabled";
			this.asEnabled.CheckedChanged += new System.EventHandler(this.asEnabled_CheckedChanged);
			// 
			// startGrp
			// 
			this.startGrp.Controls.Add(this.rpmbox);
			this.startGrp.Controls.Add(this.speedbox);
			this.startGrp.Controls.Add(this.tpsBox);
			this.startGrp.Controls.Add(this.label6);
			this.startGrp.Controls.Add(this.speedlab);
			this.startGrp.Controls.Add(this.label4);
			this.startGrp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.startGrp.Location = new System.Drawing.Point(16, 16);
			this.startGrp.Name = "startGrp";
			this.startGrp.Size = new System.Drawing.Size(176, 120);
			this.startGrp.TabIndex = 0;
			this.startGrp.TabStop = false;
			this.startGrp.Text = "Start Conditions";
			// 
			// rpmbox
			// 
			this.rpmbox.Location = new System.Drawing.Point(104, 88);
			this.rpmbox.Name = "rpmbox";
			this.rpmbox.Size = new System.Drawing.Size(48, 20);
			this.rpmbox.TabIndex = 5;
			this.rpmbox.Text = "";
			this.rpmbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.box_KeyPress);
			// 
			// speedbox
			// 
			this.speedbox.Location = new System.Drawing.Point(104, 56);
			this.speedbox.Name = "speedbox";
			this.speedbox.Size = new System.Drawing.Size(48, 20);
			this.speedbox.TabIndex = 2;
			this.speedbox.Text = "";
			this.speedbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.box_KeyPress);
			// 
			// tpsBox
			// 
			this.tpsBox.Location = new System.Drawing.Point(104, 24);
			this.tpsBox.Name = "tpsBox";
			this.tpsBox.Size = new System.Drawing.Size(48, 20);
			this.tpsBox.TabIndex = 0;
			this.tpsBox.Text = "";
			this.tpsBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.box_KeyPress);
			// 
			// label6
			// 
			this.label6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label6.Location = new System.Drawing.Point(16, 24);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(56, 16);
			this.label6.TabIndex = 11;
			this.label6.Text = "TPS(%)";
			// 
			// speedlab
			// 
			this.speedlab.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.speedlab.Location = new System.Drawing.Point(16, 56);
			this.speedlab.Name = "speedlab";
			this.speedlab.Size = new System.Drawing.Size(88, 16);
			this.speedlab.TabIndex = 12;
			this.speedlab.Text = "Speed";
			// 
			// label4
			// 
			this.label4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label4.Location = new System.Drawing.Point(16, 88);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(56, 16);
			this.label4.TabIndex = 13;
			this.label4.Text = "RPM";
			// 
			// stopnGrp
			// 
			this.stopnGrp.Controls.Add(this.label3);
			this.stopnGrp.Controls.Add(this.speedstoplab);
			this.stopnGrp.Controls.Add(this.rpmstopbox);
			this.stopnGrp.Controls.Add(this.tespeedstopbox);
			this.stopnGrp.Controls.Add(this.tpsstopbox);
			this.stopnGrp.Controls.Add(this.label1);
			this.stopnGrp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.stopnGrp.Location = new System.Drawing.Point(208, 16);
			this.stopnGrp.Name = "stopnGrp";
			this.stopnGrp.Size = new System.Drawing.Size(176, 120);
			this.stopnGrp.TabIndex = 6;
			this.stopnGrp.TabStop = false;
			this.stopnGrp.Text = "Stop Conditions";
			// 
			// label3
			// 
			this.label3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label3.Location = new System.Drawing.Point(16, 88);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 16);
			this.label3.TabIndex = 10;
			this.label3.Text = "RPM";
			// 
			// speedstoplab
			// 
			this.speedstoplab.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.speedstoplab.Location = new System.Drawing.Point(16, 56);
			this.speedstoplab.Name = "speedstoplab";
			this.speedstoplab.Size = new System.Drawing.Size(88, 16);
			this.speedstoplab.TabIndex = 9;
			this.speedstoplab.Text = "Speed";
			// 
			// rpmstopbox
			// 
			this.rpmstopbox.Location = new System.Drawing.Point(104, 88);
			this.rpmstopbox.Name = "rpmstopbox";
			this.rpmstopbox.Size = new System.Drawing.Size(48, 20);
			this.rpmstopbox.TabIndex = 5;
			this.rpmstopbox.Text = "";
			this.rpmstopbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.box_KeyPress);
			// 
			// tespeedstopbox
			// 
			this.tespeedstopbox.Location = new System.Drawing.Point(104, 56);
			this.tespeedstopbox.Name = "tespeedstopbox";
			this.tespeedstopbox.Size = new System.Drawing.Size(48, 20);
			this.tespeedstopbox.TabIndex = 2;
			this.tespeedstopbox.Text = "";
			this.tespeedstopbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.box_KeyPress);
			// 
			// tpsstopbox
			// 
			this.tpsstopbox.Location = new System.Drawing.Point(104, 24);
			this.tpsstopbox.Name = "tpsstopbox";
			this.tpsstopbox.Size = new System.Drawing.Size(48, 20);
			this.tpsstopbox.TabIndex = 0;
			this.tpsstopbox.Text = "";
			this.tpsstopbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.box_KeyPress);
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 8;
			this.label1.Text = "TPS(%)";
			// 
			// DatalogOptions
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(408, 397);
			this.ControlBox = false;
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.okbutton);
			this.Name = "DatalogOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Datalogger Options";
			this.Load += new System.EventHandler(this.DatalogOptions_Load);
			this.tracegroup.ResumeLayout(false);
			this.unitsgroup.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.genOptions.ResumeLayout(false);
			this.grpOther.ResumeLayout(false);
			this.mixtUnitGrp.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.o2Comp.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.autoStartPage.ResumeLayout(false);
			this.genGrp.ResumeLayout(false);
			this.startGrp.ResumeLayout(false);
			this.stopnGrp.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Setting the radio afterwards can also raise sae1_CheckedChanged, which updates the
		/// labels a second time from the new state.
		/// </summary>
		private void changeUnits(bool std)
		{
			setSpeedLabels(std);
			if (std == true) sae1.Checked = true;
			else metric.Checked = true;
		}

		private void o2box_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Does nothing while trace is off, so the radios stay disabled as
			// traceEnabled_CheckedChanged left them; mtknock is never changed here.
			if (traceEnabled.Checked)
			{
				
				if (o2box.SelectedIndex > 0)
				{
					mtnothing.Enabled = true;
					mtafr.Enabled = true;
				}
				else
				{
					// Index 0 (STOCKO2) forces "Nothing" and disables "Mixture". For example,
					// picking Stock O2 while Mixture is selected switches the trace type to
					// NOTRACE.
					mtnothing.Enabled = true;
					mtnothing.Checked = true;
					mtafr.Enabled = false;	
				}
			}
		}


		private void sampleinterval_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			Common.handleIntKeyPress ((TextBox)sender, e ,false);
		}

		private void traceEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			if (traceEnabled.Checked)
			{
				// Calls the sensor handler directly so the radios are re-enabled according to the
				// current sensor; that handler ignores its null arguments.
				o2box_SelectedIndexChanged(null,null);
			}
			else
			{
				mtafr.Enabled = false;
				mtnothing.Enabled = false;
			}
		}

		private void chkMapTInRom_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void compMult_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Uses the compMult field rather than sender and passes true, unlike decbox_KeyPress,
			// which passes false.
			Common.handleDoubleKeyPress(compMult,e, true);
		}

		private void compAdd_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Mirrors compMult_KeyPress for the additive field.
			Common.handleDoubleKeyPress(compAdd,e, true);
		}
		private void box_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			Common.handleIntKeyPress((TextBox)sender, e ,false);
		}

		private void decbox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			Common.handleDoubleKeyPress((TextBox)sender, e ,false);
		}

		private void sae1_CheckedChanged(object sender, System.EventArgs e)
		{
			setSpeedLabels(sae1.Checked); 
		}

		private void asEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unchecking disables both condition groups and the new-file box together, so their
			// values cannot be edited while auto-start is off.
			bool chk =asEnabled.Checked;
			startGrp.Enabled = chk;
			stopnGrp.Enabled = chk;
			newFile.Enabled = chk;
		}

	}
}
