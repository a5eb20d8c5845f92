/*
 * Describes a Pm6 ROM variant that adds a two-byte launch RPM value at offsets 0x7046 and 0x7047,
 * read and written through the inherited RPM helpers. validate matches a fixed header at offset 0,
 * and setAfrCellEx does nothing and returns null.
 */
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
		public GhdPm6(byte[] rom, int size):base(rom, size, "Ghd Pm6")
		{
			launchlimit = new RpmTwoByteValue(0x7046, rom[0x7046], 0x7047, rom[0x7047]);
		}
		public static new bool validate(byte[] h)
		{
			return isHeader(h, 0, new int[] { 0x38, 0x00, 0x77, 0x0b, 0x77, 0x0b, 0x77, 0x0b, 0x9a, 0x3f });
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
