/*
 * A VT0Param page made with 5, 8 and the ECU type; it adds no controls.
 */
using System.Windows.Forms;
using SimpleGrid;

namespace zaldaria
{
	public class Pr3Param : VT0Param
	{		
		public Pr3Param(RomRep.HondaEcu ecu)
			: base(ecu,5,8,ecu.getType())
		{
			setupPage();
		}
		
		public Pr3Param()
		{
		}
	
		private void setupPage()
		{
		}
	}
}
