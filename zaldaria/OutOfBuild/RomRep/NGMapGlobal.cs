/*
 * Holds fixed ROM addresses for the NG map code: two crossover bytes, both written by NGRemap, the
 * map sensor byte, and the 256-byte remap area 0x4600–0x46FF.
 */
namespace RomRep
{
    public class NGMapGlobal
    {
        private static int mapXoverLocReal = 0x7FE9;
        private static int mapXoverLocEd = 0x7FEA;

        private static int mapSensorLoc = 0x7FDC;
        private static int remapStart = 0x4600;
        private static int remapEnd = 0x46FF;
  
        public static int getMaxXOverLocReal()
        {
            return mapXoverLocReal;
        }
        public static int getMaxXOverLocEd()
        {
            return mapXoverLocEd;
        }
        public static int getMapSensorLoc()
        {
            return mapSensorLoc;
        }
        public static int getRemapStart()
        {
            return remapStart;
        }
        public static int getRemapEnd()
        {
            return remapEnd;
        }
    }
}
