/*
 * Lays out a fixed, always-on-top-free dialog for emulation choices: device, tuning mode, port and
 * the small and large change amounts. It opens with Live Edit and Percentage selected, port "COM1"
 * and amounts 1 and 5. isLiveEdit reads the mode, key handlers filter typing in the text boxes,
 * and the Percentage radio toggles the % labels.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace zaldaria
{
	public partial class RtpOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox rtpTypeGrp;
		private System.Windows.Forms.TextBox portBox;
		private System.Windows.Forms.GroupBox portGrp;
		private System.Windows.Forms.Label portLbl;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button okBtn;

		private System.Windows.Forms.RadioButton rtPercent;
		private System.Windows.Forms.RadioButton rtAdd;
		private System.Windows.Forms.RadioButton manDl;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.RadioButton liveEdit;
		private System.Windows.Forms.TextBox lgChBox;
		private System.Windows.Forms.Label percLbl2;
		private System.Windows.Forms.Label percLbl1;
		private System.Windows.Forms.TextBox smChBox;
		private System.Windows.Forms.CheckBox hiSpeedChk;
		private System.Windows.Forms.GroupBox deviceGrp;
		private System.Windows.Forms.RadioButton ostrichOpt;
		private System.Windows.Forms.RadioButton romulOpt;
		private System.Windows.Forms.GroupBox grpGen;
		private System.Windows.Forms.CheckBox chkPutOnCon;
		private System.Windows.Forms.Label label5;

		public bool isLiveEdit()
		{
			// Manual Download is the only other button in rtpTypeGrp, so false means that mode was
			// picked.
			return liveEdit.Checked;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.rtpTypeGrp = new System.Windows.Forms.GroupBox();
			this.manDl = new System.Windows.Forms.RadioButton();
			this.liveEdit = new System.Windows.Forms.RadioButton();
			this.portBox = new System.Windows.Forms.TextBox();
			this.portGrp = new System.Windows.Forms.GroupBox();
			this.hiSpeedChk = new System.Windows.Forms.CheckBox();
			this.portLbl = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label5 = new System.Windows.Forms.Label();
			this.rtAdd = new System.Windows.Forms.RadioButton();
			this.rtPercent = new System.Windows.Forms.RadioButton();
			this.lgChBox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.percLbl2 = new System.Windows.Forms.Label();
			this.percLbl1 = new System.Windows.Forms.Label();
			this.smChBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.okBtn = new System.Windows.Forms.Button();
			this.deviceGrp = new System.Windows.Forms.GroupBox();
			this.romulOpt = new System.Windows.Forms.RadioButton();
			this.ostrichOpt = new System.Windows.Forms.RadioButton();
			this.grpGen = new System.Windows.Forms.GroupBox();
			this.chkPutOnCon = new System.Windows.Forms.CheckBox();
			this.rtpTypeGrp.SuspendLayout();
			this.portGrp.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.deviceGrp.SuspendLayout();
			this.grpGen.SuspendLayout();
			this.SuspendLayout();
			// 
			// rtpTypeGrp
			// 
			this.rtpTypeGrp.Controls.Add(this.manDl);
			this.rtpTypeGrp.Controls.Add(this.liveEdit);
			this.rtpTypeGrp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rtpTypeGrp.Location = new System.Drawing.Point(8, 88);
			this.rtpTypeGrp.Name = "rtpTypeGrp";
			this.rtpTypeGrp.Size = new System.Drawing.Size(160, 72);
			this.rtpTypeGrp.TabIndex = 0;
			this.rtpTypeGrp.TabStop = false;
			this.rtpTypeGrp.Text = "Tuning Mode";
			// 
			// manDl
			// 
			this.manDl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.manDl.Location = new System.Drawing.Point(24, 40);
			this.manDl.Name = "manDl";
			this.manDl.Size = new System.Drawing.Size(120, 16);
			this.manDl.TabIndex = 1;
			this.manDl.Text = "Manual Download";
			// 
			// liveEdit
			// 
			this.liveEdit.Checked = true;
			this.liveEdit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.liveEdit.Location = new System.Drawing.Point(24, 24);
			this.liveEdit.Name = "liveEdit";
			this.liveEdit.Size = new System.Drawing.Size(72, 16);
			this.liveEdit.TabIndex = 0;
			this.liveEdit.TabStop = true;
			this.liveEdit.Text = "Live Edit";
			// 
			// portBox
			// 
			this.portBox.Location = new System.Drawing.Point(56, 24);
			this.portBox.Name = "portBox";
			this.portBox.Size = new System.Drawing.Size(48, 20);
			this.portBox.TabIndex = 1;
			this.portBox.Text = "COM1";
			this.portBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.portBox_KeyPress);
			// 
			// portGrp
			// 
			this.portGrp.Controls.Add(this.hiSpeedChk);
			this.portGrp.Controls.Add(this.portLbl);
			this.portGrp.Controls.Add(this.portBox);
			this.portGrp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.portGrp.Location = new System.Drawing.Point(176, 88);
			this.portGrp.Name = "portGrp";
			this.portGrp.Size = new System.Drawing.Size(144, 72);
			this.portGrp.TabIndex = 2;
			this.portGrp.TabStop = false;
			this.portGrp.Text = "Connection";
			// 
			// hiSpeedChk
			// 
			this.hiSpeedChk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.hiSpeedChk.Location = new System.Drawing.Point(24, 48);
			this.hiSpeedChk.Name = "hiSpeedChk";
			this.hiSpeedChk.Size = new System.Drawing.Size(88, 16);
			this.hiSpeedChk.TabIndex = 3;
			this.hiSpeedChk.Text = "High-Speed";
			// 
			// portLbl
			// 
			this.portLbl.Location = new System.Drawing.Point(24, 24);
			this.portLbl.Name = "portLbl";
			this.portLbl.Size = new System.Drawing.Size(32, 16);
			this.portLbl.TabIndex = 2;
			this.portLbl.Text = "Port:";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.rtAdd);
			this.groupBox1.Controls.Add(this.rtPercent);
			this.groupBox1.Controls.Add(this.lgChBox);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.percLbl2);
			this.groupBox1.Controls.Add(this.percLbl1);
			this.groupBox1.Controls.Add(this.smChBox);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.groupBox1.Location = new System.Drawing.Point(8, 168);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(312, 128);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Realtime Tuning ";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(152, 40);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 16);
			this.label5.TabIndex = 8;
			this.label5.Text = "Change Type:";
			// 
			// rtAdd
			// 
			this.rtAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rtAdd.Location = new System.Drawing.Point(168, 88);
			this.rtAdd.Name = "rtAdd";
			this.rtAdd.Size = new System.Drawing.Size(48, 16);
			this.rtAdd.TabIndex = 7;
			this.rtAdd.Text = "Add";
			// 
			// rtPercent
			// 
			this.rtPercent.Checked = true;
			this.rtPercent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rtPercent.Location = new System.Drawing.Point(168, 64);
			this.rtPercent.Name = "rtPercent";
			this.rtPercent.Size = new System.Drawing.Size(80, 16);
			this.rtPercent.TabIndex = 6;
			this.rtPercent.TabStop = true;
			this.rtPercent.Text = "Percentage";
			this.rtPercent.CheckedChanged += new System.EventHandler(this.rtPercent_CheckedChanged);
			// 
			// lgChBox
			// 
			this.lgChBox.Location = new System.Drawing.Point(24, 88);
			this.lgChBox.Name = "lgChBox";
			this.lgChBox.Size = new System.Drawing.Size(64, 20);
			this.lgChBox.TabIndex = 5;
			this.lgChBox.Text = "5";
			this.lgChBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lgChBox_KeyPress);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(24, 72);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(80, 16);
			this.label4.TabIndex = 4;
			this.label4.Text = "Large Change";
			// 
			// percLbl2
			// 
			this.percLbl2.Location = new System.Drawing.Point(96, 88);
			this.percLbl2.Name = "percLbl2";
			this.percLbl2.Size = new System.Drawing.Size(8, 24);
			this.percLbl2.TabIndex = 3;
			this.percLbl2.Text = "%";
			this.percLbl2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// percLbl1
			// 
			this.percLbl1.Location = new System.Drawing.Point(96, 40);
			this.percLbl1.Name = "percLbl1";
			this.percLbl1.Size = new System.Drawing.Size(8, 24);
			this.percLbl1.TabIndex = 2;
			this.percLbl1.Text = "%";
			this.percLbl1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// smChBox
			// 
			this.smChBox.Location = new System.Drawing.Point(24, 40);
			this.smChBox.Name = "smChBox";
			this.smChBox.Size = new System.Drawing.Size(64, 20);
			this.smChBox.TabIndex = 1;
			this.smChBox.Text = "1";
			this.smChBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.smChBox_KeyPress);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Small Change";
			// 
			// okBtn
			// 
			this.okBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.okBtn.Location = new System.Drawing.Point(216, 304);
			this.okBtn.Name = "okBtn";
			this.okBtn.Size = new System.Drawing.Size(104, 32);
			this.okBtn.TabIndex = 4;
			this.okBtn.Text = "OK";
			this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
			// 
			// deviceGrp
			// 
			this.deviceGrp.Controls.Add(this.romulOpt);
			this.deviceGrp.Controls.Add(this.ostrichOpt);
			this.deviceGrp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.deviceGrp.Location = new System.Drawing.Point(8, 8);
			this.deviceGrp.Name = "deviceGrp";
			this.deviceGrp.Size = new System.Drawing.Size(160, 72);
			this.deviceGrp.TabIndex = 5;
			this.deviceGrp.TabStop = false;
			this.deviceGrp.Text = "Device";
			// 
			// romulOpt
			// 
			this.romulOpt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.romulOpt.Location = new System.Drawing.Point(24, 40);
			this.romulOpt.Name = "romulOpt";
			this.romulOpt.Size = new System.Drawing.Size(80, 16);
			this.romulOpt.TabIndex = 1;
			this.romulOpt.Text = "Romulator";
			// 
			// ostrichOpt
			// 
			this.ostrichOpt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.ostrichOpt.Location = new System.Drawing.Point(24, 24);
			this.ostrichOpt.Name = "ostrichOpt";
			this.ostrichOpt.Size = new System.Drawing.Size(104, 16);
			this.ostrichOpt.TabIndex = 0;
			this.ostrichOpt.Text = "Ostrich";
			// 
			// grpGen
			// 
			this.grpGen.Controls.Add(this.chkPutOnCon);
			this.grpGen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.grpGen.Location = new System.Drawing.Point(176, 8);
			this.grpGen.Name = "grpGen";
			this.grpGen.Size = new System.Drawing.Size(144, 72);
			this.grpGen.TabIndex = 6;
			this.grpGen.TabStop = false;
			this.grpGen.Text = "General";
			// 
			// chkPutOnCon
			// 
			this.chkPutOnCon.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkPutOnCon.Location = new System.Drawing.Point(24, 32);
			this.chkPutOnCon.Name = "chkPutOnCon";
			this.chkPutOnCon.Size = new System.Drawing.Size(104, 16);
			this.chkPutOnCon.TabIndex = 0;
			this.chkPutOnCon.Text = "Put on Connect";
			// 
			// RtpOptions
			// 
			this.AcceptButton = this.okBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(330, 351);
			this.ControlBox = false;
			this.Controls.Add(this.grpGen);
			this.Controls.Add(this.deviceGrp);
			this.Controls.Add(this.okBtn);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.portGrp);
			this.Controls.Add(this.rtpTypeGrp);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "RtpOptions";
			this.ShowInTaskbar = false;
			this.Text = "Emulation Options";
			this.Load += new System.EventHandler(this.RtpOptions_Load);
			this.rtpTypeGrp.ResumeLayout(false);
			this.portGrp.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.deviceGrp.ResumeLayout(false);
			this.grpGen.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void rtPercent_CheckedChanged(object sender, System.EventArgs e)
		{
			// This also fires when rtAdd is picked, since both share groupBox1 and selecting one
			// unchecks the other; the % signs show only while Percentage is on.
			if (rtPercent.Checked)
			{
				percLbl1.Text = "%";
				percLbl2.Text = "%";
			}
			else
			{
				percLbl1.Text = "";
				percLbl2.Text = "";
			}
		}

		private void portBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Digits 0x30..0x39, backspace 0x08 and uppercase C, O and M pass, so "COM3" can be
			// typed; lowercase "com3" or a space is swallowed.
			if ((e.KeyChar < 0x30 || e.KeyChar > 0x39) && e.KeyChar != 0x08 && e.KeyChar != 'C' && e.KeyChar != 'O' && e.KeyChar != 'M')
				e.Handled = true;
		}

		private void smChBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// The cast holds because only smChBox and lgChBox are wired to these handlers.
			zaldaria.Common.handleDoubleKeyPress((TextBox)sender, e, true);
		}

		private void lgChBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			zaldaria.Common.handleDoubleKeyPress((TextBox)sender, e, true);
		}
	}
}
