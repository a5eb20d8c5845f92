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

		public LoggerKey(string label, bool toGrid, bool toCsv)
		{
			Label = label;
			ToGrid = toGrid;
			ToCsv = toCsv;
		}
	}
}
