using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using SimpleGrid;
using BGraphLib;

namespace zaldaria
{
	//GridPage.cs Class Summary
	// This class is the GridPage class, which extends TabPage.  This class is 
	// the base class for all pages which contain a grid which the user can 
	// manipulate the data inside of.  This class is pretty bulky, but most
	// of it relates to the grid and some right click functions.
	// Please note that it is quite possible that some right-click functions will not
	// work because of microsofts lame right click code.  To fix this, just
	// hit escape once, and then right click again.
	public partial class GridPage : System.Windows.Forms.TabPage
	{
		protected int mode;
		protected int index;
		protected int lastnacol;

		protected Grid grid;
		protected MapGraphControl graph;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem plusOne;
		private System.Windows.Forms.MenuItem plusFive;
		private System.Windows.Forms.MenuItem minusFive;
		private System.Windows.Forms.MenuItem minusOne;
		private System.Windows.Forms.MenuItem multiply;
		private System.Windows.Forms.MenuItem add;
		private System.Windows.Forms.MenuItem copy;
		private System.Windows.Forms.MenuItem paste;
		private System.Windows.Forms.MenuItem insertCol;
		private System.Windows.Forms.MenuItem removeCol;
		private System.Windows.Forms.MenuItem insertRow;
		private System.Windows.Forms.MenuItem removeRow;
		private System.Windows.Forms.MenuItem ignRetard;

		//event for cell changed
		public event EventHandler CellChanged;

		// This function is overridden for page navigation.  Instead of defaulting
		// to page-to-page navigation, this makes it so that the user can navigate
		// through the grid itself.
		protected override bool IsInputKey(Keys keyData)
		{
			bool moveOut = true;
			switch(keyData)
			{
				case Keys.Tab:
				case Keys.Enter:
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
				moveOut = true;
				break;
				default:
				//let it be processed normally
				moveOut = base.IsInputKey(keyData);
				break;
			}
			return moveOut;

		}

		private void ignRetard_Click(object sender, System.EventArgs e)
		{
			IgnRetardDialog ignretard = new IgnRetardDialog(this, lastnacol);
			ignretard.Show();
			ignretard.TopMost = true;
		}

		/// <summary>
		/// Rows are joined with newlines and cells with tabs, with no trailing newline. The "R"
		/// format lets paste_Click read back the same double. For example, a 2x2 selection becomes
		/// "1.5\t2\n3\t4".
		/// </summary>
		unsafe private void copy_Click(object sender, System.EventArgs e)
		{
			int *high;
			int i;
			int j;
			StringBuilder sb = null;

			high = getSelectedCells();
			sb = new StringBuilder();

			//there appears to be a bug in the microsoft .net framework when you 
			//try to use StreamWriters and FileStreams to write to the clipboard
			//so just use SetDataObject with a string built up from a stringbuilder
			if(high != null)
			{
				// The outer loop runs over rows so the text is row-major, even though getValue
				// takes the column first.
				for(j = high[1]; j <= high[3]; j++)
				{
					for(i = high[0]; i <= high[2]; i++)
					{
						sb.Append(this.grid.getValue(i, j).ToString("R"));
						if(i != high[2])
						{
							sb.Append("\t");
						}
					}
					//dont want to write a newline for the last row
					if(j != high[3])
					{
						sb.Append("\n");
					}
				}
				Clipboard.SetDataObject(sb.ToString());
				// Freed only inside the check, since a null result allocated nothing.
				Marshal.FreeHGlobal((IntPtr)high);
			}
		}

		private void insertCol_Click(object sender, System.EventArgs e)
		{
			((child)(this.Parent.Parent)).insertColumn(grid.getMouseOverCol());
			grid.Refresh();
		}

		private void multiply_Click(object sender, System.EventArgs e)
		{
			// With a factor of 1.0 or an addend of 0.0, an untouched dialog leaves the cells
			// unchanged, but CellChanged is still raised for each cell.
			arithRange("Multiply", 1.0, 5);
		}

		private void add_Click(object sender, System.EventArgs e)
		{
			arithRange("Add", 0.0, 6);
		}

		//asks for a number (default leaves the cells as they are) and changes the selected cells with it
		private void arithRange(string title, double defaultNum, int changeMode)
		{
			ArithDialog ad = new ArithDialog(title);
			ad.setNumber(defaultNum);
			ad.ShowDialog();
			changeRange(changeMode, ad.getNumber());
			ad.Dispose();
		}

		//pastes tab separated rows from the clipboard at the selected cell; an entry that is no number is left out
		unsafe private void paste_Click(object sender, System.EventArgs e)
		{
			int *high;
			int i;
			int j;
			double val;
			string[] lines = null;
			string[] cells = null;
			IDataObject data = null;

			high = getSelectedCells();
			data = Clipboard.GetDataObject();
			if(high != null)
			{
				if(data != null && data.GetDataPresent(DataFormats.Text))
				{
					// Removing \r accepts both CRLF and LF text. Text that ends with a newline
					// leaves an empty last line, whose single empty cell fails TryParse and is
					// skipped.
					lines = ((string)data.GetData(DataFormats.Text)).Replace("\r", "").Split('\n');
					// Pasting starts at the top-left of the selection. Rows and columns that run
					// past the grid edge are dropped, and the selection size sets no limit.
					for(j = 0; j < lines.Length && high[1]+j < getRows(); j++)
					{
						cells = lines[j].Split('\t');
						for(i = 0; i < cells.Length && high[0]+i < getColumns(); i++)
						{
							// TryParse uses the current culture, as does ToString in copy_Click.
							if(System.Double.TryParse(cells[i], out val))
								setValue(high[0]+i, high[1]+j, val, true);
						}
					}
				}
				Marshal.FreeHGlobal((IntPtr)high);
				grid.Refresh();
			}
		}

		//do +1 column
		private void plus1_Click(object sender, System.EventArgs e)
		{
			changeRange(1, 0.0);
		}

		//do +5 column
		private void plus5_Click(object sender, System.EventArgs e)
		{
			changeRange(2, 0.0);
		}

		//do -1 column
		private void minus1_Click(object sender, System.EventArgs e)
		{
			changeRange(4, 0.0);
		}

		//do -5 column
		private void minus5_Click(object sender, System.EventArgs e)
		{
			// Mode 3 is -5% and mode 4 is -1%, following the table above changeRange.
			changeRange(3, 0.0);
		}

		private void mapPlot_NodeMoved(object sender, GraphNodeDragEventArgs e)
		{
			int x;
			int y;
			CellEvent ce = null;

			ce = new CellEvent();
			x = e.X;
			y = e.Y;
			ce.Row = y;
			ce.Column = x;
			//there is definetly a bug somewhere in the map plot.  If you try to select a 0 value from the 
			//map, however, you will get an event, and the value of e.Value seems offset, so increment it by .01
			this.grid.setValue(x, y, e.Value + .01);
			grid_CellChanged(null, ce);
			this.graph.setValue(x,y, this.grid.getValue(x, y));
		}


		//grid event cell changed processing
		private void grid_CellChanged(object sender, EventArgs e)
		{
			CellEvent realEvent = null;

			realEvent = new CellEvent();
			realEvent.Column = ((CellEvent)e).Column;
			realEvent.Row = ((CellEvent)e).Row;
			this.graph.setValue(realEvent.Column, realEvent.Row, this.grid.getValue(realEvent.Column, realEvent.Row));
			onCellChanged(realEvent);
		}

		//this function increases the value stored at a grid(x, y) by 1%
		//then it returns the updated value
		//note, that this function doesn't 'refresh' the value in the
		//document, so this needs to be done through onCellChanged
		private double plus1(int x, int y)
		{
			// The minus operations divide by the same factor, so -1% exactly undoes +1%. For
			// example, 100 becomes 101 and then 100 again, whereas 100 / 1.01 is about 99.0099,
			// not 99.
			return grid.getValue(x, y) * 1.01;
		}

		//this function increases the value stored at a grid(x, y) by 5%
		//then it returns the updated value
		//note, that this function doesn't 'refresh' the value in the
		//document, so this needs to be done through onCellChanged
		private double plus5(int x, int y)
		{
			return grid.getValue(x, y) * 1.05;
		}

		//this function decreases the value stored at a grid(x, y) by 5%
		//then it returns the updated value
		//note, that this function doesn't 'refresh' the value in the
		//document, so this needs to be done through onCellChanged
		private double minus5(int x, int y)
		{
			return grid.getValue(x, y) / 1.05;
		}

		//this function decreases the value stored at a grid(x, y) by 1%
		//then it returns the updated value
		//note, that this function doesn't 'refresh' the value in the
		//document, so this needs to be done through onCellChanged
		private double minus1(int x, int y)
		{
			return grid.getValue(x, y) / 1.01;
		}

		//this function multiplies the value stored at a grid(x, y)
		//by an arbitrary scalar, then it returns the updated value
		//note, that this function doesn't 'refresh' the value in the
		//document, so this needs to be done through onCellChanged
		private double multiplyBy(int x, int y, double scalar)
		{
			return grid.getValue(x, y) * scalar;
		}

		//this function adds a number to the value stored at a grid(x, y)
		//by an arbitrary scalar, then it returns the updated value
		//note, that this function doesn't 'refresh' the value in the
		//document, so this needs to be done through onCellChanged
		private double addNum(int x, int y, double scalar)
		{
			return grid.getValue(x, y) + scalar;
		}

		//basically just lets the GridPage raise cell changed events
		protected virtual void onCellChanged(SimpleGrid.CellEvent e)
		{
			//raise the event?
			if(CellChanged != null)
			{
				CellChanged(this, e);
			}
		}
		
		//CHANGE_PLUS_1 = 1
		//CHANGE_PLUS_5 = 2
		//CHANGE_MINUS_5 = 3
		//CHANGE_MINUS_1 = 4
		//CHANGE_MULTIPLY = 5
		//CHANGE_ADD = 6
		protected virtual unsafe void changeRange(int mode, double scal)
		{
			int j;
			int i;
			int *high;
			CellEvent ce = null;

			ce = new CellEvent();
			high = getSelectedCells();
			if(high != null)
			{
				for(i = high[0]; i <= high[2]; i++)
				{
					for(j = high[1]; j <= high[3]; j++)
					{
						ce.Column = i;
						ce.Row = j;
						switch(mode)
						{
							case 1:
								this.grid.setValue(i, j, this.plus1(i, j));
								break;
							case 2:
								this.grid.setValue(i, j, this.plus5(i, j));
								break;
							case 3:
								this.grid.setValue(i, j, this.minus5(i, j));
								break;
							case 4:
								this.grid.setValue(i, j, this.minus1(i, j));
								break;
							case 5:
								this.grid.setValue(i, j, this.multiplyBy(i, j, scal));
								break;
							case 6:
								this.grid.setValue(i, j, this.addNum(i, j, scal));
								break;
						}
						// The event is raised after setValue, so handlers read the new value.
						onCellChanged(ce);
					}
				}
				Marshal.FreeHGlobal((IntPtr)high);
				grid.Refresh();
			}
		}
		
		public GridPage(string tabName, int columns, int rows, int mode, int index)
		{
			MenuItem[] contextItems = null;
			int gridWidth = 40;
			int gridHeight = 17;
			grid = new Grid();
			graph = new MapGraphControl();
			//deal with graph parameters
			graph.setSize(columns, rows);

			this.mode = mode;
			this.index = index;
			// Until setLastNaCol is called, lastnacol equals the column count; it is handed to
			// IgnRetardDialog.
			lastnacol = columns;
			
			//Setup the context menu
			this.Enter += new EventHandler(tabPage1_Enter);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.plusOne = new System.Windows.Forms.MenuItem();
			this.plusFive = new System.Windows.Forms.MenuItem();
			this.minusFive = new System.Windows.Forms.MenuItem();
			this.minusOne = new System.Windows.Forms.MenuItem();
			this.copy = new System.Windows.Forms.MenuItem();
			this.paste = new System.Windows.Forms.MenuItem();
			this.multiply = new System.Windows.Forms.MenuItem();
			this.add = new System.Windows.Forms.MenuItem();
			// addExtraContext inserts at positions 8 to 10, which relies on exactly these eight
			// items.
			contextItems = new MenuItem[8];
			contextItems[0] = this.plusOne;
			contextItems[1] = this.plusFive;
			contextItems[2] = this.minusFive;
			contextItems[3] = this.minusOne;
			contextItems[4] = this.multiply;
			contextItems[5] = this.add;
			contextItems[6] = this.copy;
			contextItems[7] = this.paste;
			this.contextMenu1.MenuItems.AddRange(contextItems);
			// 
			// multiply
			// 
			this.multiply.Index = 4;
			this.multiply.Text = "Multiply...";
			this.multiply.Shortcut = ((System.Windows.Forms.Shortcut)(System.Windows.Forms.Shortcut.CtrlM));
			this.multiply.Click += new System.EventHandler(this.multiply_Click);
			// 
			// add
			//
			this.add.Index = 5;
			this.add.Text = "Add...";
			// Ctrl+A is bound to Add, not to select all.
			this.add.Shortcut = ((System.Windows.Forms.Shortcut)(System.Windows.Forms.Shortcut.CtrlA));
			this.add.Click += new System.EventHandler(this.add_Click);
			//
			// paste
			//
			this.paste.Index = 7;
			this.paste.Text = "Paste";
			this.paste.Shortcut = (System.Windows.Forms.Shortcut)(System.Windows.Forms.Shortcut.CtrlV);
			this.paste.Click += new System.EventHandler(this.paste_Click);
			//
			// copy
			//
			this.copy.Index = 6;
			this.copy.Text = "Copy";
			this.copy.Shortcut = (System.Windows.Forms.Shortcut)(System.Windows.Forms.Shortcut.CtrlC);
			this.copy.Click += new System.EventHandler(this.copy_Click);


			// 
			// plusOne
			// 
			this.plusOne.Index = 0;
			this.plusOne.Text = "+ 1%";
			this.plusOne.Click += new System.EventHandler(this.plus1_Click);
			this.plusOne.Shortcut = (System.Windows.Forms.Shortcut)(System.Windows.Forms.Shortcut.CtrlI);
			// 
			// plusFive
			// 
			this.plusFive.Index = 1;
			this.plusFive.Text = "+ 5%";
			this.plusFive.Click += new System.EventHandler(this.plus5_Click);
			this.plusFive.Shortcut = (System.Windows.Forms.Shortcut)(System.Windows.Forms.Shortcut.CtrlShiftI);
			// 
			// minusFive
			// 
			this.minusFive.Index = 2;
			this.minusFive.Text = "- 5%";
			this.minusFive.Click += new System.EventHandler(this.minus5_Click);
			this.minusFive.Shortcut = (System.Windows.Forms.Shortcut)(System.Windows.Forms.Shortcut.CtrlShiftD);
			// 
			// minusOne
			// 
			this.minusOne.Index = 3;
			this.minusOne.Text = "- 1%";
			this.minusOne.Click += new System.EventHandler(this.minus1_Click);
			this.minusOne.Shortcut = (System.Windows.Forms.Shortcut)(System.Windows.Forms.Shortcut.CtrlD);

			//Add the grid and the graph to the page
			this.Controls.Add(this.grid);
			this.Controls.Add(this.graph);
			this.Text = tabName;

			this.grid.Size = new Size((this.grid.RowHeaderWidth + (columns*gridWidth)), gridHeight + (gridHeight*rows));
			this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.grid.BackColor = System.Drawing.SystemColors.Window;
			this.grid.Location = new System.Drawing.Point(0, 0);
			this.grid.RowHeaderWidth = 50;
			this.grid.SelectedForeColor = System.Drawing.Color.White;
			this.grid.SelectedRowColor = System.Drawing.Color.Blue;
			this.grid.TabStop = false;
			this.grid.Name = "grid";
			this.grid.GridSize = new System.Drawing.Size(columns, rows);
			this.grid.setAllColumnWidths(gridWidth);
			this.grid.RowHeight = gridHeight;
			this.grid.Mode = Grid.MODE_DOUBLE;
			this.grid.CellChanged += new System.EventHandler(grid_CellChanged);

			// The grid fills the page, and its anchors on all four sides keep it sized to the
			// page.
			this.grid.Size = this.Size;
			this.TabStop = false;

			//add the map graph, get it all pretty
			this.graph.Location = new Point(0,0);
			this.graph.Width = this.ClientRectangle.Width;
			this.graph.Height = this.ClientRectangle.Height;
			this.graph.NodeMoved += new MapGraphControl.UpdateHandler(mapPlot_NodeMoved);
			this.graph.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			// The table is shown first; changeView switches between the table and the graph.
			this.graph.Visible = false;
			this.ContextMenu = contextMenu1;
		}

		public GridPage()
		{
			grid = new Grid();
		}

		/// <summary>
		/// Must run once, after the full constructor, because the parameterless constructor creates
		/// no context menu. Insert Column starts disabled, and Boost Ignition Retard is added only
		/// in mode 1.
		/// </summary>
		public void addExtraContext()
		{
			//add the components
			MenuItem m1 = new MenuItem();
			m1.Text = "-";
			insertCol = new MenuItem();
			insertCol.Text = "Insert Column";
			insertCol.Click += new System.EventHandler(this.insertCol_Click);
			insertCol.Enabled = false;
			this.contextMenu1.MenuItems.Add(8, m1);
			this.contextMenu1.MenuItems.Add(9, insertCol);

			if(mode == 1)
			{
				ignRetard = new MenuItem();
				ignRetard.Text = "Boost Ignition Retard";
				ignRetard.Click += new System.EventHandler(this.ignRetard_Click);
				this.contextMenu1.MenuItems.Add(10, ignRetard);
			}
		}

		//Insert Column is offered where the ROM holds its own map width (dev ROMs)
		public void enableInsertColumn()
		{
			// addExtraContext must have run first, since it creates insertCol.
			insertCol.Enabled = true;
		}

		public void setLastNaCol(int lnac)
		{
			lastnacol = lnac;
		}

		//the grid mode; mostly used to set the map to display only
		public virtual void setMode(int mode)
		{
			this.mode = mode;
		}

		//the index of the ROM map the grid shows
		public virtual int getIndex()
		{
			return this.index;
		}

		public virtual void setIndex(int i)
		{
			index = i;
		}

		public virtual void setCellColor(int column, int row, System.Drawing.Color color)
		{
			System.Drawing.Color ourColor;
			// Coordinates past the grid edge are ignored without error.
			if(column < grid.GridSize.Width && row < grid.GridSize.Height)
			{
				ourColor = color;
				this.grid.setCellColor(column, row, ourColor);
			}
		}

		public virtual void setColumnHeader(int column, String str)
		{
			// Unlike setGridColumnHeader, this also labels the graph column.
			grid.setHeader(column, str);
			graph.setCol(column, grid.getHeader(column));
		}
		
		public virtual void setGridColumnHeader(int column, string str)
		{
			grid.setHeader(column, str);
		}

		public virtual void setRowHeader(int row, String str)
		{
			grid.setRowHeader(row, str);
		}

		public virtual double getColumnHeaderDbl(int column)
		{
			string headerValue;
			double returnValue;

			returnValue = -1;
			headerValue = grid.getHeader(column);
			return ManagedUtil.stringToDouble(headerValue);
		}

		public virtual double getValue(int column, int row)
		{
			return this.grid.getValue(column, row);
		}

		//shows a value; raises no cell changed event (the ROM window calls this after its own change)
		public virtual void setValue(int column, int row, double val)
		{
			this.grid.setValue(column, row, val);
			this.graph.setValue(column, row, val);
		}

		//shows a value and, if fire, raises cell changed as an edit in the grid does
		public virtual void setValue(int column, int row, double val, bool fire)
		{
			CellEvent ce = null;
			setValue(column, row, val);
			if(fire)
			{
				ce = new CellEvent();
				ce.Column = column;
				ce.Row = row;
				onCellChanged(ce);
			}
		}

		//returns col1, row1, col2, row2 of the selected cells (free with Marshal.FreeHGlobal), or null
		public unsafe int* getSelectedCells()
		{
			int *high;
			int col2 = grid.LastSelectedColumn;
			int row2 = grid.LastSelectedRow;

			if(grid.SelectedRow < 0 || grid.SelectedColumn < 0)
			{
				return null;
			}
			// When there is no second selection point, the range is just the selected cell.
			if(col2 < 0 || row2 < 0)
			{
				col2 = grid.SelectedColumn;
				row2 = grid.SelectedRow;
			}
			high = (int*)Marshal.AllocHGlobal(4*sizeof(int)).ToPointer();
			// Min and Max make a drag in any direction give a top-left to bottom-right range. For
			// example, selected (5,3) and last (2,7) give {2,3,5,7}.
			high[0] = Math.Min(grid.SelectedColumn, col2);
			high[1] = Math.Min(grid.SelectedRow, row2);
			high[2] = Math.Max(grid.SelectedColumn, col2);
			high[3] = Math.Max(grid.SelectedRow, row2);
			return high;
		}

		public virtual void setupGraph()
		{
			int j;
			int i;

			for(j = 0; j < grid.GridSize.Height; j++)
			{
				// Every row header must parse as an Int32, or Convert.ToInt32 throws.
				graph.setRow(j, Convert.ToInt32(grid.getRowHeader(j)));
				//x axis
				for(i = 0; i < grid.GridSize.Width; i++)
				{
					graph.setValue(i, j, grid.getValue(i, j));
				}
			}
			// Headers are built only after every row and value is set.
			graph.setupHeaders();
		}

		public virtual void changeView(bool table)
		{
			if(table)
			{
				this.graph.Visible = false;
				this.grid.Visible = true;
			}
			else
			{
				this.graph.Visible = true;
				this.grid.Visible = false;
				//mono does not lay out a hidden control: fit the graph to the page now
				this.graph.Size = this.ClientSize;
			}
		}

		public virtual int getColumns()
		{
			return grid.GridSize.Width;
		}

		public virtual int getRows()
		{
			return grid.GridSize.Height;
		}

		public virtual void clearGrid()
		{
			int j;
			int i;

			// Only the grid is cleared; the graph keeps its values and no CellChanged is raised.
			for(i = 0; i < grid.GridSize.Width; i++)
			{
				for(j = 0; j < grid.GridSize.Height; j++)
				{
					grid.setValue(i, j, 0);
				}
			}
			this.grid.Refresh();
		}

		public virtual void setReadOnly(bool onlyread)
		{
			this.grid.ReadOnly = onlyread;
		}

		public virtual bool getReadOnly()
		{
			return grid.ReadOnly;
		}

		public virtual void setColumns(int width)
		{
			int gridWidth = 40;
			this.grid.GridSize = new Size(width, getRows());
			// A new column count resets every column to 40 pixels, and the graph is resized to
			// match.
			grid.setAllColumnWidths(gridWidth);
			graph.setSize(width, getRows());
		}

		public virtual void setRows(int height)
		{
			this.grid.GridSize = new Size(getColumns(), height);
			graph.setSize(getColumns(), height);
		}

		public virtual void callCopy()
		{
			// The handler ignores its sender and args, so nulls are enough.
			copy_Click(null, null);
		}

		public virtual void callPaste()
		{
			paste_Click(null, null);
		}

		private void tabPage1_Enter(object sender, EventArgs e)
		{
			// Focusing the grid when the tab is entered sends keys straight to the cells.
			this.grid.Focus();
		}
	}
}
