/*
 * Holds the registered ByteChangeNotify receivers and passes each byte edit to them in the order
 * they were registered.
 */
using System;
using System.Collections;

namespace RomRep
{
	[Serializable]
	public class ByteChangeNotifyList
	{
		private ArrayList notifyList;
		public ByteChangeNotifyList()
		{
			notifyList = new ArrayList();
		}
		public void notify(ByteChange bc) 
		{
			// A receiver added twice is notified twice, and removing by object drops only its
			// first entry.
			for(int x = 0; x < notifyList.Count; x++) 
			{
				((ByteChangeNotify)notifyList[x]).byteChangeNotify(bc);
			}
		}
		public void add(ByteChangeNotify bcn) 
		{
			notifyList.Add(bcn);
		}
		public void remove(int index) 
		{
			notifyList.RemoveAt(index);
		}
		public void remove(ByteChangeNotify bc) 
		{
			notifyList.Remove(bc);
		}
	}
}
