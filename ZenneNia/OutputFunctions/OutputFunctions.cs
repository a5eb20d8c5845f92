using System.IO;
namespace ZenneNia
{
	/// <summary>
	/// Summary description for OutputFunctions.
	/// </summary>
	public class OutputFunctions
	{
		zaldaria.child romWind;
		OutputFunctionDlg dlg;

		// These are the relative addresses of the different parameters.  They are
		// the same across all of the editors that I've seen.  This is the relative address.
		// When loading the addresses in th exe, these are actual file addresses.
		private static int	start	 = 0x50A0,		// Starting address of code in file
							rpmAdd	 = 0x7ff2,		// Address of 16bit RPM target setting
							optAdd	 = 0x7ff4,
							F_SHIFT	 = 1,
							F_KNOCK  = 2;
		public static object AppliesTo()
		{
			return "pr3:pw0";
		}
		public static object ScriptTitle()
		{
			return "CEL Functions by Sam Reed";
		}
		public object ScriptMain(params object[] args)
		{
			romWind = (zaldaria.child)args[1];
			romWind.AddMenuItem("Scripts","CEL Functions...", "ZenneNia.OutputFunctions.mnu_click");
			return null;
		}

		#region Support functions
		/// <summary>
		/// Reads a little-endian 16-bit value, low byte first: bytes 0x34, 0x12 give 0x1234.
		/// </summary>
		private int get2ByteVal(int addr)
		{
			int Ret = romWind.getRom().getByte(addr);
			Ret += 256 * romWind.getRom().getByte(addr+1);
			return Ret;
		}
		/// <summary>
		/// Inverse of get2ByteVal. val must be within 0..65535, or the cast drops the upper bits of
		/// the high byte.
		/// </summary>
		private void set2ByteVal(int addr, int val)
		{
			romWind.getRom().setByte(addr, (byte)(val % 256) );
			romWind.getRom().setByte(addr+1, (byte)(val / 256) );
		}
		/// <summary>
		/// The code counts as installed when the first byte at start is one of these two values.
		/// </summary>
		private bool isEnabled()
		{
			int c = romWind.getRom().getByte(start);
			return (c == 0xE5 || c == 0xCD);
		}
		private void setFunctionEnabled(bool en)
		{
			// Returns early when the ROM is already in the requested state, so the byte changes
			// are never applied twice.
			if((en && isEnabled()) || (!en && !isEnabled()))
				return;
			
			string romType = romWind.getRomType();
			string file = null;
			if(zaldaria.Common.isMatch("jdm pr3",romType,false))
				file = "\\JPr3OutputFn.txt";
			else if(zaldaria.Common.isMatch("jdm pw0",romType,false))
				file = "\\JPw0OutputFn.txt";
			else if(zaldaria.Common.isMatch("euro pw0",romType,false))
				file = "\\EPw0OutputFn.txt";

			// Any ROM type other than the three above leaves file null, and the ROM is left
			// unchanged.
			if(file != null)
			{
				System.Reflection.Assembly asm = System.Reflection.Assembly.GetAssembly(this.GetType());
				romWind.parseByteChanges(Path.GetDirectoryName(asm.Location) + file, en);
			}
		}
		#endregion
		// Launch the config dialog
		public object mnu_click(params object[] objs)
		{
			int function = romWind.getRom().getByte(optAdd);
			int rpm = get2ByteVal(rpmAdd);
			// The ROM stores 1852000 / rpm. A stored 300 shows as 6173. A stored 0 stays 0 and is
			// not divided.
			if(rpm > 0) rpm = 1852000/rpm;

			dlg = new OutputFunctionDlg();
			dlg.FunctionEnabled = isEnabled();
			dlg.Rpm = rpm;
			dlg.Function = function;

			if(dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				setFunctionEnabled(dlg.FunctionEnabled);
				romWind.getRom().setByte(optAdd, (byte)dlg.Function);
				// The rpm is written only for the shift function. The division needs a nonzero
				// Rpm, e.g. 6000 stores 308.
				if(dlg.Function == F_SHIFT)
					set2ByteVal(rpmAdd, 1852000/dlg.Rpm);

			}
			dlg.Dispose();
			dlg = null;
			return null;
		}
	}
}
