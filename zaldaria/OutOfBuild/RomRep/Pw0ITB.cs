/*
 * ITB variants of EuroPw0 and JdmPw0 that share the same map, header and crossover code. Their
 * fuel and ignition maps take ITBMapHelper's TPS scalar location, and column headers come from an
 * ITBHeaderCalculator. One TPS crossover byte at ITBMapHelper.TPS_XOVER_LOC can be set directly or
 * from a column. validate accepts an image only when the base model's check passes and a fixed run
 * of bytes matches: six from offset 1236 for the Euro variant, eight from 1243 for the JDM one.
 */
using System;

namespace RomRep {
	[System.Serializable]
	public class EuroPw0ITB : EuroPw0
	{
		protected override FuelMap createFuelMap(int xx, int yy, int index, string mapname, MapLocs maploc, byte[,] map, byte[] mlt, bool vtec)
		{
			FuelMap fp = new VT0FuelMap(xx, yy, (uint)maploc.mapLoc, map, (uint)((xx*yy)+maploc.mapLoc), mlt,
				thefile, ITBMapHelper.TPS_SCALAR_LOC, maploc.mapRevScalarLoc, index, 0);
            fp.setName(VT0MapHelper.getMapName(mapname, index, 0));
			return fp;
		}
		protected override Map createIgnitionMap(int xx, int yy, int index, string mapname, MapLocs maploc, byte[,] map, bool vtec)
		{
			Map fp = new VT0IgnMap(xx, yy, (uint)maploc.mapLoc, map,
				thefile, ITBMapHelper.TPS_SCALAR_LOC, maploc.mapRevScalarLoc, index, 1);
            fp.setName(VT0MapHelper.getMapName(mapname, index, 1));
			return fp;
		}

        protected override HeaderCalculator GetColumnHeaderCalculator(Map map)
        {
            return new ITBHeaderCalculator(map, this);
        }
		
		public EuroPw0ITB(){}
		
		public override int getLastNaCol()
		{
			return this.lastNACol;
		}
		
		/// <summary>
		/// ITBMapHelper turns the crossover byte into a column using the file and x. setXoverCol
		/// converts a column back to a byte through calcXoverCol and stores it with setTPSXover, so
		/// both directions depend on the same helper.
		/// </summary>
		public virtual int getXoverCol()
		{
			return ITBMapHelper.getXoverCol(thefile, x);
		}
		public virtual void setXoverCol(int col)
		{
			setTPSXover(ITBMapHelper.calcXoverCol(thefile,col,x).getByte());
		}
		public virtual int getTPSXover()
		{
			return thefile[ITBMapHelper.TPS_XOVER_LOC];
		}
		public virtual void setTPSXover(int mapval)
		{
			setByte(ITBMapHelper.TPS_XOVER_LOC,mapval);
		}
		//-------------------------- Static
		
		public static bool validate(byte[] h) 
		{
	        // The base check runs first and its result is kept; any mismatch below turns it false,
	        // and every byte is compared even after a mismatch.
	        bool valid = RomRep.EuroPw0.validate(h);
	        int[] bytes = new int[6];
	        bytes.Initialize();
	        bytes[0] = 96;
	        bytes[1] = 47;
	        bytes[2] = 100;
	        bytes[3] = 16;
	        bytes[4] = 203;
	        bytes[5] = 37;
	        
	        int c;
	        for( c=0;c < bytes.Length;c++)
	        {
	          // h must hold at least 1242 bytes, since c = 5 reads h[1241].
	          if(bytes[c] != h[c+1236])
	        	valid = false;
	        }
	        return valid; 
    	}
	}

    [System.Serializable]
    public class JdmPw0ITB : JdmPw0
    {
        protected override FuelMap createFuelMap(int xx, int yy, int index, string mapname, MapLocs maploc, byte[,] map, byte[] mlt, bool vtec)
        {
            FuelMap fp = new VT0FuelMap(xx, yy, (uint)maploc.mapLoc, map, (uint)((xx * yy) + maploc.mapLoc), mlt,
                thefile, ITBMapHelper.TPS_SCALAR_LOC, maploc.mapRevScalarLoc, index, 0);
            fp.setName(VT0MapHelper.getMapName(mapname, index, 0));
            return fp;
        }
        protected override Map createIgnitionMap(int xx, int yy, int index, string mapname, MapLocs maploc, byte[,] map, bool vtec)
        {
            Map fp = new VT0IgnMap(xx, yy, (uint)maploc.mapLoc, map,
                thefile, ITBMapHelper.TPS_SCALAR_LOC, maploc.mapRevScalarLoc, index, 1);
            fp.setName(VT0MapHelper.getMapName(mapname, index, 1));
            return fp;
        }

        protected override HeaderCalculator GetColumnHeaderCalculator(Map map)
        {
            return new ITBHeaderCalculator(map, this);
        }

        public JdmPw0ITB() { }

        public override int getLastNaCol()
        {
            return this.lastNACol;
        }

        public virtual int getXoverCol()
        {
            return ITBMapHelper.getXoverCol(thefile, x);
        }
        public virtual void setXoverCol(int col)
        {
            setTPSXover(ITBMapHelper.calcXoverCol(thefile, col, x).getByte());
        }
        public virtual int getTPSXover()
        {
            return thefile[ITBMapHelper.TPS_XOVER_LOC];
        }
        public virtual void setTPSXover(int mapval)
        {
            setByte(ITBMapHelper.TPS_XOVER_LOC, mapval);
        }
        //-------------------------- Static

        public static bool validate(byte[] h)
        {
            // The same pattern as the Euro variant, except that c = 7 reads h[1250], so h needs at
            // least 1251 bytes.
            bool valid = RomRep.JdmPw0.validate(h);
            int[] bytes = new int[8];
            bytes.Initialize();
            bytes[0] = 245;
            bytes[1] = 172;
            bytes[2] = 96;
            bytes[3] = 47;
            bytes[4] = 100;
            bytes[5] = 16;
            bytes[6] = 203;
            bytes[7] = 37;

            int c;
            for (c = 0; c < bytes.Length; c++)
            {
                if (bytes[c] != h[c + 1243])
                    valid = false;
            }
            return valid;
        }
    }
}
