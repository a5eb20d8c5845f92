/*
 * Builds a parameter page for a PM6 ROM image, with text boxes for rev limit and idle and a
 * one-row grid of fuel multipliers. Each edit is written straight into the ROM object held in rom.
 * The ECU constructor fixes the order: setupPage creates and lays out the controls, the virtual
 * init loads the current values, and fillGrid loads the multipliers of fuel map 0. The text boxes
 * commit on Leave or Enter, check the value, write through the ROM setter and show the stored
 * value again. Grid edits go through setMultiplier and are passed on through onCellChanged.
 */
using System;
using System.Windows.Forms;

namespace zaldaria
{
	/// <summary>
	/// Summary description for PM6Param.
	/// </summary>
	public class PM6Param : ParamPage
	{
		protected  System.Windows.Forms.Label revlabel;
		protected System.Windows.Forms.Label restartlabel;
		protected System.Windows.Forms.Label idlelabel;
		protected System.Windows.Forms.TextBox idlebox;
		protected System.Windows.Forms.TextBox revbox;
		protected System.Windows.Forms.TextBox restartbox;
		protected System.Windows.Forms.Label namelabel;
		/// <summary>
		/// Column count of the multiplier grid and the number of entries fillGrid reads from the
		/// multiplier array; setupPage sets it to 15.
		/// </summary>
		protected int x;
		/// <summary>
		/// Row count of the grid; with 1, only row 0 is filled and edited.
		/// </summary>
		protected int nummaps;
		public PM6Param(RomRep.HondaEcu ecu) 
		{
			rom=ecu;
			setupPage();
			// init is virtual, so a subclass override runs here before that subclass's own
			// constructor body.
			init();
			fillGrid(rom.getFuelMap(0).getIntMultipliers());
			this.Refresh();
		}
		/// <summary>
		/// Builds the controls only; rom is not set and no values are loaded here.
		/// </summary>
		public PM6Param()
		{
			setupPage();
		}


		protected void setupPage()
		{
				x=15;
				nummaps=1;
				grid=new SimpleGrid.Grid();
				
				// 
				// namelabel
				// 
				this.namelabel = new System.Windows.Forms.Label();
				
				// 
				// idlelabel
				// 
				this.idlelabel = new System.Windows.Forms.Label();
				
				// 
				// revlabel
				// 
				this.revlabel = new System.Windows.Forms.Label();
				
				// 
				// idlebox
				// 
				this.idlebox = new System.Windows.Forms.TextBox();
				
				// 	
				// revbox
				// 
				this.revbox = new System.Windows.Forms.TextBox();
				
				// 
				// ParamPage
				// 
				this.Controls.Add(grid);
				this.Controls.Add(namelabel);
				this.Controls.Add(revbox);
				this.Controls.Add(revlabel);
				this.Controls.Add(idlelabel);
				this.Controls.Add(idlebox);
				this.Text = "PM6 Parameters";
				// 
				// revlabel
				// 
				this.revlabel.Location = new System.Drawing.Point(24, 24);
				this.revlabel.Name = "revlabel";
				this.revlabel.Size = new System.Drawing.Size(48, 16);
				this.revlabel.TabIndex = 0;
				this.revlabel.Text = "Revlimit:";
				// 	
				// revbox
				// 
				this.revbox.Location = new System.Drawing.Point(24, 40);
				this.revbox.Name = "revbox";
				this.revbox.Size = new System.Drawing.Size(64, 20);
				this.revbox.TabIndex = 2;
				this.revbox.Text = "";
				this.revbox.Leave +=new EventHandler(revbox_Leave);
				this.revbox.KeyPress +=new KeyPressEventHandler(rev_KeyPress);
				// 
				// idlelabel
				// 
				this.idlelabel.Location = new System.Drawing.Point(108, 24);
				this.idlelabel.Name = "idlelabel";
				this.idlelabel.Size = new System.Drawing.Size(48, 16);
				this.idlelabel.TabIndex = 6;
				this.idlelabel.Text = "Idle:";
				// 
				// idlebox
				// 
				this.idlebox.Location = new System.Drawing.Point(108, 40);
				this.idlebox.Name = "idlebox";
				this.idlebox.Size = new System.Drawing.Size(64, 20);
				this.idlebox.TabIndex = 7;
				this.idlebox.Text = "";
				this.idlebox.Leave +=new EventHandler(idlebox_Leave);
				this.idlebox.KeyPress +=new KeyPressEventHandler(idle_KeyPress);
				// 
				// namelabel
				// 
				this.namelabel.Location = new System.Drawing.Point(376, 8);
				this.namelabel.Name = "namelabel";
				this.namelabel.Size = new System.Drawing.Size(136, 16);
				this.namelabel.TabIndex = 4;
				this.namelabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
				this.namelabel.Text = "PM6";
				// 
				// grid
				// 
				this.grid.GridSize = new System.Drawing.Size(x, nummaps);
				this.grid.LastSelectedColumn = -1;
				this.grid.LastSelectedRow = -1;
				this.grid.Location = new System.Drawing.Point(24, 128);
				this.grid.Name = "grid";
				this.grid.RowHeaderWidth = 100;
				this.grid.RowHeight = 17;
				this.grid.SelectedColumn = -1;
				this.grid.SelectedForeColor = System.Drawing.Color.White;
				this.grid.SelectedRow = -1;
				this.grid.SelectedRowColor = System.Drawing.Color.Blue;
				this.grid.Size = new System.Drawing.Size(476, 35);
				this.grid.TabIndex = 5;
				this.grid.TabStop = false;
				this.grid.setAllColumnWidths(25);
				this.grid.Mode = 1;
				this.grid.CellChanged +=new EventHandler(grid_CellChanged);
			}

		/// <summary>
		/// mult must hold at least x (15) entries or the indexing throws. Each row gets the same
		/// value per column, mult[col], and the headers run "1" to "15".
		/// </summary>
		protected void fillGrid(byte [] mult)
		{
			int row,col;
			
			
			grid.setRowHeader(0,"Fuel Multipliers");
			for(col=0;col<x;col++) {
				grid.setHeader(col,(col+1).ToString());
				for(row=0;row<nummaps;row++) {
					grid.setValue(col,row,mult[col]);
				}
			}


		}

		
		
		
		protected virtual void init()
		{
			
			int revlimit,idle;
			
			revlimit=((RomRep.Obd0Ecu)rom).getRevlimit();
			idle=((RomRep.Pm6)rom).getIdle();

			revbox.Text=revlimit.ToString();
			idlebox.Text=idle.ToString();
		}

		private void revbox_Leave(object sender, System.EventArgs e)
		{
			int oldval,newval;
			oldval=((RomRep.Obd0Ecu)rom).getRevlimit();
			newval=getBoxVal(revbox);
			if(oldval==newval) 
			{
				return;
			}
			// Values below 1000 are refused: typing 800 puts the previous limit back in the box
			// and writes nothing.
			if(newval<1000) 
			{
				revbox.Text=oldval.ToString();
				return;
			}
			((RomRep.Obd0Ecu)rom).setRevlimit(newval);
			// The limit is read back after the write so the box shows the value as the getter
			// reports it.
			oldval=((RomRep.Obd0Ecu)rom).getRevlimit();
			revbox.Text=oldval.ToString();
			return;

		}
		
		private void idlebox_Leave(object sender, System.EventArgs e)
		{
			int oldval,newval;
			oldval=((RomRep.Pm6)rom).getIdle();
			newval=getBoxVal(idlebox);
			if(oldval==newval) 
			{
				return;
			}
			// Negative idle values are refused and the old value is shown again.
			if(newval<0) 
			{
				idlebox.Text=oldval.ToString();
				return;
			}
			
			((RomRep.Pm6)rom).setIdle(newval);
			oldval=((RomRep.Pm6)rom).getIdle();
			idlebox.Text=oldval.ToString();
			return;

		}
		private void grid_CellChanged(object sender, System.EventArgs e)
		{
			long offset;
			SimpleGrid.CellEvent ce=null;
		
			// The grid raises CellChanged with a CellEvent, so e is cast to read the edited column
			// and row.
			offset=((SimpleGrid.CellEvent)e).Column;
			int row=((SimpleGrid.CellEvent)e).Row;
			int val=grid.getIntValue((int)offset,row);
			// Writes the new cell value into the ROM object, passing row first and column second.
			rom.setMultiplier(row,(int)offset,val);
			// A new CellEvent carrying the same column and row is raised to this page's own
			// listeners.
			ce=new SimpleGrid.CellEvent();
			ce.Column=(int)offset;
			ce.Row=row;
			onCellChanged(ce);
		}

		
		private void rev_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		
		{
			// Enter commits the same way as leaving the box; the handler ignores its arguments, so
			// null is passed.
			if (e.KeyChar=='\r') 
			{
				this.revbox_Leave(null,null);
			}
		}
	
		private void idle_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		
		{
			if (e.KeyChar=='\r') 
			{
				this.idlebox_Leave(null,null);
			}
		}
	}
}
