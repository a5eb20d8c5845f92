/*
 * A small fixed dialog with a label and a progress bar for showing how far a long task has run.
 * The bar starts at 1, and setValue only moves it forward while updating the title with a
 * percentage.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace zaldaria
{
	public class ProgressDialog : Form
	{
		private ProgressBar progressBar;

		private Label pLabel;

		private System.ComponentModel.Container components;

		public ProgressDialog(string label, int max)
		{
			this.InitializeComponent();
			this.progressBar.Visible = true;
			this.progressBar.Minimum = 1;
			this.progressBar.Maximum = max;
			this.progressBar.Value = 1;
			this.progressBar.Step = 1;
			this.pLabel.Text = label;
		}

		public void setValue(int value)
		{
			if (this.progressBar.Value < value)
			{
				// Steps up one at a time until it reaches the target or Maximum; a lower value
				// never moves the bar back.
				while (this.progressBar.Value < value && this.progressBar.Value < this.progressBar.Maximum)
				{
					this.progressBar.PerformStep();
				}
			}
			int percent = this.getPercent();
			this.Text = percent + "%";
			this.Refresh();
		}

		public int getPercent()
		{
			// Integer division rounds down, so a value of 1 with a maximum of 3 shows 33.
			return this.progressBar.Value * 100 / this.progressBar.Maximum;
		}

		public void setMax(int max)
		{
			this.progressBar.Maximum = max;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.progressBar = new ProgressBar();
			this.pLabel = new Label();
			base.SuspendLayout();
			this.progressBar.Location = new Point(24, 48);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size(336, 24);
			this.progressBar.TabIndex = 0;
			this.pLabel.Location = new Point(24, 24);
			this.pLabel.Name = "pLabel";
			this.pLabel.Size = new Size(336, 16);
			this.pLabel.TabIndex = 1;
			this.pLabel.Text = "progress label";
			this.AutoScaleBaseSize = new Size(5, 13);
			base.ClientSize = new Size(386, 110);
			base.ControlBox = false;
			base.Controls.Add(this.pLabel);
			base.Controls.Add(this.progressBar);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ProgressDialog";
			base.ShowInTaskbar = false;
			this.Text = "Progress";
			base.ResumeLayout(false);
		}
	}
}
