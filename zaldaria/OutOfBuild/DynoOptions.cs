using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DynoLib;

namespace zaldaria
{
	/// <summary>
	/// Summary description for DynoOptions.
	/// </summary>
	public partial class DynoOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox runGrp;
		private System.Windows.Forms.Label colorBox;
		private System.Windows.Forms.Label runColor;
		private System.Windows.Forms.Button addRun;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage runData;
		private System.Windows.Forms.Button applyBtn;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.CheckedListBox runBox;
		private System.Windows.Forms.Button deleteRun;
		private System.Windows.Forms.CheckBox powerChk;
		private System.Windows.Forms.TrackBar powerSlider;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TrackBar torqueSlider;
		private System.Windows.Forms.CheckBox torqueChk;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TrackBar mixSlider;
		private System.Windows.Forms.CheckBox mixChk;
		private DynoRule m_dyno;
		private System.Collections.ArrayList m_runs;
		private DynoParameters m_dynoparam;
		private System.Windows.Forms.GroupBox graphGrp;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components;
			
		public DynoOptions(DynoRule rule)
		{
			InitializeComponent();

			if (rule != null)
			{
				m_dynoparam = new DynoParameters();
				this.tabControl1.TabPages.Add(m_dynoparam);
				m_dyno = rule;
				m_dyno.getDynoPage().getGraph().RunsChanged += new RunsChangedHandler(dyno_RunsChanged);
				getRuns();
				// SetItemChecked raises ItemCheck when the state changes, which writes Visible
				// back to the run and refreshes the graph. With a null rule, m_runs stays null and
				// no handler is attached.
				for (int i = 0; i < m_runs.Count; ++i)
				{
					DynoRun run = getRun(m_runs, i);
					runBox.SetItemChecked(i, run.Visible);
				}
			}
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
				// m_dyno is set only when a rule was given. Detaching stops the graph's
				// RunsChanged from holding this form and calling into it after disposal. A new
				// delegate still removes the old one because delegates compare by target and
				// method.
				if(m_dyno != null)
					m_dyno.getDynoPage().getGraph().RunsChanged -= new RunsChangedHandler(dyno_RunsChanged);
			}
			base.Dispose( disposing );
		}

		#region graph run transformation related functions
		/// <summary>
		/// Changes the visibility of the run
		/// </summary>
		/// <param name="graphIndex">0: Power & Torque, 1:Power 2:Torque 3:Mix</param>
		/// <param name="show">True if the run should be visible</param>
		private void changeRunVisibility(int graphIndex, bool show)
		{
			this.getRun(m_runs, runBox.SelectedIndex).SetGraphShowing(show, graphIndex);
			this.m_dyno.getDynoPage().getGraph().Refresh();
		}

		/// <summary>
		/// Sets the opacity level of the selected run
		/// opacity goes from 0 (invisible) to 255 (fully visible)
		/// </summary>
		private void changeRunOpacity(int graphIndex, int opacity)
		{
			// Values outside 0..255 are ignored, so the byte cast never wraps.
			if (opacity >= 0 && opacity < 256)
			{
				this.getRun(m_runs, runBox.SelectedIndex).SetAlphaChannel((byte) opacity, graphIndex);
				this.m_dyno.getDynoPage().getGraph().Refresh();
			}
		}
		#endregion // graph run transformation related functions

		#region runBox control functions
		/// <summary>
		/// Enables or disables the controls for further changes
		/// </summary>
		/// <param name="enable">True to enable, ignores user input if disabled</param>
		private void setRunDataEnable(bool enable)
		{
			this.runColor.Enabled = enable;
			this.colorBox.Enabled = enable;
			this.mixSlider.Enabled = enable;
			this.mixChk.Enabled = enable;
			this.powerSlider.Enabled = enable;
			this.powerChk.Enabled = enable;
			this.torqueSlider.Enabled = enable;
			this.torqueChk.Enabled = enable;
			this.deleteRun.Enabled = enable;

			this.colorBox.BackColor = Color.LightGray;
		}

		/// <summary>
		/// updates the controls with the selected run
		/// </summary>
		private void getCurrentRunData()
		{
			int index = runBox.SelectedIndex;
			if (index >= 0 && index < m_runs.Count)
			{
				// Enabling resets colorBox to LightGray, so it must come before the run's color is
				// assigned.
				setRunDataEnable(true);
				DynoRun run = getRun(m_runs, index);
				colorBox.BackColor = run.GraphColor;
				// Index 1 is power, 2 is torque and 3 is mix. Each slider's range must cover the
				// stored alpha, or assigning Value throws. Setting Checked fires CheckedChanged,
				// which writes the same value back to the selected run.
				mixSlider.Value = run.GetAlphaChannel(3);
				powerSlider.Value = run.GetAlphaChannel(1);
				torqueSlider.Value = run.GetAlphaChannel(2);
				mixChk.Checked = run.GetGraphShowing(3);
				powerChk.Checked = run.GetGraphShowing(1);
				torqueChk.Checked = run.GetGraphShowing(2);
			}
			else
			{
				setRunDataEnable(false);
			}
		}

#pragma warning disable 0628
		/// <summary>
		/// Returns null rather than throwing for -1 or an out-of-range index.
		/// </summary>
		private DynoRun getRun(ArrayList list, int index)
		{
			DynoRun value = null;
			if (index >= 0 && index < list.Count)
				value = (DynoRun) list[index];
			return value;
		}

		private void getRuns()
		{
			runBox.Items.Clear();
			// This keeps the graph's own list, so list box indexes line up with run order.
			m_runs = m_dyno.getDynoPage().getGraph().Runs;

			for (int runIndex = 0; runIndex < m_runs.Count; ++ runIndex)
			{
				DynoRun run = getRun(m_runs, runIndex);
				runBox.Items.Add(run.Name, run.Visible);
			}
		}
#pragma warning restore 0628
		#endregion //runBox control functions

		#region events
		/// <summary>
		/// innocuous event handler
		/// </summary>
		private void dyno_RunsChanged(object sender, RunsChangedArgs args)
		{
			// Clearing the items drops the selection, so the controls end up disabled until a run
			// is picked again.
			getRuns();
			getCurrentRunData();
		}

		/// <summary>
		/// update the UI with new data
		/// </summary>
		private void runBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			getCurrentRunData();
		}

		/// <summary>
		/// trigger the color dialog box for selecting a run color
		/// </summary>
		private void colorBox_Click(object sender, System.EventArgs e)
		{
			ColorDialog pick = new ColorDialog();
			if (pick.ShowDialog() == DialogResult.OK)
			{
				// The dialog is disposed whether or not a color was chosen.
				getRun(m_runs, runBox.SelectedIndex).GraphColor = pick.Color;
				colorBox.BackColor = pick.Color;
				m_dyno.getDynoPage().getGraph().Refresh();
			}
			pick.Dispose();
		}

		/// <summary>
		/// applies the current settings to the run
		/// </summary>
		private void applyBtn_Click(object sender, System.EventArgs e)
		{
			// Preferences are persisted before all runs are recalculated and the page redrawn.
			m_dynoparam.persistPreferences();
			m_dyno.RecalculateAllRuns();
			this.m_dyno.getDynoPage().Refresh();
		}

		/// <summary>
		/// applies the current settings to the run then closes the window
		/// </summary>
		private void okBtn_Click(object sender, System.EventArgs e)
		{
			// The handler ignores its arguments, so nulls are passed.
			applyBtn_Click(null, null);
			this.Close();
		}
		#endregion
		#region graph event handlers
		/// <summary>
		/// these are pretty self-explanitory
		/// they just pass on which slider is being moved
		/// </summary>
		private void powerChk_CheckedChanged(object sender, System.EventArgs e)
		{
			this.changeRunVisibility(1, this.powerChk.Checked);
		}

		private void torqueChk_CheckedChanged(object sender, System.EventArgs e)
		{
			this.changeRunVisibility(2, this.torqueChk.Checked);
		}
		
		private void mixChk_CheckedChanged(object sender, System.EventArgs e)
		{
			this.changeRunVisibility(3, this.mixChk.Checked);
		}

		private void powerSlider_Scroll(object sender, System.EventArgs e)
		{
			this.changeRunOpacity(1, this.powerSlider.Value);
		}

		private void torqueSlider_Scroll(object sender, System.EventArgs e)
		{
			this.changeRunOpacity(2, this.torqueSlider.Value);
		}

		private void mixSlider_Scroll(object sender, System.EventArgs e)
		{
			this.changeRunOpacity(3, this.mixSlider.Value);
		}
		#endregion // graph event handlers

		private void runBox_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// when an item is checked the runs visibility is changed
		/// </summary>
		private void runBox_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// ItemCheck fires before the item's state changes, so the pending NewValue is read
			// here. Anything other than Checked, including Indeterminate, hides the run.
			bool check = false;
			if (e.NewValue == CheckState.Checked)
				check = true;

			this.getRun(m_runs, e.Index).Visible = check;
		
			this.m_dyno.getDynoPage().getGraph().Refresh();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
