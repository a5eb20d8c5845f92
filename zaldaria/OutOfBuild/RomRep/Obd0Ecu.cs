/*
 * Base for OBD0 ROMs, which store rpm values as a two-byte divisor of revconst, so a larger stored
 * number means a lower rpm. Rev limit and rev restart, and idle in Pm6, are RpmTwoByteValue
 * holders. The set methods update each holder and write it into the file, high byte first, when
 * its address is nonzero. setTwoByteRpm and getTwoByteRpm work on a raw address instead, low byte
 * first.
 */
using System;

namespace RomRep
{
    [System.Serializable]
    public abstract class Obd0Ecu : HondaEcu
    {
        protected int revconst; // OBD0 Calc = RPM = revconst / twoByte

        protected int fmaploc, fmltloc, igmaploc;
        protected int fmaploc1, fmltloc1, igmaploc1;
        
        protected RpmTwoByteValue revlimit;
        protected RpmTwoByteValue revrestart;
        /// <summary>
        /// A value above 65535 gives a high part above 255.
        /// </summary>
        protected virtual int getHighByte(int bytes)
        {
             return (bytes/256);
        }

        protected virtual int getLowByte(int bytes)
        {
            return (bytes % 256);
        }

        /// <summary>
        /// Zero or negative rpm writes nothing. Example: with revconst 1000000 and rpm 8000, val is
        /// 125, giving high byte 0 and low byte 125; integer division drops any remainder.
        /// </summary>
        protected virtual void setRpmValue(RpmTwoByteValue limit, int rpm)
        {
            if (rpm > 0)
            {
                int val = revconst / rpm;
                limit.setByte1(getHighByte(val));
                limit.setByte2(getLowByte(val));
                if (limit.getLocation1() != 0)
                {
                    base.setByte((int)limit.getLocation1(), getHighByte(val));
                    base.setByte((int)limit.getLocation2(), getLowByte(val));
                }
            }
        }

        /// <summary>
        /// A held value of zero or below gives -1, so reading never divides by zero.
        /// </summary>
        protected virtual int getRpmValue(RpmTwoByteValue limit)
        {
            int val = limit.getTwoByte();
            if (val > 0)
            {
                return revconst / val;
            }
            return -1;
        }
        public virtual void setRevlimit(int val)
        {
            setRpmValue(revlimit, val);
        }
        public virtual void setRevRestart(int val)
        {
            setRpmValue(revrestart, val);
        }

        public virtual void setTwoByteRpm(int loc, int rpm)
        {
            // rpm must not be 0 here, or the division throws DivideByZeroException.
            int val = revconst / rpm;
            // The low byte goes to loc and the high byte to loc+1, the reverse order of
            // setRpmValue.
            setByte(loc, (val % 256));
            setByte(loc + 1, (val / 256));
        }

        public virtual int getTwoByteRpm(int loc)
        {
            // Both bytes zero means unset and gives -1.
            if (thefile[loc + 1] == 0 && thefile[loc] == 0)
                return -1;
            return revconst / ((thefile[loc + 1] * 256) + thefile[loc]);
        }

        public virtual int getRevlimit()
        {
            return getRpmValue(revlimit);
        }

        public virtual int getRevRestart()
        {
            return getRpmValue(revrestart);
        }
    }

    [System.Serializable]
    public abstract class Pm6 : Obd0Ecu
    {
        protected RpmTwoByteValue idle;

        public Pm6(): base() { }

        public virtual int getIdle()
        {
            return getRpmValue(idle);
        }
        public virtual void setIdle(int rpm)
        {
            setRpmValue(idle, rpm);
        }

        /// <summary>
        /// AFR cell edits are not supported on these ROMs and return null.
        /// </summary>
        public override ByteChange setAfrCellEx(int x, int y, float val, int index)
        {
            return null;
        }

    }
}
