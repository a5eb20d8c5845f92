/*
 * Shows a fixed-size dialog with two text labels and an OK button. It has no control box and stays
 * on top, and OK or Enter closes it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace zaldaria
{
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label2;
		private System.ComponentModel.Container components = null;

		public About()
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
		/// <summary>
		/// AcceptButton wires Enter to the OK button's Click handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(40, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(432, 96);
			this.label1.TabIndex = 0;
			this.label1.Text = "TALDETEC 2.0 is copyright Sam Archer 2004 and 2005\n\nTALDETEC was written using native C++, " +
				"C++ .NET, and C#.\n\nBy using TALDETEC or anything else created by me you agree to ass" +
				"ume all responsibility for anything and everything that may happen to you, your" +
				" car, or anything else in your entire life.";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(376, 376);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(120, 32);
			this.button1.TabIndex = 1;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 120);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(488, 272);
			this.label2.TabIndex = 2;
			this.label2.Text = "If you are interested in the newest features, read the testing readme in the TALDETEC zip file.\n\n" +
				"The Grid control is a modified version of the SimpleGrid control which is freely available.\n" +
				"The graph control is copyright 2005 Alex Turner from pgmfi (Thank you very much).\n" +
				"All obd0 VTEC datalogging code is an implementation of the code tuner1/tuner2 posted on pgmfi.org.\n\n" +
				"If you use and like TALDETEC please feel free to contribute money (via paypal at samarcher@mail.example) or car parts to compensate for my time and effort in writing this application and the ECU code that goes with it. I could really use an obd0 vtec ecu so I could test my own code. \n\n" +
				"If you are interested in contributing time and effort and have some coding skills e-mail me at samarcher@mail.example. I can find plenty for you to do. If you want to test code, e-mail me. If you want to help me write an FAQ type document, e-mail me. If you have any questions about TALDETEC post in the TALDETEC forum on pgmfi or on my forums at samarcher.example/forum.\n\n" +
				"I want to hear from you. If you use or have used TALDETEC please e-mail me and tell me how it went. I want to hear it all: good, bad, and ugly. I especially want to hear from you if you used the boost code. The more feedback I get, the better TALDETEC and the associated ECU code will be. \n\n" +
				"Thank you Chris Walker.";
			// 
			// About
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(514, 424);
			this.ControlBox = false;
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MinimizeBox = false;
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.Text = " About TALDETEC 2.0";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		private void button1_Click(object sender, System.EventArgs e)
		{
			//closing (not only hiding) the modal box gives the main window back under mono
			this.Close();
		}
	}
}
