/*
 * An abstract base that adds launch-limit and idle RPM access. Each getter or setter passes its
 * RpmTwoByteValue field to the inherited getRpmValue or setRpmValue. All of them are virtual, so a
 * subclass can replace them.
 */
namespace RomRep
{
	public abstract class Pm6Ng : RomRep.Obd0Ecu
	{
		protected int fmaploc1,fmltloc1,igmaploc1;
		protected RpmTwoByteValue launchlimit,idle,vtec;
		public Pm6Ng()
		{
		}
		public virtual int getLaunchLimit()
		{
			int retval=this.getRpmValue(this.launchlimit);
			return retval;
		}
		public virtual int getIdle()
		{
			int retval=getRpmValue(this.idle);
			return retval;
		}
		public virtual void setLaunchLimit(int  rpm)
		{
			setRpmValue(this.launchlimit,rpm);
		}
		public virtual void setIdle(int rpm)
		{
			setRpmValue(this.idle,rpm);
		}

	}
}
