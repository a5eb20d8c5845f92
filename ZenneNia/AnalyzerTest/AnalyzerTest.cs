/*
 * ScriptMain keeps the window passed as its second argument and subscribes log_Opened to the
 * analyzer-opened event; log_Opened then adds a fresh Analyzer rule to that window, whose
 * overrides all do nothing and report success.
 */
using System.Collections;
using System.Windows.Forms;
using zaldaria;
using Microsoft.Win32;

namespace ZenneNia
{
	public class AnalyzerTest
	{

		private zaldaria.child romWind;
		public static object AppliesTo()                      //required function
		{
			return "pr3:pw0";
		}
		public static object ScriptTitle()                      //required function
		{
			return "AnalyzerTest by Jordan Hale";
		}
		public object ScriptMain(params object[] args)           //required function
		{
			// The cast throws unless args[1] is a child; log_Opened needs this field set first.
			romWind = (zaldaria.child)args[1];
			romWind.subscribeToEvent("OnLogAnalyzerOpened", "ZenneNia.AnalyzerTest.log_Opened");
			return null;
		}

		public object log_Opened(params object[] args)
		{
			// Each event call adds another Analyzer instance.
			romWind.addLogAnalyzerRule(new ZenneNia.Analyzer());
			return null;
		}
	}

	public class Analyzer : zaldaria.Rule
	{
		public Analyzer()
		{
		}

		public override void setupRule(Form frm)
		{
		}

		public override bool executeRule(Form frm)
		{
			return true;
		}

		public override bool updateRule(Form frm)
		{
			return true;
		}

		public override bool executeReplay(string[] keys, Hashtable values)
		{
			return true;
		}

		public override string modifiedFields()
		{
			return "test";
		}
	}
}
