/*
 * Adds a launch rpm limit to Pm6, stored as a two-byte value and converted through the inherited
 * revconst division; AFR cell edits return null.
 */
using System;

namespace RomRep {
	[System.Serializable]
	public abstract class GhdPm6 : Pm6
	{
        protected RpmTwoByteValue launchlimit;
        
        public GhdPm6() : base() { }

		public virtual int getLaunchLimit()
		{
			return getRpmValue(launchlimit);
		}
		public virtual void setLaunchLimit(int rpm)
		{
			setRpmValue(launchlimit, rpm);
		}

        public override ByteChange setAfrCellEx(int x, int y, float val, int index)
        {
            return null;
        }
	}
}
