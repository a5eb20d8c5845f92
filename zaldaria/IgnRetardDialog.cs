/*
 * Lowers the values in a grid page's boost columns, the columns after lastnacol, by a per-column
 * amount. Apply parses the text box, and retardIgnition builds an inclusive rectangle (first
 * column, first row, last column, last row) in unmanaged memory for the chosen mode, clamped to
 * boost columns. retardWorker changes every cell in it, after which the block is freed and the
 * page redrawn. Close only hides the dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace zaldaria
{
	public partial class IgnRetardDialog : System.Windows.Forms.Form
	{
		protected GridPage page;
		protected int lastnacol; //last non-boost column number
		private System.Windows.Forms.RadioButton selCells;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.RadioButton allBoostCol;
		private System.Windows.Forms.RadioButton selBoostCol;
		private System.Windows.Forms.GroupBox retardArea;
		private System.Windows.Forms.Button helpButton;
		private System.Windows.Forms.TextBox retardBox;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;
	
		public IgnRetardDialog(GridPage gp, int lnacol)
		{
			page = gp;
			lastnacol = lnacol;
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Every path that reaches retardWorker holds a block that is freed with
		/// Marshal.FreeHGlobal, so getSelectedCells must return AllocHGlobal memory.
		/// </summary>
		unsafe private void retardIgnition(double amount)
		{
			int* selectedcells;

			if(allBoostCol.Checked)
			{
				//overhead allocation of new array of ints
				selectedcells = (int*)Marshal.AllocHGlobal(4*sizeof(int)).ToPointer();
				
				selectedcells[0] = lastnacol+1; //first bst col
				selectedcells[1] = 0; //first row of bst cols
				selectedcells[2] = page.getColumns()-1; //last col
				selectedcells[3] = page.getRows()-1; //last row
			}
			else if(selBoostCol.Checked)
			{
				selectedcells = page.getSelectedCells();
				if(selectedcells == null)return;
				// A selection ending at or before the last non-boost column has no boost cells and
				// changes nothing. Otherwise its start is clamped; for example, with lastnacol 4,
				// columns 2..6 become 5..6.
				if(selectedcells[2]<=lastnacol)
				{
					Marshal.FreeHGlobal((IntPtr)selectedcells);
					return;
				}
				if(selectedcells[0]<lastnacol+1)
				{
					selectedcells[0] = lastnacol+1;
				}

				// Boost-column mode keeps the selected columns but spans every row.
				selectedcells[1] = 0;
				selectedcells[3] = page.getRows()-1;
			}
			else if(selCells.Checked)
			{
				selectedcells = page.getSelectedCells();
				if(selectedcells == null)return;
				if(selectedcells[2]<=lastnacol)
				{
					Marshal.FreeHGlobal((IntPtr)selectedcells);
					return;
				}
				if(selectedcells[0]<lastnacol+1)
				{
					selectedcells[0] = lastnacol+1;
				}
			}
			else
			{
				return; //error
			}

			retardWorker(selectedcells, amount);
			Marshal.FreeHGlobal((IntPtr)selectedcells);
			page.Refresh();
		}

		/// <summary>
		/// Each cell drops by its column header times amount. With amount 0.5 and a header of 8,
		/// every cell in that column falls by 4, and a negative amount raises values.
		/// </summary>
		unsafe private void retardWorker(int* selectedcells, double amount)
		{
			int col,row;
			double value;
			double mapv;
			double mapr;
	
			double prev=0;
			
			
			for(col=selectedcells[0]; col<=selectedcells[2]; col++)
			{
				mapv = page.getColumnHeaderDbl(col);
				mapr = mapv - prev;
				mapr = mapr*amount;
				for(row=selectedcells[1]; row<=selectedcells[3]; row++)
				{
					value = page.getValue(col,row);					
					page.setValue(col,row,value-mapr,true);


				}
			}
			
		}
	
		private void InitializeComponent()
		{
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.allBoostCol = new System.Windows.Forms.RadioButton();
			this.selBoostCol = new System.Windows.Forms.RadioButton();
			this.selCells = new System.Windows.Forms.RadioButton();
			this.retardArea = new System.Windows.Forms.GroupBox();
			this.helpButton = new System.Windows.Forms.Button();
			this.retardBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.retardArea.SuspendLayout();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(176, 136);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(56, 32);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "Apply";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(112, 136);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(56, 32);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Close";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// allBoostCol
			// 
			this.allBoostCol.Checked = true;
			this.allBoostCol.Location = new System.Drawing.Point(16, 72);
			this.allBoostCol.Name = "allBoostCol";
			this.allBoostCol.Size = new System.Drawing.Size(120, 16);
			this.allBoostCol.TabIndex = 3;
			this.allBoostCol.TabStop = true;
			this.allBoostCol.Text = "All Boost Columns";
			// 
			// selBoostCol
			// 
			this.selBoostCol.Location = new System.Drawing.Point(16, 48);
			this.selBoostCol.Name = "selBoostCol";
			this.selBoostCol.Size = new System.Drawing.Size(152, 16);
			this.selBoostCol.TabIndex = 4;
			this.selBoostCol.Text = "Selected Boost Columns";
			// 
			// selCells
			// 
			this.selCells.Location = new System.Drawing.Point(16, 24);
			this.selCells.Name = "selCells";
			this.selCells.Size = new System.Drawing.Size(128, 16);
			this.selCells.TabIndex = 5;
			this.selCells.Text = "Selected Cells";
			// 
			// retardArea
			// 
			this.retardArea.Controls.Add(this.helpButton);
			this.retardArea.Controls.Add(this.allBoostCol);
			this.retardArea.Controls.Add(this.selBoostCol);
			this.retardArea.Controls.Add(this.selCells);
			this.retardArea.Location = new System.Drawing.Point(8, 8);
			this.retardArea.Name = "retardArea";
			this.retardArea.Size = new System.Drawing.Size(224, 104);
			this.retardArea.TabIndex = 8;
			this.retardArea.TabStop = false;
			this.retardArea.Text = "Ignition Retard Area";
			// 
			// helpButton
			// 
			this.helpButton.Location = new System.Drawing.Point(160, 72);
			this.helpButton.Name = "helpButton";
			this.helpButton.Size = new System.Drawing.Size(56, 24);
			this.helpButton.TabIndex = 6;
			this.helpButton.Text = "Help";
			this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
			// 
			// retardBox
			// 
			this.retardBox.Location = new System.Drawing.Point(8, 144);
			this.retardBox.Name = "retardBox";
			this.retardBox.Size = new System.Drawing.Size(80, 20);
			this.retardBox.TabIndex = 0;
			this.retardBox.Text = "";
			this.retardBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.retardBox_KeyPress);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 128);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 7;
			this.label1.Text = "deg. /lb retard:";
			// 
			// IgnRetardDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(242, 176);
			this.Controls.Add(this.retardBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.retardArea);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IgnRetardDialog";
			this.ShowInTaskbar = false;
			this.Text = "Ignition Retard";
			this.retardArea.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void retardBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{			
			// Keys other than digits, backspace, '.' and '-' are swallowed. Pasted text bypasses
			// this check, so okButton_Click still parses with TryParse.
			if((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar!=0x8 && e.KeyChar!='.' && e.KeyChar!='-')
			{
				e.Handled = true;
			}

		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			double amount;
			// Text that does not parse, such as "-" alone, applies nothing.
			if(System.Double.TryParse(retardBox.Text, out amount))
			{
				retardIgnition(amount);
			}
		}

		private void helpButton_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("Retards the ignition in the boost columns by the given degrees per pound of boost (the column header).\n\n" +
				"Selected Cells: only the selected cells in boost columns.\n" +
				"Selected Boost Columns: every row of the selected boost columns.\n" +
				"All Boost Columns: every row of every boost column.", "Ignition Retard");
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// Hiding keeps the instance and its chosen mode for the next showing.
			this.Visible = false;
		}
	}
}
