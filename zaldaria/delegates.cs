/*
 * Event signatures for firing scripts and grid pages, plus the logger's key list and its table of
 * raw values by name.
 */
using System.Collections;
using System.Windows.Forms; 

namespace zaldaria 
{ 
	public delegate void FireScriptEventHandler(object sender, FireScriptEventArgs args);
	public delegate void GridPageGenericHandler(object page, GridPageGenericArgs args);

	public class LoggerKey
	{
		public string Label;
		public string Value;
		public bool   ToGrid;
		public bool   ToCsv;

		/// <summary>
		/// Value starts null, because the constructor sets only the label and the two output flags.
		/// </summary>
		public LoggerKey(string label, bool toGrid, bool toCsv)
		{
			Label = label;
			ToGrid = toGrid;
			ToCsv = toCsv;
		}
	}

	//the keys (label and value) the logger's rules fill, and its current raw values by name
	public class LoggerData
	{
		private ArrayList keys = new ArrayList();
		private Hashtable values = new Hashtable();

		public void addLoggerKey(LoggerKey key)
		{
			keys.Add(key);
		}

		public LoggerKey getLoggerKey(int index)
		{
			return (LoggerKey)keys[index];
		}

		public Hashtable getHashtable()
		{
			// Returns the live table, not a copy, so changes made by callers affect this object.
			return values;
		}
	}
}
