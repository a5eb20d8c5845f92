/*
 * Shows a small fixed dialog that asks for a password and masks what is typed with '*'. Pressing
 * OK, or Enter through AcceptButton, copies the box's text into magic and hides the form; getText
 * then hands back that copy.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace zaldaria
{
	/// <summary>
	/// This is a very simple form for password entry.
	///	It makes a new form to enter the text into.
	/// </summary>
	public class PwBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox PassBox;		// textbox to hold the data in
		private System.Windows.Forms.Button OkButton;		// ok button to attach it

		private string magic;								// what will be returned for the pw
		private System.ComponentModel.Container components;	// required

		public PwBox()
		{
			InitializeComponent();
		}

		public string getText()
		{
			// This is null until OK has been clicked, because magic is set only in OkButton_Click.
			return magic;
		}

		#region Windows Form Designer generated code

		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.PassBox = new System.Windows.Forms.TextBox();
			this.OkButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(32, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(232, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Enter the password:";
			// 
			// PassBox
			// 
			this.PassBox.Location = new System.Drawing.Point(40, 64);
			this.PassBox.Name = "PassBox";
			this.PassBox.PasswordChar = '*';
			this.PassBox.Size = new System.Drawing.Size(232, 20);
			this.PassBox.TabIndex = 1;
			this.PassBox.Text = "";
			this.PassBox.WordWrap = false;
			this.PassBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Text1KeyPress);
			// 
			// OkButton
			// 
			this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkButton.Location = new System.Drawing.Point(168, 112);
			this.OkButton.Name = "OkButton";
			this.OkButton.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.OkButton.Size = new System.Drawing.Size(104, 24);
			this.OkButton.TabIndex = 2;
			this.OkButton.Text = "OK";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// PwBox
			// 
			this.AcceptButton = this.OkButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(314, 152);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.PassBox);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PwBox";
			this.Text = "Password Entry";
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		#endregion

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			magic = PassBox.Text;
			Hide();
		}

		private void Text1KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

	}
}
