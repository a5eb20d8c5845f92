/*
 * Shows one rom image as a fuel page and an ignition page per map plus a parameter page, and
 * carries every edit into the rom and, while an emulator session runs, to the emulator. An edit
 * travels from a page's CellChanged handler through changeCell into the rom's set*CellEx call. The
 * ByteChange it returns goes to addByteChange, which either writes it at once (live editing) or
 * queues it in emuqueue for Download Changes. Page i belongs to map i/2 and kind i%2, a layout
 * setupTabs builds and the other methods rely on. The session flags, counter and senddone are
 * shared with worker threads for progress and queued writes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using RomRep;

namespace zaldaria
{
	public partial class child : System.Windows.Forms.Form
	{
		/// <summary>
		/// count of tabs set by setupTabs: one per grid page plus the parameter page.
		/// </summary>
		private int tabs;
		/// <summary>
		/// map width and height cached from the rom; refillPages rereads them after a row or column
		/// insert.
		/// </summary>
		private int x;
		private int y;
		private string fname;
		/// <summary>
		/// number of bytes getFile copies out of the rom image.
		/// </summary>
		private int flen;
		/// <summary>
		/// last column as read from getLastNaCol; boostEff_Click rewrites only the columns after
		/// it.
		/// </summary>
		private int lastnacol;
		/// <summary>
		/// forms opened from this one, such as dataloggers; child_Closing closes each of them.
		/// </summary>
		private Queue childforms;
		/// <summary>
		/// byte changes waiting for Download Changes; synchronized because writeEmuQueue dequeues
		/// on a worker thread while addByteChange enqueues on the UI thread.
		/// </summary>
		private Queue emuqueue;
		private EmulatorUtil emulator;
		/// <summary>
		/// two-element progress pair: displayEmulationStatus shows counter[0] against the total in
		/// counter[1], and the same array is handed to the emulator's block write and read.
		/// </summary>
		private int[] counter;
		private string emulationLabel;
		/// <summary>
		/// set true by the thread doing the transfer to stop the polling loop in
		/// displayEmulationStatus.
		/// </summary>
		private bool senddone;
		private bool emulating;
		/// <summary>
		/// true while a writeEmuQueue thread runs, so a second Download Changes click starts none.
		/// </summary>
		private bool emusending;
		/// <summary>
		/// set after a disconnect ends the session; emu_reconnect restarts it only while this is
		/// true, and menuItem3_Click shows no failure box while it is set.
		/// </summary>
		private bool findcon;
		private System.Windows.Forms.MenuItem emuOptions;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem verifyItm;
		private System.Windows.Forms.MenuItem putItm;
		private System.Windows.Forms.MenuItem dwnldChangesItm;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.StatusBar status;
		private System.Windows.Forms.StatusBarPanel ostrichStatus;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem autoTuneOp;
		private System.Windows.Forms.MenuItem adjustFuelMain;
		private System.Windows.Forms.TabControl tabControl1;
		/// <summary>
		/// true sends each byte change to the emulator at once; false queues it in emuqueue.
		/// </summary>
		private bool liveedit;
		private HondaEcu vtrom;
		/// <summary>
		/// two pages per map: pages[2i] fuel and pages[2i+1] ignition, so page i belongs to map i/2
		/// and kind i%2.
		/// </summary>
		private GridPage[] pages;
		private System.Windows.Forms.MenuItem[] boostEff;
		private System.Windows.Forms.MenuItem[] adjustFuel;
		private ParamPage paramPage;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem copyItem;
		private System.Windows.Forms.MenuItem pasteItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem importCsv;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem viewGraph;
		private System.Windows.Forms.MenuItem viewTable;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem logItem;
		private System.Windows.Forms.MenuItem analyzeItem;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// the header goes on every page, but the script event is raised once per map, for its fuel
		/// page only, with row -1.
		/// </summary>
		public void changeColHeader(bool vtec, int col, string header)
		{
			for (int i = 0; i < pages.Length; i++)
				pages[i].setColumnHeader(col, header);
			for (int i = 0; i < pages.Length; i += 2) fireScriptEvent(pages[i], "OnHeaderChanged", new MapHeaderChangeArgs(col, -1, new string[] {header}));
		}

		public void insertColumn(int column)
		{
			// the rom changes shape first; refillPages then rereads width and height so every page
			// is resized and refilled from the rom.
			vtrom.insertColumn(column);
			refillPages();
		}
			
		public void insertRow(int row)
		{
			vtrom.insertRow(row);
			refillPages();
		}

		//resizes the map pages to the ROM's maps and shows them again
		private void refillPages()
		{
			x = vtrom.getWidth();
			y = vtrom.getHeight();
			for(int i = 0; i < pages.Length; i++)
			{
				pages[i].setColumns(x);
				pages[i].setRows(y);
				// e.g. pages[3] is refilled from map 1 (3/2) in ignition mode (3%2).
				fillMap(pages[i], i/2, i%2);
			}
		}

		public void scaleFuelMaps(double multiplier)
		{
			// one CellEvent is retargeted for each cell; changeCell writes the scaled value to the
			// rom and shows what the rom stored, e.g. multiplier 1.05 turns 10 into 10.5 before
			// encoding.
			SimpleGrid.CellEvent ee = new SimpleGrid.CellEvent();
			for (int map = 0; map < pages.Length/2; map++)
				for (int col = 0; col < vtrom.getWidth(); col++)
					for (int row = 0; row < vtrom.getHeight(); row++)
					{	
						ee.Row = row;
						ee.Column = col;
						pages[map*2].setValue(col, row, pages[map*2].getValue(col, row)*multiplier);
						changeCell(pages[map*2], map, ee, 0);
					}
			Refresh();
		}

		public child(HondaEcu ecu, int filelen, string filename, ParamPage ppage)
		{
			InitializeComponent();
			fname = filename;
			flen = filelen;
			paramPage = ppage;
			paramPage.setParent(this);
			liveedit = true;
			emulating = false;
			emusending = false;
			findcon = false;
			emuqueue = Queue.Synchronized(new Queue());
			childforms = new Queue();
			emulator = new EmulatorUtil();
			emulator.Disconnect += new EventHandler(emu_disconnect);
			emulator.Reconnect += new EventHandler(emu_reconnect);
			Text = filename;
			vtrom = ecu;
			if (vtrom != null)
			{
				x = vtrom.getWidth();
				y = vtrom.getHeight();
				setupTabs(ecu);
			}

			// the window fits the first page at 40 pixels a column and 17 a row plus margins, so
			// 15 columns and 20 rows give 670 by 440.
			Size size = new Size(pages[0].getColumns()*40+70, (pages[0].getRows())*17+100); 
			Size = size;

			ostrichStatus.Text = "Ostrich session not started...";
			ostrichStatus.Width = pages[0].getColumns()*40+40;
		}
		
		//mono repaints only a control's own children: the shown page's grid lies two levels down
		public override void Refresh()
		{
			base.Refresh();
			tabControl1.SelectedTab.Refresh();
		}

		public void setAllColHeaders()
		{
			string header;
			for (int i = 0; i < vtrom.getWidth(); i++)
			{
				// every page takes its column headers from the rom's header set 0.
				header = vtrom.getColHeader(0, i);
				for(int j = 0; j < pages.Length; j++)
				{
					pages[j].setColumnHeader(i, header);
				}
			}
		}

		public int setChecksum()
		{
			int retval = vtrom.setChecksum();
			return retval;
		}

		public string getFileName()
		{
			string retval = fname;
			return retval;
		}
	
		public String getRomType()
		{
			String retval = vtrom.getType();
			return retval;
		}
	
		public byte[] getFile()
		{
			byte[] file = null;
			// the checksum is rewritten into the image before the first flen bytes are copied, so
			// the returned file carries it.
			vtrom.setChecksum();
			file = vtrom.getArray(vtrom.getFile(), 0, flen);
			return file;
		}
	
		public int getFileLength()
		{
			int retval = flen;
			return retval;
		}

	unsafe	public void setFileName(sbyte* filename)
		{
			// the string constructor reads the bytes up to the terminating zero.
			fname = new string(filename);
			Text = fname;
		}

		public HondaEcu getRom()
		{
			HondaEcu retval = vtrom;
			return retval;
		}

		public void addByteChange(ByteChange bc)
		{
			// the script event fires for every call, with or without a session, and even for a
			// null change.
			fireScriptEvent(vtrom, "OnChangeByte", new ByteChangeArgs(bc));
			byte[] b = new byte[1];
			b.Initialize();
			// live editing sends the one byte to its rom offset at once.
			if(liveedit && emulating && bc != null && emulator != null)
			{
				b[0] = bc.getByte();
				emulator.writeHiddenBlock(b, bc.getLocation(),null);
			}
			else if(!liveedit && emulating && bc != null && emulator != null)
			{
				// in manual mode the byte waits in emuqueue until Download Changes sends it or a
				// full rom write drops the queue.
				b[0] = bc.getByte();
				
				CharWrapArray cc = new CharWrapArray(b, bc.getLocation());

					emuqueue.Enqueue(cc);
			}
		}

		//changes a cell of the shown map pair's fuel map by 1% (small) or 5%
		public void changeFuel(int col, int row, bool plus, bool small)
		{
			int map = 0;
			double val;
			double factor = small ? 1.01 : 1.05;
			// selecting an ignition page (odd i) also yields map i/2, so its pair's fuel map is
			// the one changed; on the parameter page map stays 0.
			for(int i = 0; i < pages.Length; i++)
			{
				if(pages[i] == tabControl1.SelectedTab)
					map = i/2;
			}
			val = pages[map*2].getValue(col, row);
			// e.g. 20 becomes 20.2 with a small plus, and 20/1.05, about 19.05, with a large
			// minus.
			setFuelCell(col, row, plus ? val*factor : val/factor, map);
		}

		public void setCellColor(GridPage page, int x, int y, double val, int mode)
		{
			// fuel colors: values are clamped to 0..15.9; above 5 blue stays 255 and green falls
			// as the value rises, 10 giving (70, 150, 255) and 15.9 giving (70, 77, 255); up to 5
			// green stays 200 and blue rises, 3 giving (70, 200, 127).
			if(mode == 0)
			{
				double floatval = val;
				if(floatval >= 16)
					floatval = 15.9;
				if(floatval < 0)
					floatval = 0;
			
				if(floatval > 5)
				{
					Color cgreen = Color.FromArgb(70, (((200-(int)((floatval-6)*12.5)%256))), 255);
					page.setCellColor(x, y, cgreen);
				}
					
				else
				{	
					Color cgreen2 = Color.FromArgb(70, 200, ((int)((floatval)*42.6)%256));
					page.setCellColor(x, y, cgreen2);
				}
			}
			else
			{
				// ignition colors: values are clamped to 0..43; above 33 green rises from 0, 38
				// giving (255, 127, 0); below that 20 gives (255, 100, 135).
				double floatval = val;

				if(floatval > 43)
					floatval = 43;
				if(floatval < 0)
					floatval = 0;

				
				if(floatval > 33)
				{
					Color cgreen = Color.FromArgb(255, ((int)((floatval - 33)*25.5)), 0);
					page.setCellColor(x, y, cgreen);
				}
				else
				{	
					
					Color cgreen2 = Color.FromArgb(255, ((int)(255-(55+floatval*5))), ((int)(255-floatval*6)));
					page.setCellColor(x, y, cgreen2);
				}
			}
		}

		protected override void Dispose( bool disposing )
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

		/// <summary>
		/// the Fuel menu gets no items here; setupTabs adds Adjust Fuel and Boost Efficiency to it.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.copyItem = new System.Windows.Forms.MenuItem();
			this.pasteItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.importCsv = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.viewTable = new System.Windows.Forms.MenuItem();
			this.viewGraph = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.logItem = new System.Windows.Forms.MenuItem();
			this.analyzeItem = new System.Windows.Forms.MenuItem();
			this.autoTuneOp = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.putItm = new System.Windows.Forms.MenuItem();
			this.verifyItm = new System.Windows.Forms.MenuItem();
			this.dwnldChangesItm = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.emuOptions = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.adjustFuelMain = new System.Windows.Forms.MenuItem();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.status = new System.Windows.Forms.StatusBar();
			this.ostrichStatus = new System.Windows.Forms.StatusBarPanel();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.ostrichStatus)).BeginInit();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItem1,
				this.menuItem5,
				this.menuItem6,
				this.menuItem7,
				this.menuItem8});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.copyItem,
				this.pasteItem,
				this.menuItem2,
				this.importCsv});
			this.menuItem1.Text = "&Edit";
			// 
			// copyItem
			// 
			this.copyItem.Index = 0;
			this.copyItem.Text = "&Copy";
			this.copyItem.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// pasteItem
			// 
			this.pasteItem.Index = 1;
			this.pasteItem.Text = "&Paste";
			this.pasteItem.Click += new System.EventHandler(this.pasteItem_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.Text = "-";
			// 
			// importCsv
			// 
			this.importCsv.Index = 3;
			this.importCsv.Text = "&Import CSV...";
			this.importCsv.Click += new System.EventHandler(this.importCsv_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.viewTable,
				this.viewGraph});
			this.menuItem5.Text = "&View";
			// 
			// viewTable
			// 
			this.viewTable.Checked = true;
			this.viewTable.Index = 0;
			this.viewTable.Text = "&Table";
			this.viewTable.Click += new System.EventHandler(this.viewTable_Click);
			// 
			// viewGraph
			// 
			this.viewGraph.Index = 1;
			this.viewGraph.Text = "&Graph";
			this.viewGraph.Click += new System.EventHandler(this.viewGraph_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 2;
			this.menuItem6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.logItem,
				this.analyzeItem,
				this.autoTuneOp});
			this.menuItem6.Text = "&Log";
			// 
			// logItem
			// 
			this.logItem.Index = 0;
			this.logItem.Text = "&Datalog";
			this.logItem.Click += new System.EventHandler(this.logItem_Click);
			// 
			// analyzeItem
			// 
			this.analyzeItem.Index = 1;
			this.analyzeItem.Text = "&Analyze Log...";
			this.analyzeItem.Click += new System.EventHandler(this.analyzeItem_Click);
			// 
			// autoTuneOp
			// 
			this.autoTuneOp.Index = 2;
			this.autoTuneOp.Text = "Autotune &Options...";
			this.autoTuneOp.Click += new System.EventHandler(this.autoTuneOp_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 3;
			this.menuItem7.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItem3,
				this.putItm,
				this.verifyItm,
				this.dwnldChangesItm,
				this.menuItem4,
				this.emuOptions});
			this.menuItem7.Text = "&Ostrich";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 0;
			this.menuItem3.Text = "&Start Session";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// putItm
			// 
			this.putItm.Index = 1;
			this.putItm.Text = "&Write ROM";
			this.putItm.Click += new System.EventHandler(this.putItm_Click);
			// 
			// verifyItm
			// 
			this.verifyItm.Index = 2;
			this.verifyItm.Text = "&Verify ROM";
			this.verifyItm.Click += new System.EventHandler(this.verifyItm_Click);
			// 
			// dwnldChangesItm
			// 
			this.dwnldChangesItm.Index = 3;
			this.dwnldChangesItm.Text = "&Download Changes";
			this.dwnldChangesItm.Click += new System.EventHandler(this.dwnldChangesItm_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 4;
			this.menuItem4.Text = "-";
			// 
			// emuOptions
			// 
			this.emuOptions.Index = 5;
			this.emuOptions.Text = "O&ptions...";
			this.emuOptions.Click += new System.EventHandler(this.emuOptions_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 4;
			this.menuItem8.Text = "F&uel";
			// 
			// adjustFuelMain
			// 
			this.adjustFuelMain.Text = "&Adjust Fuel...";
			this.adjustFuelMain.Click += new System.EventHandler(this.adjustFuelMain_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.TabIndex = 0;
			this.tabControl1.Resize += new System.EventHandler(this.tabControl1_Resize);
			this.tabControl1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tabControl1_MouseUp);
			// 
			// status
			// 
			this.status.Name = "status";
			this.status.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
				this.ostrichStatus});
			this.status.ShowPanels = true;
			this.status.TabIndex = 1;
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// child
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.status);
			this.Menu = this.mainMenu1;
			this.Name = "child";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.child_Closing);
			this.Resize += new System.EventHandler(this.child_Resize);
			((System.ComponentModel.ISupportInitialize)(this.ostrichStatus)).EndInit();
			this.ResumeLayout(false);
		}

		//a fuel and an ignition page per map, then the parameter page
		private void setupTabs(HondaEcu ecu)
		{
			int i;
			lastnacol = ecu.getLastNaCol();
			// two pages for each map the rom reports.
			pages = new GridPage[ecu.getNumMaps()*2];
			for(i = 0; i < pages.Length/2; i++)
			{
				pages[i*2] = new GridPage("Fuel " + (i+1), x, y, 0, i);
				pages[i*2].CellChanged += new EventHandler(fuelPage_CellChanged);
				pages[i*2+1] = new GridPage("Ignition " + (i+1), x, y, 1, i);
				pages[i*2+1].CellChanged += new EventHandler(ignPage_CellChanged);
			}
			for(i = 0; i < pages.Length; i++)
			{
				// each page is filled before it joins the tab control.
				fillMap(pages[i], i/2, i%2);
				pages[i].addExtraContext();
				// column inserts from the grid are enabled only when Common.isMatch pairs the rom
				// type with "dev".
				if(Common.isMatch("dev", ecu.getType(), false))
					pages[i].enableInsertColumn();
				pages[i].setLastNaCol(lastnacol);
				tabControl1.Controls.Add(pages[i]);
			}
			tabControl1.Controls.Add(paramPage);
			paramPage.CellChanged += new EventHandler(paramPage_CellChanged);
			tabs = pages.Length + 1;

			boostEff = new System.Windows.Forms.MenuItem[1];
			boostEff[0] = new System.Windows.Forms.MenuItem("&Boost Efficiency...", new EventHandler(boostEff_Click));
			adjustFuel = new System.Windows.Forms.MenuItem[2];
			adjustFuel[0] = adjustFuelMain;
			adjustFuel[1] = boostEff[0];
			menuItem8.MenuItems.AddRange(adjustFuel);
		}

		private void importCsv_Click(object sender, EventArgs e)
		{
			GridPage page = null;
			OpenFileDialog ofd = null;
			StreamReader sr = null;
			// a selected tab that is no GridPage does nothing.
			page = tabControl1.SelectedTab as GridPage;
			if(page == null)
				return;
			ofd = new OpenFileDialog();
			ofd.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
			if(ofd.ShowDialog() == DialogResult.OK)
			{
				sr = new StreamReader(ofd.FileName);
				inputCsv(sr, page);
				sr.Close();
			}
		}

		private void displayEmulationStatus()
		{
			// runs on its own thread, polling the shared counter every 20 ms until senddone is set
			// or the dialog reports 100%.
			ProgressDialog pd = new ProgressDialog(emulationLabel, counter[1]);
			pd.Visible = true;
			while(!senddone)
			{
				// a total of 0 or 1 is replaced by 2 in the shared array; that pass keeps the
				// dialog's old maximum.
				if(counter[1] > 1)
					pd.setMax(counter[1]);
				else
					counter[1] = 2;
				pd.setValue(counter[0]);
				if(pd.getPercent() >= 100)
					break;
				System.Threading.Thread.Sleep(20);
			}
			pd.Visible = false;
			pd = null;
		}

		private void fillMap(GridPage page, int index, int mode)
		{
			int x;
			int y;
			string label = null;	
			Map map = null;
			double mapval;

			// mode 0 reads the fuel map and mode 1 the ignition map; if the rom returns no map the
			// page stays as it is.
			if(mode == 0)
				map = vtrom.getFuelMap(index);
			if(mode == 1)
				map = vtrom.getIgnitionMap(index);

			if(map != null)
			{
				if(mode == 0)
				{
					for(x = 0; x < vtrom.getWidth(); x++)
					{
						for(y = 0; y < vtrom.getHeight(); y++)
						{
							mapval = map.getVal(x, y);
							page.setValue(x, y, mapval);
							setCellColor(page, x, y, mapval, 0);
						}
					}
				}
				if(mode == 1)
				{
					for(x = 0; x < vtrom.getWidth(); x++)
					{
						for(y = 0; y < vtrom.getHeight(); y++)
						{
							mapval = map.getVal(x, y);
							page.setValue(x, y, mapval);
							setCellColor(page, x, y, mapval, 1);
						}
					}
				}

				for(x = 0; x < vtrom.getWidth(); x++)
				{
					label = vtrom.getColHeader(0, x);
					page.setColumnHeader(x,label);
				}
					
				// the first map's two pages take their row headers from the rom's set index+2,
				// that is set 2; other maps use their own index.
				if(page == pages[0] || page == pages[1])
					index+=2;
				for(y = 0; y < vtrom.getHeight(); y++)
				{
					label = vtrom.getRowHeader(index, y);
					page.setRowHeader(y,label);
				}
				page.setupGraph();
			}
		}

		private void fuelPage_CellChanged(object sender, EventArgs e)
		{
			GridPage page = (GridPage)sender;
			// the map index is the sender's place among the fuel pages.
			for(int i = 0; i < pages.Length/2; i++)
			{
				if(page == pages[i*2])
					changeCell(page, i, e, 0);
			}
		}

		//a fuel multiplier typed on the parameter page (column, map): the rom takes it and the map's fuel page shows it
		private void paramPage_CellChanged(object sender, EventArgs e)
		{
			int col = ((SimpleGrid.CellEvent)e).Column;
			int map = ((SimpleGrid.CellEvent)e).Row;
			addByteChange(vtrom.setMultiplierEx(map, col, paramPage.getGridValue(col, map)));
			// fuel bytes are decoded through the column multipliers, so the whole fuel page is
			// refilled after a multiplier change.
			fillMap(pages[map*2], map, 0);
		}

		private void ignPage_CellChanged(object sender, EventArgs e)
		{
			GridPage page = (GridPage)sender;
			for(int i = 0; i < pages.Length/2; i++)
			{
				if(page == pages[i*2+1])
					changeCell(page, i, e, 1);
			}
		}

		private void changeCell(GridPage page, int index, EventArgs e, int mode)
		{
			int x;
			int y;
			double val;
			ByteChange bc = null;
			SimpleGrid.CellEvent ec = null;
			Map tm = null;
			x = ((SimpleGrid.CellEvent)e).Column;
			y = ((SimpleGrid.CellEvent)e).Row;
			val = page.getValue(x, y);
			pages_CellChanged(page, (SimpleGrid.CellEvent)e);
			if(mode == 0)
			{
				// the rom encodes the value and returns the ByteChange for it, or null.
				bc = vtrom.setFuelCellEx(x, y, val, index);
				tm = vtrom.getFuelMap(index);
			}
			else
			{
				bc = vtrom.setIgnitionCellEx(x, y, val, index);
				tm = vtrom.getIgnitionMap(index);
			}
			// a null result on a fuel page above 1.5 raises that column's multiplier by one and
			// re-encodes the column; a null on an ignition page, or at 1.5 or less, writes nothing
			// and leaves the typed value shown.
			if(bc == null && mode == 0)
			{
				if(val > 1.5)
				{
					int nm = vtrom.getFuelMap(index).getIntMultipliers()[x]+1;
					addByteChange(vtrom.setMultiplierEx(index, x, nm));
					paramPage.setGridValue(x, index, nm);
					for(int i = 0; i < vtrom.getHeight(); i++)
					{
						// each cell of the column is nudged by .01 and sent through changeCell
						// again; if a write still returns null the multiplier rises once more.
						page.setValue(x,i,page.getValue(x,i)+.01);
						ec = new SimpleGrid.CellEvent();
						ec.Row = i;
						ec.Column = x;
						changeCell(page, index, ec, mode);
					}
				}
			}
			else
			{
				addByteChange(bc);
				// the page shows the value read back from the rom, so rounding by the encoding
				// appears at once.
				val = tm.getVal(x, y);
				setCellColor(page, x,y, val, mode);
				page.setValue(x, y, val);
			}
		}


		private void tabControl1_Resize(object sender, EventArgs e)
		{
		}

		private void tabControl1_MouseUp(object sender, MouseEventArgs e)
		{
		}

		private void textBox1_Leave(object sender, EventArgs e)
		{
		}

		private void menuItem2_Click(object sender, EventArgs e)
		{
			GridPage page = tabControl1.SelectedTab as GridPage;
			if(page != null)
				page.callCopy();
		}

		private void pasteItem_Click(object sender, EventArgs e)
		{
			GridPage page = tabControl1.SelectedTab as GridPage;
			if(page != null)
				page.callPaste();
		}
		
		private void resetOstrichLabel()
		{
			// old prefixes are stripped first so repeated calls never stack them.
			Text = Text.Replace("LIVE EDITING - ", "").Replace("OSTRICH - ", "");
			ostrichStatus.Text = "Ostrich session ended";
			if(liveedit && emulating)
			{
				Text = "LIVE EDITING - " + Text;
				ostrichStatus.Text = "Ostrich connected: Live Editing";
			}
			else if(!liveedit && emulating)
			{
				Text = "OSTRICH - " + Text;
				ostrichStatus.Text = "Ostrich connected: Manual Download";
			}

		}

		private bool putRom(string lbl)
		{
			byte[] file = null;
			bool wrote;
			int length;
			int[] newcounter = null;
			Thread emuThd = null;
			file = vtrom.getFile();
			length = vtrom.getLength();
			// counter is made on first use; otherwise only its progress is reset.
			if(counter == null || counter.Length < 2)
			{
				newcounter = new int[2];
				newcounter.Initialize();
				this.counter = newcounter;
			}
			else
				counter[0] = 0;
			// the total for the progress dialog comes from the emulator for this file.
			counter[1] = emulator.getNumIterations(file);
			this.emulationLabel = lbl;
			senddone = false;
			emuThd = new Thread(new ThreadStart(displayEmulationStatus));
			emuThd.Start();
			// the write blocks this thread while the progress thread polls counter.
			wrote = emulator.writeInitialBlock(file, 0, counter);
			senddone = true;
			// after a full image write the queued single bytes are already part of it, so the
			// queue is dropped.
			if(wrote)
				emuqueue.Clear();
			else
				MessageBox.Show("An error occured while writing data to the emulator", "TALDETEC");
			return wrote;
		}

		private void inputCsv(System.IO.StreamReader sr, GridPage page)
		{
			int map = 0;
			int mode = 0;
			int y;
			double val;
			string line;
			string[] tokens;
			char[] delim;
			Map t = null;
			SimpleGrid.CellEvent e = null;
			// a page not found here leaves map 0 and mode 0.
			for(int i = 0; i < pages.Length/2; i++)
			{
				if(pages[i*2] == page)
				{
					map = i;
					mode = 0;
					break;
				}
				if(pages[i*2+1] == page)
				{
					map = i;
					mode = 1;
					break;
				}
			}
			// only the first delimiter is set; the rest stay '\0', which Split also treats as a
			// separator.
			delim = new char[Module.CSV_DELIMS];
			delim.Initialize();
			delim[0] = ',';
			line = sr.ReadLine();
			// rows past the map's height and columns past its width are ignored; short lines fill
			// fewer cells.
			for(y = 0; y < vtrom.getHeight() && line != null; y++)
			{
				tokens = line.Split(delim);
				for(int x = 0; x < vtrom.getWidth() && x < tokens.Length; x++)
				{
					//an entry that is no number is left out
					if(!System.Double.TryParse(tokens[x], out val))
						continue;
					// each value is scaled by 1.0001 before changeCell encodes it, so 3.0 is
					// written as 3.0003.
					page.setValue(x, y, 1.0001*val);
					e = new SimpleGrid.CellEvent();
					e.Column = x;
					e.Row = y;
					changeCell(page, map, e, mode);
				}
				line = sr.ReadLine();
			}
			page.Refresh();
		}

		private void viewGraph_Click(object sender, EventArgs e)
		{
			// each click flips every page between table and graph; viewTable_Click calls this, so
			// either item toggles.
			if(viewTable.Checked == true)
			{
				viewGraph.Checked = true;
				viewTable.Checked = false;
				for(int i = 0; i < pages.Length; ++i)
				{
					if(pages[i] != null)
						pages[i].changeView(false);
				}
			}
			else
			{
				viewGraph.Checked = false;
				viewTable.Checked = true;
				for(int i = 0; i < pages.Length; ++i)
				{
					if(pages[i] != null)
						pages[i].changeView(true);
				}
			}
		}

		private void viewTable_Click(object sender, EventArgs e)
		{
			viewGraph_Click(null, null);
		}

		private void child_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{	
			Form f = null;
			// the emulator is closed and dropped before the tracked forms are closed and the
			// script is told.
			if(emulator != null)
				emulator.closeAll();
			emulator = null;
			while(childforms.Count > 0)
			{
				f = (Form)childforms.Dequeue();
				f.Close();
			}
			fireScriptEvent(sender, "OnChildClosing", new EventArgs());
			GC.Collect();
		}

		private void emu_disconnect(object sender, EventArgs e)
		{	
			if(emulating)
			{	
				// emulating is true here, so the call ends the session; findcon is set after it so
				// emu_reconnect knows to restart.
				menuItem3.Text = "end";
				menuItem3_Click(null, null);
				ostrichStatus.Text = "Ostrich Disconnected: Searching...";
				findcon = true;
			}
		}

		private void emu_reconnect(object sender, EventArgs e)
		{	
			if(findcon)
			{	
				ostrichStatus.Text = "Ostrich Found!";	
				// emulating is false here, so the call tries to start a session; findcon is
				// cleared only after it, so a failed attempt shows no message.
				menuItem3.Text = "";
				menuItem3_Click(null, null);
				findcon = false;
			}
		}
	
		private void showLogger(Form logger)
		{
			// the Datalog item stays disabled until this logger closes.
			logItem.Enabled = false;
			childforms.Enqueue(logger);
			logger.MdiParent = MdiParent;
			logger.Closed += new EventHandler(logger_Close);
			fireScriptEvent(logger, "OnDataloggerCreated", new EventArgs());
			logger.Show();
			fireScriptEvent(logger, "OnDataloggerOpened", new EventArgs());
		}

		private void logger_Close(object sender, EventArgs e)
		{	
			logItem.Enabled = true;
		}

		private void logItem_Click(object sender, EventArgs e)
		{	
			string romtype = null;
			DataLogForm logger = null;
			DataLogForm logger2 = null;
			romtype = vtrom.getType();
			// these three exact type strings get Vt0Logger(false, this); other roms with more than
			// one map get Vt0Logger(this), the rest Obd0Logger.
			if(romtype.Equals("Jdm Pr3 dev") || romtype.Equals("Jdm Pw0 dev") || romtype.Equals("Euro Pw0 dev"))
			{
				logger2 = new Vt0Logger(false, this);
				showLogger(logger2);
			}
			else
			if(vtrom.getNumMaps() > 1)
			{	
				logger2 =  new Vt0Logger(this);
				showLogger(logger2);
			}
			else
			{	
				logger = new Obd0Logger(this);
				showLogger(logger);
			}
		}

		private void verifyItm_Click(object sender, EventArgs e)
		{
			int i;
			int length;
			Thread readThd = null;
			bool differs;
			byte[] emufile = null;
			byte[] file = null;
			// does nothing outside a session.
			if(emulating)
			{
				file = vtrom.getFile();
				length = vtrom.getLength();
				if(counter == null)
					counter = new int[2];
				if(counter != null)
				{
					counter[0] = 0;
					// the progress total is length/255, e.g. 128 for a 32768-byte image.
					counter[1] = length/255;
				}
				senddone = false;
				emulationLabel = "Reading from Ostrich...";
				readThd = new Thread(new ThreadStart(displayEmulationStatus));
				readThd.Start();
				// the whole image is read back on this thread; null means no answer, and the
				// progress thread is joined before either message.
				emufile = emulator.readBlock(0, length, counter);
				senddone = true;
				if(emufile == null)
				{
					readThd.Join();
					MessageBox.Show("The Ostrich did not answer.", "TALDETEC");
					return;
				}
				differs = false;
				int lastdiff = 0;
				// lastdiff keeps the highest differing offset, shown as the message caption.
				for(i = 0; i < length; i++)
				{
					if(file[i] != emufile[i])
					{
						lastdiff = i;
						differs = true;
					}
				}
				readThd.Join();
				if(differs)
					MessageBox.Show("The ostrich ROM is NOT the same.", lastdiff.ToString());
				else
					MessageBox.Show("The ROMs are the same", "TALDETEC");
			}
		}

		private void putItm_Click(object sender, EventArgs e)
		{
			putRom("Writing ROM to Ostrich...");
		}

		private void dwnldChangesItm_Click(object sender, EventArgs e)
		{
			Thread queueThd = null;
			// only in manual mode and when no queue thread runs; emusending is set here, before
			// the thread starts, so a fast second click is ignored.
			if(!emusending && !liveedit)
			{
				emusending = true;
				queueThd = new Thread(new ThreadStart(writeEmuQueue));
				queueThd.Start();
			}
		}

		//sends the queued byte changes to the Ostrich
		private void writeEmuQueue()
		{
			CharWrapArray cc = null;
			emusending = true;
			while(emulating && emuqueue.Count > 0)
			{
				// a change is dequeued only after its write succeeds, so a failed one stays first
				// for the next download; the loop also stops when the session ends.
				cc = (CharWrapArray)emuqueue.Peek();
				if(!emulator.writeHiddenBlock(cc.getChars(), cc.getLocation(), null))
					break;
				emuqueue.Dequeue();
			}
			emusending = false;
		}

		//starts the Ostrich session on the port set in the emulation options, or ends it
		private void menuItem3_Click(object sender, EventArgs e)
		{
			AppSettings reg = null;
			if(emulating)
			{
				emulating = false;
				emulator.close();
				menuItem3.Text = "&Start Session";
			}
			else
			{
				reg = new AppSettings();
				// live editing is off only when the stored setting is exactly "false".
				liveedit = !Common.getParam("emuLiveEdit", reg).Equals("false");
				emulating = emulator.testConnect(Common.getParam("emuPort", reg));
				if(emulating)
					menuItem3.Text = "&End Session";
				else if(!findcon)
					MessageBox.Show("No Ostrich answered on " + Common.getParam("emuPort", reg), "TALDETEC");
			}
			resetOstrichLabel();
		}

		private void emuOptions_Click(object sender, EventArgs e)
		{
			RtpOptions options = new RtpOptions();
			options.ShowDialog();
			// taken from the dialog whichever button closed it.
			liveedit = options.liveEdit.Checked;
			resetOstrichLabel();
		}

		private void child_Resize(object sender, EventArgs e)
		{
			Size size = Size;
			ostrichStatus.Width = size.Width - 30;
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
		}

		private void autoTuneOp_Click(object sender, EventArgs e)
		{
			AutotuneOptions options = new AutotuneOptions();
			options.ShowDialog();
		}

		private void adjustFuelMain_Click(object sender, EventArgs e)
		{
			AdjustFuel adjust = new AdjustFuel();
			adjust.setInjectors(240);
			adjust.setEngine(1595);
			// the injector and engine numbers are passed to the dialog as they stand; the fuel
			// maps are scaled only on OK.
			if(adjust.ShowDialog() == DialogResult.OK)
				scaleFuelMaps(adjust.getFactor());
		}

		private void boostEff_Click(object sender, EventArgs e)
		{
			BoostEff boost = null;
			SimpleGrid.CellEvent ce = null;
			boost = new BoostEff();
			ce = new SimpleGrid.CellEvent();
			if(boost.ShowDialog() == DialogResult.OK)
			{
				double newval;
				double percent = boost.getPercentage()/100.0;
				for(int map = 0; map < pages.Length/2; map++)
					for(int col = lastnacol+1; col < vtrom.getWidth(); col++)
						for(int row = 0; row < vtrom.getHeight(); row++)
						{
							ce.Column = col;
							ce.Row = row;
							// each column after lastnacol is rebuilt from column lastnacol of the
							// same row plus .565 times percent times the column header: with 20%,
							// a base of 10 and header 50, 10 + .565*0.2*50 = 15.65.
							newval = pages[map*2].getValue(lastnacol, row) + .565*percent*pages[map*2].getColumnHeaderDbl(col);
							pages[map*2].setValue(col, row, newval);
							changeCell(pages[map*2], map, ce, 0);
						}
				Refresh();
			}
		}

	}
}
