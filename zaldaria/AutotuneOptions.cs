/*
 * One checkbox bound to the stored setting: Load shows the stored value, and only OK's Click
 * writes it back, so Cancel leaves it as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace zaldaria {
	// Autotune Options (ROM window and log analyzer): whether the analyzer estimates the cells the log left
	// empty from their logged neighbours, which Auto Tune then changes too; kept in the settings as "atEstimate"
	public class AutotuneOptions : System.Windows.Forms.Form {
		private System.Windows.Forms.CheckBox estimate;
		private System.Windows.Forms.Button okbutton;
		private System.Windows.Forms.Button cancel;

		public AutotuneOptions() {
			InitializeComponent();
		}

		/// <summary>
		/// Any stored value other than exactly "false" reads as on.
		/// </summary>
		public static bool getEstimate() {
			return !Common.getParam("atEstimate", new AppSettings()).Equals("false");
		}

		private void AutotuneOptions_Load(object sender, System.EventArgs e) {
			estimate.Checked = getEstimate();
		}

		/// <summary>
		/// Stores the strings "true" and "false", which getEstimate reads back.
		/// </summary>
		private void okbutton_Click(object sender, System.EventArgs e) {
			Common.setParam("atEstimate", estimate.Checked ? "true" : "false", new AppSettings());
		}

		private void InitializeComponent() {
			this.estimate = new System.Windows.Forms.CheckBox();
			this.okbutton = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// estimate
			// 
			this.estimate.Location = new System.Drawing.Point(16, 16);
			this.estimate.Name = "estimate";
			this.estimate.Size = new System.Drawing.Size(264, 24);
			this.estimate.TabIndex = 0;
			this.estimate.Text = "Estimate empty cells from their neighbours";
			// 
			// okbutton
			// 
			this.okbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okbutton.Location = new System.Drawing.Point(112, 56);
			this.okbutton.Name = "okbutton";
			this.okbutton.Size = new System.Drawing.Size(80, 24);
			this.okbutton.TabIndex = 1;
			this.okbutton.Text = "OK";
			this.okbutton.Click += new System.EventHandler(this.okbutton_Click);
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(200, 56);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(80, 24);
			this.cancel.TabIndex = 2;
			this.cancel.Text = "Cancel";
			// 
			// AutotuneOptions
			// 
			this.AcceptButton = this.okbutton;
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(296, 92);
			this.Controls.Add(this.estimate);
			this.Controls.Add(this.okbutton);
			this.Controls.Add(this.cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AutotuneOptions";
			this.Text = "Autotune Options";
			this.Load += new System.EventHandler(this.AutotuneOptions_Load);
			this.ResumeLayout(false);
		}
	}
}
