/*
 * Starts the Windows Forms application and gives Form1 the command-line arguments, without the
 * executable path, split on double quotes.
 */
using System;
using System.Windows.Forms;

namespace zaldaria {
	internal class Program {
		[STAThread]
		public static int Main() {
			String cmdline = getArguments(Environment.CommandLine);
			char[] separators = new char[] { '"' };
			// Quoted arguments land at odd indexes; for example, a "b c" splits into "a ", "b c"
			// and an empty string.
			String[] args = cmdline.Split(separators);
			Application.Run(new Form1(args));
			return 0;
		}

		// strips the executable path from the command line, leaving the arguments
		protected static String getArguments(String cmdline) {
			int pos;
			if (cmdline.StartsWith("\"")) {
				pos = cmdline.IndexOf('"', 1);
				pos = pos < 0 ? cmdline.Length : pos + 1;
			} else {
				pos = cmdline.IndexOf(' ');
				if (pos < 0) {
					pos = cmdline.Length;
				}
			}
			return cmdline.Substring(pos).TrimStart();
		}
	};
}
