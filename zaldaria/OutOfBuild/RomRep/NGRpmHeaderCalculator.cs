/*
 * Computes rpm row headers for NG maps from the ROM bytes at the map's row scalar location, using
 * the boost variant when the map index is above 0; the reference array is Pm6Ng's fixed rpm list.
 */
using System;

namespace RomRep
{
    public class NGRowHeaderCalculator : HeaderCalculator
    {
        public NGRowHeaderCalculator(Object map, Object hondaecu) : base(map,hondaecu) 
        {}

        
        public override MapHeaderChangeArgs calculateHeaders(bool col, int columnOrRow)
        {
            if (col) { return null; } // These maps have no column headers
            string[] headers;
            byte[] file = ((HondaEcu)m_hondaecu).getFile();
            Map map = ((Map)m_map);
            bool boost = map.getIndex() > 0;
            headers = Pm6Ng.calcRpmHeaders(map.getRowScalarLoc(), file, boost);
            return new MapHeaderChangeArgs(-1, -2, headers);
        }

        public override float[] getReferenceArray()
        {
            return Pm6Ng.getRpmHeaders();
        }
    }
}
