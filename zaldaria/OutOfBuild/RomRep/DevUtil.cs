/*
 * Reads and rewrites the pressure header row of a ROM image held as a byte array. Width and sensor
 * id come from fixed bytes in the image. Header column c lives at byte (width + 8518 - c) * 3, so
 * higher columns sit at lower addresses. The sensor's crossover times 51 splits the columns:
 * integer inHg ones at or below findLastNACol, and decimal psi ones above it. setPressureVal and
 * setHeader only return a ByteChange, while recalcPressureHeaders writes into the file itself.
 */
namespace RomRep
{
    public class DevUtil
    {	
		public const int mapscalarloc = 0x63D2;
		public const int natoboost = 0x99;
		public const int mapsensorloc = 0x7FF0;
		public const int igmap = 0x6600;			//for the 68-78-7f B18C1's
		public const int igmapvtec = 0x6984;
		public const int fmap = 0x6D08;				//for the 68-78-7f B18C1's
		public const int fmapvtec = 0x70AA;
		public const int revscalar_ig = 0x648C;		
		public const int revscalar_igv = 0x64E9;
		public const int revscalar_fu = 0x6546;
		public const int revscalar_fuv = 0x65A3;

		//header info
		public const int MAXMAPSENSOR = 0x04;
		/// <summary>
		/// These are sensor ids. getMapSensor turns any stored value above MAXMAPSENSOR into
		/// MAPSTOCK, and getXOver maps any unlisted id to the stock crossover.
		/// </summary>
		public const int MAP2BAR = 0x01;
		public const int MAP25BAR = 0x02;
		public const int MAP3BAR = 0x03;
		public const int MAPMOTOROLA25BAR = 0x04;
		public const int MAPSTOCK = 0x00;
		/// <summary>
		/// A crossover is multiplied by 51 and truncated to get the raw header threshold, e.g. 2.5
		/// * 51 = 127.5 gives 127.
		/// </summary>
		public static readonly float XOVER2BAR = (float)2.5;
		public static readonly float XOVER25BAR = (float)2.0;
		public static readonly float XOVERMOTOROLA25BAR = (float)1.864;
		public static readonly float XOVER3BAR = (float)1.6;
		public static readonly float XOVERSTOCK = (float)2.8;
		public static readonly float PSICONST3BAR =  (float)0.1156;
		public static readonly float PSICONST25BAR =  (float)0.13612;
		public static readonly float PSICONSTMOTOROLA25BAR =  (float)0.14069;
		public static readonly float PSICONST2BAR =  (float)0.171;
		public static readonly float PSICONSTSTOCK =  (float)0.18707;
		public static readonly float INHGCONST3BAR = (float)-0.0535;
		public static readonly float INHGCONST25BAR = (float)-0.0668;
		public static readonly float INHGCONSTMOTOROLA25BAR = (float)-0.0689;
		public static readonly float INHGCONST2BAR = (float)-0.084;
		public static readonly float INHGCONSTSTOCK = (float)-0.094;

        /**
         * This function is used to set map headers from Map.cs, form1.cs
         */
        public static bool canEditHeader(byte []file, bool column, int columnOrRow )
        {
            if (!column) { return false; }                       //only first row can be edited (pressure values)
            // Both ends are excluded, so with width 10 only columns 1 through 8 pass.
            if (columnOrRow > 0 && columnOrRow < getRomWidth(file) - 1)  //0 is rpm, because we can't access the bytechange
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// A filled entry needs marker 1 and a negative row other than -2. Column -2 with a
        /// non-negative row returns null; other non-negative rows return a one-element array whose
        /// entry stays null.
        /// </summary>
        public static ByteChange []mapHeaderChanged(byte[] file, MapHeaderChangeArgs args, string [] colHead, string [] RowHead )
        {
            if (args.getMarker() != 1) { return null; }
            int col = args.getX();
            int row = args.getY();
            bool fixval = false;
            if (row < 0)
            {
                fixval = true;
                if (row == -2) { return null; }
            }
            else if (col == -2)
            {
                return null;
            }

            ByteChange[] inf = new ByteChange[1];
            if (fixval)
            {
                // Columns above the last inHg column are parsed as decimals and take the psi
                // overload; the rest are parsed as integers and take the inHg overload.
                if (col > findLastNACol(file))
                {
                    float temp = zaldaria.Common.extractDouble(args.getValue()[0]);
                    inf[0] = setPressureVal(col, temp, file);
                }
                else
                {
                    int intval = zaldaria.Common.extractInt(args.getValue()[0]);
                    inf[0] = setPressureVal(col, intval, file);
                }
            }
            return inf;
		}

		public static ByteChange setPressureVal(int col, float psi, byte []file)
		{
			// Example: width 10 and column 3 give (10 + 8518 - 3) * 3 = 25575. The file itself is
			// not modified.
			int position = (getRomWidth(file) + 8518 - col ) * 3;
			int val = Engine.psiToRaw(psi, getMapSensor(file) );
			ByteChange inf = new ByteChange(position, (byte)val);
			float volts = Engine.rawToVolts(val);
			float psisss = Engine.voltsToPsi(volts, getMapSensor(file));
			return inf;
		}
		
		public static ByteChange setPressureVal(int col, int inhg, byte []file)
		{
			int position = (getRomWidth(file) + 8518 - col ) * 3;
			int val = Engine.inHgToRaw(inhg, getMapSensor(file) );
			ByteChange inf = new ByteChange(position, (byte)val);
			float volts = Engine.rawToVolts(val);
			float psisss = Engine.voltsToInHg(volts, getMapSensor(file));
			return inf;
		}

        public static ByteChange setHeader(bool column, int roworcol, string val, byte []file)
        {
            if (!column) { return null; }
            int lastNaCol = findLastNACol(file);
            ByteChange temp = null;  
            // Indices above lastNaCol and below width take a psi value, and 0 through lastNaCol an
            // inHg integer. Anything else leaves temp null.
            if (roworcol > lastNaCol && roworcol < getRomWidth(file))
			{
                temp = setPressureVal(roworcol, zaldaria.Common.extractDouble(val), file);
            }
            else if (roworcol >= 0 && roworcol <= lastNaCol)
            {
                temp = setPressureVal (roworcol, zaldaria.Common.extractInt(val), file);
            }
            if (temp != null)
            {
                // Location - 3 holds the next higher column and location + 3 the next lower one.
                // (byte)(n + 255) equals n - 1 for n of at least 1, e.g. 130 + 255 = 385 becomes
                // 129.
                if (temp.getByte() >= file[temp.getLocation() - 3]) 
                {   //check if bounds are enforced... if not fix them.
                    temp = new ByteChange(temp.getLocation(), (byte)(file[(temp.getLocation() - 3)] + 255));
                }
                else if (temp.getByte() < file[temp.getLocation() + 3]) {
                    temp = new ByteChange(temp.getLocation(), (byte)(file[(temp.getLocation() + 3)] + 0x01));
                }
            }
		    return temp;
        }		

		public static int getRomWidth(byte []file)
		{
			return file[0x7ffc];
		}
		
		public static int getRomHeight(byte []file)
		{
			return file[0x7ffd];
		}
		
		public static int getMapSensor(byte []file)
		{
			int val = file[mapsensorloc];
			if (val > MAXMAPSENSOR)
			{
				val = MAPSTOCK;
			}
			return val;
		}

		public static void setMapSensor(HondaEcu ecu, int sensor)
		{
			ecu.setByte(mapsensorloc, sensor);
		}

		/**
		 * This function calculates all of the headers that are pressure based <BR>
		 * sensor<BR>
		 * file   <BR>
		 * MODIFIES: Changes current values inside the file<BR>
		 */
		public static void recalcPressureHeaders(int mapsensor, HondaEcu file)
		{
            // naHeaders comes from the ECU object, not from findLastNACol. Columns 0 through
            // naHeaders are spread evenly from 0 up to start, with the top one capped at start -
            // 3.
            int naHeaders = file.getLastNaCol(), x, currval;
			int counter = 0;
            byte []thefile =  file.getFile();
    		int width = getRomWidth(thefile);
    		float xover = getXOver(mapsensor);
			// Example: a 2-bar sensor gives start 127; with naHeaders 4, columns 0 to 4 get 0, 31,
			// 63, 95 and 124.
			int start = (int) (xover * 51);
        	int pos, k;
			for ( x = 0; x <= naHeaders; x++)
			{
				k = (width + 8518 - counter++)*3;
				currval = naHeaders == 0 ? 0 : x*start / naHeaders;
				if (currval >= start)
				{
					currval = start - 3;
				}
				thefile[k] = (byte)currval;
			}

			if ( counter < getRomWidth(thefile) )
			{
				// Columns naHeaders + 1 through width - 1 rise linearly from start to 255, since
				// scaled starts at 0 and grows by diff each pass. With width 10 and the numbers
				// above, the divisor is 4 and the bytes are 128 (raised from 127), 159, 191, 223
				// and 255.
				pos = ((width - counter)  + 8518) *3;
				int diff = 255 - start;
				int scaled = start + (counter - naHeaders) * diff - 255;
				do
				{
					// When only one column remains above naHeaders, the divisor would be zero, so
					// that column gets 255.
					currval = width - naHeaders - 2 == 0 ? 255 : scaled / ( width - naHeaders - 2 ) + start;
					if (currval <= start){
						currval = start + 1;
					}
					else if (currval > 255 ){
						currval = 255;
					}
					thefile[pos] = (byte) currval;
					counter++;
					scaled = diff + scaled;
					pos -= 3;
				}while (counter < getRomWidth(thefile) );
			}
			setMapSensor(file, mapsensor);
		}

		/**
		 * This function returns the raw pressure header values of the file <BR>
		 * file <BR>
		 * OUTPUT: the last value is set to maxmap <BR>
		 */
		public static int[] getRawHeaders(int maxmap, byte []thefile)
		{
			int counter;
			int width = getRomWidth(thefile);
			int []values = new int[width];
			values.Initialize();
			
			// Index i is read from (width - i + 8518) * 3, the same address recalcPressureHeaders
			// writes for column i. The last entry is the maxmap argument, not a file byte.
			values[values.Length-1] = maxmap;
			counter = width - 2;
			int position;
			if (counter >= 0)
			{
				position = (width - counter + 8518)*3;
				do 
				{
					values[counter] = thefile[position];
					counter--;
					position += 3;
				}while (counter >= 0);
			}
			return values;
		}

		public static int findLastNACol(byte []file)
		{
			int width = getRomWidth(file);
            int mapsensor = getMapSensor(file);
			float xover = getXOver(mapsensor);
			float check = xover * 51;
			int counter = width - 2;
			int position;
			if (counter >= 0)
			{
                // The scan runs downward from column width - 2 and returns the first index whose
                // byte is below the threshold, e.g. 4 when columns 5 and up are at or above it. -1
                // means every scanned byte is at or above it; a width below 2 returns width - 2
                // without scanning.
                int intchk = (int)check;
				position = (width - counter + 8518)*3;
				while (file[position] >= intchk)
				{
					counter--;
					position += 3;
					if (counter < 0)
					{
						return counter;
					}
				}
			}
			return counter;
		}
		
		public static float getXOver(int mapsensor)
		{
			if (mapsensor == MAP2BAR)
			{
				return XOVER2BAR;
			}
			else if (mapsensor == MAP25BAR)
			{
				return XOVER25BAR;
			}
			else if (mapsensor == MAP3BAR)
			{
				return XOVER3BAR;
			}
			else if (mapsensor == MAPMOTOROLA25BAR)
			{
				return XOVERMOTOROLA25BAR;
			}
			else
			{
				return XOVERSTOCK;
			}
		}	
	}
}
