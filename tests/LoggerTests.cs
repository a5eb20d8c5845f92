using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace zaldaria.Tests
{
	public class LoggerTests
	{
		/// <summary>
		/// These are the head bytes of the ROM file that each logger test opens.
		/// </summary>
		static readonly int[] pr3Head = { 0x4c, 0x00, 0x14, 0x10, 0x14, 0x10, 0x14, 0x10, 0xcb, 0x10 };

		// rpm raw 0x0240 = 576 (1852000/576-50 = 3165), speed 100, TPS 120, MAP 90, map image 0x50 (column 5, on it),
		// fuel row 6, wideband O2 raw 102 (2.0 V -> 2*2+9 = 13 AFR)
		const string ram = "0x16=0x40 0x17=0x02 0x1f=100 0x15=120 0x14=90 0x1b=0x50 0x25=6 0x23=102";

		/// <summary>
		/// An interval of 100 is what the options dialog is later expected to show, and what the
		/// written log's first line holds.
		/// </summary>
		static void settings(string port)
		{
			StandIn.setting("logPort", port);
			StandIn.setting("logInterval", "100");
			StandIn.setting("logSensor", "2");
			StandIn.setting("logTrace", "afr");
			StandIn.setting("logUnits", "sae");
		}

		static string text(object page, string box)
		{
			return ((TextBox)WindowTests.field(page, box)).Text;
		}

		// answers the file dialog a handler opens with path; a message box after it is closed and its text handed to told
		internal static void withFile(string path, Action act, Action<string> told = null)
		{
			// mono's file dialog starts in the folder it last used, or on the Desktop when that folder is gone; with
			// neither there, Open refuses the typed path with a message box inside the dialog that nothing closes
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
			ScriptTests.withDialogs(f => {
				// A message box is recognized only when told is given. Without told, every dialog
				// is treated as the file dialog.
				if (told != null && ScriptTests.messageText(f) != null) {
					told(ScriptTests.messageText(f));
					f.Close();
					return;
				}
				// The path is typed into each editable (DropDown) combo box of the dialog before
				// its accept button is pressed.
				foreach (Control c in f.Controls)
					if (c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
						c.Text = path;
				((Button)f.AcceptButton).PerformClick();
			}, act);
		}

		/// <summary>
		/// This opens a fresh ROM from a new temp folder, then its datalog window. rom is handed
		/// back so the caller can run its closing handler.
		/// </summary>
		static Vt0Logger openLogger(Form1 main, out child rom)
		{
			rom = ScriptTests.open(main, ScriptTests.romFile(ScriptTests.tempDir(), "log.bin", pr3Head))[0];
			return openLogger(rom);
		}

		// ROM window > Log > Datalog
		static Vt0Logger openLogger(child rom)
		{
			WindowTests.call(rom, "logItem_Click", null, EventArgs.Empty);
			// Peek returns the first queued child form. It is the logger just opened only while no
			// other child form was queued before it.
			return (Vt0Logger)((Queue)WindowTests.field(rom, "childforms")).Peek();
		}

		// ROM window > Datalog: Connect to the port of the settings, Start, and a tick turns the stand-in's
		// bytes into rpm, speed, TPS, MAP, cell (column and row) and AFR on the page, the gauges and the trace grid;
		// with the emulator options' changes (OK on the dialog's 1 and 5 %), Fuel > Increase and Increase Large raise the
		// ROM's cell under the point by 1 % and 5 %
		[Fact]
		public void LoggingRunShowsStandInValues()
		{
			using (StandIn ecu = new StandIn("ecu_standin.py", ram)) {
				settings(ecu.Path);
				Form1 main = new Form1(new string[] { "" });
				child rom = ScriptTests.open(main, ScriptTests.romFile(ScriptTests.tempDir(), "log.bin", pr3Head))[0];
				ScriptTests.withDialogs(f => ((Button)f.AcceptButton).PerformClick(), () => WindowTests.call(rom, "emuOptions_Click", null, EventArgs.Empty));
				Vt0Logger log = openLogger(rom);
				try {
					WindowTests.call(log, "connect_Click", null, EventArgs.Empty);
					Assert.True(((Button)WindowTests.field(log, "start")).Enabled);
					WindowTests.call(log, "start_Click", null, EventArgs.Empty);
					// The timer is not left running; each call to the tick handler reads one
					// sample.
					WindowTests.call(log, "timer_Tick", null, EventArgs.Empty);

					Vt0LogPage page = (Vt0LogPage)WindowTests.field(log, "textLog");
					Assert.Equal("3165", text(page, "rpm"));
					Assert.Equal("100", text(page, "speed"));
					Assert.Equal("120", text(page, "tps"));
					Assert.Equal("90", text(page, "map"));
					Assert.Equal("5, 6", text(page, "cell"));
					Assert.Equal("13", text(page, "secondaryo2"));

					LogGridPage grid = (LogGridPage)WindowTests.field(log, "gridLog");
					SimpleGrid.Grid g = (SimpleGrid.Grid)WindowTests.field(grid, "grid");
					Assert.Equal(5, g.SelectedColumn);
					Assert.Equal(6, g.SelectedRow);
					Assert.Equal(13.0, grid.getValue(5, 6), 3);
					// The tach shows rpm in thousands: 3165 rpm reads 3.165.
					Assert.Equal(3.165f, ((Gauge.Gauge)WindowTests.field(WindowTests.field(log, "dash"), "tach")).CurrentValue, 3);

					// Fuel cells are stored row by row, 15 to a row, so cell (5, 6) is FUEL0 + 95.
					int cell = WindowTests.FUEL0 + 6 * 15 + 5;
					rom.setFuelCell(5, 6, 1.5, 0);
					foreach (string item in new[] { "incFuel_Click", "incFuelLg_Click" }) {
						// before is read again each round. The 5 % step is therefore checked
						// against the byte left by the 1 % step.
						int before = rom.getRom().getByte(cell);
						WindowTests.call(log, item, null, EventArgs.Empty);
						double factor = item == "incFuel_Click" ? 1.01 : 1.05;
						Assert.Equal(WindowTests.fuelRaw(WindowTests.fuelVal(before) * factor), rom.getRom().getByte(cell));
					}
					Assert.Equal(rom.getRom().getByte(cell - 1), rom.getRom().getByte(cell + 1));
				}
				finally {
					log.Close();
					WindowTests.call(rom, "child_Closing", null, new CancelEventArgs());
					main.Dispose();
				}
			}
		}

		// a run logged to a file is played back through the same pages: the replay reader takes the rows
		// the logger wrote, and steps between two rows in fifths; closing the window ends the replay
		[Fact]
		public void WrittenLogReplaysThroughSamePages()
		{
			string file = Path.Combine(ScriptTests.tempDir(), "run.csv");
			using (StandIn ecu = new StandIn("ecu_standin.py", ram)) {
				settings(ecu.Path);
				Form1 main = new Form1(new string[] { "" });
				ScriptTests.withDialogs(f => f.Close(), main.Show);	// Load's About box
				child rom;
				Vt0Logger log = openLogger(main, out rom);
				try {
					WindowTests.call(log, "connect_Click", null, EventArgs.Empty);
					// Checking toFile opens a file dialog, which withFile answers with file.
					withFile(file, () => ((CheckBox)WindowTests.field(log, "toFile")).Checked = true);
					WindowTests.call(log, "start_Click", null, EventArgs.Empty);
					WindowTests.call(log, "timer_Tick", null, EventArgs.Empty);
					// A second Start ends the run, so the file can be read and appended to.
					WindowTests.call(log, "start_Click", null, EventArgs.Empty);
					((CheckBox)WindowTests.field(log, "toFile")).Checked = false;
					// a second row, 500 rpm higher, to step towards
					string[] lines = File.ReadAllLines(file);
					Assert.Equal(new[] { "100", "3165" }, new[] { lines[0], lines[2].Split(',')[0] });
					// Substring(4) drops the four characters of "3165". The copied row therefore
					// carries 3665 and keeps every other column.
					File.AppendAllText(file, "3665" + lines[2].Substring(4) + "\r\n");

					withFile(file, () => ((RadioButton)WindowTests.field(log, "replayOption")).Checked = true);
					WindowTests.call(log, "start_Click", null, EventArgs.Empty);
					Vt0LogPage page = (Vt0LogPage)WindowTests.field(log, "textLog");
					WindowTests.call(log, "timer_Tick", null, EventArgs.Empty);
					Assert.Equal("3165", text(page, "rpm"));
					Assert.Equal("5, 6", text(page, "cell"));
					Assert.Equal("13", text(page, "secondaryo2"));
					WindowTests.call(log, "timer_Tick", null, EventArgs.Empty);
					// One tick steps a fifth of the way from 3165 to 3665: (3665 - 3165) / 5 =
					// 100, which gives 3265.
					Assert.Equal("3265", text(page, "rpm"));
					// closed while it replays, the window stops its replay (the next tick would read the closed log)
					log.Close();
					Assert.False(((Timer)WindowTests.field(log, "timer1")).Enabled);
				}
				finally {
					log.Close();
					WindowTests.call(rom, "child_Closing", null, new CancelEventArgs());
					main.Dispose();
				}
			}
		}

		// Replay of an empty file or of a CSV this logger did not write: the user is told, the logger stays on Log
		[Fact]
		public void ReplayRefusesAFileThatIsNoLog()
		{
			settings("/dev/ttyUSB0");
			Form1 main = new Form1(new string[] { "" });
			child rom;
			Vt0Logger log = openLogger(main, out rom);
			string file = Path.Combine(ScriptTests.tempDir(), "other.csv");
			try {
				// The first file is empty; the second has a header this logger does not write.
				foreach (string content in new[] { "", "rpm,afr\n3000,14.7\n" }) {
					File.WriteAllText(file, content);
					string told = null;
					withFile(file, () => ((RadioButton)WindowTests.field(log, "replayOption")).Checked = true, m => told = m);
					Assert.Equal(file + " is not a log written by this logger.", told);
					// The option goes back to Log, and the replay flag stays off.
					Assert.True(((RadioButton)WindowTests.field(log, "logOption")).Checked);
					Assert.False((bool)WindowTests.field(log, "replay"));
				}
			}
			finally {
				log.Close();
				WindowTests.call(rom, "child_Closing", null, new CancelEventArgs());
				main.Dispose();
			}
		}

		// Options show the saved settings and set the interval, units and trace; Port Setup names the device
		[Fact]
		public void OptionsAndPortSetupAreSavedAndUsed()
		{
			settings("/dev/ttyUSB0");
			Form1 main = new Form1(new string[] { "" });
			child rom;
			Vt0Logger log = openLogger(main, out rom);
			try {
				// an interval box left empty keeps the saved interval
				ScriptTests.withDialogs(f => {
					((TextBox)WindowTests.field(f, "sampleinterval")).Text = "";
					// OK is pressed with the interval box empty. The next opening must still show
					// the saved 100.
					WindowTests.call(f, "okbutton_Click", null, EventArgs.Empty);
				}, () => WindowTests.call(log, "LoggerOptions_Click", null, EventArgs.Empty));
				ScriptTests.withDialogs(f => {
					Assert.Equal("100", text(f, "sampleinterval"));
					((TextBox)WindowTests.field(f, "sampleinterval")).Text = "250";
					((RadioButton)WindowTests.field(f, "metric")).Checked = true;
					((RadioButton)WindowTests.field(f, "mtnothing")).Checked = true;
					WindowTests.call(f, "okbutton_Click", null, EventArgs.Empty);
				}, () => WindowTests.call(log, "LoggerOptions_Click", null, EventArgs.Empty));
				Assert.Equal(250, ((Timer)WindowTests.field(log, "timer1")).Interval);
				// The mtnothing trace choice is stored as trace type 0.
				Assert.Equal(0, WindowTests.field(log, "maptracetype"));
				Assert.Equal("KPH", ((Gauge.Gauge)WindowTests.field(WindowTests.field(log, "dash"), "speedo")).Units);
				// The units choice is saved to the settings, not only applied to the gauge.
				Assert.Equal("metric", Common.getParam("logUnits", new AppSettings()));

				ScriptTests.withDialogs(f => {
					Assert.Equal("/dev/ttyUSB0", text(f, "portname"));
					((TextBox)WindowTests.field(f, "portname")).Text = "/tmp/ecu-link";
					((Button)WindowTests.field(f, "okbutton")).PerformClick();
				}, () => WindowTests.call(log, "portSetup_Click", null, EventArgs.Empty));
				Assert.Equal("/tmp/ecu-link", Common.getParam("logPort", new AppSettings()));
				WindowTests.call(log, "connect_Click", null, EventArgs.Empty);
				// Connect uses the port just saved. The status bar names that path when it cannot
				// be opened.
				Assert.Equal("Could not open /tmp/ecu-link", ((StatusBarPanel)WindowTests.field(log, "connected")).Text);
			}
			finally {
				log.Close();
				WindowTests.call(rom, "child_Closing", null, new CancelEventArgs());
				main.Dispose();
			}
		}

		// the needle points at the value: minimum down to the left, maximum down to the right of the face
		[Fact]
		public void GaugeNeedleShowsValue()
		{
			Gauge.Gauge g = new Gauge.Gauge();
			g.GaugeSize = new System.Drawing.Size(200, 200);
			g.MaxValue = 100;
			foreach (float v in new float[] { 0, 100 }) {
				g.CurrentValue = v;
				System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(200, 200);
				g.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, 200, 200));
				// half way out along 215 degrees (value 0) and along -35 degrees (value 100)
				System.Drawing.Color left = bmp.GetPixel(59, 128), right = bmp.GetPixel(141, 128);
				// The needle colour is told by high red and green with low blue. Only the end the
				// value points at may have it.
				Assert.Equal(v == 0, left.R > 200 && left.G > 120 && left.B < 60);
				Assert.Equal(v == 100, right.R > 200 && right.G > 120 && right.B < 60);
			}
			g.Dispose();
		}

		// a gauge given a new size draws its face at that size: the corner of a 120 gauge is off the face
		[Fact]
		public void GaugeFaceFollowsItsSize()
		{
			Gauge.Gauge g = new Gauge.Gauge();
			g.GaugeSize = new System.Drawing.Size(120, 120);
			System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(120, 120);
			g.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, 120, 120));
			Assert.NotEqual(System.Drawing.Color.Black.ToArgb(), bmp.GetPixel(117, 117).ToArgb());
			g.Dispose();
		}

		// Tools > NG Logger opens the OBD0 logger with no ROM (fuel menu off) and logs from the stand-in;
		// rpm bytes both 0 read as 0 rpm
		[Fact]
		public void NgLoggerOpensWithoutRomAndLogs()
		{
			using (StandIn ecu = new StandIn("ecu_standin.py", "0x1f=50 0x15=60 0x14=70 0x1b=0x32 0x25=4 0x23=102")) {
				settings(ecu.Path);
				Form1 main = new Form1(new string[] { "" });
				try {
					WindowTests.call(main, "openNgLogger_Click", null, EventArgs.Empty);
					Obd0Logger log = main.MdiChildren.OfType<Obd0Logger>().Single();
					// The fuel menu needs a ROM, and this logger has none.
					Assert.False(((MenuItem)WindowTests.field(log, "incFuel")).Enabled);
					WindowTests.call(log, "connect_Click", null, EventArgs.Empty);
					WindowTests.call(log, "start_Click", null, EventArgs.Empty);
					WindowTests.call(log, "timer_Tick", null, EventArgs.Empty);
					DataLogger page = (DataLogger)WindowTests.field(log, "textLog");
					Assert.Equal("0", text(page, "rpm"));
					Assert.Equal("50", text(page, "speed"));
					// The map image 0x32 gives column 3, as 0x50 gives column 5 in ram, and row
					// byte 0x25 = 4 gives the row.
					Assert.Equal("3, 4", text(page, "cell"));
					log.Close();
				}
				finally {
					main.Dispose();
				}
			}
		}
	}
}
