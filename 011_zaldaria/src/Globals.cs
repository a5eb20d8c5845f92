namespace zaldaria {
	/// <summary>
	/// Summary description for Globals.
	/// </summary>
	public class Globals 
	{
		public static LogFileObj LogFile;
		public static Properties Props;
	}
}
