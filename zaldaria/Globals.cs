namespace zaldaria {
	/// <summary>
	/// Summary description for Globals.
	/// </summary>
	public class Globals 
	{
		/// <summary>
		/// One settings object is shared by the whole program.
		/// </summary>
		public static Properties Props = new Properties();
	}

	/// <summary>
	/// The program's settings (the config file's appSettings), with an event for their changes.
	/// </summary>
	public class Properties
	{
		public event PropertyEventHandler OnPropertyChanged;

		public string getParam(string name)
		{
			return Common.getParam(name, Common.getNewAppSettings());
		}
	}
}
