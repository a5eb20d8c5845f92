/*
 * Averages a comma-separated log's AFR readings into the cells of each fuel table and shows, per
 * table, a measured, a target and a percent-difference grid. The constructor, opening a log, Apply
 * and the options dialog all rerun fillAnalyzer. That method builds or clears the grids, runs the
 * rules, fills measured cells, then targets and differences, then finalafr with estimates. Editing
 * a target cell writes it into the ROM. Auto Tune scales fuel by measured over target AFR.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using SimpleGrid;

namespace zaldaria
{
	/// <summary>
	/// Summary description for LogAnalyzer.
	/// </summary>
	public partial class LogAnalyzer : Form
	{
		//---- Private
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem openLogFile;
		
		protected child rom; 
		protected string filename;
		protected StreamReader file;
		protected int nummaps, x, y; 
		/// <summary>
		/// Column positions found in the log's header line; -1 means the log has no such column.
		/// </summary>
		protected int rpmindex, mapindex, xindex, yindex, wbindex, vtecindex;
		protected int yfuelinterpindex, yigninterpindex;
		
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox minDispBox;
		/// <summary>
		/// The least summed sample weight a cell needs before its average is shown; it starts at
		/// 2.0.
		/// </summary>
		protected double minDisplayFactor;
		private System.Windows.Forms.Button applyBttn;
		
		private LogGridPage[] measuredTabs;
		private GridPage[]    targetTabs; 
		private LogGridPage[] differenceTabs;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.Button autoTune;
		protected bool autotuned;

		protected bool estimate;
		private System.Windows.Forms.MenuItem atOptions;
		private System.ComponentModel.Container components;
	
		/// <summary>
		/// Indexed [table, column, row]. It holds measured or estimated AFR, and a value of 1.0 or
		/// below means the cell has none.
		/// </summary>
		private double[,,] finalafr; 
		protected ArrayList rules = new ArrayList();

		/// <summary>
		/// First copies measured values above 1.0, then estimates the remaining cells when
		/// estimation is on. Each estimate enters finalafr at once, so cells later in loop order
		/// can build on it.
		/// </summary>
		private void fillFinalArray()
		{
			int							c, d, k, lc, lr, i;
			double 						meas, val;
			double[,,] 					temparray;
			
			temparray = new double[nummaps, x, y];
			temparray.Initialize();
			finalafr = temparray;

			for( i = 0; i < nummaps; i++)
			for( lc = 0; lc < x; lc++)
			for( lr = 0; lr < y; lr++)
			{
				val = measuredTabs[i].getValue(lc,lr);
				if(val > 1.0)
				{
					finalafr[i,lc,lr] = val;
				}
			}

			for( i = 0; i < nummaps; i++)
			for( lc = 0; lc < x; lc++)
			for( lr = 0; lr < y; lr++)
			{
				meas = -1;
			if( finalafr[i,lc,lr] < 1.0  && estimate)
			{
				meas = estimateCell(i, lc, lr);
			}
			if( meas > 1.0)
			{
				measuredTabs[i].setValue(lc,lr,meas);
				finalafr[i,lc,lr] = meas;
				
				// Measured 13.2 against target 12.0 gives 13.2/12*100-100 = 10 percent.
				double perc = ((finalafr[i,lc,lr]/targetTabs[i].getValue(lc,lr))*100)-100;
				differenceTabs[i].setValue(lc,lr,perc);
			}
			}
		}
		
		/// <summary>
		/// Averages the nearest values found right, down, left and up, weighting each by 1/steps,
		/// and returns -1 if fewer than two directions find one. For example, 13.0 one step away
		/// and 14.0 three steps away give (13.0 + 14.0/3)/(1 + 1/3) = 13.25. Steps are never 0,
		/// because callers only ask about cells with no value.
		/// </summary>
		private double estimateCell(int tbl, int col, int row)
		{
			int				dir, found;
			double			sum, weights;
			AfrEstimation	est = null;

			sum = 0;
			weights = 0;
			found = 0;
			for( dir = 0; dir < 4; dir++)
			{
				est = estimateCell(tbl, col, row, found, dir);
				if( est != null )
				{
					sum += est.getAfr()/est.getSteps();
					weights += 1.0/est.getSteps();
					found++;
				}
			}
			if( found < 2 )
				return -1;
			return sum/weights;
		}

		/// <summary>
		/// Scans from the cell itself, up to maxdif cells away and stopping at the table edge. It
		/// returns the first value above 1, or null if none is found or dir is outside 0 to 3.
		/// </summary>
		private AfrEstimation estimateCell(int tbl, int col, int row, int count, int dir)
		{
			// dir: 0 = right, 1 = down, 2 = left, 3 = up
				int							i, j ,k;
			
			int maxdif = 3;
				
			if( dir == 0 )
			{
				for( k = col; k < x && (k - col) <= maxdif; k++)
				{
					if( finalafr[tbl,k,row] > 1 )
					{
						return new AfrEstimation(finalafr[tbl,k,row], k-col, 0);
					}
				}
				return null;
			}
			else if( dir == 1)
			{
				for( k = row; k < y && (k - row) <= maxdif; k++)
				{
					if( finalafr[tbl,col,k] > 1 )
					{
						return new AfrEstimation(finalafr[tbl,col,k], k-row, 1);
					}
				}
				return null;
			}
			else if( dir == 2)
			{
				for( k = col; k >= 0 && (col - k) <= maxdif; k--)
				{
					if( finalafr[tbl,k,row] > 1 )
					{
						return new AfrEstimation(finalafr[tbl,k,row], col-k, 2);
					}
				}
				return null;
			}
			else if( dir == 3)
			{
				for( k = row; k >= 0 && (row - k) <= maxdif; k--)
				{
					if( finalafr[tbl,col,k] > 1 )
					{
						return new AfrEstimation(finalafr[tbl,col,k], row-k, 3);
					}
				}
				return null;
			}
			
			return null;
		}
		
		/// <summary>
		/// The first call builds one grid of each kind per table. It adds them to the tabs as all
		/// measured grids, then all target grids, then all difference grids, and sets their
		/// headers. Later calls only clear the grids.
		/// </summary>
		private void createGraphs()
		{
			int i, k;
			String str;
			RomRep.HondaEcu ecu = null;
			child chil = null;
			int j, l;
			bool first = false;

			if(measuredTabs == null)
			{
				measuredTabs = new LogGridPage[nummaps];
				targetTabs = new GridPage[nummaps];
				differenceTabs = new LogGridPage[nummaps];
				first = true;
			}

			i = 0;

			ecu = rom.getRom();

			for( i = 0; i < measuredTabs.Length; i++)
			{
				if(first)
				{
					measuredTabs[i] = new LogGridPage(x, y, "Measured AFR "+(i+1));
					targetTabs[i] = new GridPage("Target AFR "+(i+1), x, y, 0, i);
					differenceTabs[i] = new LogGridPage(x, y, "% Difference "+(i+1));
				}
				measuredTabs[i].setReadOnly(true);
				differenceTabs[i].setReadOnly(true);

				measuredTabs[i].clearGrid();
				targetTabs[i].clearGrid();
				differenceTabs[i].clearGrid();

				if(first)
				{
					// Only target grids are editable, and this handler carries their edits into
					// the ROM.
					targetTabs[i].CellChanged += new EventHandler(this.targetTabs_CellChanged);

							tabControl1.Controls.Add(measuredTabs[i]);

					for (k = 0; k < ecu.getWidth(); k++)
					{
						str = ecu.getColHeader(0,k);
						measuredTabs[i].setColumnHeader(k, str);
						targetTabs[i].setColumnHeader(k, str);
						differenceTabs[i].setColumnHeader(k, str);
					}
					for (k = 0; k < ecu.getHeight() ; k++)
					{
						str = ecu.getRowHeader(i+2,k);
						measuredTabs[i].setRowHeader(k, str);
						targetTabs[i].setRowHeader(k, str);
						differenceTabs[i].setRowHeader(k, str);
					}
				}
			}
			if(first)
			{
				for( l = 0; l < targetTabs.Length; l++)
				{
					tabControl1.Controls.Add(targetTabs[l]);
				}

				for( j = 0; j < differenceTabs.Length; j++)
				{
					tabControl1.Controls.Add(differenceTabs[j]);
				}
			}

		}
		
		/// <summary>
		/// Fills targets from the ROM's lambda map, colored by (val-10)*3, so 14.0 gives 12.
		/// Differences are colored by perc+30 with a scale of 'C'-'A', which is 2. Cells with no
		/// measured value above 1.0 turn white.
		/// </summary>
		private void fillExtraGraphs()
		{
			int i, k, l;
			double val, perc;
			double[,] lambda;
			RomRep.HondaEcu ecu = null;

			ecu = rom.getRom();

		for (i = 0; i < targetTabs.Length; i++)
		{
			lambda = ecu.getLambdaMap(i);
			for (k = 0; k < x; k++)
			{
				for (l = 0; l < y ; l++)
				{
					val = lambda[k,l];

					targetTabs[i].setValue(k,l,val);
					rom.setCellColor(targetTabs[i], k, l, (val - 10) * 3, 1);

					if(measuredTabs[i].getValue(k,l) > 1.0)
					{
						perc = ((measuredTabs[i].getValue(k,l)/val)*100)-100;
					
						differenceTabs[i].setValue(k, l, perc);						
						rom.setCellColor(differenceTabs[i], k, l, perc + 30, (int)('C'-'A'));
					}
					else
					{
						Color color = Color.White;
						differenceTabs[i].setCellColor(k, l, color);
					}
				}
			}
			differenceTabs[i].Refresh();
			targetTabs[i].Refresh();
		}
		}

		private void fillAnalyzer()
		{
			int							i, k, col, row, lc, lr, rpmrange;
			double						val, colper, rowper, w;
			double[,,]					sum, freq;
			string						line, str;
			string[]					fields;
			char[]						sep = {','};
			RomRep.HondaEcu				ecu = null;

			ecu = rom.getRom();
			x = ecu.getWidth();
			y = ecu.getHeight();
			nummaps = ecu.getNumMaps();
			estimate = AutotuneOptions.getEstimate();
			createGraphs();
			setupRules();

			file = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
			this.Text = "Log Analyzer - " + filename;
			// The first line is skipped and the second is read as the header. Names match once
			// trimmed and lowercased; an unmatched name leaves its index at -1.
			file.ReadLine();
			fields = (file.ReadLine() ?? "").Split(sep);
			rpmindex = mapindex = xindex = yindex = wbindex = vtecindex = -1;
			yfuelinterpindex = yigninterpindex = -1;
			for( k = 0; k < fields.Length; k++)
			{
				str = fields[k].Trim().ToLower();
				if(str.Equals("rpm")) rpmindex = k;
				else if(str.Equals("map image")) mapindex = k;
				else if(str.Equals("col")) xindex = k;
				else if(str.Equals("row")) yindex = k;
				else if(str.Equals("afr")) wbindex = k;
				else if(str.Equals("flags")) vtecindex = k;
				else if(str.Equals("row interp")) yfuelinterpindex = k;
			}

			sum = new double[nummaps, x, y];
			freq = new double[nummaps, x, y];
			while((line = file.ReadLine()) != null)
			{
				fields = line.Split(sep);
				// Every rule runs once per data line, even on lines then skipped.
				foreach (Rule r in rules)
					r.executeRule(this);
				//a log without the col, row or afr column, or a line cut short before or right after the comma of a column
				//used, gives nothing
				if(xindex < 0 || yindex < 0 || wbindex < 0 || fields.Length <= wbindex || fields.Length <= yindex
					|| fields.Length <= xindex || fields.Length <= mapindex || fields.Length <= vtecindex || fields.Length <= yfuelinterpindex
					|| fields[fields.Length - 1].Length == 0 && System.Array.IndexOf(new int[] {xindex, yindex, wbindex, mapindex, yfuelinterpindex}, fields.Length - 1) >= 0)
					continue;
				// Rows whose flags field starts with "1" go to table 1 when the ROM has more than
				// one table; all others go to table 0.
				i = 0;
				if(vtecindex >= 0 && nummaps > 1 && fields[vtecindex].StartsWith("1"))
					i = 1;
				// Convert throws on a field that is not a number, and nothing here catches it.
				col = Convert.ToInt32(fields[xindex]);
				row = Convert.ToInt32(fields[yindex]);
				val = Convert.ToDouble(fields[wbindex]);

				// The column share comes from the low four bits of the map image: 8 gives 8/15,
				// about 0.53.
				colper = 0;
				if(mapindex >= 0)
					colper = (Convert.ToInt32(fields[mapindex])%16)/15.0;
				rowper = 0;
				// The row share is row interp divided by the row's rpm scalar minus 1. The divisor
				// is kept at least 1 and the share is capped at 1.
				if(yfuelinterpindex >= 0)
				{
					rpmrange = ecu.getRpmScalarValue(row, true, (i>0))-1;
					if (rpmrange <= 0)
						rpmrange = 1;
					rowper = Convert.ToInt32(fields[yfuelinterpindex])/(double)rpmrange;
					if (rowper > 1)
						rowper = 1;
				}

				// Spreads the reading bilinearly over the cell and its right, lower and diagonal
				// neighbours. With colper 0.5 and rowper 0.25 the weights are 0.375, 0.125, 0.375
				// and 0.125. Weights of 0.05 or less, and cells past the edge, are dropped.
				for( lc = 0; lc < 2; lc++)
				for( lr = 0; lr < 2; lr++)
				{
					w = (lc == 0 ? 1-colper : colper) * (lr == 0 ? 1-rowper : rowper);
					if( col+lc < x && row+lr < y && w > 0.05 )
					{
						sum[i, col+lc, row+lr] += val*w;
						freq[i, col+lc, row+lr] += w;
					}
				}
			}
			file.Close();

			for( i = 0; i < nummaps; i++)
			{
				for( lc = 0; lc < x; lc++)
				for( lr = 0; lr < y; lr++)
				{
					// With the factor at 2.0, a cell needs at least two full-weight readings
					// before its mean is shown.
					if( freq[i,lc,lr] > 0 && freq[i,lc,lr] >= minDisplayFactor )
					{
						val = sum[i,lc,lr]/freq[i,lc,lr];
						measuredTabs[i].setValue(lc, lr, val);
						rom.setCellColor(measuredTabs[i], lc, lr, (val - 10) * 3, 1);
					}
				}
				measuredTabs[i].Refresh();
			}

			// Differences need measured values, and fillFinalArray needs both grids, so this order
			// must stay.
			fillExtraGraphs();
			fillFinalArray();
			foreach (Rule r in rules)
				r.finishRule(this);
		}

		//takes the rules the ROM window's scripts added for the analyzer and sets them all up for this log
		private void setupRules()
		{
			// Newly added rules are moved here and cleared at their source, so each is taken once
			// but kept for later runs. Every run sets up all rules again.
			ArrayList added = rom.getLogAnalyzerRules();
			if(added != null)
			{
				rules.AddRange(added);
				added.Clear();
			}
			foreach (Rule r in rules)
				r.setupRule(this);
		}

		/// <summary>
		/// fillAnalyzer replaces this estimate flag with AutotuneOptions.getEstimate().
		/// </summary>
		public LogAnalyzer(child rom, String fname) 
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			filename = fname;

			this.rom = rom;
			autotuned = false;

			minDisplayFactor = 2.0;
			estimate = true;
			
			fillAnalyzer();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected  override void Dispose( System.Boolean disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.openLogFile = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.minDispBox = new System.Windows.Forms.TextBox();
			this.applyBttn = new System.Windows.Forms.Button();
			this.atOptions = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left 
				| System.Windows.Forms.AnchorStyles.Right;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(664, 320);
			this.tabControl1.TabIndex = 0;
			// 
			// autoTune
			// 
			this.autoTune.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.autoTune.Location = new System.Drawing.Point(8, 336);
			this.autoTune.Name = "autoTune";
			this.autoTune.Size = new System.Drawing.Size(112, 24);
			this.autoTune.TabIndex = 1;
			this.autoTune.Text = "Auto Tune";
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
																					  this.atOptions});
			this.menuItem1.MergeOrder = 1;
			this.menuItem1.Text = "Analyzer";
			// 
			// openLogFile
			// 
			this.openLogFile.Index = 0;
			this.openLogFile.Text = "Open Log File...";
			this.openLogFile.Click += new System.EventHandler(this.openLogFile_Click);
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
			this.applyBttn.Click += new System.EventHandler(this.applyBttn_Click);
			// 
			// atOptions
			// 
			this.atOptions.Index = 1;
			this.atOptions.Text = "Autotune Options...";
			this.atOptions.Click += new System.EventHandler(this.atOptions_Click);
			// 
			// LogAnalyzer
			// 
			this.AcceptButton = this.applyBttn;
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

		}
		#endregion    
		
		/// <summary>
		/// Ignores events from grids that are not target grids. It recolors the cell and updates
		/// its difference if the cell has a measured value, then records the write to the ROM as a
		/// byte change.
		/// </summary>
		private void targetTabs_CellChanged(object sender, System.EventArgs e)
		{
			int						k, i, l;
			GridPage 				gp = null;
			double					val, perc;
			CellEvent 				ce = null;
			double[,] 				lambda;
			RomRep.ByteChange		change = null;

			gp = (GridPage)sender;
			ce = (CellEvent)e;
			
			i=0;
			
			for( i = 0; i < targetTabs.Length; i++)
			{
				if( targetTabs[i] == gp)
				{
					gp = targetTabs[i];
					break;
				}
			}
			
			if(i >= targetTabs.Length) return;
			
			l = ce.Column;
			k = ce.Row;
			
			val = gp.getValue(l,k);
			rom.setCellColor(gp, l, k, (val - 10) * 3, 1);
			
			if(measuredTabs[i].getValue(l,k) > 1.0)
			{
				perc = ((measuredTabs[i].getValue(l,k)/val)*100)-100;
				differenceTabs[i].setValue(l, k, perc);						
				rom.setCellColor(differenceTabs[i], l, k, perc + 30, (int)('C'-'A'));
			}

				change = rom.getRom().setAfrCellEx(l, k, val, i);
				rom.addByteChange(change);
		}
		
		private void openLogFile_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog			oldfile = null;
			DialogResult 			response;
			
			oldfile = new OpenFileDialog();

			oldfile.FileName = filename;
			
			response = oldfile.ShowDialog();
			
			if(response== DialogResult.OK)
			{	
				filename = oldfile.FileName;
				autotuned = false;
				// A new log re-enables Auto Tune, which each tuning run disables.
				autoTune.Enabled = true;
				fillAnalyzer();
			}
		}

		private void minDispBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			
		}

		private void minDispBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Lets digits, backspace (char 8) and '.' through and blocks every other key. Text
			// with two points can still be typed, and Apply then ignores it.
			if( (e.KeyChar < '0') || (e.KeyChar > '9'))
			{
				if(e.KeyChar != (char)8 && e.KeyChar != '.')
				{
					e.Handled = true;
				}
			}			
		}

		/// <summary>
		/// Each fuel cell that has a value in finalafr is scaled by measured over target. For
		/// example, fuel 100 with 13.2 measured against 12.0 becomes 110. The current target grid
		/// values are used.
		/// </summary>
		private void autoTune_Click(object sender, System.EventArgs e)
		{
			int i, c, r;
			double fuel;

			for( i = 0; i < nummaps; i++)
			for( c = 0; c < x; c++)
			for( r = 0; r < y; r++)
			{
				if( finalafr[i,c,r] > 1.0 )
				{
					fuel = rom.getFuelCell(c, r, i);
					rom.setFuelCell(c, r, fuel*finalafr[i,c,r]/targetTabs[i].getValue(c,r), i);
				}
			}
			autotuned = true;
			autoTune.Enabled = false;
			rom.Refresh();
		}

		private void applyBttn_Click(object sender, System.EventArgs e)
		{
			double val;
			//a box that holds no number keeps the factor
			if(System.Double.TryParse(minDispBox.Text, out val))
				minDisplayFactor = val;
			fillAnalyzer();
		}

		private void atOptions_Click(object sender, System.EventArgs e)
		{
			// The log is read again only when the dialog returns OK.
			AutotuneOptions options = new AutotuneOptions();
			if(options.ShowDialog() == DialogResult.OK)
				fillAnalyzer();
		}
	}
}
