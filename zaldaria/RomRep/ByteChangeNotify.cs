/*
 * The base receiver of byte edits; its handler does nothing unless a subclass overrides it.
 */
using System;

namespace RomRep
{
	[Serializable]
	public class ByteChangeNotify
	{
		public ByteChangeNotify() 
		{
		}
		public virtual void byteChangeNotify(ByteChange bc) 
		{
		}
	}
}
