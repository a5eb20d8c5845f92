using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace zaldaria.Tests
{
	public class ScriptTests
	{
		static readonly int[] pr3Head = { 0x4c, 0x00, 0x14, 0x10, 0x14, 0x10, 0x14, 0x10, 0xcb, 0x10 };
		static readonly int[] pm6Head = { 0x38, 0x00, 0x77, 0x0b, 0x77, 0x0b, 0x77, 0x0b, 0x9a, 0x0c };

		internal static string tempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "zscript" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		internal static string romFile(string dir, string name, int[] head)
		{
			byte[] rom = new byte[32768];
			for (int i = 0; i < head.Length; i++)
				rom[i] = (byte)head[i];
			string path = Path.Combine(dir, name);
			File.WriteAllBytes(path, rom);
			return path;
		}

		// opens the files through Form1.openFiles and gives the ROM windows in order
		internal static child[] open(Form1 main, params string[] files)
		{
			WindowTests.call(main, "openFiles", new object[] { files });
			return main.MdiChildren.OfType<child>().ToArray();
		}

		// runs act; each modal dialog that comes up is handed to onDialog (which must close it)
		internal static void withDialogs(Action<Form> onDialog, Action act)
		{
			Timer t = new Timer();
			t.Interval = 100;
			t.Tick += delegate {
				foreach (Form f in new ArrayList(Application.OpenForms))
					if (f.Modal && f.Visible && !f.IsDisposed)
						onDialog(f);
			};
			t.Start();
			try { act(); }
			finally { t.Stop(); t.Dispose(); }
		}

		internal static string messageText(Form f)
		{
			FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
			return fi == null ? null : (string)fi.GetValue(f);
		}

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

		// a script loaded through the Script Manager reaches the open PR3 window (not the PM6 one), its checkbox
		// runs its handler, and the list is loaded again by the next Script Manager
		[Fact]
		public void LoadedScriptJoinsMatchingWindowsRunsHandlerAndSurvivesRestart()
		{
			string dir = tempDir();
			string list = Path.Combine(Path.GetDirectoryName(typeof(ScriptManager).Assembly.Location), "scripts.txt");
			Form1 main = new Form1(new string[] { "" });
			try
			{
				child[] wins = open(main, romFile(dir, "a.bin", pr3Head), romFile(dir, "b.bin", pm6Head));
				Assert.Equal(2, wins.Length);
				File.WriteAllText(Path.Combine(dir, "Probe.cs"), probe);
				ScriptManager sm = main.getScriptManager();
				sm.AddScript(Path.Combine(dir, "Probe.cs"));
				WindowTests.call(sm, "SaveScriptsToFile");

				Assert.Null(wins[1].getScriptTabPages());
				TabPage page = wins[0].getScriptTabPages()[0];
				Assert.Equal("Script Functions", page.Text);
				CheckBox box = (CheckBox)page.Controls[0].Controls[0];
				box.Checked = true;
				Assert.Equal(0x5A, wins[0].getRom().getByte(0x100));

				ScriptManager next = new ScriptManager();
				Assert.Equal(new object[] { "Probe script" }, ((ListBox)WindowTests.field(next, "scripts")).Items.Cast<object>().ToArray());
				Assert.Single(next.CSScript.Scripts);
			}
			finally
			{
				File.Delete(list);
				main.Dispose();
			}
		}

		[Fact]
		public void ScriptThatDoesNotCompileIsReportedAndNotLoaded()
		{
			string dir = tempDir();
			File.WriteAllText(Path.Combine(dir, "Bad.cs"), "namespace ScriptTest { public class Bad { public static object ScriptTitle() { return 1 + \"\" - 2; } } }");
			ScriptManager sm = new ScriptManager();
			string shown = null;
			withDialogs(f => { shown = messageText(f); f.Close(); }, () => sm.AddScript(Path.Combine(dir, "Bad.cs")));
			Assert.Contains("did not compile", shown);
			Assert.Contains("Bad.cs(1)", shown);
			Assert.Empty(sm.CSScript.Scripts);
			Assert.Empty(((ListBox)WindowTests.field(sm, "scripts")).Items);
		}
	}
}
