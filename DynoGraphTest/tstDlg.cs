/*
 * A small control panel that edits the first run of a DynoGraph it shares with the window that
 * opened it. Each check box switches one property of that run, either one numbered graph through
 * SetGraphShowing or the whole run's visibility, and then refreshes the graph so the change is
 * redrawn. The button removes that run instead.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DynoLib
{
	/// <summary>
	/// Summary description for tstDlg.
	/// </summary>
	public class tstDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox hp;
		private System.Windows.Forms.CheckBox tq;
		private System.Windows.Forms.CheckBox mix;
		private System.Windows.Forms.CheckBox vis;
		private System.Windows.Forms.Button button1;
		private System.ComponentModel.Container components = null;
		private DynoGraph dyno;

		public tstDlg(DynoGraph dyn)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			dyno = dyn;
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
		private void InitializeComponent() {
			this.hp = new System.Windows.Forms.CheckBox();
			this.tq = new System.Windows.Forms.CheckBox();
			this.mix = new System.Windows.Forms.CheckBox();
			this.vis = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// hp
			// 
			this.hp.Location = new System.Drawing.Point(32, 24);
			this.hp.Name = "hp";
			this.hp.TabIndex = 0;
			this.hp.Text = "hp";
			this.hp.CheckedChanged += new System.EventHandler(this.hp_CheckedChanged);
			// 
			// tq
			// 
			this.tq.Location = new System.Drawing.Point(32, 56);
			this.tq.Name = "tq";
			this.tq.TabIndex = 1;
			this.tq.Text = "tq";
			this.tq.CheckedChanged += new System.EventHandler(this.tq_CheckedChanged);
			// 
			// mix
			// 
			this.mix.Location = new System.Drawing.Point(32, 88);
			this.mix.Name = "mix";
			this.mix.TabIndex = 2;
			this.mix.Text = "mix";
			this.mix.CheckedChanged += new System.EventHandler(this.mix_CheckedChanged);
			// 
			// vis
			// 
			this.vis.Location = new System.Drawing.Point(32, 128);
			this.vis.Name = "vis";
			this.vis.Size = new System.Drawing.Size(120, 24);
			this.vis.TabIndex = 3;
			this.vis.Text = "visible";
			this.vis.CheckedChanged += new System.EventHandler(this.vis_CheckedChanged);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(88, 208);
			this.button1.Name = "button1";
			this.button1.TabIndex = 4;
			this.button1.Text = "remove";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// tstDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.vis);
			this.Controls.Add(this.mix);
			this.Controls.Add(this.tq);
			this.Controls.Add(this.hp);
			this.Name = "tstDlg";
			this.Text = "tstDlg";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The numbers 1, 2 and 3 passed to SetGraphShowing are the only thing that separates the
		/// hp, tq and mix handlers.
		/// </summary>
		private void hp_CheckedChanged(object sender, System.EventArgs e) {
			DynoRun run = (DynoRun)dyno.Runs[0];
			run.SetGraphShowing(hp.Checked, 1);
			dyno.Refresh();
		}

		private void tq_CheckedChanged(object sender, System.EventArgs e) {
			DynoRun run = (DynoRun)dyno.Runs[0];
			run.SetGraphShowing(tq.Checked, 2);
			dyno.Refresh();
		}

		private void mix_CheckedChanged(object sender, System.EventArgs e) {
			DynoRun run = (DynoRun)dyno.Runs[0];
			run.SetGraphShowing(mix.Checked, 3);
			dyno.Refresh();
		}

		private void vis_CheckedChanged(object sender, System.EventArgs e) {
			DynoRun run = (DynoRun)dyno.Runs[0];
			run.Visible = vis.Checked;
			dyno.Refresh();
		}

		private void button1_Click(object sender, System.EventArgs e) {
			DynoRun run = (DynoRun)dyno.Runs[0];
			dyno.Runs.Remove(run);
			// Once Runs is empty, every control is disabled, so none of the handlers can fire,
			// since each of them reads Runs[0].
			hp.Enabled = tq.Enabled = mix.Enabled = vis.Enabled = button1.Enabled = dyno.Runs.Count > 0;
			dyno.Refresh();
		}

	}
}
