/*
 * Adds to the inherited parameter page a box for the ROM's TPS crossover column, filled at setup
 * from RomRep.JdmPr3ITB. Leaving the box or pressing Enter stores a value from 0 to 13 in the ROM
 * and has the parent window redo all column headers. Any other value is replaced by the column the
 * ROM already holds.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SimpleGrid;

namespace zaldaria
{
	public partial class Pr3ITBParam : VT0Param
	{		
		private System.Windows.Forms.Label xoverlabel;
		private System.Windows.Forms.TextBox xover;
		
		public Pr3ITBParam(RomRep.HondaEcu ecu)
			: base(ecu,5,8,ecu.getType())
		{
			setupPage();
		}
		
		public Pr3ITBParam()
		{
		}
	
		private void setupPage()
		{
			xover = new System.Windows.Forms.TextBox();
			xoverlabel = new System.Windows.Forms.Label();
			
			this.Controls.Add(xover);
			this.Controls.Add(xoverlabel);
			
			xoverlabel.Location = new System.Drawing.Point(252,172);
			xoverlabel.Name = "xoverlabel";
			xoverlabel.Size = new System.Drawing.Size(150,16);
			xoverlabel.Text = "TPS xover (column):";
			xover.Location = new System.Drawing.Point(252,190);
			xover.Name = "xover";
			xover.Size = new System.Drawing.Size(64, 20);
			xover.Text = "";
			
			// The cast needs the inherited rom to be a RomRep.JdmPr3ITB, or it throws.
			int number = ((RomRep.JdmPr3ITB)rom).getTPSXOverColumn();
			xover.Text = number.ToString();
			
			xover.Leave += new EventHandler(this.xover_Leave);
			xover.KeyPress += new KeyPressEventHandler(this.xover_KeyPress);
		}
		
		private void xover_Leave(object sender, System.EventArgs e)
		{
			int xc = getBoxVal(xover);

			if (xc < 14 && xc >= 0)
			{
				((RomRep.JdmPr3ITB)rom).setTPSXOverColumn(xc);
				((child)getParent()).setAllColHeaders();
			}
			else
			{
				int curval = ((RomRep.JdmPr3ITB)rom).getTPSXOverColumn();
				xover.Text = curval.ToString();
			}
		}

		private void xover_KeyPress( Object sender, KeyPressEventArgs e )
		{
			if( e.KeyChar == '\r') {
				// Null arguments are fine here because xover_Leave reads neither of them.
				xover_Leave(null,null);
			}
		}
	}
}
