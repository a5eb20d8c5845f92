using System;
using System.ComponentModel;
using System.Windows.Forms;

using RomRep;
using Table;

namespace zaldaria
{
	public partial class Form1 : System.Windows.Forms.Form
	{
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
			openFiles(fname);
			scriptManager = new ScriptManager();
			scriptManager.MdiParent = this;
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
		
		unsafe private sbyte* stringToChar(string str)
		{
			int i, length;
			sbyte *temp;

			length = str.Length;
			temp = (sbyte*)MemAlloc((uint)(length+1));

			for(i=0; i<length; i++)
			{
				temp[i] = (sbyte)str[i];
			}
			
			//cstyle string ending
			temp[length] = 0;

			return temp;
		}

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
			Form active = null;
			active = this.ActiveMdiChild;

			if(active == null)
			{
				return;
			}

			ch = active as child;
			if(ch == null)
			{
				return;
			}
			save(ch.getFileName(), ch.getFileLength());			
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			About ab = null;
			ab = new About();
			ab.ShowDialog();
			ab = null;
		}

		private void openNgLogger_Click(object sender, System.EventArgs e)
		{
			Obd0Logger obd=null;
			obd = new Obd0Logger(null);
			obd.MdiParent = this;
			obd.Visible = true;
		}

		private void openLog_Click(object sender, System.EventArgs e)
		{
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			About ab = null; 
			ab = new About();
			ab.ShowDialog();
		}

		private void scriptManage_Click(object sender, System.EventArgs e)
		{
			scriptManager.Visible = true;			
		}

	}//end cless
}//end namesapces
