/*
 * Adds an "ITB Crossover" group to the parameter page, with a text box that shows and edits the
 * crossover column held by the ROM object, which is cast to JdmPr3ITB. The constructor that takes
 * an ecu passes 5 and 8 to the base constructor and then builds the controls. The parameterless
 * constructor builds nothing. An edit is committed when the box loses focus or when Enter is
 * pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SerialPorts;
using MapGridControl;
using GaugeControl;
using RomRep;

namespace zaldaria
{
	public class Pr3ITBParam : VT0Param
	{
		private System.Windows.Forms.GroupBox xoverGrp;
		private System.Windows.Forms.Label xoverlabel;
		private System.Windows.Forms.TextBox xover;

		public Pr3ITBParam(HondaEcu ecu) : base(ecu, 5, 8)
		{
			setupPage();
		}
		public Pr3ITBParam()
		{
		}

		private void xover_Leave(object sender, System.EventArgs e)
		{
			int xc;
			
			xc = getBoxVal(xover);

			// Only columns 0 through 13 are stored. Any other value, such as 14 or -1, rewrites
			// the box with the column already stored, so the text never shows a rejected value.
			if (xc < 14 && xc >= 0)
			{
                ((JdmPr3ITB)rom).setXoverCol(xc);
			}
			else
			{
				int curval = ((JdmPr3ITB)rom).getXoverCol();
				xover.Text = curval.ToString();
			}
		}

		void setupPage()
		{
			this.xoverGrp = new System.Windows.Forms.GroupBox();
			this.xover = new System.Windows.Forms.TextBox();
			this.xoverlabel = new System.Windows.Forms.Label();

			this.Controls.Add(this.xoverGrp);

			this.xoverGrp.Controls.Add(this.xover);
			this.xoverGrp.Controls.Add(this.xoverlabel);
			// 
			// xoverGrp
			// 
			this.xoverGrp.Location = new System.Drawing.Point(252, 172);
			this.xoverGrp.Name = "xoverGrp";
			this.xoverGrp.Size = new System.Drawing.Size(170, 70);
			this.xoverGrp.Text = "ITB Crossover";
			this.xoverGrp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// xoverlabel
			// 
			this.xoverlabel.Location = new System.Drawing.Point(16, 20);
			this.xoverlabel.Name = "xoverlabel";
			this.xoverlabel.Size = new System.Drawing.Size(150, 16);
			this.xoverlabel.Text = "TPS xover (column):";
			// 
			// xover
			// 
			this.xover.Location = new System.Drawing.Point(16, 40);
			this.xover.Name = "xover";
			this.xover.Size = new System.Drawing.Size(64, 20);
			this.xover.Text = "";
			// The box starts with the stored column. This runs after the base constructor, and the
			// cast requires rom to be a JdmPr3ITB by then.
			int xc = ((JdmPr3ITB)rom).getXoverCol();
			this.xover.Text = xc.ToString();
			this.xover.Leave += new EventHandler(this.xover_Leave);
			this.xover.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.xover_KeyPress);
		}

		private void xover_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter calls the leave handler directly with null arguments, which it never reads.
			if (e.KeyChar == '\r') 
				xover_Leave(null,null);
		}

	}

}
