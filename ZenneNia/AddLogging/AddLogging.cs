using System.Reflection;
using System.Windows.Forms;
using System.IO;
using zaldaria;

namespace ZenneNia
{
	//this class MUST be named this.
	public class AddLogging
	{
		private child romWind; // The parent form - it is a Form1 if you want to be specific.
		private MenuItem item; // example - you can use any object that's accessable from the parent or other child forms
		
		public static object AppliesTo() {
			return "pr3:pw0";
		}
		
		public static object ScriptTitle() {
			return "Add Datalogging by Sam Carter";
		}
		
		public object ScriptMain(params object[] args)
		{
			// this is the function that taldetec calls when the script is loaded
			romWind = (zaldaria.child)args[1];
			// The menu entry is added only when the ROM type doesn't match "dev".
			if (!Common.isMatch("dev", romWind.getRomType(), false)) {
				item = romWind.AddMenuItem("Scripts", "Add Datalogging", "ZenneNia.AddLogging.addLogging");
			}
			return null;
		}
		
		public object addLogging(params object[] args) {
			string fileName = null;
			string romType = romWind.getRomType();
			
			DialogResult res = System.Windows.Forms.MessageBox.Show("Note that this is an irreversable operation short of reopening the bin file. Are you sure you want to continue?", "Add Datalogging", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			if(res != System.Windows.Forms.DialogResult.Yes){
				return null;
			}
			
			//figure out which logging rules to apply
			if(Common.isMatch("jdm pr3", romType, false) || Common.isMatch("pr3 itb", romType, false)){
				// The first matching check wins; a ROM type matching none leaves fileName null,
				// and nothing is applied.
				fileName = "\\JPr3Logging.txt";
			}
			else if(Common.isMatch("pr3-93", romType, false)){
				fileName = "\\Pr393Logging.txt";
			}
			else if(Common.isMatch("jdm pw0", romType, false)){
				fileName = "\\JPw0Logging.txt";
			}
			else if(Common.isMatch("euro pw0", romType, false)){
				fileName = "\\EPw0Logging.txt";
			}
			
			//write the logging rules
			if(fileName != null){
				Assembly sa = Assembly.GetAssembly(this.GetType());
				// The rules file is read from the folder holding this script's assembly, so each
				// file name starts with a backslash to join onto the directory name.
				romWind.parseByteChanges(Path.GetDirectoryName(sa.Location) + fileName, true);
			}
			
			return null;
		}
	}
}
