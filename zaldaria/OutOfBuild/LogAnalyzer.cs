/*
 * Opens a CSV log, builds per-map grids of measured AFR, target AFR from the ECU and the percent
 * gap between them, and shows them as pages in a tab control. fillAnalyzer sets the order: reopen
 * the reader, take map sizes from the ECU, create or clear the pages, read the log, fill the
 * target and difference pages, then fill gaps in the measured data. The fields x, y and nummaps,
 * the finalafr array and the three page arrays are shared by these steps. Edits on a target page
 * are written back to the ECU map, converted from lambda first when afr is false.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace zaldaria
{
	public partial class LogAnalyzer : FormWithRules
	{
		protected child rom;
		protected LogFileReader reader;
		protected DynoRule dynoRule;

		/// <summary>
		/// Map count and grid width and height, copied from the ECU in fillAnalyzer; the page
		/// arrays and finalafr are sized from them.
		/// </summary>
		protected int nummaps;
		protected int x;
		protected int y;
		/// <summary>
		/// When false, grids show lambda via Common.calcLambda, and edits are turned back into AFR
		/// with Common.calcAfr before they reach the ECU.
		/// </summary>
		protected bool afr;

		protected AutoEdit ae;

		protected float minDisplayFactor;
		protected bool autotuned;
		
		/// <summary>
		/// Turns on the gap-filling pass in fillFinalArray.
		/// </summary>
		protected bool estimate;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem dynoOptions;
		private System.Windows.Forms.MenuItem openLogFile;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox minDispBox;
		private System.Windows.Forms.Button applyBttn;
		private System.Windows.Forms.MenuItem atOptions;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.Button autoTune;
		private System.ComponentModel.Container components;

		/// <summary>
		/// Walks from (col,row) in one direction over the start cell and up to three more, stopping
		/// at the grid edge, and returns the first finalafr value above 1 with its distance.
		/// Example: dir 0, col 5, x 8 checks columns 5, 6 and 7; if column 7 holds 14.2 it returns
		/// (14.2, 2, 0).
		/// </summary>
		protected AfrEstimation estimateCell(int tbl, int col, int row, int count, int dir) {
			// 0 - right
			// 1 - down
			// 2 - left
			// 3 - up

			if (dir == 0) {
				for (int i = col; i < x && i <= col+3; i ++) {
					if (finalafr[tbl,i,row] > 1f) {
						return new AfrEstimation(finalafr[tbl,i,row], i - col, 0);
					}
				}
			} else if (dir == 1) {
				for (int i = row; i < y && i <= row+3; i ++) {
					if (finalafr[tbl,col,i] > 1f) {
						return new AfrEstimation(finalafr[tbl,col,i], i - row, 1);
					}
				}
			} else if (dir == 2) {
				for (int i = col; i >= 0 && i >= col-3; i --) {
					if (finalafr[tbl,i,row] > 1f) {
						return new AfrEstimation(finalafr[tbl,i,row], col - i, 2);
					}
				}
			} else if (dir == 3) {
				for (int i = row; i >= 0 && i >= row-3; i --) {
					if (finalafr[tbl,col,i] > 1f) {
						return new AfrEstimation(finalafr[tbl,col,i], row - i, 3);
					}
				}
			}

			// Reached when no cell in range is above 1, or dir is not 0 to 3.
			return null;
		}

		/// <summary>
		/// Indexed [map, column, row]; a value of 1 or less means the cell has no data.
		/// </summary>
		float[,,] finalafr;

		/// <summary>
		/// Order matters: the sizes must be set before createGraphs, and the target array from
		/// fillExtraGraphs is needed to work out percentages in fillFinalArray.
		/// </summary>
		private void fillAnalyzer() {
			reader.closeFile();
			reader = new LogFileReader(reader.getFileName());
			this.Text = "Log Analyzer - " + reader.getFileName();
			RomRep.HondaEcu ecu = rom.getRom();

			x = ecu.getWidth();
			y = ecu.getHeight();
			nummaps = ecu.getNumMaps();
			setupRules();

			createGraphs();

			float[,,] measured = readLog();

			float[,,] target = fillExtraGraphs(measured);

			fillFinalArray(measured, target);

			finishRules();
		}

		/// <summary>
		/// Parallel arrays with one page per map, all indexed by map number.
		/// </summary>
		LogGridPage[] measuredTabs;
		GridPage[] targetTabs;
		LogGridPage[] differenceTabs;

		/// <summary>
		/// The first call makes the pages, sets the headers and adds them to the tab control: all
		/// measured pages first, then all target pages, then all difference pages. Later calls only
		/// clear the existing pages, so the page count stays the nummaps of the first log.
		/// </summary>
		private void createGraphs() {
			bool newTabs = false;
			if (measuredTabs == null) {
				measuredTabs = new LogGridPage[nummaps];
				targetTabs = new GridPage[nummaps];
				differenceTabs = new LogGridPage[nummaps];
				newTabs = true;
			}

			RomRep.HondaEcu ecu = rom.getRom();
			for (int n = 0; n < measuredTabs.Length; n++) {
				if (newTabs) {
					measuredTabs[n] = new LogGridPage(x, y, "Measured AFR " + (n + 1));
					targetTabs[n] = new GridPage("Target AFR " + (n + 1), x, y, 0);
					differenceTabs[n] = new LogGridPage(x, y, "% Difference " + (n + 1));
					differenceTabs[n].setPaintMode(true);
					measuredTabs[n].setPaintMode(true);
				}
				measuredTabs[n].setReadOnly(true);
				differenceTabs[n].setReadOnly(true);
				measuredTabs[n].clearGrid();
				targetTabs[n].clearGrid();
				differenceTabs[n].clearGrid();

				if (newTabs) {
					targetTabs[n].CellChanged += new EventHandler(targetTabs_CellChanged);
					tabControl1.Controls.Add(measuredTabs[n]);
					for (int i = 0; i < ecu.getWidth(); i ++) {
						string hd = ecu.getColHeader(0, n, i);
						measuredTabs[n].setColumnHeader(i, hd);
						targetTabs[n].setColumnHeader(i, hd);
						differenceTabs[n].setColumnHeader(i, hd);
					}
					for (int i = 0; i < ecu.getHeight(); i ++) {
						string hd = ecu.getRowHeader(0, n, i);
						measuredTabs[n].setRowHeader(i, hd);
						targetTabs[n].setRowHeader(i, hd);
						differenceTabs[n].setRowHeader(i, hd);
					}
				}
			}
			if (newTabs) {
				for (int i = 0; i < targetTabs.Length; i ++) {
					tabControl1.Controls.Add(targetTabs[i]);
				}
				for (int i = 0; i < differenceTabs.Length; i ++) {
					tabControl1.Controls.Add(differenceTabs[i]);
				}
			}
		}

		/// <summary>
		/// Returns the raw ECU lambda-map values, unconverted, as the target array. Difference is
		/// measured*100/target-100: measured 13.2 against target 12.0 gives 10. Cells with no
		/// measured value above 1 are painted white.
		/// </summary>
		private float[,,] fillExtraGraphs(float[,,] measured) {
			RomRep.HondaEcu ecu = rom.getRom();
			float [,,] tempFloat2 = new float[nummaps, x, y];
			tempFloat2.Initialize();
			
			for (int n = 0; n < targetTabs.Length; n++) {
				float[,] target = ecu.getLambdaMap(n);

				for (int i = 0; i < x; i++) {
					for (int j = 0; j < y; j++) {
						tempFloat2[n,i,j] = target[i,j];
						float targetAfr = target[i,j];

						if (!afr)
							targetAfr = Common.calcLambda(targetAfr);
						targetTabs[n].setValue(i,j,targetAfr, false);

						// The color value is (AFR-10)*3, so a target of 14.7 gives 14.1.
						rom.setCellColor(targetTabs[n], i,j, (target[i,j]-10)*3, 0);
						if (measured[n,i,j] > 1f) {
							float percentage = 
								measured[n,i,j] * 100 / target[i, j] - 100;
							
							
							differenceTabs[n].setValue(i,j,percentage, false);
							rom.setCellColor(differenceTabs[n], i,j, percentage + 30, 2);
						} else {
							Color c = Color.White;
							differenceTabs[n].setCellColor(i,j, c);
						}
					}
				}

				differenceTabs[n].Refresh();
				targetTabs[n].Refresh();
			}
			return tempFloat2;
		}

		


		/// <summary>
		/// The first pass copies measured values above 1. The second fills empty cells by estimate
		/// and shows them on the measured and difference pages. finalafr is updated in place, so
		/// cells later in the pass can find values written earlier.
		/// </summary>
		private void fillFinalArray(float[,,] measured, float[,,] target) {
			float[,,] tempFloat = new float[nummaps, x, y];
			tempFloat.Initialize();
			finalafr = tempFloat;

			for (int n = 0; n < nummaps; n++) {
				
				for (int i = 0; i < x; i++) {
					for (int j = 0; j < y; j++) {
						float afr = measured[n,i,j];

						if (afr > 1f) {
							finalafr[n,i,j] = afr;
						}
					}
				}
			}

			for (int n = 0; n < nummaps; n++) {
				
				for (int i = 0; i < x; i++) {
					for (int j = 0; j < y; j++) {
						// Stays -1 for cells that already have data or get no estimate, so they
						// are left untouched.
						float afr = -1;
						if (finalafr[n,i,j] < 1f && estimate) {
							 afr = estimateCell(n, i, j);
						}

						if (afr > 1f) {
							finalafr[n,i,j] = afr;
								// Only the displayed copy is converted; finalafr keeps AFR.
								if (!this.afr)
									afr = Common.calcLambda(afr);
									measuredTabs[n].setValue(i,j,afr, false);
							float percentage = 
								finalafr[n,i,j] * 100 / target[n, i, j] - 100;
							differenceTabs[n].setValue(i,j,percentage, false);
						}
					}


				}

				measuredTabs[n].Refresh();
				differenceTabs[n].Refresh();
			}
		}

		/// <summary>
		/// Reads the log and drops the returned grid.
		/// </summary>
		public void readLogs() {
			readLog();
		}

		private LogFileReader openLog(String fname) {
			return LogFileReader.openLogFile(fname);
		}

		public LogFileReader getFileReader() {
			return reader;
		}

		public TabControl getTabControl() {
			return tabControl1;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.autoTune = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.dynoOptions = new System.Windows.Forms.MenuItem();
			this.openLogFile = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.minDispBox = new System.Windows.Forms.TextBox();
			this.applyBttn = new System.Windows.Forms.Button();
			this.atOptions = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(664, 320);
			this.tabControl1.TabIndex = 0;
			// 
			// autoTune
			// 
			this.autoTune.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.autoTune.Location = new System.Drawing.Point(8, 336);
			this.autoTune.Name = "autoTune";
			this.autoTune.Size = new System.Drawing.Size(112, 24);
			this.autoTune.TabIndex = 1;
			this.autoTune.Text = "Auto Tune";
			this.autoTune.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.autoTune.Click += new System.EventHandler(this.autoTune_Click);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.openLogFile,
																					  this.atOptions,
																					  this.dynoOptions});
			this.menuItem1.MergeOrder = 1;
			this.menuItem1.Text = "Analyzer";
			// 
			// openLogFile
			// 
			this.openLogFile.Index = 0;
			this.openLogFile.Text = "Open Log File...";
			this.openLogFile.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftO;
			this.openLogFile.Click += new System.EventHandler(this.openLogFile_Click);
			// 
			// dynoOptions
			// 
			this.dynoOptions.Index = 2;
			this.dynoOptions.Text = "Analyzer Options...";
			this.dynoOptions.Shortcut = System.Windows.Forms.Shortcut.F9;
			this.dynoOptions.Visible = false;
			this.dynoOptions.Enabled = false;
			this.dynoOptions.Click += new System.EventHandler(this.dynoOptions_Click);
			// 
			// label1
			// 
			this.label1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.label1.Location = new System.Drawing.Point(480, 328);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Min Freq. Factor:";
			// 
			// minDispBox
			// 
			this.minDispBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.minDispBox.Location = new System.Drawing.Point(480, 344);
			this.minDispBox.Name = "minDispBox";
			this.minDispBox.Size = new System.Drawing.Size(96, 20);
			this.minDispBox.TabIndex = 3;
			this.minDispBox.Text = "2.0";
			this.minDispBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.minDispBox_KeyDown);
			this.minDispBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.minDispBox_KeyPress);
			// 
			// applyBttn
			// 
			this.applyBttn.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.applyBttn.Location = new System.Drawing.Point(584, 336);
			this.applyBttn.Name = "applyBttn";
			this.applyBttn.Size = new System.Drawing.Size(72, 24);
			this.applyBttn.TabIndex = 4;
			this.applyBttn.Text = "Apply";
			this.applyBttn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.applyBttn.Click += new System.EventHandler(this.applyBttn_Click);
			// 
			// atOptions
			// 
			this.atOptions.Index = 1;
			this.atOptions.Text = "Autotune Options...";
			this.atOptions.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftA;
			this.atOptions.Click += new System.EventHandler(this.atOptions_Click);
			// 
			// LogAnalyzer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(664, 370);
			this.Controls.Add(this.applyBttn);
			this.Controls.Add(this.minDispBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.autoTune);
			this.Controls.Add(this.tabControl1);
			this.Menu = this.mainMenu1;
			this.Name = "LogAnalyzer";
			this.Text = "Log Analyzer";
			this.ResumeLayout(false);
			this.ClientSize = new System.Drawing.Size(664, 500);
		}
		#endregion

		/// <summary>
		/// Finds which map's page raised the event and ignores any sender that is not a target
		/// page. The local x and y hide the fields of the same name.
		/// </summary>
		private void targetTabs_CellChanged(object sender, EventArgs e) {
			int n = 0;
			for (; n < targetTabs.Length && targetTabs[n] != sender; n++);
			
			if (n < targetTabs.Length) {
				int x,y;
				float afr;
				x = ((SimpleGrid.CellEvent)e).Column;
				y = ((SimpleGrid.CellEvent)e).Row;
				afr = ((GridPage)sender).getValue(x, y);

				if (!this.afr)
					afr = Common.calcAfr(afr);

				rom.getRom().setAfrCellEx(x,y,afr,n);
				
			}
		}

		
		

		/// <summary>
		/// Recolors the target cell and recomputes the difference as an absolute value: measured
		/// 13.0 against 13.5 gives -3.7, shown as 3.7. Measured is turned back into AFR first so
		/// both sides use the same unit.
		/// </summary>
		private void targetTabs_AfrChanged(object sender, RomRep.AfrChangeArgs e) {
			float afr = e.getAfr();
			int n = e.getIndex();
			int x = e.getX();
			int y = e.getY();
			rom.setCellColor(targetTabs[n], x, y, (afr-10)*3, 0);

			if (measuredTabs[n].getValue(x,y) > 1f) {
				float measured = measuredTabs[n].getValue(x,y);
				if (!this.afr)
					measured = Common.calcAfr(measured);

				float percentage = measured * 100/ afr - 100;
				percentage = Math.Abs(percentage);
				differenceTabs[n].setValue(x,y,percentage, false);
				rom.setCellColor(differenceTabs[n], x,y,percentage,2);
			}

			if (!this.afr)
				afr = Common.calcLambda(afr);
			targetTabs[n].setValue(x,y,afr, false);

		}

		private void dynoOptions_Click(object sender, EventArgs e) {
			DynoOptions dynoOpt = new DynoOptions(dynoRule);
			dynoOpt.MdiParent = this.MdiParent;
			dynoOpt.Show();
		}

		/// <summary>
		/// A new log replaces the reader only if it opens without returning null. Opening one
		/// resets autotuned, enables the Auto Tune button and rebuilds every page.
		/// </summary>
		private void openLogFile_Click(object sender, EventArgs e) {
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*" ;
			ofd.FileName = reader.getFileName();
			if (ofd.ShowDialog() == DialogResult.OK) {
				LogFileReader reader = openLog(ofd.FileName);
				if (reader != null) {
					this.reader = reader;
					autotuned = false;
					autoTune.Enabled = true;
					fillAnalyzer();
				}
			}
		}

		private void minDispBox_KeyDown(object sender, KeyEventArgs e) {
		}

		/// <summary>
		/// Passes each key to Common.handleDoubleKeyPress, which decides how the box treats it.
		/// </summary>
		private void minDispBox_KeyPress(object sender, KeyPressEventArgs e) {
			Common.handleDoubleKeyPress((TextBox)sender, e, false);
		}

		private void atOptions_Click(object sender, EventArgs e) {
			rom.openAutoTuneOptions();
		}

		

	}
}
