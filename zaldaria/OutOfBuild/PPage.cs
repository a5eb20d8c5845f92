/*
 * A tab page that owns a SimpleGrid.Grid of ROM parameters, keeps an untyped parent reference and
 * reads integer cell values from the grid by column then row. It re-raises grid cell changes as
 * its own CellChanged event, with the page as sender.
 */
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
        public int getGridValue(int col, int row)
        {
            return grid.getIntValue(col, row);
        }
        public void anchorGrid()
        {
            // Anchoring to the left and bottom edges keeps the grid at those edges when the page
            // is resized.
            grid.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
        }
        
        

        protected virtual void onCellChanged(SimpleGrid.CellEvent e)
        {
            // The null check makes raising the event a no-op when nothing is subscribed.
            if (CellChanged != null)
                CellChanged(this, e);
        }
        private void grid_CellChanged(object sender, SimpleGrid.CellEvent e)
        {
            onCellChanged(e);
        }
    }
}
