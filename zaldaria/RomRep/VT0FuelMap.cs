/*
 * Converts fuel map bytes to values and back using one multiplier exponent per column, and scales
 * raw values for calculateInjMs. getMultipliers turns a column's exponent into a scale and an
 * offset, and the two calculate overloads apply and invert that linear mapping. populate copies
 * raw bytes, and optionally the exponents, into the map.
 */
using System;

namespace RomRep
{
    public abstract class VT0FuelMap : FuelMap
    {
        public VT0FuelMap(int x, int y, uint loc, uint mltloc, byte[] mltarray) : base(x, y, loc, mltloc, mltarray)
        {
        }

        public VT0FuelMap(int x, int y, uint loc, uint mltloc) : base(x, y, loc, mltloc)
        {
        }

        public VT0FuelMap(int x, int y)
            : base(x, y, 0, 0)
        {
        }

        public VT0FuelMap(int crap)
            : base(crap)
        {
        }

        public override void setVal(int x, int y, int val)
        {
        }

        public override int calculate(int x, int y, double mapval)
        {
            double[] mltarray = new double[2];
            mltarray.Initialize();
            this.getMultipliers(x, mltarray);
            // Truncates toward zero. With exponent 3 the scale is 208/7 ≈ 29.71 and the offset is
            // 32, so 2.0 gives 59.43 - 32 = 27.43, returned as 27.
            int retval = (int)(mapval * mltarray[0] - mltarray[1]);
            return retval;
        }

        public override double calculate(int x, int y, int intval)
        {
            double[] mltarray = new double[2];
            mltarray.Initialize();
            this.getMultipliers(x, mltarray);
            // Inverts the other overload and ignores the y argument. With exponent 3, raw 27 gives
            // (27 + 32) / 29.71 ≈ 1.99.
            double retval = (intval + mltarray[1]) / mltarray[0];
            return retval;
        }

        public static float calculateInjMs(int value)
        {
            // Divides by 246.875, so 2469 gives about 10.0. A negative input is clamped to 0.
            float tempDub = (float)value * 1.0f / 246.875f;
            if (tempDub < 0)
            {
                tempDub = 0.0f;
            }
            return tempDub;
        }

        public override void getMultipliers(int x, double[] mltarray)
        {
            // An exponent of 0 would make 2^0 - 1 zero, so that case uses the undivided 208 and
            // 224 instead of dividing by zero.
            if (this.mult[x] != 0)
            {
                mltarray[0] = 208.0 / (Math.Pow(2.0, (double)this.mult[x]) - 1.0);
                mltarray[1] = 224.0 / (Math.Pow(2.0, (double)this.mult[x]) - 1.0);
            }
            else
            {
                mltarray[0] = 208.0;
                mltarray[1] = 224.0;
            }
        }

        public override void populate(byte[,] map, byte[] mltarray)
        {
            int num = 0;
            // The source arrays must be at least as large as this map's dimensions, or indexing
            // throws IndexOutOfRangeException.
            while (num < this.x)
            {
                this.mult[num] = mltarray[num];
                num++;
            }
            int i = 0;
            while (i < this.x)
            {
                for (int j = 0; j < this.y; j++)
                {
                    this.map[i, j] = map[i, j];
                }
                i++;
            }
        }

        public override void populate(byte[,] map)
        {

            for (int i = 0; i < this.x; i++)
            {
                int j = 0;
                while (j < this.y)
                {
                    this.map[i, j] = map[i, j];
                    j++;
                }
            }
        }

    }
}
