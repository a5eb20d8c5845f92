/*
 * A serializable record of one byte edit: its file offset and the new byte value.
 */
using System;

namespace RomRep
{
	[Serializable]
	public class ByteChange
	{
		protected byte theByte;
		protected int location;
		public ByteChange (int loc, byte b)
		{
			this.theByte = b;
			this.location = loc;
		}
		public byte getByte()
		{
			return theByte;
		}
		public int getLocation()
		{
			return location;
		}
	}
}
