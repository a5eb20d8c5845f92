/*
 * Shows a fixed, borderless-control dialog with a caption label above a progress bar whose maximum
 * comes from the constructor or setMax. Callers advance it with setValue, which steps the bar
 * forward, writes the whole percentage into the title bar and repaints immediately through Refresh
 * instead of waiting for the message loop.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace zaldaria
{
	public class ProgressDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label pLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ProgressDialog(string label, int max)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			progressBar.Visible = true;
			progressBar.Minimum = 1;

			progressBar.Maximum = max;

			// Set initial value of the Value property.
			progressBar.Value = 1;

			progressBar.Step = 1;
			pLabel.Text = label;
		}

		public void setValue(int value)
		{

			// Advances one Step at a time and stops at the target or at Maximum. A target past
			// Maximum is clamped, and a target below the current Value leaves the bar where it is,
			// so the bar never moves backwards.
			while(progressBar.Value < value && progressBar.Value < progressBar.Maximum)
				progressBar.PerformStep();
			int percent = getPercent();
			this.Text = percent.ToString() +"%";
			this.Refresh();
		}

		public int getPercent()
		{
			// Integer arithmetic truncates: Value 37 with Maximum 150 gives 3700 / 150 = 24.
			int percent = progressBar.Value * 100 / progressBar.Maximum;
			return percent;
		}

		public void setMax(int max)
		{
			progressBar.Maximum = max;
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
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.pLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(24, 48);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(336, 24);
			this.progressBar.TabIndex = 0;
			// 
			// pLabel
			// 
			this.pLabel.Location = new System.Drawing.Point(24, 24);
			this.pLabel.Name = "pLabel";
			this.pLabel.Size = new System.Drawing.Size(336, 16);
			this.pLabel.TabIndex = 1;
			this.pLabel.Text = "progress label";
			// 
			// ProgressDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(386, 110);
			this.ControlBox = false;
			this.Controls.Add(this.pLabel);
			this.Controls.Add(this.progressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDialog";
			this.ShowInTaskbar = false;
			this.Text = "Progress";
			this.ResumeLayout(false);

		}
		#endregion


	}
}
