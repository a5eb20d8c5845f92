/*
 * Serves as the shared base for the serial datalogger windows: a WinForms timer drives either live
 * sampling (runDL) or playback of a saved CSV log (runReplay), and the Log/Replay radio buttons
 * choose between them. Subclasses supply the ECU reads, the replay parsing and the start/stop
 * hooks, and on each tick they set the protected sample fields (curcol, currow, colinterp,
 * rowinterp, afr, curvtec). The base uses those fields to convert O2 readings and to nudge the
 * four fuel-map cells around the sample from the Fuel menu. When autotune is on, it also averages
 * measured AFR per cell and rewrites cells through setFuelCell. Script rules taken from the ROM
 * window run on every live sample and on every replayed row.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Security.Cryptography;
using System.IO;
 
namespace zaldaria
{
	public abstract partial class DataLogForm : System.Windows.Forms.Form
	{
		protected LogGridPage gridLog;
		protected DigiDash dash;
		protected System.Windows.Forms.Timer timer1;
		protected System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.MenuItem loggerAnalyze;
		
		protected child rom;
		protected DatalogCom comport;
		protected int parity;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem LoggerOptions;
		private System.Windows.Forms.MenuItem portsetupmenu;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton logOption;
		private System.Windows.Forms.RadioButton replayOption;
		private System.Windows.Forms.Button start;
		private System.Windows.Forms.Button portSetup;
		private System.Windows.Forms.Button connect;
		private System.Windows.Forms.CheckBox toFile;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem incFuel;
		private System.Windows.Forms.MenuItem incFuelLg;
		private System.Windows.Forms.MenuItem decFuel;
		private System.Windows.Forms.MenuItem decFuelLg;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel connected;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		
		/// <summary>
		/// True while a CSV output file is open; subclasses write rows to logout only when this is
		/// set.
		/// </summary>
		protected bool tofile;
		/// <summary>
		/// True in replay mode, where each timer tick calls runReplay instead of runDL.
		/// </summary>
		protected bool replay;
		/// <summary>
		/// Live sampling interval in ms; it is put back on timer1 when Log is chosen again, while
		/// replay takes its interval from the log's first line.
		/// </summary>
		protected int tminterval;
		protected int maptracetype;
		protected int o2type;
		protected string port;
		protected int baudrate;
		protected int units;
		/// <summary>
		/// Number of timer steps used to move from one logged row to the next during replay.
		/// </summary>
		protected int divisions;
		/// <summary>
		/// Current step between two replayed rows, 0..divisions-1; a new row is read and the rules
		/// run only at step 0.
		/// </summary>
		protected int iteration;
		protected string header;
		protected string fname;
		protected string title;
		/// <summary>
		/// Fuel step sizes from getChange: fractions when percentchange is set, with 0.01 standing
		/// for 1 %, otherwise amounts added to the cell.
		/// </summary>
		protected double smchange;
		protected double lgchange;
		protected bool percentchange;
		
		protected bool curvtec;
		/// <summary>
		/// Lower-left cell of the 2x2 block the current sample falls in, set by a subclass or a
		/// rule.
		/// </summary>
		protected int curcol;
		protected int currow;
		
		protected bool autotune;
		/// <summary>
		/// Target AFR per [column,row]; autotune runs only while this is non-null.
		/// </summary>
		protected double[,] afrmap;
		protected double afr;
		/// <summary>
		/// Position of the sample inside its cell: colinterp counts 0..15 across the column, and
		/// rowinterp is measured against the row's rpm range as computed in runDL.
		/// </summary>
		protected int rowinterp;
		protected int colinterp;
		
		/// <summary>
		/// Autotune limits read by setFuelCell: atmin/atmax bound the fractional correction,
		/// atmincell is the least weight a sample must give a cell, atminfreq is the weight a cell
		/// needs before any correction, and the two dev limits cap the fractional gap to
		/// neighbouring cells.
		/// </summary>
		protected double atmin;
		protected double atmax;
		protected double atmincell;
		protected double atminfreq;
		protected double atmaxrowdev;
		protected double atmaxcoldev;
		
		/// <summary>
		/// intervalcount rises once per autotuned tick; a cell accepts a new sample only when more
		/// than numintervals ticks have passed since its last accepted one.
		/// </summary>
		protected int intervalcount;
		protected int numintervals;
		
		/// <summary>
		/// Per-map, per-cell autotune state indexed [map, column, row], with map 1 used when
		/// curvtec is set: the tick of the last accepted sample, the weighted AFR average, and the
		/// total weight behind that average.
		/// </summary>
		protected int[,,] goodsamples;
		protected double[,,] atavg;
		protected double[,,] atfreq;
		
		protected StreamWriter logout = null;
		protected StreamReader replayin = null;

		/// <summary>
		/// Rules that run against this form, gathered both by setupRules and by addO2Type.
		/// </summary>
		protected ArrayList rules;
		protected LoggerData logdata;
		/// <summary>
		/// Names of the O2 types added through addO2Type, passed to the options dialog.
		/// </summary>
		protected string[] extrao2;
		protected string[] replayLabels;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Labels grid columns and rows with their plain indices 0..n-1.
		/// </summary>
		protected void setHeaders() {
			int x;
			for (x = 0; x < gridLog.getColumns(); x++)
				gridLog.setGridColumnHeader(x, (x).ToString());
			for (x = 0; x < gridLog.getRows(); x++)
				gridLog.setRowHeader(x, (x).ToString());
		}
		protected abstract void runReplay();
		protected abstract void logStart();
		protected abstract void logStop();
		
		protected virtual double pickO2(byte raw) {
			double[] narrowraw = null;
			double[] narrowvolt = null;
			double[] zr1raw = null;
			double[] zr1afr = null;
			double[] wrbraw = null;
			double[] wrbafr = null;
			double o2val;
			
			// Types 1, 4 and 5 each build two parallel tables, one for the raw side and one for
			// the matching output, and let RomRep.Engine.rawToAfr map the byte through them; the
			// tables are rebuilt on every call.
			if (o2type == 1) {
				narrowraw = new double[30];
				narrowraw.Initialize();
				narrowraw[0] = 5.1;
				narrowraw[1] = 0.8739;
				narrowraw[2] = 0.8735;
				narrowraw[3] = 0.873;
				narrowraw[4] = 0.8725;
				narrowraw[5] = 0.872;
				narrowraw[6] = 0.8718;
				narrowraw[7] = 0.8712;
				narrowraw[8] = 0.869;
				narrowraw[9] = 0.852;
				narrowraw[10] = 0.841;
				narrowraw[11] = 0.832;
				narrowraw[12] = 0.818;
				narrowraw[13] = 0.805;
				narrowraw[14] = 0.792;
				narrowraw[15] = 0.779;
				narrowraw[16] = 0.763;
				narrowraw[17] = 0.741;
				narrowraw[18] = 0.718;
				narrowraw[19] = 0.683;
				narrowraw[20] = 0.606;
				narrowraw[21] = 0.231;
				narrowraw[22] = 0.171;
				narrowraw[23] = 0.107;
				narrowraw[24] = 0.063;
				narrowraw[25] = 0.05;
				narrowraw[26] = 0.038;
				narrowraw[27] = 0.033;
				narrowraw[28] = 0.031;
				narrowraw[29] = 0;
				
				narrowvolt = new double[30];
				narrowvolt.Initialize();
				narrowvolt[0] = 0;
				narrowvolt[1] = 10.78;
				narrowvolt[2] = 10.93;
				narrowvolt[3] = 11.08;
				narrowvolt[4] = 11.24;
				narrowvolt[5] = 11.39;
				narrowvolt[6] = 11.54;
				narrowvolt[7] = 11.69;
				narrowvolt[8] = 11.86;
				narrowvolt[9] = 12.04;
				narrowvolt[10] = 12.23;
				narrowvolt[11] = 12.39;
				narrowvolt[12] = 12.62;
				narrowvolt[13] = 12.83;
				narrowvolt[14] = 13.03;
				narrowvolt[15] = 13.21;
				narrowvolt[16] = 13.4;
				narrowvolt[17] = 13.59;
				narrowvolt[18] = 13.82;
				narrowvolt[19] = 14.1;
				narrowvolt[20] = 14.43;
				narrowvolt[21] = 14.83;
				narrowvolt[22] = 15.31;
				narrowvolt[23] = 15.85;
				narrowvolt[24] = 16.47;
				narrowvolt[25] = 17.15;
				narrowvolt[26] = 17.9;
				narrowvolt[27] = 18.7;
				narrowvolt[28] = 19.57;
				narrowvolt[29] = 3000;
	
				o2val = RomRep.Engine.rawToAfr(raw, narrowraw, narrowvolt);
			} else if (o2type == 2) {
    			// Types 2 and 3 share one linear scale: if rawToVolts gives 2.5, the result is
    			// 2.5*2+9 = 14.
    			o2val = (RomRep.Engine.rawToVolts(raw)*2)+9;
			} else if (o2type == 3) {
    			o2val = (RomRep.Engine.rawToVolts(raw)*2)+9;
			} else if (o2type == 4) {
				wrbraw = new double[24];
				wrbraw.Initialize();
				wrbraw[0] = 5.1;
				wrbraw[1] = 3.27;
				wrbraw[2] = 3.12;
				wrbraw[3] = 3.00;
				wrbraw[4] = 2.96;
				wrbraw[5] = 2.8;
				wrbraw[6] = 2.65;
				wrbraw[7] = 2.5;
				wrbraw[8] = 2.34;
				wrbraw[9] = 2.18;
				wrbraw[10] = 2.02;
				wrbraw[11] = 1.87;
				wrbraw[12] = 1.71;
				wrbraw[13] = 1.56;
				wrbraw[14] = 1.4;
				wrbraw[15] = 1.24;
				wrbraw[16] = 1.09;
				wrbraw[17] = 0.93;
				wrbraw[18] = 0.78;
				wrbraw[19] = 0.62;
				wrbraw[20] = 0.46;
				wrbraw[21] = 0.31;
				wrbraw[22] = 0.15;
				wrbraw[23] = 0.0;
	
				wrbafr = new double[24];
				wrbafr.Initialize();
				wrbafr[0] = 3000;
				wrbafr[1] = 21.2;
				wrbafr[2] = 19.9;
				wrbafr[3] = 18.8;
				wrbafr[4] = 18.5;
				wrbafr[5] = 16.9;
				wrbafr[6] = 15.6;
				wrbafr[7] = 14.7;
				wrbafr[8] = 14.2;
				wrbafr[9] = 13.7;
				wrbafr[10] = 13.2;
				wrbafr[11] = 12.8;
				wrbafr[12] = 12.4;
				wrbafr[13] = 12.1;
				wrbafr[14] = 11.7;
				wrbafr[15] = 11.4;
				wrbafr[16] = 11;
				wrbafr[17] = 10.7;
				wrbafr[18] = 10.5;
				wrbafr[19] = 10.3;
				wrbafr[20] = 10.1;
				wrbafr[21] = 9.9;
				wrbafr[22] = 9.7;
				wrbafr[23] = 0;
				
    			o2val = RomRep.Engine.rawToAfr(raw, wrbraw, wrbafr);
			} else if (o2type == 5) {
				zr1raw = new double[17];
				zr1raw.Initialize();
				zr1raw[0] = 5.1;
				zr1raw[1] = 4.00;
				zr1raw[2] = 3.50;
				zr1raw[3] = 3.00;
				zr1raw[4] = 2.75;
				zr1raw[5] = 2.5;
				zr1raw[6] = 2.38;
				zr1raw[7] = 2.25;
				zr1raw[8] = 2.13;
				zr1raw[9] = 2.00;
				zr1raw[10] = 1.75;
				zr1raw[11] = 1.5;
				zr1raw[12] = 1.25;
				zr1raw[13] = 1.00;
				zr1raw[14] = 0.75;
				zr1raw[15] = 0.50;
				zr1raw[16] = 0.00;
				
				zr1afr = new double[17];
				zr1afr.Initialize();
				zr1afr[0] = 3000;
				zr1afr[1] = 18;
				zr1afr[2] = 17;
				zr1afr[3] = 16;
				zr1afr[4] = 15.5;
				zr1afr[5] = 15;
				zr1afr[6] = 14.75;
				zr1afr[7] = 14.5;
				zr1afr[8] = 14.25;
				zr1afr[9] = 14;
				zr1afr[10] = 13.5;
				zr1afr[11] = 13;
				zr1afr[12] = 12.5;
				zr1afr[13] = 12;
				zr1afr[14] = 11.5;
				zr1afr[15] = 11;
				zr1afr[16] = 10;
				
    			o2val = RomRep.Engine.rawToAfr(raw, zr1raw, zr1afr);
			} else {
				// Any other value, such as the indices from 6 up that addO2Type hands out, returns
				// the raw byte unconverted.
				o2val = raw;
			}
			return o2val;
		}		

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer layout: the Fuel menu shortcuts Ctrl+U, Ctrl+Shift+U, Ctrl+D and Ctrl+Shift+D
		/// reach changeFuel through the increase/decrease handlers, and the Port Setup menu item
		/// and the Port Setup button share one handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.LoggerOptions = new System.Windows.Forms.MenuItem();
			this.portsetupmenu = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.loggerAnalyze = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.incFuel = new System.Windows.Forms.MenuItem();
			this.incFuelLg = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.decFuel = new System.Windows.Forms.MenuItem();
			this.decFuelLg = new System.Windows.Forms.MenuItem();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.logOption = new System.Windows.Forms.RadioButton();
			this.replayOption = new System.Windows.Forms.RadioButton();
			this.connect = new System.Windows.Forms.Button();
			this.portSetup = new System.Windows.Forms.Button();
			this.start = new System.Windows.Forms.Button();
			this.toFile = new System.Windows.Forms.CheckBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.connected = new System.Windows.Forms.StatusBarPanel();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.connected)).BeginInit();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItem1,
				this.menuItem3,
				this.menuItem4});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.LoggerOptions,
				this.portsetupmenu});
			this.menuItem1.Text = "&Options";
			// 
			// LoggerOptions
			// 
			this.LoggerOptions.Index = 0;
			this.LoggerOptions.Text = "&Logger Options...";
			this.LoggerOptions.Click += new System.EventHandler(this.LoggerOptions_Click);
			// 
			// portsetupmenu
			// 
			this.portsetupmenu.Index = 1;
			this.portsetupmenu.Text = "&Port Setup...";
			this.portsetupmenu.Click += new System.EventHandler(this.portSetup_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.loggerAnalyze});
			this.menuItem3.Text = "&Analyze";
			// 
			// loggerAnalyze
			// 
			this.loggerAnalyze.Index = 0;
			this.loggerAnalyze.Text = "&Analyze Log...";
			this.loggerAnalyze.Click += new System.EventHandler(this.loggerAnalyze_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.incFuel,
				this.incFuelLg,
				this.menuItem2,
				this.decFuel,
				this.decFuelLg});
			this.menuItem4.Text = "&Fuel";
			// 
			// incFuel
			// 
			this.incFuel.Index = 0;
			this.incFuel.Shortcut = System.Windows.Forms.Shortcut.CtrlU;
			this.incFuel.Text = "&Increase";
			this.incFuel.Click += new System.EventHandler(this.incFuel_Click);
			// 
			// incFuelLg
			// 
			this.incFuelLg.Index = 1;
			this.incFuelLg.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftU;
			this.incFuelLg.Text = "Increase &Large";
			this.incFuelLg.Click += new System.EventHandler(this.incFuelLg_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.Text = "-";
			// 
			// decFuel
			// 
			this.decFuel.Index = 3;
			this.decFuel.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
			this.decFuel.Text = "&Decrease";
			this.decFuel.Click += new System.EventHandler(this.decFuel_Click);
			// 
			// decFuelLg
			// 
			this.decFuelLg.Index = 4;
			this.decFuelLg.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftD;
			this.decFuelLg.Text = "Decrease L&arge";
			this.decFuelLg.Click += new System.EventHandler(this.decFuelLg_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.logOption);
			this.groupBox1.Controls.Add(this.replayOption);
			this.groupBox1.Controls.Add(this.connect);
			this.groupBox1.Controls.Add(this.portSetup);
			this.groupBox1.Controls.Add(this.start);
			this.groupBox1.Controls.Add(this.toFile);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(592, 48);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// logOption
			// 
			this.logOption.Checked = true;
			this.logOption.Location = new System.Drawing.Point(8, 16);
			this.logOption.Name = "logOption";
			this.logOption.Size = new System.Drawing.Size(48, 24);
			this.logOption.TabIndex = 0;
			this.logOption.TabStop = true;
			this.logOption.Text = "Log";
			this.logOption.CheckedChanged += new System.EventHandler(this.logOption_CheckedChanged);
			// 
			// replayOption
			// 
			this.replayOption.Location = new System.Drawing.Point(56, 16);
			this.replayOption.Name = "replayOption";
			this.replayOption.Size = new System.Drawing.Size(64, 24);
			this.replayOption.TabIndex = 1;
			this.replayOption.Text = "Replay";
			this.replayOption.CheckedChanged += new System.EventHandler(this.replayOption_CheckedChanged);
			// 
			// connect
			// 
			this.connect.Location = new System.Drawing.Point(128, 16);
			this.connect.Name = "connect";
			this.connect.Size = new System.Drawing.Size(72, 24);
			this.connect.TabIndex = 2;
			this.connect.Text = "Connect";
			this.connect.Click += new System.EventHandler(this.connect_Click);
			// 
			// portSetup
			// 
			this.portSetup.Location = new System.Drawing.Point(208, 16);
			this.portSetup.Name = "portSetup";
			this.portSetup.Size = new System.Drawing.Size(80, 24);
			this.portSetup.TabIndex = 3;
			this.portSetup.Text = "Port Setup";
			this.portSetup.Click += new System.EventHandler(this.portSetup_Click);
			// 
			// start
			// 
			this.start.Location = new System.Drawing.Point(296, 16);
			this.start.Name = "start";
			this.start.Size = new System.Drawing.Size(72, 24);
			this.start.TabIndex = 4;
			this.start.Text = "Start";
			this.start.Click += new System.EventHandler(this.start_Click);
			// 
			// toFile
			// 
			this.toFile.Location = new System.Drawing.Point(384, 16);
			this.toFile.Name = "toFile";
			this.toFile.Size = new System.Drawing.Size(88, 24);
			this.toFile.TabIndex = 5;
			this.toFile.Text = "Log to file";
			this.toFile.CheckedChanged += new System.EventHandler(this.toFile_CheckedChanged);
			// 
			// tabControl1
			// 
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.TabIndex = 1;
			// 
			// statusBar1
			// 
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
				this.connected});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.TabIndex = 2;
			this.statusBar1.PanelClick += new System.Windows.Forms.StatusBarPanelClickEventHandler(this.statusBar1_PanelClick);
			// 
			// connected
			// 
			this.connected.Text = "Disconnected";
			this.connected.Width = 560;
			// 
			// DataLogForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(592, 400);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.statusBar1);
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.Name = "DataLogForm";
			this.Text = "Datalogger";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DataLogForm_Closing);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.DataLogForm_KeyPress);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DataLogForm_KeyUp);
			this.Load += new System.EventHandler(this.DataLogForm_Load);
			this.Resize += new System.EventHandler(this.DataLogForm_Resize);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.connected)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion


		/// <summary>
		/// Loads the saved logger settings, then disables the Fuel and Analyze menus when no ROM
		/// window is given, because those handlers act on rom.
		/// </summary>
		public DataLogForm(string header, child rom)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
  
		   AppSettings reg = new AppSettings();
 
			// timer1 is created here rather than in the designer code; its Tick drives both live
			// logging and replay.
			this.timer1 = new System.Windows.Forms.Timer();
			tminterval = Common.getIntParam("logInterval",reg);
			this.timer1.Interval = tminterval;
			this.timer1.Tick +=new EventHandler(timer_Tick);

			port = Common.getParam("logPort",reg);
			o2type = Common.getIntParam("logSensor",reg);
			
			// An unrecognised trace setting falls back to NOTRACE, and any units setting other
			// than "metric" falls back to SAE.
			string str = Common.getParam("logTrace",reg).ToLower();
			if (str.Equals("afr"))
				maptracetype = DatalogOptions.AFRTRACE;
			else if (str.Equals("knock"))
				maptracetype = DatalogOptions.KNOCKTRACE;
			else
				maptracetype = DatalogOptions.NOTRACE;

			str = Common.getParam("logUnits",reg).ToLower();
			if (str.Equals("metric"))
				units = DatalogOptions.METRIC;
			else
				units = DatalogOptions.SAE;
			
			this.header = header;
			this.rom = rom;
			
			if (rom == null) {
				menuItem4.Enabled = false;
				loggerAnalyze.Enabled = false;
				incFuel.Enabled = false;
				incFuelLg.Enabled = false;
				decFuel.Enabled = false;
				decFuelLg.Enabled = false;
			}
			
			dash = null;
			// Start stays disabled until a connect succeeds or a replay file opens.
			start.Enabled = false;
			comport = new DatalogCom();
			tofile = false;
			fname = "";
			replay = false;
			// Any change type other than "add" means percent mode; this must be set before the
			// getChange calls below, which scale by it.
			percentchange = !Common.getParam("emuChangeType",reg).Equals("add");
			lgchange = getChange("emuLargeChange", 5.0, reg);
			smchange = getChange("emuSmallChange", 1.0, reg);
			atmin = 1.0;
			atmax = 1.0;
			autotune = false;
			rules = new ArrayList();
			logdata = new LoggerData();
			// The AFR key becomes logger key 0, which addO2Type later hands to each O2 rule it
			// adds.
			logdata.addLoggerKey(new LoggerKey("Afr", true, true));
		}
		
  
		/// <summary>
		/// Pulls in any pending script rules before opening the port, then reports whether
		/// DatalogCom connected with the current port, baud and parity.
		/// </summary>
		public bool connectToPort() {
			setupRules();
			bool good = comport.connectToEcu(port ,baudrate ,parity);
			return good;
		}
		/// <summary>
		/// Autotune step, called by a subclass after it has set the sample fields: splits the
		/// sample's weight bilinearly over the 2x2 cells at (curcol, currow) and hands each share
		/// to setFuelCell along with that cell's target AFR.
		/// </summary>
		protected virtual void runDL() {
			int numrows;
			int numcols;
			int rpmrange;
			double rowper;
			double lastrowper;
			double colper;
			double lastcolper;
			bool valid;
			
			if (autotune && afrmap != null) {
				int index = 0;
				intervalcount++;
				if (curvtec) 
					index = 1;
				
				numrows = rom.getRom().getHeight();
				numcols = rom.getRom().getWidth();

				// Column weights come from colinterp out of 15: colinterp 5 gives 10/15 ≈ 0.67 to
				// curcol and 5/15 ≈ 0.33 to curcol+1.
				lastcolper = (15-colinterp)/15.0;
				colper = (colinterp)/15.0;
				
				// The row range is the value getRpmScalarValue returns for currow minus one, at
				// least 1. A range of 500 with rowinterp 100 gives 0.8 to currow and 0.2 to
				// currow+1, and each weight is capped at 1.
				rpmrange = rom.getRom().getRpmScalarValue(currow, true, (index>0))-1;
				if (rpmrange <= 0)
					rpmrange = 1;
				lastrowper = (rpmrange-rowinterp)/(double)(rpmrange);
				rowper = (rowinterp)/(double)(rpmrange);
				if (lastrowper > 1)
					lastrowper = 1;
				if (rowper > 1)
					rowper = 1;
				
				valid = false;
				// The whole 2x2 block must lie inside the map, so samples in the last row or
				// column are skipped; a cell also gets no share unless both its column and row
				// weights exceed 0.05.
				if (currow >= 0 && curcol >= 0 && currow+1 < numrows && curcol+1 < numcols) {
					double temp = 1.0;
					if (lastcolper > 0.05 && lastrowper > 0.05) {
						temp = lastcolper * lastrowper;
						if (setFuelCell(curcol, currow, temp, afr, afrmap[curcol,currow]))
							valid = true;
					}
					if (colper > 0.05 && lastrowper > 0.05) {
						temp = colper * lastrowper;
						if (setFuelCell(curcol+1, currow, temp, afr, afrmap[curcol+1,currow]))
							valid = true;
					}
					if (lastcolper > 0.05 && rowper > 0.05) {
						temp = lastcolper * rowper;
						if (setFuelCell(curcol, currow+1, temp, afr, afrmap[curcol,currow+1]))
							valid = true;
					}
					if (colper > 0.05 && rowper > 0.05) {
						temp = colper * rowper;
						if (setFuelCell(curcol+1, currow+1, temp, afr, afrmap[curcol+1,currow+1]))
							valid = true;
					}
				}
			}
		}		
		
		/// <summary>
		/// Each tick runs exactly one of replay or live logging, chosen by the replay flag.
		/// </summary>
		private void timer_Tick(object myObject,EventArgs myEventArgs) {
			if (replay) {
				runReplay();
				return;
			}
			runDL();
		}
		
		/// <summary>
		/// The dialog starts from the saved port name but from the current baud and parity. Its
		/// values are taken however it closes, and only the port name is saved back.
		/// </summary>
		void portSetup_Click(object sender, System.EventArgs e)
		{
			PortSetupDialog portsetup = new PortSetupDialog();
			portsetup.setPortName(Common.getParam("logPort",Common.getNewAppSettings()));
			portsetup.setBaud(baudrate);
			portsetup.setParity(parity);
			portsetup.ShowDialog(this);
			port = portsetup.getPortName();
			baudrate = portsetup.getBaud();
			parity = portsetup.getParity();
			Common.setParam("logPort",port,Common.getNewAppSettings());
		}

		void connect_Click(object sender, System.EventArgs e)
		{
			if (connectToPort()) {
				connected.Text = "Connected: " + port;
				start.Enabled = true;
			}
			else
				connected.Text = "Could not open " + port;
		}

		/// <summary>
		/// Toggles on the button's own text: logStart runs before the timer starts, and the timer
		/// stops before logStop runs. clickStart and the subclasses call this with null arguments
		/// to stop a session.
		/// </summary>
		protected void start_Click(object sender, System.EventArgs e)
		{
			if (start.Text.Equals("Start")) {
				logStart();
				start.Text = "Stop";
				timer1.Start();
			}
			else {
				timer1.Stop();
				start.Text = "Start";
				logStop();
			}
		}

		//opens the log fname for replay: line 1 is the interval, line 2 the header; false for a file without them
		protected bool openReplay() {
			int interval;
			string labels;
			if (replayin != null)
				replayin.Close();
			// Any replay file already open is closed first, so calling this again rewinds the
			// current log to its start.
			replayin = new StreamReader(fname);
			if (!int.TryParse(replayin.ReadLine(), out interval) || interval <= 0 || (labels = replayin.ReadLine()) == null)
				return false;
			// The log's own interval replaces the timer's; logStart later divides it by divisions.
			timer1.Interval = interval;
			// The header names become the keys executeReplay uses to label each row's fields.
			replayLabels = labels.Split(',');
			iteration = 0;
			return true;
		}

		//value between two logged rows, iteration/divisions of the way from s to s2
		protected int getAverage(string s, string s2) {
			int retVal;
			// With divisions 5 and iteration 2, the values 1000 and 2000 give (1000*3 + 2000*2)/5
			// = 1400; integer division truncates, and both strings must parse as integers.
			int part = divisions-iteration;
			retVal = Convert.ToInt32(s)*part;
			retVal = (retVal+(Convert.ToInt32(s2)*iteration))/divisions;
			return retVal;
		}

		private void replayOption_CheckedChanged(object sender, System.EventArgs e)
		{
			// Choosing Replay asks for a CSV. Cancelling, or picking a file without the two header
			// lines, sets Log back, and the Log handler restores the live-logging state.
			if (replayOption.Checked == true) {
				OpenFileDialog fileDialog = new OpenFileDialog();
				fileDialog.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*" ;
				if (fileDialog.ShowDialog() == DialogResult.OK) {
					// A running session is stopped first, so logStop can put back the interval it
					// changed.
					if (start.Text.Equals("Stop"))
						clickStart();
					// Unchecking Log to file runs its handler, which closes any open output before
					// fname is reused for the replay file.
					toFile.Checked = false;
					fname = fileDialog.FileName;
					if (!openReplay()) {
						MessageBox.Show(fname + " is not a log written by this logger.", title);
						logOption.Checked = true;
						return;
					}
					// Rules are set up before the first replay tick, so executeReplay can reach
					// them.
					setupRules();
					replay = true;
					this.Text = title+" - "+fname;
					start.Enabled = true;
					connect.Enabled = false;
					portSetup.Enabled = false;
					toFile.Enabled = false;
					connected.Text = "Replay";
					gridLog.clearGrid();
				}
				else
					logOption.Checked = true;
			}
		}

		private void loggerAnalyze_Click(object sender, System.EventArgs e)
		{
			//the file logged to or replayed, else the analyzer asks for one
			if (fname.Equals(""))
				rom.openLogAnalyzer(null);
			else
				rom.openLogAnalyzer(fname);
		}

		/// <summary>
		/// Same toggle as pressing Start; used to stop at the end of a replay and from subclasses.
		/// </summary>
		protected void clickStart() {
			start_Click(null,null);
		}
		void toFile_CheckedChanged(object sender, System.EventArgs e)
		{
			// Checking the box opens the chosen CSV and writes the two header lines openReplay
			// expects: the timer interval, then the column header. Cancelling unchecks the box,
			// which re-enters this handler on the unchecked path.
			SaveFileDialog fileDialog = new SaveFileDialog();
			if (toFile.Checked == true)
			{
				fileDialog.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*" ;
				if(!fname.Equals("")) 
					fileDialog.FileName = fname;
				if(fileDialog.ShowDialog()==DialogResult.OK)
				{
					fname = fileDialog.FileName;
					// Both branches leave a fresh, empty file, because StreamWriter on an existing
					// path overwrites it.
					if (File.Exists(fname))
						logout = new StreamWriter(fname);
					else
						logout = File.CreateText(fname);
					this.Text=title+" - "+fname;
					tofile = true;
					int temp = timer1.Interval;
					logout.WriteLine(temp);
					logout.WriteLine(header);
					logout.Flush();
				
				}
				else 
				{
					toFile.Checked = false;
					tofile = false;
				}
				
			} 
			else 
			{
				this.Text = title;
				tofile = false;
				
				if (logout != null) logout.Close();
			}
		}

		private void logOption_CheckedChanged(object sender, System.EventArgs e)
		{
			// Returning to Log closes the replay file and restores the live interval. A new
			// connect is then needed before Start is enabled again.
			if (logOption.Checked == true) {
				replay = false;
				this.Text = title;
				if (replayin != null){ 
					replayin.Close();
					replayin=null;
				}
				start.Enabled = false;
				connect.Enabled = true;
				portSetup.Enabled = true;
				toFile.Enabled = true;
				connected.Text = "Disconnected";
				timer1.Interval = tminterval;
				gridLog.clearGrid();
			}
		}
		private void LoggerOptions_Click(object sender, System.EventArgs e)
		{
			// Applies the dialog's settings however it closes. In replay the new interval is only
			// stored, so the log's own interval keeps running until Log is chosen again.
			DatalogOptions dopt = new DatalogOptions(extrao2);
			dopt.ShowDialog(this);
			if (replay) 
				tminterval = dopt.getInterval();
			else {
				tminterval = dopt.getInterval();
				this.timer1.Interval = tminterval;
			}
			o2type = dopt.getO2Type();
			maptracetype = dopt.getTraceType();
			units = dopt.getUnitsType();
			if (dash != null) {
				if (dopt.getUnitsType() == DatalogOptions.SAE)
					dash.convertUnits(true);
				else 
					dash.convertUnits(false);
			}
			// Each rule is told to reread the changed settings.
			foreach (Rule r in rules)
				r.updateRule(this);
		}
		
		private void DataLogForm_Load(object sender, System.EventArgs e)
		{
		
		}

		private void DataLogForm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		
		}

		private void DataLogForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
				
		}

		/// <summary>
		/// Hand tuning, active only while live logging runs with a ROM: adds change to each of the
		/// four cells around the sample, scaled by the same bilinear weights runDL uses. In percent
		/// mode a cell is multiplied by 1 + change*weight, so 0.01 at weight 0.5 raises 200 to 201;
		/// otherwise change*weight is added to it.
		/// </summary>
		private void changeFuel(double change) {
			if (rom != null && replay == false && start.Text.Equals("Stop")) {
				int index = 0;
				if (curvtec) 
					index = 1;
				
				double lastrowper;
				double rowper;
				double lastcolper;
				double colper;
				
				int numrows;
				int numcols;
				int rpmrange;

				int curcolT = curcol;
				int currowT = currow;	
				
				numcols = rom.getRom().getWidth();
				numrows = rom.getRom().getHeight();
				
				lastcolper = (15-colinterp)/15.0;
				colper = (colinterp)/15.0;
				
				rpmrange = rom.getRom().getRpmScalarValue(currow, true, (index>0))-1;
				if (rpmrange <= 0)
					rpmrange = 1;
				lastrowper = (rpmrange-rowinterp)/(double)(rpmrange);
				rowper = (rowinterp)/(double)(rpmrange);
				if (lastrowper > 1)
					lastrowper = 1;
				if (rowper > 1)
					rowper = 1;
				
				if (currow >= 0 && curcol >= 0 && currow+1 < numrows && curcol+1 < numcols) {
					if (lastcolper > 0.05 && lastrowper > 0.05) {
						double temp = rom.getFuelCell(curcol, currow, index);
						if (percentchange)
							temp *= change*lastcolper*lastrowper+1.0;
						else
							temp += change*lastcolper*lastrowper;
						rom.setFuelCell(curcol, currow, temp, index);
					}
					if (colper > 0.05 && lastrowper > 0.05) {
						double temp = rom.getFuelCell(curcol+1, currow, index);
						if (percentchange)
							temp *= change*colper*lastrowper+1.0;
						else
							temp += change*colper*lastrowper;
						rom.setFuelCell(curcol+1, currow, temp, index);
					}
					if (lastcolper > 0.05 && rowper > 0.05) {
						double temp = rom.getFuelCell(curcol, currow+1, index);
						if (percentchange)
							temp *= change*lastcolper*rowper+1.0;
						else
							temp += change*lastcolper*rowper;
						rom.setFuelCell(curcol, currow+1, temp, index);
					}
					if (colper > 0.05 && rowper > 0.05) {
						double temp = rom.getFuelCell(curcol+1, currow+1, index);
						if (percentchange)
							temp *= change*colper*rowper+1.0;
						else
							temp += change*colper*rowper;
						rom.setFuelCell(curcol+1, currow+1, temp, index);
					}
				}

				// The ROM window is redrawn once, after all four cells are written.
				this.rom.Refresh();
			}
		}
		
		//a change of the emulator options' realtime tuning (the dialog's value when none is saved); in % mode 1 is 1 %
		private double getChange(string name, double unset, AppSettings reg) {
			double val;
			if (!double.TryParse(Common.getParam(name,reg), out val))
				val = unset;
			// A saved 5 gives 0.05 in percent mode and 5 in add mode; an empty or unparsable
			// setting falls back to the default.
			return percentchange ? val/100.0 : val;
		}

		void incFuel_Click(object sender, System.EventArgs e)
		{
			changeFuel(smchange);
		}
		void incFuelLg_Click(object sender, System.EventArgs e)
		{
			changeFuel(lgchange);
		}

		void decFuel_Click(object sender, System.EventArgs e)
		{
			changeFuel(-smchange);
		}
		void decFuelLg_Click(object sender, System.EventArgs e)
		{
			changeFuel(-lgchange);
		}
		
	
		private void DataLogForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The timer stops before the port and files close, so no later tick reaches them.
			timer1.Stop();
			if (comport != null)
				comport.close();
			if (logout	 != null)
				logout.Close();
			if (replayin != null)
				replayin.Close();
		}
		
		/// <summary>
		/// Autotune for one cell: folds a weighted AFR sample into the cell's running average. Once
		/// enough weight has built up and the error reaches atmin, it scales the fuel value by the
		/// clamped ratio of measured to target AFR. Returns true only when the cell was actually
		/// written.
		/// </summary>
		private bool setFuelCell(int col, int row, double perc, double afrmeasure, double afrtarget)
		{
			bool isDone = false;
			bool withinDev;
			int index = 0;
			double[] temp = null;
			double change;
			int i;
			double devmax;
			
			if (curvtec) 
				index = 1;
			// A cell takes at most one sample per numintervals+1 ticks; the tick is recorded even
			// when the sample then proves too light to count.
			if (intervalcount-goodsamples[index, col, row] > numintervals) {
				goodsamples[index, col, row] = intervalcount;
				if (perc >= atmincell) {
					// Weighted mean: an average of 14.0 over weight 0.5 plus a 15.0 sample at
					// weight 0.5 gives (7.0 + 7.5)/1.0 = 14.5.
					atavg[index, col, row] = (atavg[index, col, row]*atfreq[index, col, row] + afrmeasure*perc);
					atfreq[index, col, row] += perc;
					atavg[index, col, row] = atavg[index, col, row]/atfreq[index, col, row];
					if (atfreq[index, col, row] >= atminfreq) {
						change = atavg[index, col, row]/afrtarget - 1;
						// Below a total weight of 1, the correction is scaled down by that weight.
						if (atfreq[index, col, row] >= 1.0)
							perc = change;
						else 
							perc = atfreq[index, col, row]*change;
						// Corrections smaller than atmin are ignored and larger ones are clamped
						// to ±atmax; with atmax 0.1, a measured 16.0 against a target of 14.0
						// (change ≈ 0.143) becomes a factor of 1.1.
						if (Math.Abs(perc) >= atmin) {
							if (Math.Abs(perc) > atmax) {
								if (change < 0)
									perc = -atmax;
								else 
									perc = atmax;
							}
							perc = perc+1;

							double fuel = rom.getFuelCell(col, row, index);
							double target = fuel*perc;
							if (target >= 0) {
								withinDev = true;
								
								// The new value is checked against the four neighbours, left/right
								// against atmaxcoldev and up/down against atmaxrowdev, each gap
								// taken as a fraction of the new value; neighbours of 1 or less
								// are ignored.
								temp = new double[] {rom.getFuelCell(col+1, row, index), 
							        rom.getFuelCell(col-1, row, index), 
							        rom.getFuelCell(col, row+1, index),
							        rom.getFuelCell(col, row-1, index)
							        };

								for (i = 0; i < temp.Length; i++) {
									if (i < 2) 
										devmax = atmaxcoldev;
									else
										devmax = atmaxrowdev;
									if (temp[i] > 1) {
										perc = temp[i]/target - 1;
										if (Math.Abs(perc) > devmax)
											withinDev = false;
									}
								}
								
								if (withinDev) {
									// After a write the cell's average and weight restart from
									// zero, while goodsamples keeps its tick.
									rom.setFuelCell(col, row, target, index);
									atfreq[index, col, row] = 0;
									atavg[index, col, row] = 0;
									isDone = true;
								}
							}
						}
					}
				}
			}
			return isDone;
		}

		private void statusBar1_PanelClick(object sender, System.Windows.Forms.StatusBarPanelClickEventArgs e)
		{
	
		}

		//takes the rules the ROM window's scripts added for this logger and sets them up against it
		protected void setupRules() {
			ArrayList added = null;
			if (rom != null)
				added = rom.getLoggerRules();
			if (added == null)
				return;
			// Rules are appended and never replaced, so every connect or replay adds whatever the
			// ROM window has pending at that moment.
			foreach (Rule r in added) {
				rules.Add(r);
				r.setupRule(this);
			}
			added.Clear();
		}

		//runs the rules on the sample read, its raw values given by name (names[i] for buffer[i], null for none)
		protected void executeRules(string[] names, byte[] buffer) {
			for (int i = 0; i < names.Length; i++)
				if (names[i] != null)
					logdata.getHashtable()[names[i]] = new Integer(buffer[i]);
			foreach (Rule r in rules)
				r.executeRule(this);
		}

		//runs the rules on a row of the log replayed, its values by the log's column names, once a row
		//(the replay steps divisions times between two rows)
		protected void executeReplay(string[] fields) {
			if (iteration > 0)
				return;
			Hashtable values = new Hashtable();
			// Fields beyond the header, or header names beyond the row, are dropped; the values
			// stay strings.
			for (int i = 0; i < replayLabels.Length && i < fields.Length; i++)
				values[replayLabels[i]] = fields[i];
			foreach (Rule r in rules)
				r.executeReplay(replayLabels, values);
		}

		public LoggerData getLoggerData()
		{
			return this.logdata;
		}

		/// <summary>
		/// Accepts a rule as an extra O2 type only while logging is stopped and its name has at
		/// least 2 characters. The name is appended to extrao2 for the options dialog, and the type
		/// number returned is its position plus 6, so the first added is 6 and the next 7. The rule
		/// gets logger key 0 and joins rules; -1 means it was refused.
		/// </summary>
		public int addO2Type(AfrRule newo2)
		{
			if (newo2 != null && newo2.getName().Length >= 2 && !this.timer1.Enabled)
			{
				int index;
				if (this.extrao2 == null)
				{
					this.extrao2 = new string[1];
				}
				else
				{
					string[] array = this.extrao2;
					this.extrao2 = new string[array.Length + 1];
					for (int i = 0; i < array.Length; i++)
					{
						this.extrao2[i] = array[i];
					}
				}
				index = this.extrao2.Length - 1;
				this.extrao2[index] = newo2.getName();
				index += 6;
				newo2.setIndex(index);
				newo2.setAfrKey(this.logdata.getLoggerKey(0));
				this.rules.Add(newo2);
				return index;
			}
			return -1;
		}

		public int getO2Type()
		{
			return this.o2type;
		}

		//the AFR of the sample, as an O2 type's rule works it out
		public void setAfr(float a)
		{
			afr = a;
		}

		//the map (1 = VTEC), column and fuel row of the sample, as a rule works them out
		public void setMapIndex(int index)
		{
			curvtec = index > 0;
		}

		public void setCurrentColumn(int x)
		{
			curcol = x;
		}

		public void setCurrentFuelRow(int fy)
		{
			currow = fy;
		}

		public bool isSae()
		{
			return this.units == DatalogOptions.SAE;
		}

		/// <summary>
		/// Places a gauge on the DigiDash page; dash is null unless the subclass creates one, as
		/// Vt0Logger does.
		/// </summary>
		public Gauge.Gauge addGauge(string title, string units, int size, int x, int y, int minval, int maxval, int divisions, int numdecimals)
		{
			Gauge.Gauge gauge = new Gauge.Gauge();
			this.dash.Controls.Add(gauge);
			gauge.CurrentValue = 0f;
			gauge.BackColor = Color.Transparent;
			gauge.GaugeSize = new Size(size, size);
			gauge.Location = new Point(x, y);
			gauge.MaxValue = maxval;
			gauge.MinValue = minval;
			gauge.NumberDivisions = divisions;
			gauge.NumberIntermediateLines = 5;
			gauge.NumberOfDecimals = numdecimals;
			gauge.Size = new Size(size, size);
			gauge.Title = title;
			gauge.Units = units;
			return gauge;
		}

		public void setParity(int p)
		{
			this.parity = p;
		}

		public void setBaud(int baud)
		{
			this.baudrate = baud;
		}

		private void DataLogForm_Resize(object sender, System.EventArgs e)
		{
			Size asize = this.Size;
			// Keeps the status panel 30 pixels narrower than the window.
			connected.Width = asize.Width-30;
		}
	}
}
