/*
 * Static methods report the script's target, priority and title; ScriptMain subscribes
 * control_Added to the host window's OnAddControl event, and each call then shows any non-null
 * third argument in a message box.
 */
using System.Windows.Forms;
using zaldaria;

namespace ZenneNia
{
	public class ScriptArrange
	{
		public static object AppliesTo()
		{
			return "all";
		}
		
		public static object Priority()
		{
			return 1;
		}
		
		public static object ScriptTitle()
		{
			return "Script Control Arrange by Sam Rivers";
		}
		
		private zaldaria.child romWind;
		public object ScriptMain(params object[] args)
		{
			// The cast throws unless args[1] is a zaldaria.child, so the subscription below never
			// runs.
			romWind = (zaldaria.child) args[1];
			romWind.subscribeToEvent("OnAddControl", "ZenneNia.ScriptArrange.control_Added");
			
			return null;
		}
		
		public object control_Added(params object[] args)
		{
			if (args[2] != null)
			{
				MessageBox.Show(args[2].ToString());
			}
			return null;
		}
		
		private static int divide = 12;
	}
}
