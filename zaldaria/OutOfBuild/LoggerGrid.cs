using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace zaldaria
{
	/// <summary>
	/// a data grid control for the logger
	/// </summary>
	public class LoggerGrid : SimpleGrid.Grid
	{
		/// <summary>
		/// sizes the grid to one row for each key that is marked to be displayed
		/// </summary>
		/// <param name="newvals">of type arraylist holding all the keys</param>
		public void InitGrid(System.Collections.ArrayList newvals)
		{
			// Only keys with ToGrid set get a row. Column 0 holds the key and column 1 the value.
			// Every element must be a LoggerKey, or the cast throws InvalidCastException.
			int j=0;
			for(int i = 0; i < newvals.Count; i++)
				if( ((LoggerKey)newvals[i]).ToGrid)j++;
			this.GridSize = new System.Drawing.Size(2,j);
		}

		/// <summary>
		/// used to load key/value pairs into the grid
		/// </summary>
		/// <param name="row">the row position to write the data</param>
		/// <param name="key">the key name</param>
		/// <param name="value">the key value</param>
		public void setKeyValue(int row, string key, string value)
		{
			// A null argument leaves its cell unchanged, so the key or the value can be updated
			// alone.
			if(value != null)
				setValue(1,row,value);
			if(key != null)
				setValue(0,row,key);
		}

		/// <summary>
		/// used to load values by themselves
		/// </summary>
		/// <param name="row">the row posistion to write the data</param>
		/// <param name="value">the key value</param>
		public void setKeyValue(int row, string value)
		{
			// Only column 1 is written and the key column is left as it is.
			if(value != null)
				setValue(1,row,value);
		}
	}
}
