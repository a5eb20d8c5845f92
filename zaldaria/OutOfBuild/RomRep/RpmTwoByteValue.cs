/*
 * Pairs two ROM locations with two int values. getTwoByte joins them into one number with byte1 as
 * the high part. Values are stored without any range check.
 */
using System;

namespace RomRep
{

	/// <summary>
	/// Summary description for RpmTwoByteValue.
	/// </summary>
	[Serializable()]
	public class RpmTwoByteValue : MarshalByRefObject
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
			return byte1;
		}

		public void setByte2(int val)
		{
			byte2 = val;
		}

		public int getByte2()
		{
			return byte2;
		}

		public int getTwoByte()
		{
			// Example: byte1 2 and byte2 16 give 2 * 256 + 16 = 528.
			return byte1 * 256 + byte2;
		}

		public void setBoth(int addy, int bite, int addy2, int bite2)
		{
			byte1 = bite;
			byte2 = bite2;
			loc1 = (uint)addy;
			loc2 = (uint) addy2;
		}

		public uint getLocation1()
		{
			return loc1;
		}

		public uint getLocation2()
		{
			return loc2;
		}
	}
}
