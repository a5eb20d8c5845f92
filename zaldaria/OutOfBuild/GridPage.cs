namespace zaldaria
{
	using System;
	using System.Text;
	using System.Runtime.InteropServices;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using BGraphLib;
	using SimpleGrid;
	using DynoLib;
	using Gauge;
	using IniFileHandler;
	using RomRep;
	using CSScriptLibrary;
	
	
	public partial class GridPage : TabPage
	{
		protected int index;
		protected int mode;
		
		///the grid
		protected Grid grid;
		
		///the map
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
		
		//for N/A maps, we can only insert columns and rows, not delete them
		private System.Windows.Forms.MenuItem insertCol;
		private System.Windows.Forms.MenuItem removeCol;
		private System.Windows.Forms.MenuItem insertRow;
		private System.Windows.Forms.MenuItem removeRow;
		
		//for IGN maps, we have additional right-click options to do boost ignition retard
		private System.Windows.Forms.MenuItem ignRetard;
		private System.Windows.Forms.MenuItem interpX;
		private System.Windows.Forms.MenuItem interpY;
		
		/// <summary>
		/// Column count handed to the boost ignition retard dialog. It starts as the constructor's
		/// column count until setLastNaCol replaces it.
		/// </summary>
		protected int lastnacol;
		
		public const int MODE_FUEL = 0;
		public const int MODE_IGN = 1;
		public const int MODE_NOGRAPH = 2;
		
		event GridPageGenericHandler genericEventHandler;
		
		/// <summary>
		/// To handle generic events, such as clicking on a checkbox or button.
		/// </summary>
		public event GridPageGenericHandler GenericEvent
		{
			// Explicit accessors keep a private delegate field. It is null with no subscribers, so
			// every raise checks for null first.
			add{genericEventHandler = (GridPageGenericHandler)System.Delegate.Combine(genericEventHandler, value);}
			remove{genericEventHandler = (GridPageGenericHandler)System.Delegate.Remove(genericEventHandler, value);}
		}
		
		protected void raise_GenericEvent(object sender, GridPageGenericArgs args)
		{
			if(genericEventHandler != null)
			{
				genericEventHandler(sender, args);
			}
		}
		
		/// <summary>
		/// To handle events such as text changed in the grid.
		/// </summary>
		event EventHandler cellChangedHandler;
		
		public event EventHandler CellChanged
		{
			add{cellChangedHandler = (EventHandler)System.Delegate.Combine(cellChangedHandler, value);}
			remove{cellChangedHandler = (EventHandler)System.Delegate.Remove(cellChangedHandler, value);}
		}
		
		protected void raise_CellChanged(object sender, System.EventArgs args)
		{
			if(cellChangedHandler != null)
			{
				cellChangedHandler(sender, args);
			}
		}
		
		/// <summary>
		/// To handle header changes.
		/// </summary>
		event RomRep.MapHeaderChangeHandler headerChangedHandler;
		public event RomRep.MapHeaderChangeHandler HeaderChanged
		{
			add{headerChangedHandler = (RomRep.MapHeaderChangeHandler)System.Delegate.Combine(headerChangedHandler, value);}
			remove{headerChangedHandler = (RomRep.MapHeaderChangeHandler)System.Delegate.Remove(headerChangedHandler, value);}
		}
		
		protected void raise_HeaderChanged(object sender, RomRep.MapHeaderChangeArgs args)
		{
			if(headerChangedHandler != null)
			{
				headerChangedHandler(sender, args);
			}
		}
		
		/// <summary>
		/// Keys.  What else do I need to say here?  This allows me to determine what gets key focus
		/// in a form.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected  override bool IsInputKey(Keys keyData)
		{
			// Tab, Return and the arrow keys are claimed as input keys so the page receives them
			// instead of moving focus. Only the bare keys match; combinations such as Shift+Tab
			// fall through to the base decision.
			bool ret = true;
			bool isInput = false;
			
			//Check if this is an input key.
			switch (keyData)
			{
				case Keys.Tab:
				case Keys.Return:
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
				{
					isInput = true;
					break;
				}
			}
			
			if (!isInput)
			{
				ret = base.IsInputKey(keyData);
			}
			
			return ret;
		}
		
		private void interpX_Click(object sender, System.EventArgs e)
		{
		}
		
		private void interpY_Click(object sender, System.EventArgs e)
		{
		}
		
		private void ignRetard_Click(object sender, System.EventArgs e)
		{
			// The dialog is modeless, so editing can continue while it is open.
			IgnRetardDialog ird = new IgnRetardDialog(this, lastnacol);
			ird.Show();
			ird.TopMost = true;
		}
		
		private void copy_Click(object sender, System.EventArgs e)
		{
			// Produces tab-separated columns and newline-separated rows with no trailing
			// separators, so a 2x2 selection gives "a\tb\nc\td". With no selection the clipboard
			// is left unchanged. sender and e are unused, which lets callCopy pass null.
			int[] selectedcells = getSelectedCells();
			StringBuilder copiedVal = new StringBuilder();

			if(selectedcells != null)
			{
				for(int j = selectedcells[1];j <= selectedcells[3];j++)
				{
					for(int i = selectedcells[0]; i <= selectedcells[2]; i++)
					{
						copiedVal.Append(grid.getValue(i,j).ToString());
						if(i != selectedcells[2])
						{
							copiedVal.Append("\t");
						}
					}
					
					if(j != selectedcells[3])
					{
						copiedVal.Append("\n");
					}
				}
				
				Clipboard.SetDataObject(copiedVal.ToString());
			}
		}
		
		private void insertCol_Click(object sender, System.EventArgs e)
		{
		}
		
		/// <summary>
		/// Increase a cell by 1%.
		/// </summary>
		private void plus1_Click(object sender, System.EventArgs e)
		{	
			// Mode codes for changeRange are 1 +1%, 2 +5%, 3 -5%, 4 -1%, 5 multiply and 6 add.
			// Note that 3 is minus five and 4 is minus one.
			changeRange(1, 0);
		}
		
		/// <summary>
		/// Increase a cell by 5%.
		/// </summary>
		private void plus5_Click(object sender, System.EventArgs e)
		{
			changeRange(2, 0);
		}
		
		/// <summary>
		/// Decrease a cell by 1%.
		/// </summary>
		private void minus1_Click(object sender, System.EventArgs e)
		{
			changeRange(4, 0);
		}
		
		/// <summary>
		/// Decrease a cell by 5%.
		/// </summary>
		private void minus5_Click(object sender, System.EventArgs e)
		{
			changeRange(3, 0);
		}
		

		
		private void mapPlot_NodeMoved(object sender, BGraphLib.GraphNodeDragEventArgs e)
		{
			int col, row;
			SimpleGrid.CellEvent ce = new SimpleGrid.CellEvent();
			
			col = e.X;
			row = e.Y;
			
			ce.Row = row;
			ce.Column = col;
			
			// The dragged value is stored with 0.01 added and handled as a cell edit. The graph is
			// then reloaded from the grid so both show the stored value.
			grid.setValue(col, row, System.Convert.ToSingle(e.Value + 0.01));
			
			grid_CellChanged(null, ce);
			graph.setValue(col, row, System.Convert.ToDouble(grid.getValue(col, row)));
		}
		
		private void grid_HeaderChanged(object sender, SimpleGrid.CellEvent ce)
		{
			string[] str = new string[1];
			
			str[0] = null;
			
			// A negative row means a column header and a negative column a row header. Any other
			// combination sends a null string.
			if(ce.Row < 0 && ce.Column >= 0)
			{
				str[0] = getColumnHeader(ce.Column);
			}
			else if(ce.Row >= 0 && ce.Column < 0)
			{
				str[0] = getRowHeader(ce.Row);
			}
			
			RomRep.MapHeaderChangeArgs mh = new RomRep.MapHeaderChangeArgs(ce.Column, ce.Row, str);
			mh.setMarker(1);
			onHeaderChanged(mh);
		}
		
		private float plus1(int x, int y)
		{
			return (float)(grid.getValue(x, y) * 1.01);
		}
		
		private float plus5(int x, int y)
		{
			return (float)(grid.getValue(x, y) * 1.05);
		}
		
		private float minus5(int x, int y)
		{
			// This factor is 1/1.05, so -5% exactly undoes +5%: 100 becomes 105 and back to 100.
			// It lowers a value by about 4.76%.
			return (float)(grid.getValue(x, y) * 0.9523809523809523);
		}
		
		private float minus1(int x, int y)
		{
			// This is 1/1.01, the inverse of plus1, a drop of about 0.99%.
			return (float)(grid.getValue(x, y) * 0.9900990099009901);
		}
		
		private float multiplyBy(int x, int y, float scalar)
		{
			return (float)(grid.getValue(x, y) * scalar);
		}
		
		private float addNum(int x, int y, float scalar)
		{
			return (float)(grid.getValue(x, y) + scalar);
		}
		
		
		/// <summary>
		/// Called when a cell is changed and we want to raise the event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void onCellChanged(SimpleGrid.CellEvent e)
		{
			if(cellChangedHandler != null)
			{
				this.raise_CellChanged(this, e);
			}	
		}
		
		/// <summary>
		/// Called when a header has been changed.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void onHeaderChanged(RomRep.MapHeaderChangeArgs e)
		{
			if(headerChangedHandler != null)
			{
				raise_HeaderChanged(this, e);
			}
		}
		
		/// <summary>
		/// Use -1 for the unused coordinate: (column, -1) for a column header, (-1, row) for a row
		/// header.
		/// </summary>
		protected virtual void onHeaderChanged(int xx, int yy, string str)
		{
			string[] str2 = new string[1];
			
			str2[0] = str;
			
			RomRep.MapHeaderChangeArgs mh = new RomRep.MapHeaderChangeArgs(xx, yy, str2);
			
			onHeaderChanged(mh);
		}
		
		protected virtual void onGenericEvent(object sender, System.EventArgs args)
		{
			
			if(genericEventHandler != null)
			{
				raise_GenericEvent(this, new GridPageGenericArgs(sender, args));
			}
			
		}
		
		/// <summary>
		/// This function applies a change in each selected cells in the main grid.  
		/// This can be used to increment 1% or 5%, or decrease it.
		/// This is used in a context menu event.
		/// </summary>
		/// <param name="mode"></param>
		protected virtual void changeRange(int mode, float scal)
		{
			// Walks the selection column by column and raises CellChanged for every cell. An
			// unknown mode leaves the cell unchanged but still raises the event. The grid is
			// refreshed once at the end rather than per cell.
			int[] selectedcells = getSelectedCells();
			
			if(selectedcells != null)
			{
				// One CellEvent is reused and mutated for every cell, so a handler that keeps a
				// reference sees only the last cell.
				SimpleGrid.CellEvent ce = new SimpleGrid.CellEvent();
				
				for(int i = selectedcells[0]; i <= selectedcells[2]; i++)
				{
					for(int j = selectedcells[1];j <= selectedcells[3];j++)
					{
						ce.Column = i;
						ce.Row = j;
						
						if(mode == 1)
						{
							grid.setValue(i, j, plus1(i, j));
						}
						else if(mode == 2)
						{
							grid.setValue(i, j, plus5(i, j));
						}
						else if(mode == 3)
						{
							grid.setValue(i, j, minus5(i, j));
						}
						else if(mode == 4)
						{
							grid.setValue(i, j, minus1(i, j));
						}
						else if(mode == 5)
						{
							grid.setValue(i, j, multiplyBy(i, j, scal));
						}
						else if(mode == 6)
						{
							grid.setValue(i, j, addNum(i, j, scal));
						}
						
						onCellChanged(ce);
					}
				}
				
				grid.Refresh();
			}
		}
		
		public GridPage(string tabName, int columns, int rows, int mode) : base()
		{
			//Events.
			genericEventHandler = null;
			cellChangedHandler = null;
			headerChangedHandler = null;
			
			this.mode = mode;
			
			grid = new Grid();
			
			// In MODE_NOGRAPH graph stays null; every later graph access is guarded by a mode
			// check.
			if(this.mode != GridPage.MODE_NOGRAPH)
			{
				graph = new MapGraphControl();
				
				graph.setSize(columns, rows);
				
				this.Controls.Add(graph);
			}

			lastnacol = columns;
			
			this.Enter += new System.EventHandler(this.tabPage1_Enter);
			
			this.contextMenu1 = new ContextMenu();
			this.plusOne = new MenuItem();
			this.plusFive = new MenuItem();
			this.minusFive = new MenuItem();
			this.minusOne = new MenuItem();
			copy = new MenuItem();
			paste = new MenuItem();
			multiply = new MenuItem();
			add = new MenuItem();
			
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[]
			                                     {this.plusOne, plusFive, minusFive, minusOne, multiply, add, copy, paste});
			
			// Setting Index moves the item within the menu, so paste ends at position 6 and copy
			// at 7 whatever the AddRange order.
			multiply.Index = 4;
			multiply.Text = "Multiply...";
			multiply.Shortcut = Shortcut.CtrlM;
			multiply.Click += new System.EventHandler(this.multiply_Click);
			
			add.Index = 5;
			add.Text = "Add...";
			add.Shortcut = Shortcut.CtrlA;
			add.Click += new System.EventHandler(this.add_Click);
			
			paste.Index = 6;
			paste.Text = "Paste";
			paste.Shortcut = Shortcut.CtrlV;
			paste.Click += new System.EventHandler(this.paste_Click);
			
			copy.Index = 7;
			copy.Text = "Copy";
			copy.Shortcut = Shortcut.CtrlC;
			copy.Click += new System.EventHandler(this.copy_Click);
			
			this.plusOne.Index = 0;
			this.plusOne.Text = "+ 1%";
			this.plusOne.Click += new System.EventHandler(this.plus1_Click);
			this.plusOne.Shortcut = Shortcut.CtrlI;
			this.plusFive.Index = 1;
			this.plusFive.Text = "+ 5%";
			this.plusFive.Click += new System.EventHandler(this.plus5_Click);
			
			this.plusFive.Shortcut = Shortcut.CtrlShiftI;
			this.minusFive.Index = 2;
			this.minusFive.Text = "- 5%";
			this.minusFive.Click += new System.EventHandler(this.minus5_Click);
			this.minusFive.Shortcut = Shortcut.CtrlShiftD;
			this.minusOne.Index = 3;
			this.minusOne.Text = "- 1%";
			this.minusOne.Click += new System.EventHandler(this.minus1_Click);
			this.minusOne.Shortcut = Shortcut.CtrlD;

			// 
			// main grid
			// 
			this.Controls.Add(grid);
			
			this.Text = tabName;
			
			grid.Size = new Size(grid.RowHeaderWidth + (columns * 40), (rows + 1) * 17);
			grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			grid.BackColor = System.Drawing.SystemColors.Window;
			grid.Location = new System.Drawing.Point(0, 0);
			grid.RowHeaderWidth = 50;
			grid.SelectedForeColor = System.Drawing.Color.White;
			grid.SelectedRowColor = System.Drawing.Color.Blue;
			grid.TabStop = false;
			grid.Name = "grid";
			
			grid.GridSize = new System.Drawing.Size(columns, rows);
			// Widths are set after GridSize so they reach every column.
			grid.setAllColumnWidths(40);
			grid.RowHeight = 17;

			grid.CellChanged += new SimpleGrid.GridChangedHandler(this.grid_CellChanged);
			
			grid.ColumnHeaderChanged += new GridChangedHandler(grid_HeaderChanged);
			grid.RowHeaderChanged += new GridChangedHandler(grid_HeaderChanged);
			
			grid.Size = this.Size;
			this.TabStop = false;
			
			//Mode other than N/A, we want to graph this thing.
			if(this.mode != GridPage.MODE_NOGRAPH)
			{
				graph.Location = new System.Drawing.Point(0, 0);
				graph.Width = this.ClientRectangle.Width;
				graph.Height = this.ClientRectangle.Height;
				graph.NodeMoved += new BGraphLib.MapGraphControl.UpdateHandler(this.mapPlot_NodeMoved);
				
				graph.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
				graph.Visible = false;
			}

			this.ContextMenu = contextMenu1;
		}
		
		/// <summary>
		/// Leaves menus, graph and mode unset. addExtraContext needs contextMenu1, so it only works
		/// after the full constructor.
		/// </summary>
		public GridPage() : base()
		{
			//Events.
			genericEventHandler = null;
			cellChangedHandler = null;
			headerChangedHandler = null;
			
			grid = new Grid();
		}
		
		public void addExtraContext()
		{
			
			// Appends after the 8 items the constructor adds: a separator at 8 and a disabled
			// Insert Column at 9. In MODE_IGN the retard item is also inserted at 9, which puts it
			// before Insert Column.
			MenuItem mi = new MenuItem();
			
			mi.Text = "-";
			
			insertCol = new MenuItem();
			
			insertCol.Text = "Insert Column";
			insertCol.Click += new System.EventHandler(insertCol_Click);
			insertCol.Enabled = false;

			this.contextMenu1.MenuItems.Add(8, mi);
			this.contextMenu1.MenuItems.Add(9, insertCol);

			if(this.mode == GridPage.MODE_IGN)
			{
				ignRetard = new MenuItem();
				ignRetard.Text = "Boost Ignition Retard";
				ignRetard.Click += new System.EventHandler(ignRetard_Click);
				this.contextMenu1.MenuItems.Add(9, ignRetard);
			}
		}
		
		public void setLastNaCol(int lnac)
		{
			lastnacol = lnac;
		}
		
		/// <summary>
		/// Returns a vector of col1, row1, col2, row2 which indicate selected cells.
		/// </summary>
		public int[] getSelectedCells()
		{
			// Returns null when no row is selected. Without a valid end cell the single anchor
			// cell is used. The branches order anchor and end so that low never exceeds high,
			// whatever direction the drag went.
			int lRow, lCol, hRow, hCol;
			
			int col2 = grid.LastSelectedColumn;
			
			int col1 = grid.SelectedColumn;
			
			int row2 = grid.LastSelectedRow;
			
			int row1 = grid.SelectedRow;

			if(row1 < 0)
			{
				return null;
			}
			
			if(col2 < 0 || row2 < 0)
			{
				col2 = col1;
				row2 = row1;
			}

			//positive direction
			if(col1 < col2 && row1 < row2)
			{
				lRow = row1;
				lCol = col1;
				hRow = row2;
				hCol = col2;
			}
			//See if we've done a right-drag selection, aka backwards
			//negative direction
			else if(col2 < col1 && row2 < row1)
			{
				lRow = row2;
				lCol = col2;
				hRow = row1;
				hCol = col1;
			}
			else if(col2 < col1 && row1 < row2)
			{
				lRow = row1;
				lCol = col2;
				hRow = row2;
				hCol = col1;
			}
			else if(col1 < col2 && row2 < row1)
			{
				lRow = row2;
				lCol = col1;
				hRow = row1;
				hCol = col2;
			}
			else if(col1 == col2 && row2 < row1)
			{
				lRow = row2;
				lCol = col1;
				hRow = row1;
				hCol = col2;
			}
			else if(col1 == col2 && row2 > row1)
			{
				hRow = row2;
				lCol = col1;
				lRow = row1;
				hCol = col2;
			}
			else if(col1 < col2 && row2 == row1)
			{
				lRow = row2;
				lCol = col1;
				hRow = row1;
				hCol = col2;
			}
			else if(col1 > col2 && row2 == row1)
			{
				lRow = row2;
				hCol = col1;
				hRow = row1;
				lCol = col2;

			}
			else
			{
				// Reached only when the anchor and the end are the same cell.
				lRow = row2;
				lCol = col1;
				hRow = row1;
				hCol = col2;
			}
			
			int[] ret = new int[4];
			ret[0] = lCol;
			ret[1] = lRow;
			ret[2] = hCol;
			ret[3] = hRow;
			
			return ret;
		}
		
		/// <summary>
		/// Programmatically sets a cell selection.
		/// </summary>
		public virtual void setSelection(int x, int y, int w, int h, [MarshalAs(UnmanagedType.U1)] bool refresh)
		{
			// w and h are sizes, so the end cell is start + size - 1; x 2 with w 3 selects columns
			// 2 to 4.
			grid.SelectedColumn = x;
			grid.SelectedRow = y;
			
			grid.LastSelectedColumn = w + x - 1;
			grid.LastSelectedRow = h + y - 1;
			
			if(refresh)
			{
				grid.Refresh();
			}
		}
		
		public virtual void setColumnWidth(int col, int width)
		{
			grid.setColumnWidth(col, width);
		}
		
		public virtual void setCellColor(int column, int row, Color color)
		{
			// Cells beyond the grid size are ignored.
			if(column < grid.GridSize.Width && row < grid.GridSize.Height)
			{
				grid.setCellColor(column, row, color);
			}
		}
		
		/// <summary>
		/// Sets the column header but doesn't refetch headers from meta.  This is used when we've changed
		/// dimentions.
		/// </summary>
		public virtual void setColumnHeader(int column, string str)
		{
			// Updates both the grid and the graph and raises HeaderChanged. setGridColumnHeader
			// skips the graph.
			grid.setHeader(column, str);
			
			if(this.mode != GridPage.MODE_NOGRAPH)
			{
				graph.setCol(column, grid.getHeader(column));
			}
			
			onHeaderChanged(column, -1, str);
		}
		
		public virtual string getColumnHeader(int column)
		{
			return grid.getHeader(column);
		}
		
		/// <summary>
		/// Sets a grid column header, but does not propigate up to the graph.
		/// </summary>
		public virtual void setGridColumnHeader(int column, string str)
		{
			grid.setHeader(column, str);
			
			onHeaderChanged(column, -1, str);
		}
		
		public virtual void setRowHeader(int row, string str)
		{
			grid.setRowHeader(row, str);
			
			onHeaderChanged(-1, row, str);
		}
		
		public virtual string getRowHeader(int row)
		{
			return grid.getRowHeader(row);
		}

		public virtual void setHeaderEditable([MarshalAs(UnmanagedType.U1)] bool col, int index, [MarshalAs(UnmanagedType.U1)] bool isEditable)
		{
			if(col)
			{
				grid.setHeaderEditable(index, isEditable);
			}
			else
			{
				grid.setRowHeaderEditable(index, isEditable);
			}
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool getHeaderEditable([MarshalAs(UnmanagedType.U1)] bool col, int index)
		{
			if(col)
			{
				return grid.getHeaderEditable(index);
			}
			else
			{
				return grid.getRowHeaderEditable(index);
			}
		}
		
		/// <summary>
		/// Sets the grid mode.  This is mostly used to set the map to display only.
		/// </summary>
		public virtual void setMode(int mode)
		{
			// The graph is only created by the constructor. A page built in MODE_NOGRAPH and
			// switched to another mode here keeps a null graph, which the mode checks no longer
			// guard.
			this.mode = mode;
		}
		
		/// <summary>
		/// Gets the mode.
		/// </summary>
		public virtual int getMode()
		{
			return this.mode;
		}
		
		/// <summary>
		/// Gets the index, which is the parent rom index of the map being displayed by this grid.
		/// </summary>
		public virtual int getIndex()
		{
			return this.index;
		}
		
		public virtual void setIndex(int i)
		{
			index = i;
		}
		
		/// <summary>
		/// Gets a column header as a float.
		/// </summary>
		public virtual float getColumnHeaderDbl(int column)
		{
			return ManagedUtil.stringToSingle(grid.getHeader(column));
		}
		
		/// <summary>
		/// Sets up the graph after row and column headers are changed.
		/// </summary>
		public virtual void setupGraph()
		{
			if(mode != MODE_NOGRAPH)
			{
				//Fill rowheaders first
				for(int i = 0; i < grid.GridSize.Height; i++)
				{
					// Row headers must be integer text, because Convert.ToInt32 throws on anything
					// else, such as "12.5".
					graph.setRow(i, System.Convert.ToInt32(grid.getRowHeader(i)));
					
					for(int j = 0; j < grid.GridSize.Width; j++)
					{
						graph.setValue(j, i, grid.getValue(j, i));
					}
				}
				
				//setv its headers.
				graph.setupHeaders();
			}
		}
		
		/// <summary>
		/// Toggles the view between the table and the graph.
		/// </summary>
		/// <param name="table"></param>
		public virtual void changeView([MarshalAs(UnmanagedType.U1)] bool table)
		{
			// Has no effect in MODE_NOGRAPH.
			if(mode != MODE_NOGRAPH)
			{
				if(table)
				{
					graph.Visible = false;
					grid.Visible = true;
				}
				else
				{
					graph.Visible = true;
					grid.Visible = false;
				}
			}
		}
		
		/// <summary>
		/// Get the number of columns in the table.
		/// </summary>
		public virtual int getColumns()
		{
			return grid.GridSize.Width;
		}
		
		/// <summary>
		/// Get the number of rows in the table.
		/// </summary>
		public virtual int getRows()
		{
			return grid.GridSize.Height;
		}
		
		/// <summary>
		/// Retrieves the crosshair object.
		/// </summary>
		public virtual SimpleGrid.Crosshairs getCrosshairs()
		{
			if(grid != null)
			{
				return grid.Crosshairs;
			}
			else
			{
				return null;
			}
		}
		
		public virtual void setReadOnly([MarshalAs(UnmanagedType.U1)] bool onlyread)
		{
			grid.ReadOnly = onlyread;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool getReadOnly()
		{
			return grid.ReadOnly;
		}
		
		
		/// <summary>
		/// Sets the number of columns in the table.
		/// </summary>
		/// <param name="width"></param>
		public virtual void setColumns(int width)
		{
			grid.GridSize = new Size(width, getRows());
			
			// Resets every column to 40 pixels, discarding widths set by setColumnWidth. setRows
			// keeps column widths.
			grid.setAllColumnWidths(40);
		}
		
		/// <summary>
		/// Sets the number of rows in the table.
		/// </summary>
		/// <param name="height"></param>
		public virtual void setRows(int height)
		{
			grid.GridSize = new Size(getColumns(), height);
		}
		
		public void generic_event(object sender, System.EventArgs e)
		{
			onGenericEvent(sender, e);
		}
		
		public virtual void callCopy()
		{
			copy_Click(null, null);
		}
		
		public virtual void callPaste()
		{
			paste_Click(null, null);
		}
		
		/// <summary>
		/// Fired from the shift+left/right or shift+up/down scripting keys to change the start point
		/// of a table.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		public void mapHeaderChanged(object sender, MapHeaderChangeArgs args)
		{
			// An X of -2 carries a full array of column headers applied from column 0. An X of -1
			// is ignored. Any other X replaces that one column with the first string. Each
			// setColumnHeader raises HeaderChanged again.
			if(args.getX() == -2)
			{
				for(int i = 0; i < args.getValue().Length; i++)
				{
					setColumnHeader(i, args.getValue()[i]);
				}
				
				grid.Refresh();
			}
			else if(args.getX() != -1)
			{
				setColumnHeader(args.getX(), args.getValue()[0]);
				grid.Refresh();
			}
		}
		
		private void tabPage1_Enter(object sender, System.EventArgs e)
		{
			// Entering the tab moves focus to the grid so keys go straight to it.
			grid.Focus();
		}
	}
}
