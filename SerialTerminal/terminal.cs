/*
 * Entry point that shows a Terminal form and runs its message loop until it closes.
 */
using System;
using System.Windows.Forms;
using System.Collections.Concurrent;

namespace SerialTerminal
{
    public class TerminalMain
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for things like the clipboard and
        /// dialogs.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new Terminal());
        }
    }
}
