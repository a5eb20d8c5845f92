/*
 * Supplies axis headers for VT0 maps. The column calculator builds pressure labels through
 * VT0MapHelper.setPressScalars and offers a fixed 15-point reference. The row calculator turns 16
 * bytes at the map's row scalar location into 17 rpm values. Both cast their stored objects to Map
 * and HondaEcu, and a map index above 0 selects the vtec conversion.
 */
namespace RomRep
{
    public class VT0ColumnHeaderCalculator : HeaderCalculator
    {
        public VT0ColumnHeaderCalculator(object map, object hondaecu) : base (map, hondaecu)
        {
        }

        public override MapHeaderChangeArgs calculateHeaders(bool col, int columnOrRow)
        {
            // Only columns are answered; the args carry -2, -1 and the whole label array, not a
            // single cell.
            if (!col) { return null;}
            HondaEcu temp = (HondaEcu) m_hondaecu;
            byte [] file = temp.getFile();
            string [] rowHead = VT0MapHelper.setPressScalars(((Map)m_map).getColumnScalarLoc(), file);
            return new MapHeaderChangeArgs(-2, -1, rowHead);
        }

		/*  *                   OB0_PRESS = {0, 32, 40, 48, 56, 64, 72, 80, 88, 96, 104, 120, 136, 144,160}; */
        public override float []getReferenceArray()
		{
			float [] referenceMap = new float[15];
			referenceMap.Initialize();

			referenceMap[0] = 0;
			referenceMap[1] = 32;
			referenceMap[2] = 40;
			referenceMap[3] = 48;
			referenceMap[4] = 56;					
			referenceMap[5] = 64;
			referenceMap[6] = 72;
			referenceMap[7] = 80;
			referenceMap[8] = 88;					
			referenceMap[9] = 96;
			referenceMap[10] = 104;
			referenceMap[11] = 120;
			referenceMap[12] = 136;					
			referenceMap[13] = 144;
			referenceMap[14] = 160;
			return referenceMap;
		}
    }

    public class VT0RowHeaderCalculator : HeaderCalculator
    {
        public VT0RowHeaderCalculator (object map, object hondaecu) : base (map, hondaecu)
        {
        }

        public override MapHeaderChangeArgs calculateHeaders(bool col, int columnOrRow)
        {
            // Mirror of the column case: only rows are answered, passing -1, -2 and all 17 rpm
            // labels.
            if (col) { return null;}
            HondaEcu temp = (HondaEcu) m_hondaecu;
            Map map = (Map)m_map;
            byte [] file = temp.getFile();
            int loc = map.getRowScalarLoc();
            bool vtec = map.getIndex() > 0;
            string [] rows = VT0MapHelper.setRpmScalarsStr(loc, file, vtec );
            return new MapHeaderChangeArgs(-1, -2, rows);
        }

        public override float []getReferenceArray()
		{
            byte [] file = ((HondaEcu) m_hondaecu).getFile();
            Map map = (Map)m_map;
            int loc = map.getRowScalarLoc();
            bool vtec = map.getIndex() > 0;
            int [] values = VT0MapHelper.setRpmScalars(loc, file, vtec);
			// The 17 rpm integers are copied to floats without scaling.
			int count = values.Length;
			float[] referenceMap = new float[count];
			referenceMap.Initialize();
			for ( int counter =0; counter < count; counter++)
			{
				referenceMap[counter] = values[counter];
			}
            return referenceMap;
		}
    }

    public class VT0MapHelper
    {
		public static int calcRow (int val, bool vtec)
		{
			int point, mult;
			if (!vtec)
			{
				// Non-vtec values fall into bands starting at 207, 143 and 79, plus everything
				// below. Each lower band doubles mult and lowers point by 64, and the division
				// happens in integer arithmetic.
				if (val >= 207)
				{
					mult = 32768;	//multiplier
					point = 128;
				}
				else if (val >= 143)
				{
					mult = 65536;	//multiplier
					point = 64;
				}
				else if (val >= 79)
				{
					mult = 131072;	//multiplier
					point = 0;
				}
				else
				{
					mult = 262144;	//multiplier
					point = -64;
				}
				return ((val - point) * VT0Ecu.revconst / mult);
			}
			else
			{
				// 53248 / val is integer division, e.g. val 256 gives 208 and the result revconst
				// / 208. Zero or negative val returns 0.
				if (val > 0)
				{
					return (VT0Ecu.revconst/(53248 / val));
				}
				return 0;
			}
		}

		//This function will return values in rpm for X axis
		public static int[] setRpmScalars(int rpmscalarloc, byte[] fil, bool vtec)
		{		
			int[] rowHead = new int[17];
			rowHead.Initialize();
			// The last entry uses 256. Each earlier entry subtracts the byte at rpmscalarloc + i
			// from a running total, so bytes loc through loc + 15 are read; e.g. a byte of 20 at
			// loc + 15 makes entry 15 use 236.
			int val = 256;
			int counter = rowHead.Length;
			rowHead[counter-1] = calcRow(val, vtec);
			
			for(int i = counter - 2; i >= 0; i--)
			{
				val = val - fil[(i + rpmscalarloc)];
				rowHead[i] = calcRow(val, vtec);
			}
			return rowHead;
		}

		public static string[] setRpmScalarsStr(int rpmscalarloc, byte[] fil, bool vtec)
        {
			int [] rpms = setRpmScalars(rpmscalarloc, fil, vtec);
			string [] rowHead = new string[17];
			for (int counter = 0; counter < rowHead.Length; counter++)
			{
				rowHead[counter] = rpms[counter].ToString();
			}
			return rowHead;
		}
    }
}
