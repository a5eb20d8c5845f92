/*
 * Fuel and ignition maps share the same crossover behaviour. Setting a column header directly does
 * nothing. Whether a header may be edited depends on the crossover column, which is read from the
 * file byte at xoverloc. Each byte change may recompute the headers before the base class handles
 * it.
 */
using System;
using System.Windows.Forms;

using MapGrid;

namespace RomRep
{
	[Serializable]
	public class ITBIgnMap : Obd0IgnMap 
	{
		int xoverloc;
		public override void setColumnHeader(int col, string val) {}
		public override bool canEditHeader(bool column, int columnOrRow)
		{
			return ITBMapHelper.canEditHeader(ITBMapHelper.getXoverCol(thefile[xoverloc],x), x, column, columnOrRow);
		}
		public override void byteChangeNotify( ByteChange bc )
		{
			// The helper returns true only when it recomputed headers. In that case the
			// header-change notification is raised before the base byte handling.
			if (ITBMapHelper.recalcHeaders( thefile, vac, bc, xoverloc, pressscalarloc ))
				MapHeaderChanged(-2,-1, vac);
			base.byteChangeNotify(bc);
		}
	}

	[Serializable]
	public class ITBFuelMap : Obd0FuelMap 
	{
		int xoverloc;
		public override void setColumnHeader(int col, string val) {}
		public override bool canEditHeader(bool column, int columnOrRow)
		{
			return ITBMapHelper.canEditHeader(ITBMapHelper.getXoverCol(thefile[xoverloc],x), x, column, columnOrRow);
		}
		public override void byteChangeNotify( ByteChange bc )
		{
			if (ITBMapHelper.recalcHeaders( thefile, vac, bc, xoverloc, pressscalarloc ))
				MapHeaderChanged(-2,-1, vac);
			base.byteChangeNotify(bc);
		}
	}

}
