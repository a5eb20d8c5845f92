/*
 * Dialog that edits the datalogger settings: sample interval in milliseconds, secondary O2 sensor,
 * map trace and units. On load it reads the saved values from AppSettings through Common and
 * pushes them into the controls with the set methods. OK reads them back with the get methods,
 * stores each as a string and closes the form. The O2 choice gates the AFR trace: picking the
 * first entry disables AFR and resets the trace to Nothing.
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
		/// These values match the positions of the built-in entries in o2box, so a sensor constant
		/// is also its combo box index.
		/// </summary>
		public const int STOCKO2 = 0;
		public const int TENARROW = 1;
		public const int TEWIDEABND = 2;
		public const int INNOVATELM1 = 3;
		public const int ZEITRONIX = 4;
		public const int PLX = 5;

		/// <summary>
		/// Match the values DigiDash.getUnits returns, 0 for SAE and 1 for metric.
		/// </summary>
		public const int METRIC = 1;
		public const int SAE = 0;

		/// <summary>
		/// Also used as indexes into the traces array in okbutton_Click, so 0, 1 and 2 map to
		/// "none", "afr" and "knock".
		/// </summary>
		public const int NOTRACE = 0;
		public const int AFRTRACE = 1;
		public const int KNOCKTRACE = 2;

		private System.Windows.Forms.GroupBox tracegroup;
		private System.Windows.Forms.RadioButton mtknock;
		private System.Windows.Forms.RadioButton mtafr;
		private System.Windows.Forms.ComboBox o2box;
		private System.Windows.Forms.RadioButton mtnothing;
		private System.Windows.Forms.GroupBox o2group;
		private System.Windows.Forms.GroupBox logopgroup;
		private System.Windows.Forms.Button okbutton;
		private System.Windows.Forms.Label intervallabel;
		private System.Windows.Forms.TextBox sampleinterval;
		private System.Windows.Forms.GroupBox unitsgroup;
		private System.Windows.Forms.RadioButton sae;
		private System.Windows.Forms.RadioButton metric;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DatalogOptions()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Selecting index 0 here fires o2box_SelectedIndexChanged, which leaves AFR trace
			// disabled until a sensor other than the first is chosen.
			o2box.SelectedIndex = 0;
		}

		//the O2 types that scripts add to the logger follow the built in ones
		public DatalogOptions(string[] extraO2) : this()
		{
			// Script sensors are appended after the six built-in ones, so their indexes start at
			// 6.
			if(extraO2 != null)
				o2box.Items.AddRange(extraO2);
		}

		public void setInterval(int inter)
		{
			sampleinterval.Text = inter.ToString();
		}

		public void setO2Type(int type)
		{
			// Index 0 and out-of-range values leave the current selection alone, which is the
			// constructor's index 0.
			if(type > 0 && type < o2box.Items.Count)
				o2box.SelectedIndex = type;
		}

		public int getO2Type()
		{
			int temp = o2box.SelectedIndex;
		
			if(temp >= o2box.Items.Count)
				return -1; //error
			else return temp;
		}

		public void setUnitsType(int type){
			if(type == SAE)
				sae.Checked = true;
			else if(type == METRIC)
				metric.Checked = true;
		}

		/// <summary>
		/// Falls back to SAE when neither button is checked.
		/// </summary>
		public int getUnitsType(){
			if( sae.Checked == true )
				return SAE;
			else if (metric.Checked == true)
				return METRIC;
			return SAE; // default to SAE
		}

		public void setTraceType(int type)
		{
			if( type == NOTRACE)
				mtnothing.Checked = true;
			else if ( type == AFRTRACE )
				mtafr.Checked = true;
			else if ( type == KNOCKTRACE)
				mtknock.Checked = true;
		}

		public int getInterval()
		{
			return Convert.ToInt32(sampleinterval.Text);
		}

		// show the saved options
		private void DatalogOptions_Load(object sender, System.EventArgs e)
		{
			AppSettings reg = new AppSettings();
			// The O2 type is set before the trace so that the selection handler, which can force
			// Nothing, runs before the saved trace is applied.
			string str = Common.getParam("logTrace", reg).ToLower();
			setInterval(Common.getIntParam("logInterval", reg));
			setO2Type(Common.getIntParam("logSensor", reg));
			if(str.Equals("afr"))
				setTraceType(AFRTRACE);
			else if(str.Equals("knock"))
				setTraceType(KNOCKTRACE);
			else
				setTraceType(NOTRACE);
			if(Common.getParam("logUnits", reg).ToLower().Equals("metric"))
				setUnitsType(METRIC);
			else
				setUnitsType(SAE);
		}

		// save the options
		private void okbutton_Click(object sender, System.EventArgs e)
		{
			AppSettings reg = new AppSettings();
			string[] traces = {"none", "afr", "knock"};
			// An emptied interval box is refilled with the saved value so an empty string is never
			// stored.
			if(sampleinterval.Text.Equals(""))
				setInterval(Common.getIntParam("logInterval", reg));
			Common.setParam("logInterval", sampleinterval.Text, reg);
			Common.setParam("logSensor", getO2Type().ToString(), reg);
			// getTraceType returns 0 to 2, which indexes the three names above; these names are
			// the ones the load handler recognises.
			Common.setParam("logTrace", traces[getTraceType()], reg);
			Common.setParam("logUnits", getUnitsType() == METRIC ? "metric" : "sae", reg);
			Close();
		}

		/// <summary>
		/// Falls back to NOTRACE when no button is checked.
		/// </summary>
		public int getTraceType()
		{
			if(mtnothing.Checked == true)
				return NOTRACE;
			else if(mtafr.Checked == true)
				return AFRTRACE;
			else if (mtknock.Checked == true)
				return KNOCKTRACE;
			return NOTRACE; //default
		}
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
            this.o2group = new System.Windows.Forms.GroupBox();
            this.o2box = new System.Windows.Forms.ComboBox();
            this.logopgroup = new System.Windows.Forms.GroupBox();
            this.sampleinterval = new System.Windows.Forms.TextBox();
            this.intervallabel = new System.Windows.Forms.Label();
            this.okbutton = new System.Windows.Forms.Button();
            this.unitsgroup = new System.Windows.Forms.GroupBox();
            this.metric = new System.Windows.Forms.RadioButton();
            this.sae = new System.Windows.Forms.RadioButton();
            this.tracegroup = new System.Windows.Forms.GroupBox();
            this.mtknock = new System.Windows.Forms.RadioButton();
            this.mtafr = new System.Windows.Forms.RadioButton();
            this.mtnothing = new System.Windows.Forms.RadioButton();
            this.o2group.SuspendLayout();
            this.logopgroup.SuspendLayout();
            this.unitsgroup.SuspendLayout();
            this.tracegroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // o2group
            // 
            this.o2group.Controls.Add(this.o2box);
            this.o2group.Location = new System.Drawing.Point(160, 8);
            this.o2group.Name = "o2group";
            this.o2group.Size = new System.Drawing.Size(216, 48);
            this.o2group.TabIndex = 0;
            this.o2group.TabStop = false;
            this.o2group.Text = "Secondary O2 Input";
            // 
            // o2box
            // 
            this.o2box.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.o2box.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.o2box.Items.AddRange(new object[] {
            "Stock O2",
            "Techedge Narrow Signal",
            "Techedge 2A0 WB",
            "Innovate LM-1",
            "Zeitronix Zt-2 ",
            "PLX"});
            this.o2box.Location = new System.Drawing.Point(24, 16);
            this.o2box.Name = "o2box";
            this.o2box.Size = new System.Drawing.Size(168, 21);
            this.o2box.TabIndex = 5;
            this.o2box.SelectedIndexChanged += new System.EventHandler(this.o2box_SelectedIndexChanged);
            // 
            // logopgroup
            // 
            this.logopgroup.Controls.Add(this.sampleinterval);
            this.logopgroup.Controls.Add(this.intervallabel);
            this.logopgroup.Location = new System.Drawing.Point(8, 8);
            this.logopgroup.Name = "logopgroup";
            this.logopgroup.Size = new System.Drawing.Size(144, 80);
            this.logopgroup.TabIndex = 1;
            this.logopgroup.TabStop = false;
            this.logopgroup.Text = "Logger Operation";
            // 
            // sampleinterval
            // 
            this.sampleinterval.Location = new System.Drawing.Point(16, 40);
            this.sampleinterval.Name = "sampleinterval";
            this.sampleinterval.Size = new System.Drawing.Size(104, 20);
            this.sampleinterval.TabIndex = 1;
            this.sampleinterval.Text = "";
            this.sampleinterval.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sampleinterval_KeyPress);
            // 
            // intervallabel
            // 
            this.intervallabel.Location = new System.Drawing.Point(8, 24);
            this.intervallabel.Name = "intervallabel";
            this.intervallabel.Size = new System.Drawing.Size(120, 16);
            this.intervallabel.TabIndex = 0;
            this.intervallabel.Text = "Sample Interval (ms):";
            // 
            // okbutton
            // 
            this.okbutton.Location = new System.Drawing.Point(256, 176);
            this.okbutton.Name = "okbutton";
            this.okbutton.Size = new System.Drawing.Size(120, 32);
            this.okbutton.TabIndex = 2;
            this.okbutton.Text = "OK";
            this.okbutton.Click += new System.EventHandler(this.okbutton_Click);
            // 
            // unitsgroup
            // 
            this.unitsgroup.Controls.Add(this.metric);
            this.unitsgroup.Controls.Add(this.sae);
            this.unitsgroup.Location = new System.Drawing.Point(8, 96);
            this.unitsgroup.Name = "unitsgroup";
            this.unitsgroup.Size = new System.Drawing.Size(144, 56);
            this.unitsgroup.TabIndex = 3;
            this.unitsgroup.TabStop = false;
            this.unitsgroup.Text = "Units";
            // 
            // metric
            // 
            this.metric.Location = new System.Drawing.Point(72, 24);
            this.metric.Name = "metric";
            this.metric.Size = new System.Drawing.Size(56, 16);
            this.metric.TabIndex = 1;
            this.metric.Text = "Metric";
            // 
            // sae
            // 
            this.sae.Checked = true;
            this.sae.Location = new System.Drawing.Point(16, 24);
            this.sae.Name = "sae";
            this.sae.Size = new System.Drawing.Size(48, 16);
            this.sae.TabIndex = 0;
            this.sae.TabStop = true;
            this.sae.Text = "SAE";
            // 
            // tracegroup
            // 
            this.tracegroup.Controls.Add(this.mtknock);
            this.tracegroup.Controls.Add(this.mtafr);
            this.tracegroup.Controls.Add(this.mtnothing);
            this.tracegroup.Location = new System.Drawing.Point(160, 64);
            this.tracegroup.Name = "tracegroup";
            this.tracegroup.Size = new System.Drawing.Size(216, 88);
            this.tracegroup.TabIndex = 4;
            this.tracegroup.TabStop = false;
            this.tracegroup.Text = "Map Trace";
            // 
            // mtknock
            // 
            this.mtknock.Enabled = false;
            this.mtknock.Location = new System.Drawing.Point(80, 64);
            this.mtknock.Name = "mtknock";
            this.mtknock.Size = new System.Drawing.Size(64, 16);
            this.mtknock.TabIndex = 2;
            this.mtknock.Text = "Knock";
            // 
            // mtafr
            // 
            this.mtafr.Location = new System.Drawing.Point(80, 40);
            this.mtafr.Name = "mtafr";
            this.mtafr.Size = new System.Drawing.Size(56, 16);
            this.mtafr.TabIndex = 1;
            this.mtafr.Text = "AFR";
            // 
            // mtnothing
            // 
            this.mtnothing.Checked = true;
            this.mtnothing.Location = new System.Drawing.Point(80, 16);
            this.mtnothing.Name = "mtnothing";
            this.mtnothing.Size = new System.Drawing.Size(64, 16);
            this.mtnothing.TabIndex = 0;
            this.mtnothing.TabStop = true;
            this.mtnothing.Text = "Nothing";
            this.mtnothing.CheckedChanged += new System.EventHandler(this.mtnothing_CheckedChanged);
            // 
            // DatalogOptions
            // 
            this.AcceptButton = this.okbutton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(386, 216);
            this.ControlBox = false;
            this.Controls.Add(this.tracegroup);
            this.Controls.Add(this.unitsgroup);
            this.Controls.Add(this.okbutton);
            this.Controls.Add(this.logopgroup);
            this.Controls.Add(this.o2group);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DatalogOptions";
            this.ShowInTaskbar = false;
            this.Text = "Datalogger Options";
            this.Load += new System.EventHandler(this.DatalogOptions_Load);
            this.o2group.ResumeLayout(false);
            this.logopgroup.ResumeLayout(false);
            this.unitsgroup.ResumeLayout(false);
            this.tracegroup.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		private void radioButton2_CheckedChanged(object sender, System.EventArgs e)
		{
		
		}

		// enable/disable AFR Trace
		private void o2box_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Any sensor past the first entry, built-in or script-added, allows AFR trace.
			if(o2box.SelectedIndex > 0 )
			{  // we can do afr trace
				mtafr.Enabled = true;
			}
			else
			{
				mtnothing.Checked = true;
				mtafr.Enabled = false;
			}
		
		}

		private void mtnothing_CheckedChanged(object sender, System.EventArgs e)
		{
		
		}

		private void sampleinterval_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Keeps only digits 0 to 9 and backspace (char 8), so typed text stays a plain
			// non-negative number.
			if( e.KeyChar < '0' || e.KeyChar > '9' ) // not a valid digit
				if(e.KeyChar != (char)8)	// unless it's BACKSPACE
					e.Handled = true; //don't allow it
		
		}
	}
}
