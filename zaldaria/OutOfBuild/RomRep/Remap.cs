/*
 * Copies remap data byte by byte into the ROM from NGMapGlobal's remap start. It then writes the
 * map sensor size and stores the same crossover value at both crossover addresses, real and
 * editable.
 */
namespace RomRep
{
    public class NGRemap
    {
        public static void remapColumns(HondaEcu ecu, byte[] remapData, int mapSize, int xover)
        {
            int rem = NGMapGlobal.getRemapStart();
            for (int i=0;i < remapData.Length;i++)
            {
                ecu.setByte(i + rem, remapData[i]);
            }
            ecu.setByte(NGMapGlobal.getMapSensorLoc(),mapSize);
            ecu.setByte(NGMapGlobal.getMaxXOverLocReal(), xover);
            ecu.setByte(NGMapGlobal.getMaxXOverLocEd(), xover);
        }
    }
}
