/*
 * A VT0Param page made with 1, 4 and the ECU type; setupPage adds nothing.
 */
using System.Windows.Forms;
using SimpleGrid;

namespace zaldaria
{
	/// <summary>
	/// Summary description for pw0param.
	/// </summary>
	public class Pw0Param : VT0Param
	{		
		public Pw0Param(RomRep.HondaEcu ecu)
			: base(ecu,1,4,ecu.getType())
		{
			setupPage();
		}
		
		public Pw0Param()
		{
		}
	
		private void setupPage()
		{
		}
	}
}
