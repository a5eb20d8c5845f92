/*
 * A small fixed dialog asks for a boost efficiency percentage, prefilled with 100, and keeps the
 * parsed number for the caller to read with getPercentage after ShowDialog returns OK. OK parses
 * the box into perc, and an entry that is not a number turns the result into Cancel, so the caller
 * skips its adjustment.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace zaldaria
{
	public class BoostEff : Form
	{
		/// <summary>
		/// Set by TryParse when OK is pressed; a failed parse sets it to 0 and the dialog reports
		/// Cancel.
		/// </summary>
		protected float perc;
		public float getPercentage()
		{
			return perc;
		}
		
		
		private Button ok;
		private Button cancel;
		private LabeledText lt;
		private Label label1;
		private Container components;
		
		public BoostEff()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Placed so its 208-wide box ends at 24 + 208 = 232, where the "%" label starts.
			lt = new LabeledText("Boost Efficiency:", "Put in a decimal percentage", 208, 1);
			lt.Location = new System.Drawing.Point (24, 32);
			lt.Name = "lt";
			lt.TabIndex = 0;
			lt.setText("100");
			Controls.Add(lt);
			
			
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
		
		private void InitializeComponent()
		{
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// ok
			// 
			this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ok.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ok.Location = new System.Drawing.Point(200, 96);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(80, 24);
			this.ok.TabIndex = 1;
			this.ok.Text = "OK";
			this.ok.Click += new System.EventHandler(this.ok_Click);
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancel.Location = new System.Drawing.Point(120, 96);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(72, 24);
			this.cancel.TabIndex = 2;
			this.cancel.Text = "Cancel";
			this.cancel.Click += new System.EventHandler(this.cancel_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(232, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(24, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "%";
			// 
			// BoostEff
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 126);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.ok);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "BoostEff";
			this.ShowInTaskbar = false;
			this.Text = "Boost Efficiency";
			this.ResumeLayout(false);

		}
		
		private void ok_Click(object sender, EventArgs e)
		{
			//an entry that is no number (an empty box, a lone point) changes nothing
			if (!float.TryParse(lt.getBox().Text, out perc))
				this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
		
		private void cancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
