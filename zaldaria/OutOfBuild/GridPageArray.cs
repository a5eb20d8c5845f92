/*
 * Keeps the fuel and ignition map grids of a HondaEcu in one tab control and in step with the
 * ROM's maps. pages interleaves them, index 2k being fuel map k and 2k+1 ignition map k; the cell
 * handlers, fuel scaling, boost efficiency and map_RealChanged all rely on that order. Page edits
 * go through changeCell into the Map and raise CellChanged, while Map changes flow back into the
 * page. Extra map pages and a script tab made on first use share the tab control, and adding an
 * extra map clears it and rebuilds through setupTabs.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using RomRep;
using SimpleGrid;

namespace zaldaria
{
	public partial class GridPageArray
	{
		/// <summary>
		/// Boost efficiency leaves columns up to this one as they are and recomputes the later
		/// columns from it.
		/// </summary>
		private int lastnacol;
		private TabControl tabControl1;
		private HondaEcu vtrom;
		/// <summary>
		/// Fuel pages at even indexes, ignition pages at odd.
		/// </summary>
		private GridPage[] pages;
        private ParamPage paramPage;
		/// <summary>
		/// An array of the tabpages that are reserved for script tables
		/// </summary>
		private TabPage[] scriptPages;
		/// <summary>
		/// Any other maps
		/// </summary>
		private ArrayList extraMaps;
		/// <summary>
		/// Kept so interp_click can tell from the sending item whether X or Y was chosen.
		/// </summary>
		private ArrayList xinterpMI;
		private ArrayList yinterpMI;
		private MenuItem[] boostEff;
		private MenuItem[] adjustFuel;
		
		/// <summary>
		/// The parameter page learns its parent before any tabs are built, and anchorGrid runs
		/// whether or not an ecu was given.
		/// </summary>
		public GridPageArray(TabControl tc, ParamPage ppage, HondaEcu ecu)
		{
			tabControl1 = tc;
            paramPage = ppage;
            paramPage.setParent(this);
			pages = null;
			adjustFuel = null;
			
			vtrom = ecu;
			if ( vtrom != null ) 
				setupTabs(vtrom);
            paramPage.anchorGrid();
            scriptPages = null;
            extraMaps = new ArrayList(6);
		}

		/// <summary>
		/// Mode 0 writes to fuel map index, any other mode to ignition map index. The page's value
		/// at the event's cell is stored in the Map, then CellChanged is raised with the same
		/// event.
		/// </summary>
		private void changeCell(GridPage page, int index, EventArgs e, int mode)
		{
			int newcol, newrow;
			newcol = ((CellEvent)e).Column;
			newrow = ((CellEvent)e).Row;
			float newval = page.getValue(newcol, newrow);
			Map map;
			if ( mode == 0 ) {
				map = vtrom.getFuelMap(index);
			} else {
				map = vtrom.getIgnitionMap(index);
			}
			map.setVal(newcol, newrow, newval);
			OnCellChanged(page, (CellEvent)e);
		}
		
		/// <summary>
		/// Each page gets its own X and Y items, whose clicks go to that page's generic_event, so
		/// interp_click receives the item as the generic sender.
		/// </summary>
		private MenuItem createInterpMenuItem(GridPage page, bool xinterp)
		{
			if ( xinterpMI == null )
				xinterpMI = new ArrayList();
			if ( yinterpMI == null )
				yinterpMI = new ArrayList();

			MenuItem mi = new MenuItem();
			mi.Index = 6;
			if ( xinterp ) {
				mi.Text = "Interpolate X";
				mi.Shortcut = Shortcut.CtrlX;
				xinterpMI.Add(mi);
			} else {
				mi.Text = "Interpolate Y";
				mi.Shortcut = Shortcut.CtrlY;
				yinterpMI.Add(mi);
			}
			mi.Click += new EventHandler(page.generic_event);
			return mi;
		}
		
		/// <summary>
		/// indexes are used as left column, top row, right column, bottom row. Only cells strictly
		/// between the two ends are filled: for Y, each selected column gets rows from top+1 on,
		/// from its top and bottom values; X does the same across columns for each row. Items in
		/// neither list are ignored.
		/// </summary>
		private void interp_click(object page, GridPageGenericArgs args)
		{
			object sender = args.getSender();
			bool yinterp = yinterpMI.IndexOf(sender) != -1;
			bool xinterp = xinterpMI.IndexOf(sender) != -1;
			
			if ( !yinterp && !xinterp )
				return;
			
			int[] indexes = ((GridPage)page).getSelectedCells();
			float[] refArray = vtrom.getHeaderCalculator(((GridPage)page).getMode(), ((GridPage)page).getIndex(), !yinterp).getReferenceArray();
			if ( yinterp ) {
				for(int i = indexes[0]; i <= indexes[2]; i++) {
					float[] results = Common.interpolate ( refArray, indexes[1], indexes[3], ((GridPage)page).getValue(i, indexes[1]), ((GridPage)page).getValue(i,indexes[3]));
					if ( results != null ) {
						for(int j = 0; j < results.Length; j++) {
							((GridPage)page).setValue(i, j+indexes[1]+1, results[j], true);
						}
					}
				}
			} else {
				for(int i = indexes[1]; i <= indexes[3]; i++) {
					float[] results = Common.interpolate ( refArray, indexes[0], indexes[2], ((GridPage)page).getValue(indexes[0], i), ((GridPage)page).getValue(indexes[2],i));
					if ( results != null ) {
						for(int j = 0; j < results.Length; j++) {
							((GridPage)page).setValue(j+indexes[0]+1, i, results[j], true);
						}
					}
				}
			}
			((GridPage)page).Refresh();
		}
		
		/// <summary>
		/// The first call creates a single "Script Functions" tab and forces index to 0; later
		/// calls use index as given into that one-page array. Any exception is shown in a message
		/// box and reported as false.
		/// </summary>
		public bool AddControlToScriptPage(Control con, int index)
		{
            try
            {
                if (scriptPages == null)
                {
                    scriptPages = new TabPage[1];

                    scriptPages[0] = new TabPage("Script Functions");
                    index = 0;
                    tabControl1.TabPages.Add(scriptPages[0]);
                    tabControl1.Refresh();
                }
                scriptPages[index].Controls.Add(con);
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + (e.InnerException != null ? "\n\n" + e.InnerException.Message : ""));
                return false;
            }
		}
					
		public void setViewMode(bool viewGrid)
		{
			for(int index = 0; index < pages.Length; index++){
				if ( pages[index] != null )
					pages[index].changeView(viewGrid);
			}
			
		}
		
		private void fuelPage_CellChanged(object sender, System.EventArgs e)
		{
			// Page 2x is fuel map x, so the sender's position gives the map index.
			for(int x = 0; x < pages.Length / 2; x++) {
				if (sender == pages[x<<1]) {
					changeCell((GridPage)sender, x, e, 0);		
				}
			}
		}
		
		private void ignPage_CellChanged(object sender, System.EventArgs e)
		{
			// y walks the odd indexes 1, 3, 5 while x counts ignition maps.
			for(int x = 0, y = 1; x < pages.Length / 2; x++) {
				if (sender == pages[y]) {
					changeCell((GridPage)sender, x, e, 1);
				}
				y += 2;
			}
		}
		
		/// <summary>
		/// Multiplies every cell of each fuel page over the ROM's width and height, e.g. 1.1 turns
		/// 50 into 55. Each cell goes through changeCell, so the Map and CellChanged listeners see
		/// it; one CellEvent is reused for all cells.
		/// </summary>
		public void scaleFuelMaps(float multiplier)
		{
			int i, j, k;
			CellEvent ce = new CellEvent();
			
			for(k = 0; k < pages.Length / 2; k++) {
				for(j = 0; j < vtrom.getWidth(); j++) {
					for(i = 0; i < vtrom.getHeight(); i++) {
						ce.Row = i;
						ce.Column = j;
						pages[k<<1].setValue(j, i, pages[k<<1].getValue(j,i) * multiplier, false);
						changeCell(pages[k<<1], k, ce, 0);
					}
				}
			}
			tabControl1.Refresh();
		}
		
		/// <summary>
		/// The dialog is prefilled with 240 and 1595, and the factor is applied only on OK.
		/// </summary>
		private void adjustFuelMain_Click(object sender, EventArgs e)
		{
			AdjustFuel af = new AdjustFuel();
			af.setInjectors(240);
			af.setEngine(1595);
			if ( af.ShowDialog() == DialogResult.OK ) {
				scaleFuelMaps(af.getFactor());
			}
			af.Dispose();
		}
		
		/// <summary>
		/// After OK, each cell past lastnacol becomes the lastnacol value of its row plus column
		/// header * percent/100 * 0.565, e.g. 40 + 10 * 1.0 * 0.565 = 45.65 at 100%.
		/// </summary>
		private void boostEff_Click(object sender, EventArgs e)
		{
			int k, j, i;
			CellEvent ce = new CellEvent();
			BoostEff be = new BoostEff();
			if ( be.ShowDialog() == DialogResult.OK ) {
				float adjustPerc = be.getPercentage() * 0.01f;
				float val;
				for(k = 0; k < pages.Length / 2; k++) {
					for(j = lastnacol + 1; j < vtrom.getWidth(); j++) {
						for(i = 0; i < vtrom.getHeight(); i++) {
							ce.Column = j; 
							ce.Row = i;
							val = pages[k<<1].getValue(lastnacol, i) + 
								pages[k<<1].getColumnHeaderDbl(j) * adjustPerc * 0.565f;								
							pages[k<<1].setValue(j,i, val, false);							
							changeCell(pages[k<<1], k, ce, 0);
						}
					}
				}
				tabControl1.Refresh();
			}
			be.Dispose();
		}

		public void copy()
		{
			if ( tabControl1.SelectedTab is GridPage )
				((GridPage)tabControl1.SelectedTab).callCopy();
		}
		
		public void paste()
		{
			if ( tabControl1.SelectedTab is GridPage )
				((GridPage)tabControl1.SelectedTab).callPaste();
		}
		
		/// <summary>
		/// Neither handler reads its sender or args, so nulls are passed.
		/// </summary>
		public void doBoostEfficiency()
		{
			this.boostEff_Click(null, null);
		}
		
		public void doFuelAdjust()
		{
			this.adjustFuelMain_Click(null, null);
		}
		
		
		// ***** Event handling ******
		// *** callbacks
		private void map_MultChanged(object sender, MapChangeArgs args)
		{
			// Multiplier changes go to the parameter page at the change's X and the map's index.
			int mapIndex = ((RomRep.Map)sender).getIndex();
			paramPage.setGridValue(args.getX(), mapIndex, args.getByte());
		}
		
		private void map_RealChanged(object sender, RealMapChangeArgs args)
		{
			// index<<1 finds the fuel page, plus one for ignition, e.g. ignition map 2 is page 5.
			int pageIndex = ((RomRep.Map)sender).getIndex()<<1;
			if (((RomRep.Map)sender).getMode() == RomRep.Map.MODE_IGNITION) 
				pageIndex++;
			GridPage page = pages[pageIndex];
			
			float newvalue = args.getValue();
			setCellColor(page, args.getX(), args.getY(), newvalue, ((RomRep.Map)sender).getMode());
			page.setValue(args.getX(), args.getY(), newvalue, false);
		}
		
		
		/// <summary>
		/// Takes every extra map off the tab control, wires interpolation into the new page, then
		/// clears all tabs and rebuilds through setupTabs.
		/// </summary>
		public void AddExtraMap(GridPage page)
		{
			int index;
			if ( extraMaps != null ) {
				for( int i = 0; i < extraMaps.Count; i++) {
					index = tabControl1.TabPages.IndexOf((TabPage)extraMaps[i]);
					if ( index >= 0) {
						tabControl1.TabPages.RemoveAt(index);
						i--;
					}
				}
			}
			page.GenericEvent += new GridPageGenericHandler(interp_click);
			page.ContextMenu.MenuItems.Add(createInterpMenuItem(page,true));
			page.ContextMenu.MenuItems.Add(createInterpMenuItem(page,false));
			extraMaps.Add(page);
			tabControl1.TabPages.Clear();
			setupTabs(vtrom);
		}
		
		public void changeColHeader(bool vtec, int col, string str)
		{
			for ( int i = 0; i < pages.Length; i++) {
				pages[i].setColumnHeader(col, str);
			}
		}

		/// <summary>
		/// i%2 picks fuel (0) or ignition (1) headers, matching the interleaved page order.
		/// </summary>
		public void setAllColHeaders()
		{
			int i, j;
			for ( j = 0; j < vtrom.getWidth(); j++) {
				for ( i = 0; i < pages.Length; i++) {
					string str = vtrom.getColHeader(0, i%2, j);
					pages[i].setColumnHeader(j, str);
				}
			}
		}

		public TabPage[] getScriptTabPages()
		{
			return scriptPages;
		}
		
		// ** events **
		public event GridChangedHandler CellChanged;
		/// <summary>
		/// Raised from changeCell after each Map write.
		/// </summary>
		private void OnCellChanged(object sender, CellEvent ce)
		{
			if ( CellChanged != null )
				CellChanged(sender, ce);
		}
        
        public event FireScriptEventHandler FireScriptEvent;
        /// <summary>
        /// Wraps name and args into FireScriptEventArgs; with no subscribers nothing is raised.
        /// </summary>
        private void OnFireScriptEvent(object sender, string name, EventArgs args) 
        {
            if ( FireScriptEvent != null )
                FireScriptEvent(sender,new FireScriptEventArgs(name, args));
        }
    }
}
