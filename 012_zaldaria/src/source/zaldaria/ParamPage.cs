using System;
using System.Windows.Forms;
using SimpleGrid;

namespace zaldaria
{
	/// <summary>
	/// Summary description for ParamPage.
	/// </summary>
	public class ParamPage : System.Windows.Forms.TabPage
	{
		//event for cell changed
		public event EventHandler CellChanged;

		protected Object parent;

		protected Grid grid;

		public Object getParent()
		{
			return parent;
		}

		public void setParent(Object p)
		{
			parent = p;
		}

		public int getGridValue(int col, int row)
		{
			return grid.getIntValue(col, row);
		}

		//basically just lets the ParamPage raise cell changed events
		protected virtual void onCellChanged(CellEvent e)
		{
			//raise the event?
			if(CellChanged != null)
			{
				CellChanged(this, e);
			}
		}
	}
}
