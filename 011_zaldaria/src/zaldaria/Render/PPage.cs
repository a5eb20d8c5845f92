using System;
using System.Windows.Forms;

namespace zaldaria
{
    public partial class ParamPage : TabPage
    {
        protected Object parent;
        protected SimpleGrid.Grid grid;

        protected RomRep.HondaEcu rom;
      
        public event System.EventHandler CellChanged;

        public ParamPage(RomRep.HondaEcu ecu)
        {
            grid = new SimpleGrid.Grid();

            this.rom = ecu;

            this.Controls.Add(grid);

            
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

      
            grid.CellChanged += new SimpleGrid.GridChangedHandler(grid_CellChanged);
      
            setGridSize();

            System.Drawing.Point p = new System.Drawing.Point();
      
            System.Drawing.Size ts = this.grid.Parent.Size;
     
            System.Drawing.Size gs = this.grid.Size;

            p = new System.Drawing.Point(16, (0 - 12) - gs.Height + ts.Height);
            grid.Location = p;
            fillGrid();
            this.Text = rom.getType() + " Params";
        }

        public ParamPage()
        {
            grid = new SimpleGrid.Grid();
        }

        public object getParent()
        {
            return parent;
        }
        public void setParent(object p)
        {
            parent = p;
        }
        public void setGridSize()
        {
            int gridx = (grid.RowHeaderWidth + (grid.getColumnWidth(0) * rom.getWidth())) + 2;
            int gridy = ((rom.getNumMaps() + 1) * grid.RowHeight) + 1;
      
            System.Drawing.Size gridsz = new System.Drawing.Size(gridx, gridy);
      
            grid.Size = gridsz;
        }
        
        public int getGridValue(int col, int row)
        {
            return grid.getIntValue(col, row);
        }
        public void anchorGrid()
        {
            grid.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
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
	    // Calls the functions to get the old value and set the new value if
	    // the new value succeeds the bounds checking.  
        public static void setBoxVal(LabeledText box, intGetFunction getFn, intSetFunction setFn, int min, int max)
        {
            setBoxVal(box.getBox(), getFn, setFn, min, max);
        }

        // Fills the grid with value from the map
        protected void fillGrid()
        {
            int mapx = grid.getColumnWidth(0);
            grid.setRowHeader(0, "Fuel Multipliers");
            
            int i;
            for (int j=0;j<rom.getNumMaps();j++) {

                byte[] row = this.rom.getFuelMap(j).getIntMultipliers();

                for (i=0;i<rom.getWidth();i++) {
                    this.grid.setValue(i,j,row[i]);
                }
            }
            
            for (i=0;i<rom.getWidth();i++) {
                int num = i+1;
                this.grid.setHeader(i, num.ToString());
            }
        }

        

        protected virtual void onCellChanged(SimpleGrid.CellEvent e)
        {
            if (CellChanged != null)
                CellChanged(this, e);
        }
        private void grid_CellChanged(object sender, SimpleGrid.CellEvent e)
        {
            onCellChanged(e);
        }
    }
}
