using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace zaldaria.Tests
{
	public class AnalyzerTests
	{
		// JDM PW0: 15x20 maps; fuel maps at 0x5100/0x5240 (multipliers 0: value = (byte+224)/208), target AFR at
		// 0x55e0/0x5710 (byte/25+10), fuel rpm scalars at 0x5038/0x504c; every fuel byte 100, every target 14.0 AFR
		static string romFile(string dir)
		{
			byte[] b = new byte[0x8000];
			int[] head = { 0x4c, 0x00, 0x6a, 0x0f, 0x6a, 0x0f, 0x6a, 0x0f, 0x21, 0x10 };
			for (int i = 0; i < head.Length; i++)
				b[i] = (byte)head[i];
			// 300 = 15 x 20 cells. All four maps hold 100, so the target is 100/25+10 = 14.0 AFR
			// and the fuel is (100+224)/208 = 1.5577.
			for (int i = 0; i < 300; i++)
				b[0x5100 + i] = b[0x5240 + i] = b[0x55e0 + i] = b[0x5710 + i] = 100;
			// The two scalar tables are 20 bytes each, 0x5038..0x504b and 0x504c..0x505f, so 40
			// bytes cover both.
			for (int i = 0; i < 40; i++)
				b[0x5038 + i] = 9;	// row interpolation runs over 8 steps
			string path = Path.Combine(dir, "an.bin");
			File.WriteAllBytes(path, b);
			return path;
		}

		// a row as Vt0Logger.runDL writes it
		static string row(int mapimage, string flags, int col, int r, double afr, int rowinterp)
		{
			// Field order must match the header line in logFile.
			return "3000,40,120,90,0," + mapimage + ",0,0," + flags + "," + col + "," + r + ",0," + afr + ",0,0," + rowinterp + ",0";
		}

		static string logFile(string dir)
		{
			// Three rows at (4,6) with 15.4, two at (8,6) with 12.6, two VTEC-flagged at (2,15),
			// then twelve interpolated rows.
			string[] rows = {
				"100",
				"rpm,speed,tps,map,0x20,map image,0x12,0x13,flags,col,row,o2,afr,0x24,0x22-0x21,row interp,0x2a",
				row(64, "00000000", 4, 6, 15.4, 0), row(64, "00000000", 4, 6, 15.4, 0), row(64, "00000000", 4, 6, 15.4, 0),
				row(128, "00000000", 8, 6, 12.6, 0), row(128, "00000000", 8, 6, 12.6, 0),
				row(32, "10000000", 2, 15, 14.7, 0), row(32, "10000000", 2, 15, 14.7, 0),
			};
			// column 10 with 6/15 towards 11, row 12 halfway to 13: weights .3 .2 .3 .2 per row, 12 rows
			string path = Path.Combine(dir, "an.csv");
			File.WriteAllLines(path, rows.Concat(Enumerable.Repeat(row(166, "00000000", 10, 12, 13.0, 4), 12)));
			return path;
		}

		static T field<T>(object o, string name)
		{
			return (T)WindowTests.field(o, name);
		}

		// the main window's Tools > Open Log... opens a log file (the one above, or what edit makes of its text) in the
		// analyzer of the active ROM window
		static void withAnalyzer(Action<LogAnalyzer, child> act, Func<string, string> edit = null)
		{
			Form1 main = new Form1(new string[] { "" });
			ScriptTests.withDialogs(f => f.Close(), () => main.Show());	// Load's About box
			string dir = ScriptTests.tempDir();
			child rom = ScriptTests.open(main, romFile(dir))[0];
			string log = logFile(dir);
			if (edit != null)
				File.WriteAllText(log, edit(File.ReadAllText(log)));
			try {
				LoggerTests.withFile(log, () => WindowTests.call(main, "openLog_Click", null, EventArgs.Empty));
				// The analyzer is the last form queued on the ROM window.
				act((LogAnalyzer)((Queue)WindowTests.field(rom, "childforms")).ToArray().Last(), rom);
			}
			finally {
				// Closing happens in finally, so a failed assertion leaves no windows open.
				WindowTests.call(rom, "child_Closing", null, new CancelEventArgs());
				main.Dispose();
			}
		}

		// per cell: the logged AFR, the ROM's target, the % difference; a gap between two logged cells is estimated
		// from both sides (inverse distance), a cell with a logged neighbour on one side only is not; VTEC rows go
		// to map 2. Auto Tune scales the fuel cells by logged/target AFR in the ROM and in its grid.
		[Fact]
		public void OpenLogShowsAfrAgainstTargetAndAutoTuneScalesFuel()
		{
			withAnalyzer((ana, rom) => {
				LogGridPage[] meas = field<LogGridPage[]>(ana, "measuredTabs");
				GridPage[] target = field<GridPage[]>(ana, "targetTabs");
				LogGridPage[] diff = field<LogGridPage[]>(ana, "differenceTabs");
				Assert.Equal(15.4, meas[0].getValue(4, 6), 6);
				Assert.Equal(14.0, target[0].getValue(4, 6), 6);
				Assert.Equal(10.0, diff[0].getValue(4, 6), 6);
				Assert.Equal(-10.0, diff[0].getValue(8, 6), 6);
				Assert.Equal(14.7, meas[0].getValue(5, 6), 6);	// (15.4/1 + 12.6/3) / (1 + 1/3)
				// Equal distance 2 to both logged cells: (15.4/2 + 12.6/2) / (1/2 + 1/2) = 14.0.
				Assert.Equal(14.0, meas[0].getValue(6, 6), 6);
				Assert.Equal(5.0, diff[0].getValue(5, 6), 6);
				// Only one side has a logged neighbour here, so the cell is not estimated.
				Assert.Equal(0, meas[0].getValue(3, 6));
				// The VTEC-flagged rows go only to map index 1.
				Assert.Equal(0, meas[0].getValue(2, 15));
				Assert.Equal(14.7, meas[1].getValue(2, 15), 6);

				WindowTests.call(ana, "autoTune_Click", null, EventArgs.Empty);
				byte[] f = rom.getRom().getFile();
				Assert.Equal(132, f[0x5100 + 6 * 15 + 4]);	// (100+224)/208 * 1.1 * 208 - 224
				Assert.Equal(68, f[0x5100 + 6 * 15 + 8]);	// * 0.9 (67.6)
				Assert.Equal(116, f[0x5100 + 6 * 15 + 5]);	// estimated, * 1.05
				Assert.Equal(116, f[0x5240 + 15 * 15 + 2]);
				Assert.Equal(100, f[0x5100 + 6 * 15 + 3]);
				Assert.Equal(100, f[0x5240 + 6 * 15 + 4]);
				// (132+224)/208 = 1.7115.
				Assert.Equal(1.71, rom.getFuelCell(4, 6, 0), 2);
				// Auto Tune is disabled after one use.
				Assert.False(field<Button>(ana, "autoTune").Enabled);
			});
		}

		// a logged row spreads over the four cells around it by its column (map image % 16 / 15) and row
		// (row interp / (rpm scalar - 1)) shares; Apply shows only cells with at least the Min Freq. Factor of samples
		[Fact]
		public void ApplyHidesCellsBelowTheMinimumFrequency()
		{
			withAnalyzer((ana, rom) => {
				LogGridPage meas = field<LogGridPage[]>(ana, "measuredTabs")[0];
				// Twelve rows at weights .3 and .2 give 3.6 and 2.4 samples per cell. A factor of
				// 2.5 hides the .2 cells.
				Assert.Equal(new[] { 13.0, 13.0, 13.0, 13.0 }, new[] { meas.getValue(10, 12), meas.getValue(11, 12), meas.getValue(10, 13), meas.getValue(11, 13) }.Select(v => Math.Round(v, 6)));
				field<TextBox>(ana, "minDispBox").Text = "2.5";
				WindowTests.call(ana, "applyBttn_Click", null, EventArgs.Empty);
				Assert.Equal(new[] { 13.0, 0, 13.0, 0 }, new[] { meas.getValue(10, 12), meas.getValue(11, 12), meas.getValue(10, 13), meas.getValue(11, 13) }.Select(v => Math.Round(v, 6)));
				Assert.Equal(15.4, meas.getValue(4, 6), 6);
				// (4,6) has 3 samples and stays.
				Assert.Equal(0, meas.getValue(8, 6));	// 2 samples
			});
		}

		// a last line cut short (a log read while it is written) is left out, as is everything of an empty file
		[Fact]
		public void ALastLineCutShortOrAnEmptyLogIsLeftOut()
		{
			string cut = row(64, "00000000", 4, 6, 15.4, 0);
			foreach (int n in new[] { 6, 3 })	// cut before the row interp column, or right after its comma
				withAnalyzer((ana, rom) => Assert.Equal(15.4, field<LogGridPage[]>(ana, "measuredTabs")[0].getValue(4, 6), 6),
					text => text + cut.Substring(0, cut.Length - n));
			// An empty log leaves every cell at 0.
			withAnalyzer((ana, rom) => Assert.Equal(0, field<LogGridPage[]>(ana, "measuredTabs")[0].getValue(4, 6)), text => "");
		}

		// Apply with a box left empty or a lone point keeps the factor
		[Fact]
		public void ApplyWithNoNumberKeepsTheFactor()
		{
			withAnalyzer((ana, rom) => {
				foreach (string s in new[] { "", "." }) {
					field<TextBox>(ana, "minDispBox").Text = s;
					WindowTests.call(ana, "applyBttn_Click", null, EventArgs.Empty);
					// 2.0 is the factor the analyzer starts with.
					Assert.Equal(2.0, field<double>(ana, "minDisplayFactor"));
				}
			});
		}

		// Autotune Options without the estimate (a setting, also the ROM window's): the gaps stay empty
		[Fact]
		public void AutotuneOptionsTurnTheEstimateOff()
		{
			withAnalyzer((ana, rom) => {
				try {
					ScriptTests.withDialogs(f => {
						((CheckBox)WindowTests.field(f, "estimate")).Checked = false;
						((Button)f.AcceptButton).PerformClick();
					}, () => WindowTests.call(ana, "atOptions_Click", null, EventArgs.Empty));
					LogGridPage meas = field<LogGridPage[]>(ana, "measuredTabs")[0];
					Assert.Equal(0, meas.getValue(5, 6));
					// Logged cells keep their values. Only the gaps lose their estimate.
					Assert.Equal(12.6, meas.getValue(8, 6), 6);
				}
				finally {
					// The setting is stored, so it is restored here to keep it from carrying over
					// into other tests.
					Common.setParam("atEstimate", "true", new AppSettings());
				}
			});
		}
	}
}
