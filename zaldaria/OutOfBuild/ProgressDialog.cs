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
			Point location = default(Point);
			location = new Point(24, 48);
			this.progressBar.Location = location;
			this.progressBar.Name = "progressBar";
			Size size = default(Size);
			size = new Size(336, 24);
			this.progressBar.Size = size;
			this.progressBar.TabIndex = 0;
			Point location2 = default(Point);
			location2 = new Point(24, 24);
			this.pLabel.Location = location2;
			this.pLabel.Name = "pLabel";
			Size size2 = default(Size);
			size2 = new Size(336, 16);
			this.pLabel.Size = size2;
			this.pLabel.TabIndex = 1;
			this.pLabel.Text = "progress label";
			Size autoScaleBaseSize = default(Size);
			autoScaleBaseSize = new Size(5, 13);
			this.AutoScaleBaseSize = autoScaleBaseSize;
			Size clientSize = default(Size);
			clientSize = new Size(386, 110);
			base.ClientSize = clientSize;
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
