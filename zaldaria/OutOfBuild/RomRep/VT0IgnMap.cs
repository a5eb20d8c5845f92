/*
 * VT0 ignition map that keeps Obd0IgnMap's timing conversion unchanged. Its private setup fills
 * the table, sets vtec when the index is positive, and stores both scalar locations.
 */
using System;

namespace RomRep
{
	/// <summary>
	/// Summary description for VT0IgnMap.
	/// </summary>
	[Serializable()]
	public class VT0IgnMap : Obd0IgnMap
	{
		public override void byteChangeNotify(ByteChange bc)
		{
			base.byteChangeNotify(bc);
		}
		
        private void setup(bool calchead, byte[,] themap, byte[] fil, int cscalarloc, int rscalarloc, int ind)
        {
            populate(themap);

            vtec = false;
            if (ind > 0) {vtec = true;}
			revscalarloc = rscalarloc;
			pressscalarloc = cscalarloc;
        }
	}
}
