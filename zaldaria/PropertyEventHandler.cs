/*
 * Event signature and name/value arguments used to report a changed setting.
 */
namespace zaldaria
{
	/// <summary>
	/// Description of PropertyEventHandler.
	/// </summary>
	public delegate void PropertyEventHandler(object sender, PropertyEventArgs args);

	public class PropertyEventArgs : System.EventArgs
	{
		private string name;
		private string value;

		/// <summary>
		/// Both values are fixed at construction, and only the getters expose them.
		/// </summary>
		public PropertyEventArgs(string name, string value)
		{
			this.name = name;
			this.value = value;
		}

		public string getName()
		{
			return name;
		}

		public string getValue()
		{
			return value;
		}
	}
}
