/*
 * Dialog that asks for a CEL code number to disable. OK parses the box with ParamPage.getBoxVal
 * into code and sets DialogResult to OK, while Cancel or closing the form only hides it. getCode
 * returns -2 unless OK was clicked, so a cancel can be told apart from an entry.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace zaldaria
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public partial class AddCode : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.Button okbutton;
		private int code;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AddCode()
		{
			// -2 marks that no code was entered; only okbutton_Click replaces it.
			code=-2;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		public int getCode() 
		{
			int temp;
			temp=code;
			return temp;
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
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.cancel = new System.Windows.Forms.Button();
			this.okbutton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(264, 40);
			this.label1.TabIndex = 0;
			this.label1.Text = "Type in the number of the CEL code you want to disable. It will be added to the l" +
				"ist of disabled CEL codes.";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(16, 80);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(264, 20);
			this.textBox1.TabIndex = 1;
			this.textBox1.Text = "";
			this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
			this.textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
			this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(80, 128);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(96, 32);
			this.cancel.TabIndex = 2;
			this.cancel.Text = "Cancel";
			this.cancel.Click += new System.EventHandler(this.cancel_Click);
			// 
			// okbutton
			// 
			this.okbutton.Location = new System.Drawing.Point(184, 128);
			this.okbutton.Name = "okbutton";
			this.okbutton.Size = new System.Drawing.Size(96, 32);
			this.okbutton.TabIndex = 3;
			this.okbutton.Text = "OK";
			this.okbutton.Click += new System.EventHandler(this.okbutton_Click);
			// 
			// AddCode
			// 
			this.AcceptButton = this.okbutton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(296, 174);
			this.Controls.Add(this.okbutton);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddCode";
			this.Text = "Add CEL Code Disable";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.AddCode_Closing);
			this.Load += new System.EventHandler(this.AddCode_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void AddCode_Load(object sender, System.EventArgs e)
		{
		
		}

		private void okbutton_Click(object sender, System.EventArgs e)
		{
			code=ParamPage.getBoxVal(textBox1);
			// Setting DialogResult closes the dialog when it is shown modally.
			this.DialogResult=DialogResult.OK;
		}

		private void cancel_Click(object sender, System.EventArgs e)
		{
			this.Visible=false;
		}

		private void AddCode_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing goes through the cancel path, which only hides the form and leaves code
			// unchanged.
			this.cancel_Click(null,null);
		}

		private void textBox1_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		private void textBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		private void textBox1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Only digits and backspace (character 8) reach the box. Any other key, for example
			// 'a', is marked handled and is not inserted.
			if(e.KeyChar<'0'||e.KeyChar>'9') 
			{
				if(e.KeyChar!=8) //backspace
				{
					e.Handled=true;
				}
			}
		}
	}
}
