/*
 * A Windows Forms window for trying out scripts: the user picks a script file, which is registered
 * with a script manager, then runs a named method from it with the form as argument. The manager
 * and its CSScript object are created once in the constructor and shared by every handler, so a
 * script must be added through the open button before execute or a check box can reach it. Check
 * boxes built here store a method string, and toggling one calls the script method that string
 * names.
 */
namespace ScriptTesting
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.TextBox path;
		private System.Windows.Forms.TextBox methodname;
		private System.Windows.Forms.Button open;
		private System.Windows.Forms.Button execute;
		private System.Windows.Forms.Button button1;
		private CSScriptLibrary.CSScript scripting;
		private zaldaria.ScriptManager manager;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public  Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // The manager is built first because scripting is read from it on the next line.
            manager = new zaldaria.ScriptManager();
			scripting = manager.CSScript;
            manager.AddChild(this,"pr3");
		}
	    /// <summary>
	    /// Adds the box to the form and registers it with the script found for method; the name
	    /// drops spaces from caption and appends a random number from 0 to 99, so "Run Now" might
	    /// become "RunNow42".
	    /// </summary>
	    public void CreateCheckBox(string caption,int x, int y, string method) 
		{
			NewCheckBox c = new NewCheckBox();
			Random rand=new Random();
			c.Method=method;
			c.Location = new Point(x, y);
			c.Size = new Size(128, 16);
			c.Text = caption;
			c.Name = caption.Replace(" ","") + rand.Next(100).ToString();
			c.CheckedChanged += new EventHandler(this.checkBoxes_CheckedChanged);
			this.Controls.Add(c); 
			scripting.getScript(method).addControl(c); 		
		}
		public void AddObject(Control [] con,string scr)
		{
            CSScriptLibrary.Script checker;
			foreach(Control ctrl in con)
			{
				this.Controls.Add(ctrl);
                checker = manager.CSScript.getScript(scr);
                if (checker != null) checker.addControl(ctrl);
			}
		}
		/// <summary>
		/// Unlike the overload above, the box is returned without being added to the form or to any
		/// script.
		/// </summary>
		public Control CreateCheckBox(int x, int y, string method) 
	
		{
			NewCheckBox c = new NewCheckBox();
			Random rand=new Random();
			c.Method=method;
			c.Location = new Point(x, y);
			c.Size = new Size(128, 16);
			c.Text = "test";
			c.Name = "test" + rand.Next(100).ToString();
			c.CheckedChanged += new EventHandler(this.checkBoxes_CheckedChanged);
			return c ; 
		}
	

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.path = new System.Windows.Forms.TextBox();
			this.methodname = new System.Windows.Forms.TextBox();
			this.open = new System.Windows.Forms.Button();
			this.execute = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// path
			// 
			this.path.Location = new System.Drawing.Point(16, 24);
			this.path.Name = "path";
			this.path.Size = new System.Drawing.Size(232, 20);
			this.path.TabIndex = 0;
			this.path.Text = "Script path";
			// 
			// methodname
			// 
			this.methodname.Location = new System.Drawing.Point(16, 72);
			this.methodname.Name = "methodname";
			this.methodname.Size = new System.Drawing.Size(232, 20);
			this.methodname.TabIndex = 1;
			this.methodname.Text = "ScriptMain";
			// 
			// open
			// 
			this.open.Location = new System.Drawing.Point(256, 24);
			this.open.Name = "open";
			this.open.Size = new System.Drawing.Size(40, 24);
			this.open.TabIndex = 2;
			this.open.Text = "...";
			this.open.Click += new System.EventHandler(this.open_Click);
			// 
			// execute
			// 
			this.execute.Location = new System.Drawing.Point(256, 72);
			this.execute.Name = "execute";
			this.execute.Size = new System.Drawing.Size(72, 24);
			this.execute.TabIndex = 3;
			this.execute.Text = "execute";
			this.execute.Click += new System.EventHandler(this.execute_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(56, 104);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(96, 24);
			this.button1.TabIndex = 4;
			this.button1.Text = "button1";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(376, 134);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.button1,
																		  this.execute,
																		  this.open,
																		  this.methodname,
																		  this.path});
			this.Name = "Form1";
			this.Text = "Execute";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		private void open_Click(object sender, System.EventArgs e)
		{
			if (this.openFileDialog1.ShowDialog() != DialogResult.OK) return;
			this.path.Text = openFileDialog1.FileName;
			manager.AddScript(this.path.Text);
		}

		private void execute_Click(object sender, System.EventArgs e)
		{
			manager.Visible = true;
			object [] parameters=new object[1];
        parameters[0] = new object[4];
			foreach (CSScriptLibrary.Script s in scripting.Scripts)
			{
				// Only scripts whose Path exactly equals the full path of the text box run, each
				// receiving the form twice.
				if (s.Path.Equals(System.IO.Path.GetFullPath(this.path.Text))) s.ExecuteMethod(this, methodname.Text, new object[] {this, this});
			}
		}
		private void checkBoxes_CheckedChanged(object sender, System.EventArgs e)
		{
		NewCheckBox ckb=(NewCheckBox)sender;
		object [] invokeparam=new object[2];
		invokeparam[0]=this;
		invokeparam[1]=ckb;

        // The same Method string yields both the script and, through getMethod, the method name.
        CSScriptLibrary.Script feedback = scripting.getScript(ckb.Method);
        feedback.ExecuteMethod(this, CSScriptLibrary.CSScript.getMethod(ckb.Method), invokeparam);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			int a=222;
			object b=a;
			int c=(int)b;
		}
	}
}
