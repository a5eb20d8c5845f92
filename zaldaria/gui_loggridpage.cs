/*
 * A GridPage for log data with its context menu removed, plus helpers to select a block of cells
 * and to report the grid's size in pixels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SimpleGrid;

namespace zaldaria
{
	public class LogGridPage : GridPage
	{
		public LogGridPage(int x, int y, String str)
			: base(str, x, y, 0, 0)
		{
			this.ContextMenu = null;
		}

		public LogGridPage(int x, int y)
			: base("Map Trace", x, y, 0, 0)
		{
			this.ContextMenu = null;
		}

		public LogGridPage()
			: base("Map Trace", 15, 17, 0, 0)
		{
			this.ContextMenu = null;
		}

		/// <summary>
		/// Width and height count cells, so x 2 with w 3 selects columns 2 to 4.
		/// </summary>
		public virtual void setSelection(int x, int y, int w, int h)
		{
			grid.SelectedColumn = x;
			grid.SelectedRow = y;
			grid.LastSelectedColumn = x + w - 1;
			grid.LastSelectedRow = y + h - 1;
			grid.Refresh();
		}

		public virtual int getWidth()
		{
			Size size = grid.GridSize;
			// Counts every column as wide as column 0, plus the row header.
			return size.Width * grid.getColumnWidth(0) + grid.RowHeaderWidth;
		}

		public virtual int getHeight()
		{
			Size size = grid.GridSize;
			return size.Height * (grid.RowHeight + 1);
		}
	}
}
