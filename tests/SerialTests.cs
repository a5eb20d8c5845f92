using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// the WinForms tests share one X display and libgdiplus: run them one at a time
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace zaldaria.Tests
{
	// a device stand-in of stubs/ run as a python3 process: Path is the pty it prints, Lines what it prints after
	internal class StandIn : IDisposable
	{
		Process proc;
		public string Path;
		public List<string> Lines = new List<string>();

		public StandIn(string script, string args)
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			// The walk goes up from the output directory until it finds one holding stubs/, so the
			// tests run from any build depth.
			while (!Directory.Exists(System.IO.Path.Combine(dir, "stubs")))
				dir = Directory.GetParent(dir).FullName;
			start("\"" + System.IO.Path.Combine(dir, "stubs", script) + "\" " + args);
		}

		public StandIn(string pythonCode, bool inline)
		{
			// The code is passed to python3 -c inside double quotes, so it must contain no double
			// quote of its own.
			start("-c \"" + pythonCode + "\"");
		}

		void start(string args)
		{
			ProcessStartInfo psi = new ProcessStartInfo("python3", args);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			proc = Process.Start(psi);
			Path = proc.StandardOutput.ReadLine();
			Thread t = new Thread(delegate () {
				string line;
				while ((line = proc.StandardOutput.ReadLine()) != null)
					lock (Lines) Lines.Add(line);
			});
			// A background thread, so a reader still blocked on the pipe does not keep the test
			// process alive.
			t.IsBackground = true;
			t.Start();
		}

		public string[] Seen()
		{
			// This returns a copy taken under the same lock the reader adds under, so callers can
			// count and search it while lines still arrive.
			lock (Lines) return Lines.ToArray();
		}

		public void Dispose()
		{
			if (!proc.HasExited)
				proc.Kill();
			// This waits for the exit so the pty or link is gone before the next test uses the
			// same settings.
			proc.WaitForExit();
		}

		// pumps the window messages until cond holds or ms pass
		internal static bool waitFor(Func<bool> cond, int ms)
		{
			// The window messages are pumped because the handlers and WinForms timers under test
			// run on this thread. cond is checked once more after the deadline, so a change in the
			// last sleep still counts.
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (!cond() && DateTime.Now < end) {
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return cond();
		}

		internal static void setting(string key, string value)
		{
			// This writes the application settings, which outlive the test. Each test sets the
			// keys it relies on first.
			Common.setParam(key, value, new AppSettings());
		}
	}

	public class SerialTests
	{
		static readonly int[] pr3Head = { 0x4c, 0x00, 0x14, 0x10, 0x14, 0x10, 0x14, 0x10, 0xcb, 0x10 };

		static child openPr3(Form1 main)
		{
			return ScriptTests.open(main, ScriptTests.romFile(ScriptTests.tempDir(), "emu.bin", pr3Head))[0];
		}

		static string status(child rom)
		{
			return ((StatusBarPanel)WindowTests.field(rom, "ostrichStatus")).Text;
		}

		static string menuText(child rom)
		{
			return ((MenuItem)WindowTests.field(rom, "menuItem3")).Text;
		}

		// the message box a handler shows: "text|caption"
		static string message(child rom, string handler)
		{
			string msg = null;
			// The text and caption are taken before the box is closed, because closing is what
			// lets the handler return.
			ScriptTests.withDialogs(f => { msg = ScriptTests.messageText(f) + "|" + f.Text; f.Close(); },
				() => WindowTests.call(rom, handler, null, EventArgs.Empty));
			return msg;
		}

		static void close(Form1 main, child rom)
		{
			// The closing handler runs before the dispose, so the session ends and the port is
			// released first.
			WindowTests.call(rom, "child_Closing", null, new CancelEventArgs());
			main.Dispose();
		}

		// Start Session finds the stand-in on the port of the settings; Verify before any write reports the
		// difference, Write ROM sends the whole ROM, and Verify then finds the same bytes
		[Fact]
		public void SessionWriteAndVerifyAgainstStandIn()
		{
			using (StandIn emu = new StandIn("emulator_standin.py", "")) {
				StandIn.setting("emuPort", emu.Path);
				StandIn.setting("emuLiveEdit", "true");
				Form1 main = new Form1(new string[] { "" });
				child rom = openPr3(main);
				try {
					WindowTests.call(rom, "menuItem3_Click", null, EventArgs.Empty);
					Assert.Equal("&End Session", menuText(rom));
					Assert.Equal("Ostrich connected: Live Editing", status(rom));

					Assert.StartsWith("The ostrich ROM is NOT the same.|", message(rom, "verifyItm_Click"));
					WindowTests.call(rom, "putItm_Click", null, EventArgs.Empty);
					Assert.Equal(128, emu.Seen().Count(l => l.StartsWith("W ")));
					Assert.Equal("The ROMs are the same|TALDETEC", message(rom, "verifyItm_Click"));

					WindowTests.call(rom, "menuItem3_Click", null, EventArgs.Empty);
					Assert.Equal("&Start Session", menuText(rom));
					Assert.Equal("Ostrich session ended", status(rom));
				}
				finally {
					close(main, rom);
				}
			}
		}

		// with live edit each changed byte goes to the device as it is made; in manual download (set in the
		// options dialog) changes wait in the queue until Download Changes
		[Fact]
		public void LiveEditSendsEachChangeAndManualModeQueuesThem()
		{
			using (StandIn emu = new StandIn("emulator_standin.py", "")) {
				StandIn.setting("emuPort", emu.Path);
				StandIn.setting("emuLiveEdit", "true");
				Form1 main = new Form1(new string[] { "" });
				child rom = openPr3(main);
				try {
					WindowTests.call(rom, "menuItem3_Click", null, EventArgs.Empty);
					rom.changeFuel(3, 4, true, false);
					Assert.True(StandIn.waitFor(() => emu.Seen().Length == 1, 2000));
					string w = emu.Seen().Last();
					// A write line is "W aaaa bb" in hex, for example "W 5123 7f". The address is
					// the second field.
					int loc = Convert.ToInt32(w.Split(' ')[1], 16);
					Assert.Equal(string.Format("W {0:x4} {1:x2}", loc, rom.getRom().getByte(loc)), w);

					ScriptTests.withDialogs(f => {
						RtpOptions o = (RtpOptions)f;
						Assert.Equal(emu.Path, o.portBox.Text);
						o.manDl.Checked = true;
						WindowTests.call(o, "okBtn_Click", null, EventArgs.Empty);
					}, () => WindowTests.call(rom, "emuOptions_Click", null, EventArgs.Empty));
					Assert.Equal("Ostrich connected: Manual Download", status(rom));
					rom.changeFuel(3, 4, true, false);
					// Nothing should arrive in manual download, and an absence cannot be polled
					// for, so the test waits a fixed time and then checks.
					Thread.Sleep(300);
					Assert.Single(emu.Seen());
					WindowTests.call(rom, "dwnldChangesItm_Click", null, EventArgs.Empty);
					Assert.True(StandIn.waitFor(() => emu.Seen().Length == 2, 3000));
					Assert.Equal(string.Format("W {0:x4} {1:x2}", loc, rom.getRom().getByte(loc)), emu.Seen().Last());
				}
				finally {
					// Live edit is set back so the next test starts in it, whatever the options
					// dialog stored.
					StandIn.setting("emuLiveEdit", "true");
					close(main, rom);
				}
			}
		}

		// the heartbeat notices the device is gone and ends the session; the device coming back on the
		// same port is found and the session starts again
		[Fact]
		public void LostDeviceIsNoticedAndFoundAgain()
		{
			// A fresh link name each run, so no link left by another run is found.
			string link = Path.Combine(Path.GetTempPath(), "zemu" + Guid.NewGuid().ToString("N"));
			StandIn.setting("emuPort", link);
			StandIn.setting("emuLiveEdit", "true");
			Form1 main = new Form1(new string[] { "" });
			child rom = openPr3(main);
			try {
				using (StandIn emu = new StandIn("emulator_standin.py", "--link " + link))
					WindowTests.call(rom, "menuItem3_Click", null, EventArgs.Empty);
				Assert.True(StandIn.waitFor(() => status(rom) == "Ostrich Disconnected: Searching...", 6000), status(rom));
				Assert.Equal("&Start Session", menuText(rom));
				using (StandIn emu = new StandIn("emulator_standin.py", "--link " + link)) {
					Assert.True(StandIn.waitFor(() => status(rom) == "Ostrich connected: Live Editing", 6000), status(rom));
					Assert.Equal("&End Session", menuText(rom));
				}
			}
			finally {
				close(main, rom);
			}
		}

		/// <summary>
		/// Raw mode keeps the pty from echoing or line-editing. The peer reads until 5 bytes, the
		/// length of "hello", then answers. Its last read keeps the pty open until Dispose kills
		/// it.
		/// </summary>
		const string ptyPeer = "import os,tty; m,s=os.openpty(); tty.setraw(s); print(os.ttyname(s),flush=True); d=b''\n" +
			"while len(d)<5: d+=os.read(m,100)\nprint(d.decode(),flush=True); os.write(m,b'pong 42'); os.read(m,100)";

		// what is typed and sent reaches the other end of the pty; what that end writes is shown
		[Fact]
		public void TerminalSendsTypedTextAndShowsWhatArrives()
		{
			using (StandIn peer = new StandIn(ptyPeer, true)) {
				SerialTerminal.Terminal term = new SerialTerminal.Terminal();
				try {
					((TextBox)WindowTests.field(term, "portName")).Text = peer.Path;
					WindowTests.call(term, "openButton_Click", null, EventArgs.Empty);
					Assert.Equal("Close", ((Button)WindowTests.field(term, "openButton")).Text);
					((TextBox)WindowTests.field(term, "input")).Text = "hello";
					WindowTests.call(term, "sendButton_Click", null, EventArgs.Empty);
					Assert.True(StandIn.waitFor(() => peer.Seen().Contains("hello"), 3000));
					TextBox output = (TextBox)WindowTests.field(term, "output");
					Assert.True(StandIn.waitFor(() => output.Text == "pong 42", 3000), output.Text);
				}
				finally {
					// The open button toggles, so a second click closes the port before the form
					// goes.
					WindowTests.call(term, "openButton_Click", null, EventArgs.Empty);
					term.Dispose();
				}
			}
		}
	}
}
