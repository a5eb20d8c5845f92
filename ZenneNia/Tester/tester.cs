/*
 * Adds a group box holding one checkbox to the window passed as the second script argument, and
 * shows the checkbox state in a message box whenever it is toggled.
 */
using System;
using zaldaria;
using System.Windows.Forms;
using System.Drawing;

namespace ZenneNia {
	public class Tester {
                
		private Form1 mainWind;
		private child romWind;
		private CheckBox chk;

		public static object AppliesTo()  {
			return "pr3:pw0";
		}

		public static object ScriptTitle() {
			return "Test TALDETEC Script";
		}

		/// <summary>
		/// The args array must hold a Form1 at index 0 and a child at index 1, or the casts throw.
		/// </summary>
		public object ScriptMain(params object[] args) {
			mainWind = (Form1)args[0];
			romWind = (child)args[1];
                        
			chk = new CheckBox();
			chk.Location = new Point(5,5);
			chk.Size = new Size(80,16);
			chk.Text = "test";
        
                
			chk.CheckedChanged += new EventHandler(this.chk_Checked);

			romWind.AddControlGroup(romWind.CreateGroupBox(100, 20, "TestBox", "ZenneNia.Tester", 200, 100, 
                                new Control[] {chk}));

			return null;
		}

		private void chk_Checked(Object sender, EventArgs e) {
			// Falls back to the stored field when the sender is not a CheckBox.
			CheckBox cb = sender as CheckBox ?? chk;
			MessageBox.Show("checked: " + cb.Checked.ToString());
		}

		}
}
