/*
 * Runs the MDI main window, which opens ROM files into child windows and saves them back. To open
 * a file, it first asks Engine.getRom to recognize it, then asks the script manager's scripts. The
 * parameter page comes either from a script or from the ECU's type string. Each new window is
 * registered with the script manager so that matching scripts attach to it. Save and Save As write
 * the active window's buffer to disk, and the About dialog is shown modally when the window loads.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

using RomRep;

namespace zaldaria
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created by the file-name constructor and shared by every ROM window opened afterwards.
		/// </summary>
		protected ScriptManager scriptManager;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem openMenu;
		private System.Windows.Forms.MenuItem saveItem;
		private System.Windows.Forms.MenuItem fileMenu;
		private System.Windows.Forms.MenuItem windowMenu;
		private System.Windows.Forms.MenuItem saveAsItem;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.MenuItem openNgLogger;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem openLog;
		
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem scriptManage;
		
		private System.ComponentModel.Container components = null;

		public Form1(string[] fname)
		{
			InitializeComponent();
			// Must exist before openFiles runs, because that method asks it about unrecognized
			// files and registers each new window with it.
			scriptManager = new ScriptManager();
			scriptManager.MdiParent = this;
			openFiles(fname);
		}

		public Form1()
		{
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

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.fileMenu = new System.Windows.Forms.MenuItem();
			this.openMenu = new System.Windows.Forms.MenuItem();
			this.saveItem = new System.Windows.Forms.MenuItem();
			this.saveAsItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.openNgLogger = new System.Windows.Forms.MenuItem();
			this.openLog = new System.Windows.Forms.MenuItem();
			this.scriptManage = new System.Windows.Forms.MenuItem();
			this.windowMenu = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.fileMenu,
				this.menuItem1,
				this.windowMenu,
				this.menuItem3});
			// 
			// fileMenu
			// 
			this.fileMenu.Index = 0;
			this.fileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.openMenu,
				this.saveItem,
				this.saveAsItem});
			this.fileMenu.Text = "&File";
			// 
			// openMenu
			// 
			this.openMenu.Index = 0;
			this.openMenu.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.openMenu.Text = "&Open...";
			this.openMenu.Click += new System.EventHandler(this.openMenu_Click);
			// 
			// saveItem
			// 
			this.saveItem.Index = 1;
			this.saveItem.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.saveItem.Text = "&Save";
			this.saveItem.Click += new System.EventHandler(this.saveMenu_Click);
			// 
			// saveAsItem
			// 
			this.saveAsItem.Index = 2;
			this.saveAsItem.Text = "Save &As...";
			this.saveAsItem.Click += new System.EventHandler(this.saveAsItem_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.openNgLogger,
				this.openLog,
				this.scriptManage});
			this.menuItem1.Text = "&Tools";
			// 
			// openNgLogger
			// 
			this.openNgLogger.Index = 0;
			this.openNgLogger.Text = "NG Logger";
			this.openNgLogger.Click += new System.EventHandler(this.openNgLogger_Click);
			// 
			// openLog
			// 
			this.openLog.Index = 1;
			this.openLog.Text = "Open Log...";
			this.openLog.Click += new System.EventHandler(this.openLog_Click);
			// 
			// scriptManage
			// 
			this.scriptManage.Index = 2;
			this.scriptManage.Text = "Script Manager";
			this.scriptManage.Click += new System.EventHandler(this.scriptManage_Click);
			// 
			// windowMenu
			// 
			this.windowMenu.Index = 2;
			this.windowMenu.MdiList = true;
			this.windowMenu.MergeOrder = 10;
			this.windowMenu.Text = "&Window";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 3;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItem4});
			this.menuItem3.MergeOrder = 11;
			this.menuItem3.Text = "&Help";
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 0;
			this.menuItem4.Text = "&About";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Multiselect = true;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 523);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size(792, 22);
			this.statusBar1.TabIndex = 1;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 545);
			this.Controls.Add(this.statusBar1);
			this.IsMdiContainer = true;
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Text = "TALDETEC";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);
		}

		//opens each named file as a ROM window; a file of no known type is refused
		private void openFiles(string[] names)
		{
			HondaEcu ecu = null;
			ParamPage ppage = null;
			child ch = null;
			string fname;
			int len;

			for(int i = 0; i < names.Length; i++)
			{
				//the command line split on quotes leaves blank entries
				fname = names[i].Trim();
				if(fname.Length == 0)
					continue;
				// The size, cut to int, is used both for type detection and as the window's
				// length, which Save later writes back.
				len = (int)new FileInfo(fname).Length;
				ecu = Engine.getRom(fname, len);
				// The same args object goes to the scripts, so a script that opens the file may
				// also supply a parameter page, used below instead of the type-based one.
				OnOpenRomArgs ra = new OnOpenRomArgs(fname);
				if(ecu == null)
					ecu = scriptManager.OnOpenRom(ra);
				if(ecu == null)
				{
					MessageBox.Show(fname + " is not a ROM type TALDETEC knows.", "TALDETEC");
					continue;
				}
				ppage = ra.getParamPage() != null ? ra.getParamPage() : getParamPage(ecu.getType(), ecu);
				ch = new child(ecu, len, fname, ppage);
				ch.MdiParent = this;
				scriptManager.AddChild(ch);
				ch.Show();
			}
		}

		//writes the active ROM window's file, with its checksum set
		private void save(string fname, int length)
		{
			child ch = null;
			BinaryWriter bw = null;
			ch = this.ActiveMdiChild as child;
			if(ch == null)
				return;
			// FileMode.Create replaces any existing file, and only the first length bytes of the
			// window's buffer are written.
			bw = new BinaryWriter(new FileStream(fname, System.IO.FileMode.Create));
			bw.Write(ch.getFile(), 0, length);
			bw.Close();
		}

		//Menu item events
		private void openMenu_Click(object sender, System.EventArgs e)
		{
			string[] fname = null;

			openFileDialog1.Filter = "Bin files (*.bin)|*.bin|All files (*.*)|*.*";

			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				fname = openFileDialog1.FileNames;
				openFiles(fname);
			}
			GC.Collect();
		}
		
		/// <summary>
		/// The returned block holds the bytes plus a terminating zero. The caller owns it and must
		/// release it with Marshal.FreeHGlobal.
		/// </summary>
		unsafe private sbyte* stringToChar(string str)
		{
			int i, length;
			sbyte *temp;
			//in the system code page, which new string(sbyte*) reads back
			byte[] bytes = System.Text.Encoding.Default.GetBytes(str);

			length = bytes.Length;
			temp = (sbyte*)Marshal.AllocHGlobal(length+1).ToPointer();

			for(i=0; i<length; i++)
			{
				temp[i] = (sbyte)bytes[i];
			}
			
			//cstyle string ending
			temp[length] = 0;

			return temp;
		}

		/// <summary>
		/// Exact, case-sensitive string matches pick the page class. Any other type, such as "jdm
		/// pw0" in lower case, gets a plain ParamPage.
		/// </summary>
		private ParamPage getParamPage(string type, HondaEcu ecu)
		{
			ParamPage p;

			if(type.Equals("Ghd Pm6"))
			{
				p = new GhdPM6Param(ecu);
			}
			else if(type.Equals("90-91 Pm6"))
			{
				p = new PM6Param(ecu);
			}
			else if(type.Equals("JDM PW0") 
				|| type.Equals("Euro PW0") 
				|| type.Equals("Euro Pw0 dev")
				|| type.Equals("Jdm Pw0 dev"))
			{
				p = new Pw0Param(ecu);
			}
			else if(type.Equals("JDM PR3-58") 
				|| type.Equals("PR3-93") 
				|| type.Equals("JDM PR3 turbo")
				|| type.Equals("Jdm Pr3 dev"))
			{
				p = new Pr3Param(ecu);
			}
			else if(type.Equals("PR3 ITB ROM"))
			{
				p = new Pr3ITBParam(ecu);
			}
			else
			{
				p = new ParamPage();
			}
			return p;
		}

		/// <summary>
		/// Sums the first 32768 bytes and keeps the low byte; for example, a sum of 0x1234 gives
		/// 0x34. A shorter array throws on indexing.
		/// </summary>
		unsafe private int Checksum(byte[] thefile)
		{
			int i;
			int sum=0;
			for(i=0x0; i<32768; i++)
			{
				sum += thefile[i];
			}
			int n = sum%0x100;
			return n;
		}
		
		private void saveMenu_Click(object sender, System.EventArgs e)
		{
			child ch = null;
			Form active = this.ActiveMdiChild;

			if(active == null)
			{
				return;
			}

			ch = active as child;
			if(ch == null)
			{
				return;
			}
			// Save reuses the window's own name and length, so it overwrites the opened file
			// without a dialog.
			save(ch.getFileName(), ch.getFileLength());			
		}

		unsafe private void saveAsItem_Click(object sender, System.EventArgs e)
		{
			child ch = null;
			sbyte* name;
			ch = this.ActiveMdiChild as child;
			if(ch == null)
			{
				return;
			}
			saveFileDialog1.Filter = "Bin files (*.bin)|*.bin|All files (*.*)|*.*";
			saveFileDialog1.FileName = ch.getFileName();
			if(saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				save(saveFileDialog1.FileName, ch.getFileLength());
				name = stringToChar(saveFileDialog1.FileName);
				// The new name goes to the window as a native string, so later Saves target it.
				// The block is freed as soon as setFileName returns.
				ch.setFileName(name);
				Marshal.FreeHGlobal((IntPtr)name);
			}
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			About ab = new About();
			// Shown modally on load, so the main window waits until OK closes it.
			ab.ShowDialog();
			ab = null;
		}

		private void openNgLogger_Click(object sender, System.EventArgs e)
		{
			// The logger opens as its own MDI child, with a null argument rather than a ROM
			// window.
			Obd0Logger obd = new Obd0Logger(null);
			obd.MdiParent = this;
			obd.Visible = true;
		}

		//opens a log file in the log analyzer of the active ROM window
		private void openLog_Click(object sender, System.EventArgs e)
		{
			child ch = this.ActiveMdiChild as child;
			if(ch == null)
				return;
			ch.openLogAnalyzer(null);
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			About ab = new About();
			ab.ShowDialog();
		}

		private void scriptManage_Click(object sender, System.EventArgs e)
		{
			// Only shown here. The manager hides itself on a user close, so this one instance
			// stays alive with its scripts.
			scriptManager.Visible = true;			
		}

		public ScriptManager getScriptManager()
		{
			return scriptManager;
		}

	}//end cless
}//end namesapces
