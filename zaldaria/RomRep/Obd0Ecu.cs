/*
 * Models one family of rom images. Obd0FuelMap and Obd0IgnMap turn stored bytes into shown values
 * and back. Obd0Ecu keeps rpm settings as revconst divided by rpm in two-byte pairs held by
 * RpmTwoByteValue. Pm6 fixes the map size, offsets and header rows for one rom type, setting x, y
 * and the offsets in its constructor before setupMaps and setupHeaders read thefile through them.
 */
using System.Windows.Forms;

namespace RomRep
{
	public class RpmByteValue
	{
		private int byte1;
		private uint loc1;


		public RpmByteValue(uint loc, int bite)
		{
			byte1 = bite;
			loc1 = loc;
		}

		public RpmByteValue()
		{
			byte1 = 0;
			loc1 = 0;
		}

		public void setByte(int val)
		{
			byte1 = val;
		}

		public void setLocation(int val)
		{
			loc1 = (uint)val;
		}

		public void setBoth(int loc, int bite)
		{
			loc1 = (uint)loc;
			byte1 = bite;
		}

		public int getByte()
		{
			int retval = byte1;
			return retval;
		}
		
		public uint getLocation()
		{
			uint retval = loc1;
			return retval;
		}
	}

	public class RpmTwoByteValue
	{
		private int byte1;
		private int byte2;
		private uint loc1;
		private uint loc2;

		public RpmTwoByteValue(uint loc01, int bite1, uint loc02, int bite2)
		{
			byte1 = bite1;
			byte2 = bite2;
			loc1 = loc01;
			loc2 = loc02;
		}

		public RpmTwoByteValue(uint loc01, uint loc02)
		{
			byte2 = 0;
			byte1 = 0;
			loc1 = loc01;
			loc2 = loc02;
		}

		public RpmTwoByteValue()
		{
			byte2 = 0;
			byte1 = 0;
			loc2 = 0;
			loc1 = 0;
		}

		public void setByte1(int val)
		{
			byte1 = val;
		}

		public int getByte1()
		{
			int retval = byte1;
			return retval;
		}

		public void setByte2(int val)
		{
			byte2 = val;
		}

		public int getByte2()
		{
			int retval = byte2;
			return retval;
		}

		/// <summary>
		/// byte1 is the high byte: 7 and 208 give 7*256+208 = 2000.
		/// </summary>
		public int getTwoByte()
		{
			int retval = byte1*256+byte2;
			return retval;
		}
		public void setBoth(int addy, int bite, int addy2, int bite2)
		{
			byte1 = bite;
			byte2 = bite2;
			loc1 = (uint)addy;
			loc2 = (uint)addy2;
		}

		public uint getLocation1()
		{
			uint retval = loc1;
			return retval;
		}
		
		public uint getLocation2()
		{
			uint retval = loc2;
			return retval;
		}
	}

	public class Obd0IgnMap : Map
	{
		public Obd0IgnMap(int x, int y, uint loc) : base(x, y, loc)
		{
		}

		public Obd0IgnMap(int crap)
		{
		}

		public Obd0IgnMap(int x, int y, uint loc, byte[,] map, byte[] file) : base(x, y, loc)
		{
			thefile = file;
			populate(map);
		}

		public override int calculate(int x, int y, double mapval)
		{
			// an ignition value v is stored as round(v*25/9 + 15) and read back as (b-15)*9/25, so
			// 9 is stored as 40 and 40 reads as 9.
			int retval = (int)System.Math.Round(mapval*25.0/9 + 15);
			return retval;
		}
		
		public override double calculate(int x, int y, int intval)
		{
			double retval = (((double)intval-15)*9.0/25);
			return retval;
		}

		/// <summary>
		/// ignition maps keep no multipliers: setting one does nothing and its location reads 0.
		/// </summary>
		public override void setMultiplier(int column, int val)
		{
		}

		public override int getMultiplierLocation(int column)
		{	
			int retval = 0;
			return retval;
		}
	}

	public class Obd0FuelMap : FuelMap
	{
		public Obd0FuelMap(int x, int y, uint loc, uint mltloc, byte[] mltarray) : base(x,y,loc,mltloc,mltarray)
		{
	
		}
		public Obd0FuelMap(int x, int y, uint loc, uint mltloc) : base(x,y,loc,mltloc)
		{
	
		}

		public Obd0FuelMap(int x, int y) : base(x, y, 0, 0)
		{
		}

		public Obd0FuelMap(int crap) : base(crap)
		{
		}

		public Obd0FuelMap(int x, int y, uint loc, byte[,] map, uint mltloc, byte[] mltarray, byte[] file) : base(x,y,loc,mltloc,mltarray)
		{
			thefile = file;
			populate(map, mltarray);
		}

		
		public override int calculate(int x, int y, double mapval)
		{
			double[] multipliers = new double[2];
			multipliers.Initialize();
			getMultipliers(x, multipliers);
			// stored byte = round(value*m0 - m1) with the column's m0 and m1; with multiplier 0
			// (208 and 224), 2.0 is stored as 192, and 192 reads back as (192+224)/208 = 2.0.
			int retval = (int)System.Math.Round(mapval*multipliers[0]-multipliers[1]);
			return retval;
		}
		
		public override double calculate(int x, int y, int intval)
		{
			double[] multipliers = new double[2];
			multipliers.Initialize();
			getMultipliers(x, multipliers);
			double retval = ((double)intval+multipliers[1])/multipliers[0];
			return retval;
		}
		
		public override void getMultipliers(int x, double[] mlts)
		{	
			// a nonzero multiplier divides both constants by Module.pow(2, mult[x]) less .1.
			if(mult[x] != 0)
			{	
				mlts[0] = 208/(Module.pow(2, mult[x])-.1);
				mlts[1] = 224/(Module.pow(2, mult[x])-.1);
			}
			else
			{
				mlts[0] = 208;
				mlts[1] = 224;
			}
		}

		public override byte[] getIntMultipliers()
		{
			// the map's own array is returned, so changes made through it change the map.
			byte[] retval = mult;
			return retval;
		}

		
		public override void populate(byte[,] map, byte[] mltarray)
		{
			// mltarray must hold at least x entries and map at least x by y cells.
			for(int i = 0; i < x; i++)
				mult[i] = mltarray[i];
			for(int i = 0; i < x; i++)
			{
				for(int j = 0; j < y; j++)
				{
					this.map[i,j] = map[i,j];
				}
			}
		}
	
	}

	public abstract class Obd0Ecu : HondaEcu
	{
		protected int revconst;
		protected int fmaploc;
		protected int fmltloc;
		protected int igmaploc;
		
		protected int fmaploc2;
		protected int fmltloc2;
		protected int igmaploc2;
		
		protected RpmTwoByteValue revlimit;
		protected RpmTwoByteValue revrestart;

		public Obd0Ecu()
		{
		}

		public Obd0Ecu(byte[] rom, int size, string type) : base(rom, size, 0, false, 1, type)
		{
			revconst = 1920000;
			checksumaddy = 0x7fff;
			checksumlen = 0x8000;
		}

		protected virtual void setupMaps()
		{
			// x, y and the locations must be set before this runs; second fuel and ignition maps
			// are read only when nummaps is above 1.
			byte[,] temp = get2DArray(thefile, fmaploc, x, y);
			byte[] mlts = getArray(thefile, fmltloc, x);
			fuelmaps[0] = new Obd0FuelMap(x, y, (uint)fmaploc, temp, (uint)fmltloc, mlts, thefile);
			if(nummaps > 1)
			{
				temp = get2DArray(thefile, fmaploc2, x, y);
				mlts = getArray(thefile, fmltloc2, x);
				fuelmaps[1] = new Obd0FuelMap(x, y, (uint)fmaploc2, temp, (uint)fmltloc2, mlts, thefile);
			}
			temp = get2DArray(thefile, igmaploc, x, y);
			ignmaps[0] = new Obd0IgnMap(x, y, (uint)igmaploc, temp, thefile);
			if(nummaps > 1)
			{
				temp = get2DArray(thefile, igmaploc2, x, y);
				ignmaps[1] = new Obd0IgnMap(x, y, (uint)igmaploc2, temp, thefile);
			}			
		}

		//Bytes are the two big bytes which converted into an integer
		//The following two methods are used in conversion
		protected virtual int getHighByte(int bytes)
		{ 
			// e.g. 2000 splits into 7 and 208.
			int retval = bytes/256;
			return retval;
		}
		protected virtual int getLowByte(int bytes)
		{
			int retval = bytes%256;
			return retval;
		}

		protected virtual void setRpmValue(RpmTwoByteValue limit, int rpm)
		{
			int val;
			// rpm is stored as revconst divided by it, with integer division, so 8000 gives 240,
			// high byte 0 and low byte 240; zero or negative rpm changes nothing.
			if(rpm > 0)
				val = (revconst/rpm);
			else 
				return;
			limit.setByte1(getHighByte(val));
			limit.setByte2(getLowByte(val));
			// a pair whose first location is 0, like Pm6's revrestart, is changed only in the
			// object, not in the rom.
			if(limit.getLocation1()!=0)
			{
				setByte((int)limit.getLocation1(),(byte)getHighByte(val));
				setByte((int)limit.getLocation2(),(byte)getLowByte(val));
			}
		}

		protected virtual int getRpmValue(RpmTwoByteValue limit)
		{
			int val = limit.getTwoByte();
			int retval;
			// an all-zero pair reads as -1; 240 reads back as 8000.
			if(val > 0)
				retval = (revconst/val);
			else
				retval = -1;
			return retval;
		}

		public virtual void setRevlimit(int val)
		{
			setRpmValue(revlimit, val);
		}

		public virtual void setRevRestart(int val)
		{
			setRpmValue(revrestart, val);
		}

		public virtual int getRevlimit()
		{	
			int retval = getRpmValue(revlimit);
			return retval;
		}

		public virtual int getRevRestart()
		{
			int retval = getRpmValue(revrestart);
			return retval;
		}
	}

	public class Pm6 : Obd0Ecu
	{
		protected RpmTwoByteValue idle;
		
		public Pm6()
		{
			
		}

		public Pm6(byte[] rom, int size) : this(rom, size, "90-91 Pm6")
		{
		}

		protected Pm6(byte[] rom, int size, string type) : base(rom, size, type)
		{
			unsafe
			{
				target_afr_loc[0] = -1; //no target afr table on these
			}
			// the sizes and offsets must be set before setupMaps and setupHeaders read the rom
			// through them.
			x = 15;
			y = 20;
			fmaploc = 0x7100;
			fmltloc = 0x722c;
			igmaploc = 0x7240;
			revlimit = new RpmTwoByteValue(0x7040, rom[0x7040], 0x7041, rom[0x7041]);
			revrestart = new RpmTwoByteValue(); //no rev restart on these: no byte of the rom
			idle = new RpmTwoByteValue(0x7044, rom[0x7044], 0x7045, rom[0x7045]);
			setupMaps();
			setupHeaders();
		}

		public static bool validate(byte[] h)
		{
			// the image counts as this type when isHeader finds the listed bytes from offset 0.
			return isHeader(h, 0, new int[] { 0x38, 0x00, 0x77, 0x0b, 0x77, 0x0b, 0x77, 0x0b, 0x9a, 0x0c });
		}

		//columns: MAP sensor bytes at 0x7000, rows: two byte rpm values at 0x7010
		protected override void setupHeaders()
		{
			setupPressureColumns(0x7000);
			rowheaders = new string[3, y];
			for(int i = 0; i < y; i++)
			{
				// the locations are 0 since only the rpm value is needed; all three header sets
				// get the same string.
				RpmTwoByteValue row = new RpmTwoByteValue(0, thefile[0x7010 + 2*i], 0, thefile[0x7011 + 2*i]);
				for(int j = 0; j < 3; j++)
					rowheaders[j, i] = getRpmValue(row).ToString();
			}
		}

		public virtual int getIdle()
		{
			int retval = getRpmValue(idle);
			return retval;
		}

		public virtual void setIdle(int rpm)
		{
			setRpmValue(idle,rpm);
		}

		public override ByteChange setAfrCellEx(int x, int y, double val, int index)
		{
			// no target afr table here, so every call returns null.
			return null;
		}
	}
}
