/*
 * Edits an output function setting in a fixed dialog. The Enabled checkbox turns the options group
 * on or off, and the radio buttons choose Normal, Shift Light or Knock. The RPM box is active only
 * while Shift Light is checked. The properties read and write the control state. Rpm keeps a
 * backing field, so a value set while the box is disabled appears once Shift Light is selected.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using zaldaria;

namespace ZenneNia
{
	/// <summary>
	/// Summary description for OutputFunctionDlg.
	/// </summary>
	public class OutputFunctionDlg : System.Windows.Forms.Form
	{
		private int rpm;
		private System.Windows.Forms.GroupBox grpGeneral;
		private System.Windows.Forms.GroupBox grpOptions;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ComboBox comboOutput;
		private System.Windows.Forms.CheckBox chkEnabled;
		private System.Windows.Forms.RadioButton optShift;
		private System.Windows.Forms.RadioButton optKnock;
		private System.Windows.Forms.Label labFunction;
		private System.Windows.Forms.Label labOutput;
		private System.Windows.Forms.Label labRpm;
		private System.Windows.Forms.TextBox txtRpm;
		private System.Windows.Forms.RadioButton optNormal;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public OutputFunctionDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The list holds only one entry, so index 0 is its only valid selection.
			comboOutput.SelectedIndex = 0;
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
			this.grpGeneral = new System.Windows.Forms.GroupBox();
			this.grpOptions = new System.Windows.Forms.GroupBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.comboOutput = new System.Windows.Forms.ComboBox();
			this.chkEnabled = new System.Windows.Forms.CheckBox();
			this.optShift = new System.Windows.Forms.RadioButton();
			this.optKnock = new System.Windows.Forms.RadioButton();
			this.labFunction = new System.Windows.Forms.Label();
			this.labOutput = new System.Windows.Forms.Label();
			this.labRpm = new System.Windows.Forms.Label();
			this.txtRpm = new System.Windows.Forms.TextBox();
			this.optNormal = new System.Windows.Forms.RadioButton();
			
			this.grpGeneral.SuspendLayout();
			this.grpOptions.SuspendLayout();
			this.SuspendLayout();
			
			
			this.grpGeneral.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.grpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.chkEnabled});
			this.grpGeneral.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpGeneral.Location = new System.Drawing.Point(8, 8);
			this.grpGeneral.Name = "grpGeneral";
			this.grpGeneral.Size = new System.Drawing.Size(312, 56);
			this.grpGeneral.TabIndex = 0;
			this.grpGeneral.TabStop = false;
			this.grpGeneral.Text = "General";
		

			this.grpOptions.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.grpOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.optNormal, this.txtRpm, this.labRpm, this.labOutput, this.labFunction, this.optKnock, this.optShift, this.comboOutput});
			this.grpOptions.Enabled = false;
			this.grpOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpOptions.Location = new System.Drawing.Point(8, 72);
			this.grpOptions.Name = "grpOptions";
			this.grpOptions.Size = new System.Drawing.Size(312, 176);
			this.grpOptions.TabIndex = 1;
			this.grpOptions.TabStop = false;
			this.grpOptions.Text = "Options";
	

			this.btnOk.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(240, 256);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 32);
			this.btnOk.TabIndex = 5;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			

			this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(152, 256);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 32);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			
			
			this.comboOutput.Enabled = false;
			this.comboOutput.Items.AddRange(new object[] {
															 "Dash CEL"});
			this.comboOutput.Location = new System.Drawing.Point(32, 40);
			this.comboOutput.Name = "comboOutput";
			this.comboOutput.Size = new System.Drawing.Size(121, 21);
			this.comboOutput.TabIndex = 5;
	

			this.chkEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkEnabled.Location = new System.Drawing.Point(24, 24);
			this.chkEnabled.Name = "chkEnabled";
			this.chkEnabled.Size = new System.Drawing.Size(136, 16);
			this.chkEnabled.TabIndex = 0;
			this.chkEnabled.Text = "Enabled";
			this.chkEnabled.CheckedChanged += new System.EventHandler(this.chkEnabled_CheckedChanged);
		
			
			this.optShift.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.optShift.Location = new System.Drawing.Point(32, 104);
			this.optShift.Name = "optShift";
			this.optShift.Size = new System.Drawing.Size(120, 16);
			this.optShift.TabIndex = 1;
			this.optShift.Text = "Shift Light";
			this.optShift.CheckedChanged += new System.EventHandler(this.optShift_CheckedChanged);
		
			
			this.optKnock.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.optKnock.Location = new System.Drawing.Point(32, 120);
			this.optKnock.Name = "optKnock";
			this.optKnock.Size = new System.Drawing.Size(120, 16);
			this.optKnock.TabIndex = 2;
			this.optKnock.Text = "Knock";
			this.optKnock.CheckedChanged += new System.EventHandler(this.optKnock_CheckedChanged);
		
			this.labFunction.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labFunction.Location = new System.Drawing.Point(24, 88);
			this.labFunction.Name = "labFunction";
			this.labFunction.Size = new System.Drawing.Size(100, 16);
			this.labFunction.TabIndex = 6;
			this.labFunction.Text = "Function:";
			
			
			this.labOutput.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labOutput.Location = new System.Drawing.Point(24, 24);
			this.labOutput.Name = "labOutput";
			this.labOutput.Size = new System.Drawing.Size(100, 16);
			this.labOutput.TabIndex = 4;
			this.labOutput.Text = "Output:";
			this.labOutput.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			
			
			this.labRpm.Enabled = false;
			this.labRpm.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labRpm.Location = new System.Drawing.Point(184, 72);
			this.labRpm.Name = "labRpm";
			this.labRpm.Size = new System.Drawing.Size(96, 16);
			this.labRpm.TabIndex = 7;
			this.labRpm.Text = "RPM:";
			
			
			this.txtRpm.Enabled = false;
			this.txtRpm.Location = new System.Drawing.Point(200, 88);
			this.txtRpm.Name = "txtRpm";
			this.txtRpm.Size = new System.Drawing.Size(80, 20);
			this.txtRpm.TabIndex = 4;
			this.txtRpm.Text = "";
			this.txtRpm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRpm_KeyPress);
			

			this.optNormal.Checked = true;
			this.optNormal.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.optNormal.Location = new System.Drawing.Point(32, 136);
			this.optNormal.Name = "optNormal";
			this.optNormal.Size = new System.Drawing.Size(120, 16);
			this.optNormal.TabIndex = 3;
			this.optNormal.TabStop = true;
			this.optNormal.Text = "Normal";
		

			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(328, 301);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel, this.btnOk, this.grpOptions, this.grpGeneral});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;			
			this.Name = "OutputFunctionDlg";
			this.Text = "Output Function";
		
			this.grpGeneral.ResumeLayout(false);
			this.grpOptions.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Properties
		public bool FunctionEnabled
		{
			get
			{
				return chkEnabled.Checked;
			}
			set
			{
				chkEnabled.Checked = value;
				// This is called directly because CheckedChanged does not fire when the value is
				// unchanged, and the options group and default rpm must still be applied.
				this.chkEnabled_CheckedChanged(null, null);
			}
		}
		// Returns 0 for regular, 1 for shift light, 2 for knock
		public int Function
		{
			get
			{
				if(optShift.Checked)
					return 1;
				if(optKnock.Checked)
					return 2;
				return  0;
			}
			set
			{
				// Any value other than 1 or 2, such as 7, selects Normal.
				switch(value)
				{
					case 1:		optShift.Checked = true;	break;
					case 2:		optKnock.Checked = true;	break;
					default:	optNormal.Checked = true;	break;
				}
			}
		}
		// Return the rpm target used when the function is enabled.
		public int Rpm
		{
			get
			{
				// An empty box keeps the stored rpm. The result is clamped to at least 1, so a
				// stored 0 reads back as 1.
				if(txtRpm.Text.Length > 0) rpm = Common.extractInt(txtRpm.Text);
				return rpm <= 0 ? 1 : rpm;
			}
			set
			{
				rpm = value;
				// While the box is disabled, only the field changes, and optShift_CheckedChanged
				// copies it into the box later.
				if(txtRpm.Enabled)
					txtRpm.Text = value.ToString();
			}
		}
		#endregion

		#region Subfunctions
		private void setEnabled(bool enabled)
		{
			// A nonpositive rpm is replaced with a fixed default before the options can be used.
			if(rpm <= 0) rpm = 0x1F51;
			grpOptions.Enabled = enabled;
		}
		#endregion
		#region Widget handlers
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
		}
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			this.Close();
		}
		private void chkEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			setEnabled(chkEnabled.Checked);
		}
		private void optShift_CheckedChanged(object sender, System.EventArgs e)
		{
			txtRpm.Enabled = labRpm.Enabled = optShift.Checked;
			// Clearing the text makes the Rpm getter fall back on the stored field.
			if(txtRpm.Enabled)
				txtRpm.Text = rpm.ToString();
			else
				txtRpm.Text = "";
		}
		private void optKnock_CheckedChanged(object sender, System.EventArgs e)
		{
		}
		private void txtRpm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			Common.handleIntKeyPress((TextBox)sender, e, false);
		}
		#endregion
	}
}
