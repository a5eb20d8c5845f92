/*
 * Fuel map that converts each cell with a gain and an offset taken from its column's multiplier
 * byte. getMultipliers computes both, and the two calculate overloads apply them in opposite
 * directions. populate loads the multipliers and the cells.
 */
using System;
using System.Reflection;

namespace RomRep
{
    [Serializable()]
    public class Obd0FuelMap : FuelMap
    {

        public Obd0FuelMap(int x, int y, uint loc, uint mltloc, byte[] mltarray, int ind, int mod)
            : base(x, y, loc, mltloc, mltarray, ind, mod)
        {
        }

        public Obd0FuelMap(int x, int y, uint loc, uint mltloc, int ind, int mod)
            : base(x, y, loc, mltloc, ind, mod)
        {
        }

        /// <summary>
        /// This constructor passes 0 for both the map and multiplier locations.
        /// </summary>
        public Obd0FuelMap(int x, int y, int ind, int mod)
            : base(x, y, 0, 0, ind, mod)
        {
        }

        public Obd0FuelMap(int crap)
            : base(crap)
        {
        }

        /*override to set the type of calculation */
        public override int calculate(int x, int y, float mapval)
        {
            float[] mlts = new float[2];
            mlts.Initialize();

            // The result is truncated toward zero. With mult 0 and mapval 1.5 it gives 208 * 1.5 -
            // 224 = 88, and the other overload maps 88 back to (224 + 88) / 208 = 1.5.
            getMultipliers(x, mlts);
            return ((int)(mlts[0] * mapval - mlts[1]));
        }

        public override float calculate(int x, int y, int intval)
        {
            float[] mlts = new float[2];
            mlts.Initialize();


            getMultipliers(x, mlts);
            return ((mlts[1] + intval) / mlts[0]);
        }

        public override void getMultipliers(int x, float[] mlts)
        {
            // A nonzero multiplier divides both 208 and 224 by the same factor, so the offset
            // stays 224/208 of the gain.
            if (mult[x] != 0)
            {
                mlts[0] = 208.0f / (Module.pow(2f, mult[x]) - 0.1f); //208 /(2^mult[x] - 0.1)
                mlts[1] = 224.0f / (Module.pow(2f, mult[x]) - 0.1f);
            }
            else
            {
                mlts[0] = 208.0f;
                mlts[1] = 224.0f;
            }
        }

        public override byte[] getIntMultipliers()
        {
            // The field array itself is returned, so changes by the caller reach this map.
            return mult;
        }

        public override void populate(byte[,] map, byte[] mltarray)
        {
            // mltarray needs at least x entries and map at least x by y cells; the x and y here
            // are this map's fields.
            int counter, counter2;
            int n;
            for (counter = 0; counter < x; counter++)
            {
                mult[counter] = mltarray[counter];
            }
            for (n = 0; n < x; n++)
            {
                for (counter = 0; counter < y; counter++)
                {
                    this.map[n, counter] = map[n, counter];
                }
            }
        }
        public override void byteChangeNotify(ByteChange bc)
        {
            base.byteChangeNotify (bc);
        }

    }
}
