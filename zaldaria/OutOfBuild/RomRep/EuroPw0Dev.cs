/*
 * A variant of EuroPw0 whose fuel and ignition maps are built as DevFuelMap and DevIgnMap and
 * whose column headers come from a DevHeaderCalculator; all other patching is inherited. Both map
 * kinds get maxmapadd (1237) and the map's rev scalar location. The trailing 0 or 1 matches the
 * one passed to getMapName.
 */
using System;

namespace RomRep
{
    [System.Serializable]
    public class EuroPw0Dev : EuroPw0
    {
        protected static int maxmapadd = 1237;
        protected int mapscalarloc, widthloc, heightloc, tablesizeloc;



        protected override FuelMap createFuelMap(int xx, int yy, int index, string mapname, MapLocs maploc, byte[,] map, byte[] mlt, bool vtec)
        {
            // The fuel map also gets the address just past its xx*yy cells; for example, a 20 by
            // 10 map at 0x1000 gets 0x1000 + 200 = 0x10C8.
            FuelMap fp = new DevFuelMap(xx, yy, (uint)maploc.mapLoc, map, (uint)((xx * yy) + maploc.mapLoc), mlt,
                thefile, maxmapadd, maploc.mapRevScalarLoc, index, 0);
            fp.setName(VT0MapHelper.getMapName(mapname, index, 0));
            return fp;
        }
        protected override Map createIgnitionMap(int xx, int yy, int index, string mapname, MapLocs maploc, byte[,] map, bool vtec)
        {
            Map fp = new DevIgnMap(xx, yy, (uint)maploc.mapLoc, map,
                thefile, maxmapadd, maploc.mapRevScalarLoc, index, 1);
            fp.setName(VT0MapHelper.getMapName(mapname, index, 1));
            return fp;
        }

        protected override HeaderCalculator GetColumnHeaderCalculator(Map map)
        {
            return new DevHeaderCalculator(map, this);
        }

        public EuroPw0Dev() { }


        public virtual void insertColumn(int column){}

    }
}
