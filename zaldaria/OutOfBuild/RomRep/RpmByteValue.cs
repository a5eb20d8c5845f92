/*
 * Holds one ROM location and an int value for it, both changeable through setters. setLocation and
 * setBoth cast an int location to uint.
 */
using System;

namespace RomRep
{

	/// <summary>
	/// Summary description for RpmByteValue.
	/// </summary>
	[Serializable()]
	public class RpmByteValue : MarshalByRefObject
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
			return byte1;
		}

		public uint getLocation()
		{
			return loc1;
		}
	}
}
