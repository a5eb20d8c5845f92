/*
 * Computes a map's column headers as pressure values. Pm6Ng reads them from the ROM bytes at the
 * map's column scalar location, using the boost variant when the map's index is above 0. After a
 * byte change the headers are recomputed only if the change hit NGMapGlobal's editable crossover
 * address; any other change returns null. getReferenceArray gives the same raw pressure values as
 * floats.
 */
using System;

namespace RomRep
{
    public class NGHeaderCalculator : HeaderCalculator
    {
        public NGHeaderCalculator(Object map, Object hondaecu) : base(map,hondaecu) 
        {}

        /// <summary>
        /// Neither argument is read: every call returns the full header set.
        /// </summary>
        public override MapHeaderChangeArgs calculateHeaders(bool col, int columnOrRow)
        {
            string[] headers;
            byte[] file = ((HondaEcu)m_hondaecu).getFile();
            Map map = ((Map)m_map);
            bool boost = map.getIndex() > 0;
            headers = Pm6Ng.calcPressureHeaders(map.getColumnScalarLoc(), file, boost);
            // These maps pass -2, -1 here, while NGRowHeaderCalculator passes -1, -2 for its rpm
            // headers.
            return new MapHeaderChangeArgs(-2, -1, headers);
        }

        public override MapHeaderChangeArgs byteChangeNotify(ByteChange bc)
        {
            string[] headers;
            byte[] file = ((HondaEcu)m_hondaecu).getFile();
            Map map = ((Map)m_map);
            bool boost = map.getIndex() > 0;
            if (bc.getLocation() == NGMapGlobal.getMaxXOverLocEd())
            {
                headers = Pm6Ng.calcPressureHeaders(map.getColumnScalarLoc(), file, boost);
                return new MapHeaderChangeArgs(-2, -1, headers);
            }
            return null;
        }

        public override float[] getReferenceArray()
        {
            int cnt;
            float[] ret_val;
            int i;
            int[] values;
            byte[] file = ((HondaEcu)m_hondaecu).getFile();
            Map map = ((Map)m_map);
            bool boost = map.getIndex() > 0;
            values = Pm6Ng.rawPressureHeaders(map.getColumnScalarLoc(), file, boost);
            cnt = values.Length;
            ret_val = new float[cnt];
            ret_val.Initialize();
	
            for(i=0; i<cnt; i++)
            {
                ret_val[i] = values[i];
            }
	
            return ret_val;
        }
    }
}
