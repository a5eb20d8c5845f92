using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace zaldaria.Tests
{
	/// <summary>
	/// These tests drive the real Form1, ScriptManager and ROM windows, and load scripts from
	/// source.
	/// </summary>
	public class ScriptTests
	{
		static readonly int[] pr3Head = { 0x4c, 0x00, 0x14, 0x10, 0x14, 0x10, 0x14, 0x10, 0xcb, 0x10 };
		static readonly int[] pm6Head = { 0x38, 0x00, 0x77, 0x0b, 0x77, 0x0b, 0x77, 0x0b, 0x9a, 0x0c };

		internal static string tempDir()
		{
			// Each call makes a new directory, so copies of scripts and ROMs never collide.
			string dir = Path.Combine(Path.GetTempPath(), "zscript" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		internal static string romFile(string dir, string name, int[] head)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllBytes(path, image(head));
			return path;
		}

		// opens the files through Form1.openFiles and gives the ROM windows in order
		internal static child[] open(Form1 main, params string[] files)
		{
			WindowTests.call(main, "openFiles", new object[] { files });
			// Only ROM windows are returned, in the order MdiChildren holds them.
			return main.MdiChildren.OfType<child>().ToArray();
		}

		// runs act; each modal dialog that comes up is handed to onDialog (which must close it)
		internal static void withDialogs(Action<Form> onDialog, Action act)
		{
			// A Windows Forms timer ticks on the UI thread even while a modal dialog runs its own
			// loop. This lets it close a dialog that act is blocked in.
			Timer t = new Timer();
			t.Interval = 100;
			t.Tick += delegate {
				// OpenForms is copied first because onDialog closes forms and changes the
				// collection during the loop.
				foreach (Form f in new ArrayList(Application.OpenForms))
					if (f.Modal && f.Visible && !f.IsDisposed)
						onDialog(f);
			};
			t.Start();
			// The timer is stopped and disposed even if act throws, so it cannot reach dialogs of
			// later tests.
			try { act(); }
			finally { t.Stop(); t.Dispose(); }
		}

		internal static string messageText(Form f)
		{
			// Only message boxes carry msgbox_text. A null result is how answer tells them apart
			// from other dialogs.
			FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
			return fi == null ? null : (string)fi.GetValue(f);
		}

		/// <summary>
		/// The checkbox's handler is named namespace.class.method. Checked writes 0x5A at 0x100 and
		/// unchecked writes 0x11.
		/// </summary>
		const string probe = @"using System.Windows.Forms;
using zaldaria;
namespace ScriptTest {
	public class Probe {
		public static object AppliesTo() { return ""pr3""; }
		public static object ScriptTitle() { return ""Probe script""; }
		public object ScriptMain(params object[] args) {
			child romWind = (child)args[1];
			CheckBox c = romWind.CreateCheckBox(5, 15, ""probe"", ""ScriptTest.Probe.chk"");
			romWind.AddControlGroup(romWind.CreateGroupBox(5, 5, ""Probe"", ""ScriptTest.Probe"", 120, 50, new Control[] {c}));
			return null;
		}
		public object chk(params object[] args) {
			((child)args[1]).getRom().setByte(0x100, (byte)(((CheckBox)args[2]).Checked ? 0x5A : 0x11));
			return null;
		}
	}
}";

		// a script loaded through the Script Manager reaches the open PR3 window (not the PM6 one) and its checkbox
		// runs its handler
		[Fact]
		public void LoadedScriptJoinsMatchingWindowsAndRunsHandler()
		{
			string dir = tempDir();
			Form1 main = new Form1(new string[] { "" });
			try
			{
				child[] wins = open(main, romFile(dir, "a.bin", pr3Head), romFile(dir, "b.bin", pm6Head));
				Assert.Equal(2, wins.Length);
				File.WriteAllText(Path.Combine(dir, "Probe.cs"), probe);
				main.getScriptManager().AddScript(Path.Combine(dir, "Probe.cs"));

				// The script applies to "pr3", so the PM6 window gets no script tab pages at all.
				Assert.Null(wins[1].getScriptTabPages());
				TabPage page = wins[0].getScriptTabPages()[0];
				Assert.Equal("Script Functions", page.Text);
				// The group box is the page's first control and the checkbox is the group box's
				// first control.
				CheckBox box = (CheckBox)page.Controls[0].Controls[0];
				box.Checked = true;
				Assert.Equal(0x5A, wins[0].getRom().getByte(0x100));
			}
			finally
			{
				main.Dispose();
			}
		}

		// the list is kept beside the program and loaded by the next Script Manager (the script applies to no ROM
		// type, so other tests' windows are left alone while the list is there)
		[Fact]
		public void ScriptListSurvivesRestart()
		{
			string dir = tempDir();
			// scripts.txt lies beside the program and is shared by every ScriptManager. It is
			// deleted in finally so later managers do not load Kept.
			string list = Path.Combine(Path.GetDirectoryName(typeof(ScriptManager).Assembly.Location), "scripts.txt");
			// The class and title become Kept and "Kept script", and AppliesTo names a type no ROM
			// opens as.
			File.WriteAllText(Path.Combine(dir, "Kept.cs"), probe.Replace("Probe", "Kept").Replace("\"pr3\"", "\"no such rom\""));
			try
			{
				ScriptManager sm = new ScriptManager();
				sm.AddScript(Path.Combine(dir, "Kept.cs"));
				WindowTests.call(sm, "SaveScriptsToFile");
				ScriptManager next = new ScriptManager();
				// next reads the list in its constructor; nothing is added to it by hand.
				Assert.Equal(new object[] { "Kept script" }, ((ListBox)WindowTests.field(next, "scripts")).Items.Cast<object>().ToArray());
				Assert.Single(next.CSScript.Scripts);
			}
			finally
			{
				File.Delete(list);
			}
		}

		// Unload (Del) on the selected scripts takes their menu items and controls out of the open windows
		[Fact]
		public void UnloadRemovesTheScriptsMenusAndControls()
		{
			string list = Path.Combine(Path.GetDirectoryName(typeof(ScriptManager).Assembly.Location), "scripts.txt");
			ArrayList shown = new ArrayList();
			// The window has the menu script, FuelScaling and the tester loaded. Unloading all
			// three must take away both the menu and the group box.
			child ch = window(image(pr3Head), none, shown, menu, "ZenneNia/FuelScaling/FuelScaling.cs", "ZenneNia/Tester/tester.cs");
			Assert.Single(ch.getScriptTabPages()[0].Controls);
			ScriptManager sm = ((Form1)ch.MdiParent).getScriptManager();
			ListBox lb = (ListBox)WindowTests.field(sm, "scripts");
			try
			{
				// Every script is selected, so the Scripts menu itself goes away with its last
				// items.
				for (int i = 0; i < lb.Items.Count; i++)
					lb.SetSelected(i, true);
				WindowTests.call(sm, "unload_Click", null, EventArgs.Empty);
			}
			finally
			{
				// Unload rewrites scripts.txt, so it is deleted here for the same reason as above.
				File.Delete(list);
			}
			Assert.Null(ManagedUtil.findMenuItem("Scripts", ch.Menu));
			Assert.Empty(ch.getScriptTabPages()[0].Controls);
			Assert.Empty(sm.CSScript.Scripts);
			Assert.Empty(lb.Items);
		}

		[Fact]
		public void ScriptThatDoesNotCompileIsReportedAndNotLoaded()
		{
			string dir = tempDir();
			// A string minus an int cannot compile. The one-line file puts the error at Bad.cs(1).
			File.WriteAllText(Path.Combine(dir, "Bad.cs"), "namespace ScriptTest { public class Bad { public static object ScriptTitle() { return 1 + \"\" - 2; } } }");
			ScriptManager sm = new ScriptManager();
			string shown = null;
			withDialogs(f => { shown = messageText(f); f.Close(); }, () => sm.AddScript(Path.Combine(dir, "Bad.cs")));
			Assert.Contains("did not compile", shown);
			Assert.Contains("Bad.cs(1)", shown);
			Assert.Empty(sm.CSScript.Scripts);
			Assert.Empty(((ListBox)WindowTests.field(sm, "scripts")).Items);
		}
	
		// ---- the scripts of the tree, each loaded (copied with the files beside it) into the program

		static readonly string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(ScriptTests).Assembly.CodeBase).LocalPath), "..", ".."));
		const string menu = "ZenneNia/ScriptMenu/ScriptMenu.cs";

		internal static void load(Form1 main, params string[] scripts)
		{
			foreach (string s in scripts)
			{
				string src = Path.Combine(root, s);
				string dst = tempDir();
				// The files beside each script are copied because scripts read them from their own
				// folder. .dll files are skipped.
				foreach (string f in Directory.GetFiles(Path.GetDirectoryName(src), "*.*"))
					if (!f.EndsWith(".dll"))
						File.Copy(f, Path.Combine(dst, Path.GetFileName(f)));
				main.getScriptManager().AddScript(Path.Combine(dst, Path.GetFileName(src)));
			}
		}

		static byte[] image(int[] head)
		{
			byte[] rom = new byte[32768];
			for (int i = 0; i < head.Length; i++)
				rom[i] = (byte)head[i];
			return rom;
		}

		// a shown Form1 with one ROM window of the image opened as File > Open does and the scripts loaded; dialogs
		// go to onDialog, message boxes are answered Yes and their texts kept in shown
		static child window(byte[] rom, Action<Form> onDialog, ArrayList shown, params string[] scripts)
		{
			string dir = tempDir();
			File.WriteAllBytes(Path.Combine(dir, "r.bin"), rom);
			Form1 main = new Form1(new string[] { "" });
			Application.DoEvents();	// mono forgets the windows closed before, whose X ids the new one may take
			withDialogs(f => f.Close(), main.Show);	// Load's About box
			child ch = null;
			// Scripts are loaded before the ROM is opened, so the new window is built with them.
			withDialogs(f => answer(f, onDialog, shown), () => {
				load(main, scripts);
				ch = open(main, Path.Combine(dir, "r.bin"))[0];
			});
			return ch;
		}

		// message boxes are answered Yes and their texts kept; other dialogs go to onDialog
		static void answer(Form f, Action<Form> onDialog, ArrayList shown)
		{
			string text = messageText(f);
			if (text == null) { onDialog(f); return; }
			shown.Add(text);
			foreach (Control c in f.Controls)
				if (c.Text == "Yes") ((Button)c).PerformClick();
			if (f.Visible) f.Close();
		}

		// clicks the item in the main window's menu bar, which shows the ROM window's menu merged into it
		static void click(child ch, string item, Action<Form> onDialog, ArrayList shown)
		{
			// The ROM window's items are reached through MergedMenu, since the menu bar shows that
			// merge.
			withDialogs(f => answer(f, onDialog, shown), () => ManagedUtil.findMenuItem(item, ch.MergedMenu).PerformClick());
		}

		static void none(Form f) { f.Close(); }

		[Fact]
		public void ScriptMenuAddsScriptsMenuThatMergesLast()
		{
			ArrayList shown = new ArrayList();
			child ch = window(image(pr3Head), none, shown, menu);
			MenuItem m = ManagedUtil.findMenuItem("Scripts", ch.Menu);
			Assert.Same(ch.Menu, m.Parent);
			// 998 places Scripts after the window's other menus when merged.
			Assert.Equal(998, m.MergeOrder);
			Assert.Empty(shown);
		}

		[Fact]
		public void NewRomOpensFileOfNoKnownTypeAsJdmPw0()
		{
			ArrayList shown = new ArrayList();
			byte[] rom = image(new int[] { 1, 2, 3 });
			// A marked byte shows that NewRom keeps the file's bytes and only sets the type.
			rom[0x100] = 0x77;
			child ch = window(rom, none, shown, "ZenneNia/NewRom/NewRom.cs");
			Assert.Equal("JDM PW0", ch.getRomType());
			Assert.Equal(0x77, ch.getRom().getByte(0x100));
			Assert.Empty(shown);
		}

		// loaded after the tester, ScriptArrange (Priority 1) still runs first in a new window and sees its group
		[Fact]
		public void ScriptArrangeShowsEachControlGroupAdded()
		{
			ArrayList shown = new ArrayList();
			window(image(pr3Head), none, shown, "ZenneNia/Tester/tester.cs", "ZenneNia/ScriptArrange/ScriptArrange.cs");
			// Exactly one message, naming the group the tester added.
			Assert.Single(shown);
			Assert.Contains("TestBox", (string)shown[0]);
		}

		[Fact]
		public void TesterPutsCheckBoxGroupOnScriptFunctionsTab()
		{
			ArrayList shown = new ArrayList();
			child ch = window(image(pr3Head), none, shown, "ZenneNia/Tester/tester.cs");
			GroupBox g = (GroupBox)ch.getScriptTabPages()[0].Controls[0];
			Assert.Equal("TestBox", g.Text);
			withDialogs(f => { shown.Add(messageText(f)); f.Close(); }, () => ((CheckBox)g.Controls[0]).Checked = true);
			Assert.Equal(new object[] { "checked: True" }, shown.ToArray());
		}

		[Fact]
		public void AddLoggingPatchesRomFromItsTypeFile()
		{
			ArrayList shown = new ArrayList();
			child ch = window(image(pr3Head), none, shown, menu, "ZenneNia/AddLogging/AddLogging.cs");
			click(ch, "Add Datalogging", none, shown);
			Assert.Single(shown);
			Assert.Equal(0x01, ch.getRom().getByte(0x7FF7));
		}

		[Fact]
		public void FuelScalingEnablesAndSetsScaleWithoutOverflow()
		{
			ArrayList shown = new ArrayList();
			child ch = window(image(pr3Head), none, shown, menu, "ZenneNia/FuelScaling/FuelScaling.cs");
			click(ch, "Fuel Scaling...", f => {
				f.GetType().GetProperty("ScalingEnabled").SetValue(f, true, null);
				f.GetType().GetProperty("MainFuelScale").SetValue(f, 200, null);
				WindowTests.call(f, "btnOk_Click", null, EventArgs.Empty);
			}, shown);
			Assert.Equal(0x44, ch.getRom().getByte(0x5022));
			Assert.Equal(255, ch.getRom().getByte(0x7FFB));
			ch.getRom().setByte(0x7FFB, 129);
			click(ch, "Fuel Scaling...", f => WindowTests.call(f, "btnOk_Click", null, EventArgs.Empty), shown);
			Assert.Equal(129, ch.getRom().getByte(0x7FFB));
			Assert.Empty(shown);
		}

		[Fact]
		public void IacvDutyCycleShiftsTheEightWords()
		{
			ArrayList shown = new ArrayList();
			byte[] rom = image(pr3Head);
			for (int i = 0x02; i < 0x20; i += 4)
			{
				// Each of the eight words at offsets 2, 6, ..., 30 is 0x4280 + offset, stored low
				// byte first.
				rom[0x33E8 + i] = (byte)(0x4280 + i);
				rom[0x33E8 + i + 1] = 0x42;
			}
			child ch = window(rom, none, shown, menu, "ZenneNia/IACVDutyCycle/IACVDutyCycle.cs");
			click(ch, "IACV Duty Cycle Adjust", f => {
				f.GetType().GetProperty("IACVAdjust").SetValue(f, (0x4280 + 2 - 17039) + 300, null);
				WindowTests.call(f, "okBtn_Click", null, EventArgs.Empty);
			}, shown);
			for (int i = 0x02; i < 0x20; i += 4)
				Assert.Equal(0x4280 + i + 300, ch.getRom().getByte(0x33E8 + i) + 256 * ch.getRom().getByte(0x33E8 + i + 1));
			Assert.Empty(shown);
		}

		[Fact]
		public void ItbFunctionsWritesTpsVoltsAndLeavesCrossoverAlone()
		{
			ArrayList shown = new ArrayList();
			byte[] rom = image(pr3Head);
			int[] itb = { 0xf5, 0xac, 0x60, 0x2f, 0x64, 0x10, 0xcb, 0x29 };
			for (int i = 0; i < itb.Length; i++)
				rom[0x4e0 + i] = (byte)itb[i];
			rom[0x7FF0] = 0x99;
			child ch = window(rom, none, shown, menu, "ZenneNia/ITBFunctions/itbfunctions.cs");
			click(ch, "ITB Functions...", f => {
				f.GetType().GetProperty("MinTpsVolts").SetValue(f, 0.5f, null);
				f.GetType().GetProperty("MaxTpsVolts").SetValue(f, 6.0f, null);
				WindowTests.call(f, "btnOk_Click", null, EventArgs.Empty);
			}, shown);
			// 6.0 V exceeds what the byte holds, so it must land at 255.
			Assert.Equal(25, ch.getRom().getByte(0x7FEE));
			Assert.Equal(255, ch.getRom().getByte(0x7FEC));
			Assert.Equal(0x99, ch.getRom().getByte(0x7FF0));
			Assert.Empty(shown);
		}

		[Fact]
		public void O2DisableTogglesKnownTypesOnly()
		{
			ArrayList shown = new ArrayList();
			byte[] rom = image(pr3Head);
			// With these two bytes, disable writes 0xCB 0x0B and enable puts 0xCE 0x0F back.
			rom[597] = 0xCE;
			rom[598] = 0x0F;
			child ch = window(rom, none, shown, menu, "ZenneNia/O2Disable/O2_Disable.cs");
			click(ch, "Disable O2 sensors", none, shown);
			Assert.Equal(new byte[] { 0xCB, 0x0B }, new byte[] { ch.getRom().getByte(597), ch.getRom().getByte(598) });
			click(ch, "Enable O2 sensors", none, shown);
			Assert.Equal(new byte[] { 0xCE, 0x0F }, new byte[] { ch.getRom().getByte(597), ch.getRom().getByte(598) });

			rom = image(new int[] { 0x4c, 0x00, 0x8b, 0x10, 0x8b, 0x10, 0x8b, 0x10, 0x42, 0x11 });
			child pr393 = window(rom, none, shown, menu, "ZenneNia/O2Disable/O2_Disable.cs");
			Assert.Equal("PR3-93", pr393.getRomType());
			click(pr393, "Enable O2 sensors", none, shown);
			// On a PR3-93 enable must leave byte 597 at its 0.
			Assert.Equal(0, pr393.getRom().getByte(597));
			Assert.Empty(shown);
		}

		// turning the function on, then choosing the shift light, shows and keeps the ROM's rpm target; so does OK
		// on an emptied rpm box; a typed rpm is written as the ECU's period
		[Fact]
		public void OutputFunctionsMakesCelAShiftLight()
		{
			ArrayList shown = new ArrayList();
			byte[] rom = image(pr3Head);
			// 1852000 / 6000 = 308, stored low byte 52 first, then high byte 1.
			rom[0x7FF2] = 1852000 / 6000 % 256;
			rom[0x7FF3] = 1852000 / 6000 / 256;
			child ch = window(rom, none, shown, menu, "ZenneNia/OutputFunctions/OutputFunctions.cs");
			click(ch, "CEL Functions...", f => {
				f.GetType().GetProperty("FunctionEnabled").SetValue(f, true, null);
				f.GetType().GetProperty("Function").SetValue(f, 1, null);
				WindowTests.call(f, "btnOk_Click", null, EventArgs.Empty);
			}, shown);
			Assert.Equal(1852000 / 6000, ch.getRom().getByte(0x7FF2) + 256 * ch.getRom().getByte(0x7FF3));
			click(ch, "CEL Functions...", f => {
				((TextBox)WindowTests.field(f, "txtRpm")).Text = "";
				WindowTests.call(f, "btnOk_Click", null, EventArgs.Empty);
			}, shown);
			Assert.Equal(1852000 / 6000, ch.getRom().getByte(0x7FF2) + 256 * ch.getRom().getByte(0x7FF3));
			click(ch, "CEL Functions...", f => {
				f.GetType().GetProperty("Rpm").SetValue(f, 7000, null);
				WindowTests.call(f, "btnOk_Click", null, EventArgs.Empty);
			}, shown);
			Assert.Equal(0xE5, ch.getRom().getByte(0x50A0));
			Assert.Equal(1, ch.getRom().getByte(0x7FF4));
			// 1852000 / 7000 = 264.
			Assert.Equal(1852000 / 7000, ch.getRom().getByte(0x7FF2) + 256 * ch.getRom().getByte(0x7FF3));
			Assert.Empty(shown);
		}

		// a lambda typed in the Low Target AFR tab goes to the ROM's target AFR map as AFR; a change on the ROM side
		// shows in the tab
		[Fact]
		public void TargetAfrEditWritesTargetMapAndFollowsRom()
		{
			ArrayList shown = new ArrayList();
			child ch = window(image(pr3Head), none, shown, "ZenneNia/TargetAfrEdit/TargetAfrEdit.cs");
			GridPage low = ch.getTabConrol().TabPages.OfType<GridPage>().First(p => p.Text == "Low Target AFR");
			// Lambda 1.0 goes into the map as 14.68. The tab shows it back divided by 14.7, about
			// 0.9986.
			low.setValue(2, 3, 1.0, true);
			Assert.Equal(14.68, ch.getRom().getLambdaMap(0)[2, 3], 3);
			Assert.Equal(14.68 / 14.7, low.getValue(2, 3), 3);
			ch.getRom().setAfrCellEx(2, 3, 12.0, 0);
			Assert.Equal(12.0 / 14.7, low.getValue(2, 3), 3);
			Assert.Empty(shown);
		}

		// NewO2Def: the O2 type the script adds to the logger, chosen in the logger's options, works out the AFR the
		// logger shows: the raw O2 input over 2
		[Fact]
		public void NewO2DefWorksOutLoggersAfr()
		{
			// The saved sensor is put back in finally, so later tests log with their usual O2
			// type.
			string sensor = Common.getParam("logSensor", new AppSettings());
			// The logger reads 31 at 0x23, and the new O2 type shows 31 / 2 = 15.5.
			using (StandIn ecu = new StandIn("ecu_standin.py", "0x16=0x40 0x17=0x02 0x23=31"))
			{
				StandIn.setting("logPort", ecu.Path);
				StandIn.setting("logSensor", "0");
				StandIn.setting("logInterval", "100");
				child ch = window(image(pr3Head), none, new ArrayList(), "ZenneNia/NewO2Def/NewO2Def.cs");
				WindowTests.call(ch, "logItem_Click", null, EventArgs.Empty);
				DataLogForm log = (DataLogForm)((Queue)WindowTests.field(ch, "childforms")).Peek();
				try
				{
					WindowTests.call(log, "connect_Click", null, EventArgs.Empty);
					withDialogs(f => {
						ComboBox o2 = (ComboBox)WindowTests.field(f, "o2box");
						// The added type comes in at index 6, after the logger's own entries.
						Assert.Equal("My New O2", o2.Items[6]);
						o2.SelectedIndex = 6;
						((Button)WindowTests.field(f, "okbutton")).PerformClick();
					}, () => WindowTests.call(log, "LoggerOptions_Click", null, EventArgs.Empty));
					WindowTests.call(log, "start_Click", null, EventArgs.Empty);
					WindowTests.call(log, "timer_Tick", null, EventArgs.Empty);
					Assert.Equal("15.5", ((TextBox)WindowTests.field(WindowTests.field(log, "textLog"), "secondaryo2")).Text);
				}
				finally
				{
					StandIn.setting("logSensor", sensor);
					log.Close();
					ch.MdiParent.Dispose();
				}
			}
		}

		// Vt0Logger: the logger definition's rule, set up on Connect, works out rpm and TPS from the bytes read and shows
		// them in its keys and on its gauges on the Digital Dash (the ECU addresses of the temperatures, ignition row
		// and injector time are nowhere in the tree: the rule stops there with its message)
		[Fact]
		public void Vt0LoggerRuleShowsRpmAndTps()
		{
			using (StandIn ecu = new StandIn("ecu_standin.py", "0x16=0x40 0x17=0x02 0x15=150"))
			{
				StandIn.setting("logPort", ecu.Path);
				child ch = window(image(pr3Head), none, new ArrayList(), "ZenneNia/Vt0Logger/Vt0Logger.cs");
				WindowTests.call(ch, "logItem_Click", null, EventArgs.Empty);
				DataLogForm log = (DataLogForm)((Queue)WindowTests.field(ch, "childforms")).Peek();
				try
				{
					WindowTests.call(log, "connect_Click", null, EventArgs.Empty);
					withDialogs(f => answer(f, none, new ArrayList()), () => WindowTests.call(log, "timer_Tick", null, EventArgs.Empty));
					object rule = ((ArrayList)WindowTests.field(log, "rules")).Cast<object>().Single();
					Assert.Equal("3215", log.getLoggerData().getLoggerKey(1).Value);
					Assert.Equal((100 * 100 / 205f).ToString("0.00") + "%", log.getLoggerData().getLoggerKey(6).Value);
					Gauge.Gauge rpm = (Gauge.Gauge)WindowTests.field(rule, "grpm"), tps = (Gauge.Gauge)WindowTests.field(rule, "gtps");
					// The rpm gauge shows thousands, so 3215 rpm reads 3.215.
					Assert.Equal(3.215f, rpm.CurrentValue, 3);
					Assert.Equal(100 * 100 / 205f, tps.CurrentValue, 3);
					Assert.Same(WindowTests.field(log, "dash"), rpm.Parent);
				}
				finally
				{
					log.Close();
					ch.MdiParent.Dispose();
				}
			}
		}

		// AnalyzerTest: the rule the script adds when the analyzer opens is taken by that analyzer and run with its next
		// reading of the log (Apply)
		[Fact]
		public void AnalyzerTestRuleRunsInLogAnalyzer()
		{
			child ch = window(image(pr3Head), none, new ArrayList(), "ZenneNia/AnalyzerTest/AnalyzerTest.cs");
			string log = Path.Combine(tempDir(), "a.csv");
			// The file is an interval line, a header line, then one row of readings.
			File.WriteAllLines(log, new[] { "100", "rpm,col,row,afr", "3000,2,3,14.0" });
			ch.openLogAnalyzer(log);
			LogAnalyzer an = ch.MdiParent.MdiChildren.OfType<LogAnalyzer>().Single();
			Assert.Single(ch.getLogAnalyzerRules());
			WindowTests.call(an, "applyBttn_Click", null, EventArgs.Empty);
			Assert.Equal("ZenneNia.Analyzer", ((ArrayList)WindowTests.field(an, "rules")).Cast<object>().Single().GetType().FullName);
			// The analyzer takes the rule off the window's list when it uses it.
			Assert.Empty(ch.getLogAnalyzerRules());
			ch.MdiParent.Dispose();
		}

		// Vt0Logger: the rule gets each row of a replayed log by the log's column names and shows its fuel cell
		[Fact]
		public void Vt0LoggerRuleGetsReplayedRowByColumnName()
		{
			string log = Path.Combine(tempDir(), "run.csv");
			File.WriteAllLines(log, new[] { "100", "rpm,speed,tps,map,0x20,map image,0x12,0x13,flags,col,row,o2,afr,0x24,0x22-0x21,row interp,0x2a",
				"3000,77,120,90,0,64,0,0,00000000,4,6,0,14.7,0,0,0,0", "3000,78,120,90,0,64,0,0,00000000,4,6,0,14.7,0,0,0,0" });
			StandIn.setting("logInterval", "100");
			child ch = window(image(pr3Head), none, new ArrayList(), "ZenneNia/Vt0Logger/Vt0Logger.cs");
			WindowTests.call(ch, "logItem_Click", null, EventArgs.Empty);
			DataLogForm logger = (DataLogForm)((Queue)WindowTests.field(ch, "childforms")).Peek();
			try
			{
				LoggerTests.withFile(log, () => ((RadioButton)WindowTests.field(logger, "replayOption")).Checked = true);
				WindowTests.call(logger, "start_Click", null, EventArgs.Empty);
				WindowTests.call(logger, "timer_Tick", null, EventArgs.Empty);
				// The rule finds col 4 and row 6 by their header names, not by their position.
				Assert.Equal("4, 6", logger.getLoggerData().getLoggerKey(2).Value);
			}
			finally
			{
				logger.Close();
				ch.MdiParent.Dispose();
			}
		}
	}
}
