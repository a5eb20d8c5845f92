/*
 * Drives a logging window that either reads live data from a serial connection or replays a saved
 * log, using one timer whose tick calls runDL or runReplay depending on the replay flag. It keeps
 * two trace grids per map, mirroring the map tab pages of the attached rom window, and keeps those
 * pages' selection and crosshairs in step with the current AutoEdit cell. Menu and button handlers
 * update the shared settings (port, baud, parity, timer interval, trace options, output file), and
 * five synchronized events let outside code hook into logging start, run and stop, and into the
 * creation of the options and port dialogs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace zaldaria
{
	public partial class Logger : FormWithRules
	{
		private static bool TESTING = false;

		/// <summary>
		/// Column separator used when building the log file header in initMainOutput.
		/// </summary>
		private static string SEP = Common.SEP;

		/// <summary>
		/// Holds two pages per map, the even and the odd page of each pair, in the same order as
		/// the rom window's tab pages.
		/// </summary>
		protected LogGridPage[] tracegrids;

		protected System.Windows.Forms.TabPage dash;

		protected System.Windows.Forms.Timer timer1;

		protected System.Windows.Forms.TabControl tabControl1;

		protected LoggerGrid loggrid;

		protected AutoEdit autoEdit;

		protected child rom;

		protected DatalogCom comport;

		protected LoggerData logdata;

		protected LoggerKey millisKey;

		protected string[] extrao2;

		protected int parity;

		protected bool replay;

		protected bool logging;

		protected bool maptrace;

		protected bool romtrace;

		protected bool interptrace;

		/// <summary>
		/// Holds either SENDMODE_STRING (0) or SENDMODE_BYTE (1); it is stored and returned here
		/// without being checked.
		/// </summary>
		protected int sendmode;

		protected string[] replayLabels;

		protected string[] replayValues;

		/// <summary>
		/// Values are stored as strings and converted on read by the getReplayHash helpers.
		/// </summary>
		protected Hashtable replayHash;

		/// <summary>
		/// Timer interval from the options dialog; the timer only uses it in live mode, or once
		/// live mode is selected again.
		/// </summary>
		protected int tminterval;

		protected int errorcount;

		protected int errorcountMax;

		protected int maptracetype;

		protected int o2type;

		protected int units;

		protected bool lambdamode;

		protected int mixtureunit;

		/// <summary>
		/// compMult and compAdd are read from the options dialog each time it closes.
		/// </summary>
		protected float compMult;

		protected float compAdd;

		protected byte tester;

		protected int port;

		protected int baudrate;

		protected string fname;

		protected string title;

		protected DatalogFileWriter logwriter;

		protected StreamReader replayin;

		public const int SENDMODE_STRING = 0;

		public const int SENDMODE_BYTE = 1;

		private TrackBar replayTrack;

		private MenuItem loggerAnalyze;

		private MainMenu mainMenu1;

		private MenuItem menuItem1;

		private MenuItem LoggerOptions;

		private MenuItem portsetupmenu;

		private GroupBox groupBox1;

		private RadioButton logOption;

		private RadioButton replayOption;

		private Button start;

		private Button portSetup;

		private Button connect;

		private CheckBox toFile;

		private MenuItem menuItem2;

		private MenuItem incFuel;

		private MenuItem incFuelLg;

		private MenuItem decFuel;

		private MenuItem decFuelLg;

		private StatusBar statusBar1;

		private StatusBarPanel connected;

		private StatusBarPanel rtatstatus;

		private MenuItem menuItem3;

		private MenuItem menuItem4;

		private System.ComponentModel.Container components;

		private EventHandler dataLoggerStartHandler;

		private EventHandler dataLoggerRunHandler;

		private EventHandler dataLoggerStopHandler;

		private EventHandler datalogOptionsCreatedHandler;

		private EventHandler portSetupCreatedHandler;

		/// <summary>
		/// Builds one LogGridPage for every tab page of the rom window, two per map, each with the
		/// same width, height and title as its source. Column and row headers are plain indices
		/// starting at 0, and each page is told its position. For example, 3 maps give 6 pages with
		/// indices 0 to 5. The rom tab control must already hold at least getNumMaps() * 2 GridPage
		/// tabs, or the cast or the index fails.
		/// </summary>
		protected void setupTraceGrids()
		{
			int height = this.rom.getRom().getHeight();
			int width = this.rom.getRom().getWidth();
			this.tracegrids = new LogGridPage[this.rom.getRom().getNumMaps() * 2];
			int pageIndex = 0;
			for (int map = 0; map < this.rom.getRom().getNumMaps(); map++)
			{
				GridPage gridPage = (GridPage)this.rom.getTabConrol().TabPages[pageIndex];
				this.tracegrids[pageIndex] = new LogGridPage(width, height, gridPage.Text);
				gridPage = (GridPage)this.rom.getTabConrol().TabPages[pageIndex + 1];
				this.tracegrids[pageIndex + 1] = new LogGridPage(width, height, gridPage.Text);
				for (int i = 0; i < width; i++)
				{
					this.tracegrids[pageIndex].setGridColumnHeader(i, string.Concat(i));
					this.tracegrids[pageIndex + 1].setGridColumnHeader(i, string.Concat(i));
				}
				for (int i = 0; i < height; i++)
				{
					this.tracegrids[pageIndex].setRowHeader(i, string.Concat(i));
					this.tracegrids[pageIndex + 1].setRowHeader(i, string.Concat(i));
				}
				this.tabControl1.Controls.Add(this.tracegrids[pageIndex]);
				this.tabControl1.Controls.Add(this.tracegrids[pageIndex + 1]);
				this.tracegrids[pageIndex].setIndex(pageIndex);
				this.tracegrids[pageIndex + 1].setIndex(pageIndex + 1);
				pageIndex += 2;
			}
		}

		/// <summary>
		/// A missing key yields null, and Convert turns a null string into 0; a value that is not a
		/// string makes the cast throw.
		/// </summary>
		protected virtual int getReplayHashInt(string key)
		{
			return Convert.ToInt32((string)this.replayHash[key]);
		}

		protected virtual float getReplayHashFloat(string key)
		{
			return Convert.ToSingle((string)this.replayHash[key]);
		}

		protected virtual string getReplayHashStr(string key)
		{
			return (string)this.replayHash[key];
		}

		protected void timer_Tick(object myObject, EventArgs myEventArgs)
		{
			if (this.replay)
			{
				this.runReplay();
			}
			else
			{
				this.runDL();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected void clickStart()
		{
			this.start_Click(null, null);
		}

		/// <summary>
		/// fuelPage is the even page of the current map's pair, so map 2 gives page 4 with page 5
		/// as its odd partner.
		/// </summary>
		protected void setMapTrace(TabControl tc, string type)
		{
			int fuelPage = this.autoEdit.getIndex() * 2;
			try
			{
				TabPage selectedTab = tc.SelectedTab;
				// Only pages whose runtime type name matches exactly are handled; any other page
				// is left alone.
				if (selectedTab.GetType().Name.Equals(type))
				{
					int selectedIndex = tc.SelectedIndex;
					int pageKind = selectedIndex % 2;
					// An even page that belongs to another map is switched to this map's even
					// page, and an odd page is switched to this map's odd page.
					if (pageKind == 0 && selectedIndex != fuelPage)
					{
						tc.SelectedIndex = fuelPage;
					}
					else if (pageKind == 1)
					{
						int ignPage = fuelPage + 1;
						if (selectedIndex != ignPage)
						{
							tc.SelectedIndex = ignPage;
						}
					}
					// selectedTab and selectedIndex were read before any switch, so a page that
					// was just switched away from reaches the last branch and has its selection
					// cleared.
					GridPage gridPage = (GridPage)selectedTab;
					if (selectedIndex == fuelPage)
					{
						if (this.interptrace)
						{
							// The crosshair point adds weight (0,0) to weights (0,1) and (1,0).
							// For example, weights of 0.25 each give the point (0.5, 0.5).
							PointF point = new PointF(this.autoEdit.getCellWeight(0, 1) + this.autoEdit.getCellWeight(0, 0), this.autoEdit.getCellWeight(1, 0) + this.autoEdit.getCellWeight(0, 0));
							gridPage.getCrosshairs().Interpolation = point;
							gridPage.getCrosshairs().Enabled = true;
						}
						// Highlights the 2 by 2 block whose corner is the current column and row.
						gridPage.setSelection(this.autoEdit.getColumn(), this.autoEdit.getFuelRow(), 2, 2, true);
					}
					else if (selectedIndex == fuelPage + 1)
					{
						gridPage.getCrosshairs().Enabled = false;
						gridPage.setSelection(this.autoEdit.getColumn(), this.autoEdit.getIgnitionRow(), 2, 2, true);
					}
					else
					{
						gridPage.setSelection(-1, -1, 1, 1, true);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public bool connectToPort()
		{
			// The stored port number is turned into a port name, so port 3 becomes "COM3".
			return this.comport.connectToEcu("COM" + this.port, this.baudrate, this.parity);
		}

		public DatalogCom getSerialPort()
		{
			return this.comport;
		}

		public LoggerGrid getLoggerGrid()
		{
			return this.loggrid;
		}

		public void setMapIndex(int index)
		{
			this.autoEdit.setIndex(index);
		}

		public void setCurrentColumn(int x)
		{
			this.autoEdit.setCurrentColumn(x);
		}

		public void setCurrentFuelRow(int fy)
		{
			this.autoEdit.setCurrentFuelRow(fy);
		}

		public void setCurrentIgnitionRow(int iy)
		{
			this.autoEdit.setCurrentIgnitionRow(iy);
		}

		public void setCellWeight(int col, int row, float value)
		{
			this.autoEdit.setCellWeight(col, row, value);
		}

		public void setCurrentSpeed(int speed)
		{
			this.logwriter.setSpeed(speed);
		}

		public void setCurrentRpm(int rpm)
		{
			this.logwriter.setRpm(rpm);
		}

		public void setCurrentTps(int tps)
		{
			this.logwriter.setTps(tps);
		}

		public void addGauge(Gauge.Gauge gauge)
		{
			this.dash.Controls.Add(gauge);
		}

		public void setSendMode(int smode)
		{
			this.sendmode = smode;
		}

		public int getSendMode()
		{
			return this.sendmode;
		}

		/// <summary>
		/// The handler is checked here and again inside the raise method, so nothing happens when
		/// no subscriber is attached.
		/// </summary>
		private void DatalogStart()
		{
			if (this.dataLoggerStartHandler != null)
			{
				this.raise_OnDataLoggerStart(this, new EventArgs());
			}
		}

		private void DatalogStop()
		{
			if (this.dataLoggerStopHandler != null)
			{
				this.raise_OnDataLoggerStop(this, new EventArgs());
			}
		}

		private void DatalogRun()
		{
			if (this.dataLoggerRunHandler != null)
			{
				this.raise_OnDataLoggerRun(this, new EventArgs());
			}
		}

		/// <summary>
		/// The options dialog itself is passed as the event sender, so subscribers can adjust it
		/// before it is shown.
		/// </summary>
		private void DatalogOptionsCreated(DatalogOptions dlo)
		{
			if (this.datalogOptionsCreatedHandler != null)
			{
				this.raise_OnDatalogOptionsCreated(dlo, new EventArgs());
			}
		}

		private void PortSetupCreated(PortSetupDialog psd)
		{
			if (this.portSetupCreatedHandler != null)
			{
				this.raise_OnPortSetupCreated(psd, new EventArgs());
			}
		}

		private void initMainOutput()
		{
			// Header columns are joined by SEP, and the last column also ends with SEP.
			this.logwriter.setFileHeader("index" + Logger.SEP + "x" + Logger.SEP + "fuely" + Logger.SEP + "igny" + Logger.SEP + "Afr" + Logger.SEP + "weights" + Logger.SEP);
		}

		/// <summary>
		/// When setbool is false, only the crosshairs change and interptrace keeps its value. When
		/// enabling, odd-index pages are skipped so only even pages get crosshairs. Disabling
		/// applies to every page. Each step changes both the rom tab page and the trace page at the
		/// same index.
		/// </summary>
		private void toggleInterpolationTrace(bool setbool, bool enable)
		{
			if (setbool)
			{
				this.interptrace = enable;
			}
			for (int i = 0; i < this.tracegrids.Length; i++)
			{
				if (i % 2 != 0 && enable)
				{
					continue;
				}
				GridPage gridPage = (GridPage)this.rom.getTabConrol().TabPages[i];
				gridPage.getCrosshairs().Enabled = enable;
				gridPage.Refresh();
				this.tracegrids[i].getCrosshairs().Enabled = enable;
				this.tracegrids[i].Refresh();
			}
		}

		private void portSetup_Click(object sender, EventArgs e)
		{
			PortSetupDialog portSetupDialog = new PortSetupDialog();
			portSetupDialog.setPortName(Globals.Props.getParam("logPort"));
			portSetupDialog.setBaud(this.baudrate);
			portSetupDialog.setParity(this.parity);
			portSetupDialog.ShowDialog(this);
			// The dialog's values are read back even if it was cancelled, and the port is saved to
			// the properties with a "COM" prefix.
			this.port = portSetupDialog.getPortName();
			this.baudrate = portSetupDialog.getBaud();
			this.parity = portSetupDialog.getParity();
			Globals.Props.setParam(this, "logPort", "COM" + this.port);
		}

		private void toFile_CheckedChanged(object sender, EventArgs e)
		{
			if (!this.toFile.Checked)
			{
				this.Text = this.title;
				this.logwriter.setFile(null);
				this.logwriter.setFileWriteEnable(false);
				this.logwriter.close();
				return;
			}
			string[] array = Common.openFileDialog(false, false, this.logwriter.getFile(), "CSV files (*.csv)|*.csv|All files (*.*)|*.*");
			if (array != null)
			{
				this.logwriter.setFile(array[0]);
				this.logwriter.setFileWriteEnable(true);
				this.initUserOutput();
				this.logwriter.Flush();
			}
			else
			{
				// Unchecking the box here raises CheckedChanged again, which runs the branch above
				// and closes the writer.
				this.toFile.Checked = false;
				this.logwriter.setFileWriteEnable(false);
			}
		}

		private void logOption_CheckedChanged(object sender, EventArgs e)
		{
			// The event also fires when this option is unchecked because replay was chosen, so
			// only the checked case does anything.
			if (this.logOption.Checked)
			{
				this.replay = false;
				this.Text = this.title;
				if (this.replayin != null)
				{
					this.replayin.Close();
					this.replayin = null;
				}
				// Start stays disabled until a connection is made, and the timer goes back to the
				// stored live interval.
				this.start.Enabled = false;
				this.connect.Enabled = true;
				this.portSetup.Enabled = true;
				this.toFile.Enabled = true;
				this.connected.Text = "Disconnected";
				this.timer1.Interval = this.tminterval;
				for (int i = 0; i < this.tracegrids.Length; i++)
				{
					this.tracegrids[i].clearGrid();
				}
			}
		}

		/// <summary>
		/// Rewinds a replay by opening the file again, then reads and discards its first two lines
		/// so the next read returns the line after them.
		/// </summary>
		private void reopenReplayFile()
		{
			this.replayin.Close();
			this.replayin = new StreamReader(this.fname);
			this.replayin.ReadLine();
			this.replayin.ReadLine();
			this.replayTrack.Value = 0;
		}

		private void LoggerOptions_Click(object sender, EventArgs e)
		{
			DatalogOptions datalogOptions = new DatalogOptions(this.extrao2);
			this.DatalogOptionsCreated(datalogOptions);
			datalogOptions.ShowDialog(this);
			// Both branches store the interval, but only live mode applies it at once; in replay
			// it reaches the timer when live mode is selected again.
			if (this.replay)
			{
				this.tminterval = datalogOptions.getInterval();
			}
			else
			{
				this.tminterval = datalogOptions.getInterval();
				this.timer1.Interval = this.tminterval;
			}
			this.o2type = datalogOptions.getO2Type();
			this.maptracetype = datalogOptions.getTraceType();
			this.units = datalogOptions.getUnitsType();
			// Passing true for setbool stores the dialog's interpolation choice in interptrace as
			// well as updating the crosshairs.
			this.toggleInterpolationTrace(true, datalogOptions.isIntepTraceEnabled());
			this.maptrace = datalogOptions.isMapTraceEnabled();
			this.romtrace = datalogOptions.isRomTraceEnabled();
			this.setLambdaMode(datalogOptions.getMixtureUnits() == DatalogOptions.MIXLAMBDA);
			this.compAdd = datalogOptions.getAddAdjust();
			this.compMult = datalogOptions.getMultiplyAdjust();
			// Called last, after every setting from the dialog has been stored.
			this.updateRules();
		}

		private void Logger_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.comport != null)
			{
				this.comport.close();
			}
			if (this.logwriter != null)
			{
				this.logwriter.close();
			}
			if (this.replayin != null)
			{
				this.replayin.Close();
			}
			// Turns off crosshairs on all pages without changing the stored interptrace setting.
			this.toggleInterpolationTrace(false, false);
		}

		private void Logger_Resize(object sender, EventArgs e)
		{
			// The width minus a 30-pixel margin is split one third and two thirds. For example, a
			// width of 630 gives panels 200 and 400 wide.
			Size size = base.Size;
			int width = size.Width - 30;
			this.connected.Width = width / 3;
			this.rtatstatus.Width = width * 2 / 3;
		}

		private void incFuel_Click(object sender, EventArgs e)
		{
			this.autoEdit.changeFuel(this.autoEdit.getSmallChange());
		}

		private void incFuelLg_Click(object sender, EventArgs e)
		{
			this.autoEdit.changeFuel(this.autoEdit.getLargeChange());
		}

		private void decFuel_Click(object sender, EventArgs e)
		{
			// The decrease items use the same step sizes as the increase items, multiplied by -1.
			this.autoEdit.changeFuel(this.autoEdit.getSmallChange() * -1f);
		}

		private void decFuelLg_Click(object sender, EventArgs e)
		{
			this.autoEdit.changeFuel(this.autoEdit.getLargeChange() * -1f);
		}

		public event EventHandler OnDataLoggerStart
		{
			// A Synchronized instance accessor locks on the Logger itself, so adding and removing
			// handlers cannot overlap.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.dataLoggerStartHandler = (EventHandler)Delegate.Combine(this.dataLoggerStartHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.dataLoggerStartHandler = (EventHandler)Delegate.Remove(this.dataLoggerStartHandler, value);
			}
		}

		/// <summary>
		/// Also synchronized, so the handlers run while the lock on this instance is held.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected void raise_OnDataLoggerStart(object sender, EventArgs e)
		{
			if (this.dataLoggerStartHandler != null)
			{
				this.dataLoggerStartHandler(sender, e);
			}
		}

		public event EventHandler OnDataLoggerRun
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.dataLoggerRunHandler = (EventHandler)Delegate.Combine(this.dataLoggerRunHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.dataLoggerRunHandler = (EventHandler)Delegate.Remove(this.dataLoggerRunHandler, value);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected void raise_OnDataLoggerRun(object sender, EventArgs e)
		{
			if (this.dataLoggerRunHandler != null)
			{
				this.dataLoggerRunHandler(sender, e);
			}
		}

		public event EventHandler OnDataLoggerStop
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.dataLoggerStopHandler = (EventHandler)Delegate.Combine(this.dataLoggerStopHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.dataLoggerStopHandler = (EventHandler)Delegate.Remove(this.dataLoggerStopHandler, value);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected void raise_OnDataLoggerStop(object sender, EventArgs e)
		{
			if (this.dataLoggerStopHandler != null)
			{
				this.dataLoggerStopHandler(sender, e);
			}
		}

		public event EventHandler OnDatalogOptionsCreated
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.datalogOptionsCreatedHandler = (EventHandler)Delegate.Combine(this.datalogOptionsCreatedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.datalogOptionsCreatedHandler = (EventHandler)Delegate.Remove(this.datalogOptionsCreatedHandler, value);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected void raise_OnDatalogOptionsCreated(object sender, EventArgs e)
		{
			if (this.datalogOptionsCreatedHandler != null)
			{
				this.datalogOptionsCreatedHandler(sender, e);
			}
		}

		public event EventHandler OnPortSetupCreated
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.portSetupCreatedHandler = (EventHandler)Delegate.Combine(this.portSetupCreatedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.portSetupCreatedHandler = (EventHandler)Delegate.Remove(this.portSetupCreatedHandler, value);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected void raise_OnPortSetupCreated(object sender, EventArgs e)
		{
			if (this.portSetupCreatedHandler != null)
			{
				this.portSetupCreatedHandler(sender, e);
			}
		}
	}
}
