using System;

namespace RomRep
{
	/// <summary>
	/// Summary description for VT0FuelMap.
	/// </summary>
	[Serializable()]
	public class VT0FuelMap : Obd0FuelMap
	{
		/*override to set the type of calculation */
		public override int calculate(int x, int y, float mapval)
		{
            // The divisor comes from the column's mult[x] byte via Module.qh; see
            // calculateInjByte.
            return calculateInjByte(mapval, Module.qh(2, mult[x]));
		}

		/**
		 * Converts a raw calculated reference into an injector width<BR>
		 * intval<BR>
		 */
		public override float calculate(int x, int y, int intval)
		{
            return calculateInjMs(Module.qh(2, mult[x])  * intval);
		}

		//This equation was derived from a set of known correlations
		//The total injector pulsewidth in cusec = numbytes * 2^intmult * 246.875(delams);
		private void setup(bool calchead, byte[,] themap, byte [] mltarray, byte[] fil, int cscalarloc, int rscalarloc, int ind)
		{
			populate(themap, mltarray);
            vtec = false;
			// Any index above 0 marks the VTEC map.
			if (ind > 0) {vtec = true;}
			revscalarloc = rscalarloc;
			pressscalarloc = cscalarloc;
		}

	    public static float calculateInjMs(int value)
	    {
	        // 246.875 raw units per millisecond, so 1000 gives about 4.05 ms. Negative results
	        // clamp to 0.
	        float tempDub = (float)value * 1.0f / 246.875f;
	        if (tempDub < 0)
	        {
	            tempDub = 0.0f;
	        }
	        return tempDub;
	    }

	    public static int calculateInjByte(float injMs, int multCoeff)
	    {
	        if (injMs < 0)
	        {
	            injMs = 0.0f;
	        }
	        // Integer division truncates, and multCoeff must be non-zero. 4 ms with a coefficient
	        // of 4 gives 987 / 4 = 246.
	        return (int)(injMs * 246.875f) / multCoeff;
	    }

	    public override void byteChangeNotify(ByteChange bc)
        {
            base.byteChangeNotify (bc);
        }
    }
}
