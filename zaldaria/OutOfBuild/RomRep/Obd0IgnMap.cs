using System;

namespace RomRep
{
	/// <summary>
	/// Summary description for Obd0IgnMap.
	/// </summary>
	[Serializable()]
	public class Obd0IgnMap : Map
	{
		public Obd0IgnMap(int x, int y, uint loc, int ind, int mod) : base (x, y, loc, ind, mod )
		{
		}

		public Obd0IgnMap(int crap)
		{
		}

		/*override to set the type of calculation */
		public override int calculate(int x, int y, float mapval)
		{
			// Inverse of the raw-to-timing scaling; the int cast truncates toward zero.
			return (int) (mapval * 25f * 0.11111111f + 15);
		}

		/**
		 * Converts a raw calculated reference into an ignition timing<BR>
		 * intval<BR>
		 */
		public override float calculate(int x, int y, int intval)
		{
			// Each raw step is 0.36 and raw 15 is zero, so raw 40 gives 9.0.
			return ((float)intval -15) * 9 * 0.04f;
		}
		
		/**
		* This function should not allow users to set peripheral ECM values<BR>
		*/
		public override ByteChange setMultiplier(int column, int  val)
		{
			return null;
		}

		public override int getMultiplierLocation(int column)
		{
			return 0;
		}
		
				public override void byteChangeNotify(ByteChange bc)
		{
			base.byteChangeNotify(bc);
		}
	}
}
