namespace RomRep
{
	/// <summary>
	/// Summary description for Pm6.
	/// </summary>
	public class GhdPm6 : Pm6
	{
		protected RpmTwoByteValue launchlimit;
		public GhdPm6():base()
		{
				
		}
		virtual public int getLaunchLimit()
		{
			int val;
			val=getRpmValue(launchlimit);
			return val;

		}
		virtual public void setLaunchLimit(int rpm)
		{
			setRpmValue(launchlimit,rpm);
		}
		public override ByteChange setAfrCellEx(int x, int y, double val, int index) 
		{
				return null;
		}

	}
}
