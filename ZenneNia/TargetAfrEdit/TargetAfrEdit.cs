/*
 * Builds two editable target-AFR grid pages in a ROM editor window and keeps them in step with the
 * ROM. The first page is the low map and the second is labelled VTEC or Boost. ScriptMain must run
 * first: it stores the window and ROM references, subscribes to header, AFR-change and property
 * events, then creates and fills the grids. Values from the ROM are treated as AFR, and they are
 * shown as lambda whenever the logO2Units property is not "afr". Grid edits go through fuel_Edit
 * to setAfrCellEx, and ROM changes come back through page_AfrChange.
 */
using System;
using System.Windows.Forms;
using zaldaria;
using RomRep;

namespace ZenneNia
{
	public class TargetAfrEdit
	{
		protected Form1 mainWind;
		protected child romWind;
		protected HondaEcu ecu;
		protected GridPage[] gp;

		/// <summary>
		/// True when the grids show AFR and false when they show lambda; every value conversion
		/// checks it, and after ScriptMain only props_AfrToLambda changes it.
		/// </summary>
		private bool afropt;

		public static object AppliesTo()
		{
			return "pr3:pw0:ng";
		}

		public static object ScriptTitle()
		{
			return "Target Afr Edit by Alex Carter";
		}

		protected static string className()
		{
			return "ZenneNia." + typeof(TargetAfrEdit).Name;
		}

		public object ScriptMain(params object[] args)
		{
			//get references to the main window and editor window
			mainWind = (Form1)args[0];
			romWind = (child)args[1];
			ecu = romWind.getRom();

			//determine whether we're editing values with AFR or Lambda
			afropt = false;
			if (Globals.Props.getParam("logO2Units") == "afr")
				afropt = true;

			// The handler is found by this name string, so renaming page_HeaderChange breaks
			// header updates.
			romWind.subscribeToEvent("OnHeaderChanged", className() + ".page_HeaderChange");

			ecu.OnTargetAfrChanged += new TargetAfrChangeHandler(page_AfrChange);
			Globals.Props.OnPropertyChanged += new PropertyEventHandler(props_AfrToLambda);

			//create the grids
			gp = new GridPage[2];

			string highName = "VTEC";
			// ROM types matching NG label the second page Boost instead of VTEC.
			if (Common.isMatch("NG", romWind.getRom().getType(), false))
				highName = "Boost";

			gp[0] = romWind.AddMap("Low Target AFR", ecu.getWidth(), ecu.getHeight(), className() + ".fuel_Edit");
			gp[1] = romWind.AddMap(highName + " Target AFR", ecu.getWidth(), ecu.getHeight(), className() + ".fuel_Edit");

			// The page index picks the ROM map and header set; fuel_Edit and page_HeaderChange
			// read it back.
			gp[0].setIndex(0);
			gp[1].setIndex(1);

			gp[0].setMode(0);
			gp[1].setMode(0);

			//initialize the column headers
			for (int i = 0; i < 2; i++)
			{
				for (int x = 0; x < ecu.getWidth(); x++)
				{
					gp[i].setColumnHeader(x, ecu.getColHeader(i, x));
				}
			}

			//initialize the row headers
			for (int y = 0; y < ecu.getHeight(); y++)
			{
				// Rows use header sets 2 and 3, while columns used sets 0 and 1 by page index.
				gp[0].setRowHeader(y, ecu.getRowHeader(2, y));
				gp[1].setRowHeader(y, ecu.getRowHeader(3, y));
			}

			//initialize the grid values
			fillGrids();

			return null;
		}

		private void fillGrids()
		{
			//fill the grids with the values from the map
			for (int page = 0; page < 2; page++)
			{
				double[,] vals = ecu.getLambdaMap(page);
				for (int x = 0; x < ecu.getWidth(); x++)
				{
					for (int y = 0; y < ecu.getHeight(); y++)
					{
						// The map is indexed column first, then row.
						float val = (float)vals[x, y];
						if (!afropt)
							val = Common.calcLambda(val);
						setValue(gp[page], x, y, val);
					}
				}
				gp[page].Refresh();
			}
		}

		private void setValue(GridPage page, int col, int row, float val)
		{
			page.setValue(col, row, val, false);
			// Cell colour is always worked out from AFR, so both views colour alike; for example,
			// AFR 14.7 gives (14.7 - 10) * 1.6 = 7.52.
			if (!afropt)
				val = Common.calcAfr(val);
			romWind.setCellColor(page, col, row, (val - 10) * 1.6f, child.FUELMODE);
		}

		public object fuel_Edit(params object[] args)
		{
			romWind = (child)args[1];
			ecu = romWind.getRom();

			SimpleGrid.CellEvent ce = (SimpleGrid.CellEvent)args[3];
			GridPage page = (GridPage)args[2];

			int y = ce.Row;
			int x = ce.Column;

			int index = page.getIndex();

			// A lambda entry is turned back into AFR before it is written, because the ROM takes
			// AFR.
			float val = (float)page.getValue(x, y);
			if (!afropt)
				val = Common.calcAfr(val);

			ecu.setAfrCellEx(x, y, val, index);
			return null;
		}

		private void page_AfrChange(object sender, AfrChangeArgs e)
		{
			float val = e.getAfr();
			if (!afropt)
				val = Common.calcLambda(val);
			// The event's index picks which of the two pages to update.
			setValue(gp[e.getIndex()], e.getX(), e.getY(), val);
		}
		private void props_AfrToLambda(object sender, PropertyEventArgs e)
		{
			if (e.getName() != "logO2Units")
				return;
			bool afr_flag = false;
			if (e.getValue() == "afr")
				afr_flag = true;

			// The grids are refilled only when the unit really changes, so a repeated setting
			// causes no redraw.
			if ((afr_flag && !afropt) || (!afr_flag && afropt))
			{
				afropt = afr_flag;
				fillGrids();
			}
		}

		public object page_HeaderChange(params object[] args)
		{
			try
			{
				GridPage page = (GridPage)args[2];
				MapHeaderChangeArgs e = (MapHeaderChangeArgs)args[3];
				if (e.getMarker() == 1)
					return null;

				int index = page.getIndex();
				int x = e.getX();
				int y = e.getY();

				bool isColumn = false;
				bool isWholeHeader = false;
				// A negative y means a column header, and -2 means the whole header; otherwise an
				// x of -2 means the whole row header. A single-cell change uses only the first
				// value.
				if (y < 0)
				{
					isColumn = true;
					if (y == -2)
						isWholeHeader = true;
				}
				else
				{
					if (x < 0)
					{
						if (x == -2)
							isWholeHeader = true;
					}
				}

				if (!isWholeHeader)
				{
					if (isColumn)
						gp[index].setColumnHeader(x, e.getValue()[0]);
					else
						gp[index].setRowHeader(y, e.getValue()[0]);
				}
				else
				{
					if (isColumn)
					{
						for (int i = 0; i < e.getValue().Length; i++)
						{
							gp[index].setColumnHeader(i, e.getValue()[i]);
						}
					}
					else
					{
						for (int i = 0; i < e.getValue().Length; i++)
						{
							gp[index].setRowHeader(i, e.getValue()[i]);
						}
					}
				}
			} 
			catch (Exception ex) 
			{
				// Any failure, such as a bad cast or an index outside gp, is shown in a message
				// box, and the method still returns null.
				MessageBox.Show("error\n\n" + ex.Message);
			}
			return null;
		}
	}
}
