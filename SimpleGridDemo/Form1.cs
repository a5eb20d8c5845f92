/*
 * Builds a demo window with a SimpleGrid.Grid of 15 columns by 17 rows filled with rising values
 * and tinted cells, plus a button that starts and stops a timer. On each 100 ms tick the timer
 * moves the selection diagonally, sets the crosshair interpolation, and repaints the grid. The
 * constructor configures grid2 only after InitializeComponent has created it.
 */
using System;
using System.Windows.Forms;

namespace SimpleGridDemo {
	public class Form1 : System.Windows.Forms.Form {
		private SimpleGrid.Grid grid2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Timer timer1;
		private const int WI = 15;
		private const int HE = 17;
		private int r = 0;
		private int c = 0;
		private int interpc = 10;
		SimpleGrid.Crosshairs xhairs;

		private System.ComponentModel.Container components = null;

		public Form1() {
			//
			// Required for Windows Form Designer support.
			//
			InitializeComponent();
			timer1 = new System.Windows.Forms.Timer();
			timer1.Tick += new EventHandler(timer1_Tick);

			// Set up the grid
			grid2.GridSize = new System.Drawing.Size(WI, HE);
			grid2.setAllColumnWidths(45);
			grid2.TabStop = false;
			grid2.HeaderMode = SimpleGrid.Grid.MODE_DOUBLE;
			grid2.BackColor = System.Drawing.Color.Blue;
			xhairs = grid2.Crosshairs;
			xhairs.CrossHairColor = System.Drawing.Color.FromArgb(180, 255, 0, 0);
			for (int i = 0; i < grid2.GridSize.Width; i++) {
				grid2.setHeader(i, "# " + i);
				grid2.setHeaderEditable(i, true);
			}
			grid2.RowHeaderWidth = 50;
			grid2.Mode = SimpleGrid.Grid.MODE_DOUBLE;
			for (int i = 0; i < grid2.GridSize.Height; i++) {
				grid2.setRowHeader(i, "" + (i+1) * 100);
			}
			float v_count = 1.1F;
			for(int i = 0; i < grid2.GridSize.Width; i++) {
				for (int j = 0; j < grid2.GridSize.Height; j++) {
					// Post-increment fills column by column, so (0,0) gets 1.1, (0,1) gets 2.1,
					// and so on.
					grid2.setValue(i, j, v_count++);
					// Green is ((i+j)*250)%256, so i+j=1 gives 250 and i+j=2 gives 244; red is
					// fixed at 20 and blue at 240.
					grid2.setCellColor(
						i,j,
						System.Drawing.Color.FromArgb(
							20,
							(int)(((j+i)*0.25*1000)%256),
							240
							)
						);
				}
			}
			grid2.CellChanged += new EventHandler(grid1_CellChanged);
			grid2.ColumnHeaderChanged += new SimpleGrid.GridChangedHandler(grid2_ColumnHeaderChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.grid2 = new SimpleGrid.Grid();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// grid2
			// 
			this.grid2.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.grid2.AutoScroll = true;
			this.grid2.AutoScrollMinSize = new System.Drawing.Size(30, 20);
			this.grid2.BackColor = System.Drawing.Color.White;
			this.grid2.GridSize = new System.Drawing.Size(0, 0);
			this.grid2.HeaderMode = 0;
			this.grid2.LastSelectedColumn = -1;
			this.grid2.LastSelectedRow = -1;
			this.grid2.Location = new System.Drawing.Point(8, 0);
			this.grid2.Mode = 0;
			this.grid2.Name = "grid2";
			this.grid2.PaintMode = 0;
			this.grid2.ReadOnly = false;
			this.grid2.RowHeaderWidth = 30;
			this.grid2.RowHeight = 20;
			this.grid2.SelectedColumn = -1;
			this.grid2.SelectedForeColor = System.Drawing.Color.White;
			this.grid2.SelectedRow = -1;
			this.grid2.SelectedRowColor = System.Drawing.Color.Blue;
			this.grid2.Size = new System.Drawing.Size(560, 400);
			this.grid2.TabIndex = 0;
			this.grid2.TabStop = false;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(584, 16);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(24, 56);
			this.button1.TabIndex = 1;
			this.button1.Text = "button1";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(624, 406);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.grid2);
			this.Name = "Form1";
			this.Text = "SimpleGrid Demo";
			this.ResumeLayout(false);

		}
		#endregion

		[STAThread]
		static void Main() {
			Application.Run(new Form1());
		}

		private void grid1_CellChanged(object sender, EventArgs e)
		{
			// The cast expects the grid to raise this event with a SimpleGrid.CellEvent; any other
			// EventArgs throws InvalidCastException.
			MessageBox.Show("it worked! (" + ((SimpleGrid.CellEvent) e).Column + ", " + ((SimpleGrid.CellEvent) e).Row + ")");
		}

		private void button1_Click(object sender, System.EventArgs e) {
			// The button text doubles as the on/off state, and the first click starts the timer.
			if (button1.Text != "poo") {
				timer1.Interval = 100;
				timer1.Start();
				this.button1.Text = "poo";
			} else {
				timer1.Stop();
				this.button1.Text = "click";
			}
		}

		private void grid2_CellChanged(object sender, SimpleGrid.CellEvent e) {
			MessageBox.Show("");
		}

		private void grid2_ColumnHeaderChanged(object sender, SimpleGrid.CellEvent e) {
			MessageBox.Show(e.Column + "");
		}

		private void timer1_Tick(object sender, System.EventArgs e) {
			// interpc counts down 10 to 1, so r and c advance once every ten ticks.
			if (interpc == 1) {
				r++;
				c++;
				interpc = 10;
			} else {
				interpc--;
			}
			// r and c move together, so c reaching 14 causes the wrap before r reaches 15.
			if (c == WI - 1 || r == 15) {
				c = 0;
				r = 0;
			}
			grid2.SelectedRow = r;
			grid2.SelectedColumn = c;
			grid2.LastSelectedRow = r + 1;
			grid2.LastSelectedColumn = c + 1;
			// The value runs 0.9 down to 0.1, then returns to 1.0 on the step.
			xhairs.Interpolation = new System.Drawing.PointF(interpc/10F, interpc / 10F);

			grid2.Refresh();
		}
	}
}
