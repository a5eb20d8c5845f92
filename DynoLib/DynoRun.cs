using System.Drawing;

namespace DynoLib
{
	/// <summary>
	/// Summary description for DynoRun.
	/// </summary>
	public class DynoRun : GraphData
	{
		/// <summary>
		/// The base constructor for the GraphData class.
		/// </summary>
		/// <param name="uniqueName"></param>
		/// <param name="c"></param>
		public DynoRun(string uniqueName, Color c) : base (uniqueName, c)
		{}
	}
}
