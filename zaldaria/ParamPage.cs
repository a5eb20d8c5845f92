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

		protected RomRep.HondaEcu rom;

		//a page with the fuel multiplier grid of the rom
		public ParamPage(RomRep.HondaEcu ecu)
		{
			// The grid is created and added before any sizing, because the placement code below
			// reads grid.Parent.
			grid = new SimpleGrid.Grid();

			this.rom = ecu;

			// This must come before the Location calculation, which reads grid.Parent.Size. Adding
			// the grid to Controls is what sets Parent.
			this.Controls.Add(grid);

			// One column per rom column and one row per fuel map.
			grid.GridSize = new System.Drawing.Size(this.rom.getWidth(),this.rom.getNumMaps());
			grid.LastSelectedColumn = -1;
			grid.LastSelectedRow = -1;
			grid.Name = "grid";
			grid.RowHeaderWidth = 100;
			grid.RowHeight = 17;
			grid.SelectedColumn = -1;
			grid.SelectedForeColor = System.Drawing.Color.White;
			grid.SelectedRow = -1;
			grid.SelectedRowColor = System.Drawing.Color.Blue;
			grid.TabStop = false;
			grid.setAllColumnWidths(25);
			grid.Mode = 1; // Editable double
			grid.CellChanged += new EventHandler(grid_CellChanged);

			setGridSize();

			System.Drawing.Size ts = this.grid.Parent.Size;
			System.Drawing.Size gs = this.grid.Size;
			// Places the grid 16 px from the left with its bottom edge 12 px above the page's
			// bottom. For example, a 300 px page and a 120 px grid give y = 168.
			grid.Location = new System.Drawing.Point(16, -12 - gs.Height + ts.Height);
			fillGrid();
			this.Text = rom.getType() + " Params";
		}

		/// <summary>
		/// With this constructor, grid and rom stay null, so every other member would throw until
		/// they are set.
		/// </summary>
		public ParamPage()
		{
		}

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

		public void setGridValue(int col, int row, int val)
		{
			grid.setValue(col, row, val);
		}

		public void setGridSize()
		{
			// Every column is taken to be as wide as column 0, which setAllColumnWidths
			// guarantees. With 16 columns: 100 + 25*16 + 2 = 502.
			int gridx = (grid.RowHeaderWidth + (grid.getColumnWidth(0) * rom.getWidth())) + 2;
			// One extra row for the column headers. With 2 maps: (2+1)*17 + 1 = 52.
			int gridy = ((rom.getNumMaps() + 1) * grid.RowHeight) + 1;
			grid.Size = new System.Drawing.Size(gridx, gridy);
		}

		// The number in a text box; a text that is not a number gives 0, which the callers refuse.
		public static int getBoxVal(TextBox box)
		{
			int ret;
			if(!int.TryParse(box.Text.Trim(), out ret))
				ret = 0;
			return ret;
		}

		// Checks a jtxTextField's data against a maximum and minimum value
		// and against a previous value stored in the textfield.  Sets the
		// text field to the previous value if input is not valid. 
		public static int getBoxVal(TextBox box, int oldval, int min, int max)
		{
			int boxval = getBoxVal(box);

			if (oldval == boxval) {
				return int.MinValue; // No change made
			}

			if ((boxval >= min) && (boxval <= max))
				return boxval;

			box.Text = ""+oldval;

			return int.MinValue;
		}

		// Takes a textbox, a get function, a set function, min, and max.  
		// Calls the functions to get the old value and set the new value if
		// the new value succeeds the bounds checking.  
		public static void setBoxVal(TextBox box, intGetFunction getFn, intSetFunction setFn, int min, int max)
		{
			// The value is read back after setting, so the box shows what the setter actually
			// kept.
			int oldVal = getFn.Invoke();
			int boxval = getBoxVal(box, oldVal, min, max);

			if (boxval != int.MinValue)
			{
				setFn.Invoke(boxval);
				boxval = getFn.Invoke();
				box.Text = "" + boxval;
			}
		}

		// Takes a LabeledText control, a get function, a set function, min, and max.  
		public static void setBoxVal(LabeledText box, intGetFunction getFn, intSetFunction setFn, int min, int max)
		{
			setBoxVal(box.getBox(), getFn, setFn, min, max);
		}

		// Fills the grid with value from the map
		protected void fillGrid()
		{
			// Only row 0 gets a header, however many maps there are.
			grid.setRowHeader(0, "Fuel Multipliers");
			int i;
			for (int j=0;j<rom.getNumMaps();j++) {
				// Each multiplier row must hold at least getWidth() entries.
				byte[] row = this.rom.getFuelMap(j).getIntMultipliers();
				for (i=0;i<rom.getWidth();i++) {
					this.grid.setValue(i,j,row[i]);
				}
			}
			for (i=0;i<rom.getWidth();i++) {
				int num = i+1;
				// Column headers are numbered from 1.
				this.grid.setHeader(i, num.ToString());
			}
		}

		private void grid_CellChanged(object sender, EventArgs e)
		{
			// The grid's CellChanged must carry a CellEvent; any other EventArgs throws
			// InvalidCastException here.
			onCellChanged((CellEvent)e);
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
