using System;

namespace RomRep
{
    [System.Serializable]
    public class AfrMap : Map
    {
        /// <summary>
        /// Inverse of the float overload. 14.7 gives 117, because the cast drops the fraction of
        /// 117.5. 10 gives 0.
        /// </summary>
        public override int calculate(int x, int y, float mapval)
        {
            return (int)((mapval - 10) * 25);
        }

        /// <summary>
        /// Raw 0 is 10.0 and each step adds 0.04, so 255 is 20.2.
        /// </summary>
        public override float calculate(int x, int y, int intval)
        {
            return (intval * 0.04f) + 10;
        }


        // NOTE: We use 0 since there is no multiplier value for the map.
        public override ByteChange setMultiplier(int column, int val)
        {
            return null;
        }

        public override int getMultiplierLocation(int column)
        {
            return 0;
        }
    }
}
