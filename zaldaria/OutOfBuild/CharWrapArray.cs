/*
 * Holds a byte array together with an int location and returns both unchanged.
 */
namespace zaldaria
{
	public class CharWrapArray
	{
		private byte[] ch;
		private int loc;

		public CharWrapArray(byte[] character, int location)
		{
			ch = character;
			loc = location;
		}

		public byte[] getChars()
		{
			return ch;
		}

		public int getLocation()
		{
			return loc;
		}
	}
}
