/*
 * Adds a menu item that edits an IACV duty cycle table in a ROM through a dialog. ScriptMain must
 * run first: it stores the ROM window and picks the table base from the ROM type, and later calls
 * rely on both. On click, the first word is shown less a fixed offset, and the change the user
 * makes is added to every word in the table.
 */
namespace ZenneNia
{
	using System;
	using System.Windows.Forms;

	public class IACVDutyCycle
	{
		private static int PR3ADD = 0x33E8;
		private static int EPW0ADD = 0x3AC6;
		private static int JPW0ADD = 0x3AAC;
		private zaldaria.child romWind;
		private int iacvadd;
		private IACVAdjustDlg dlg;

		public static object AppliesTo()
		{
			return "pr3:pw0";
		}

		public static object ScriptTitle()
		{
			return "IACV duty cycle edit by Sam Porter";
		}

		public object ScriptMain(params object[] args)
		{
			romWind = (zaldaria.child) args[1];

			string tmp = romWind.getRomType();

			// Any ROM type that matches neither string falls back to the pr3 base.
			if(zaldaria.Common.isMatch("jdm pw0", tmp, false))
			{
				iacvadd = JPW0ADD;
			}
			else if(zaldaria.Common.isMatch("euro pw0", tmp, false))
			{
				iacvadd = EPW0ADD;
			}
			else
			{
				iacvadd = PR3ADD;
			}

			romWind.AddMenuItem("Scripts", "IACV Duty Cycle Adjust", "ZenneNia.IACVDutyCycle.mnu_click");
			return null;
		}

		private int getWord(int loc)
		{
			int lo = romWind.getRom().getByte(loc);
			int hi = romWind.getRom().getByte(loc+1);
			// Low byte first, so bytes 0x10 then 0x42 give 0x4210.
			return hi * 256 + lo;
		}

		private void setWord(int loc, int val)
		{
			romWind.getRom().setByte(loc, (byte)(val % 256));
			romWind.getRom().setByte(loc+1, (byte)(val / 256));
		}

		private void setAdjust(int adj)
		{
			// Offsets 2, 6, … 30 from the base: eight words four bytes apart, each shifted by the
			// same amount.
			for(int i = 0x02; i < 0x20; i += 0x04)
			{
				int addr = iacvadd+i;
				setWord(addr, getWord(addr)+adj);
			}
		}

		public object mnu_click(params object[] objs)
		{
			// we're storing 16bits
			// cursor value is 2-3
			int startv = (getWord(iacvadd+2) - 17039);

			dlg = new IACVAdjustDlg();
			dlg.IACVAdjust = startv;
			dlg.ShowDialog();

			int val = dlg.IACVAdjust;

			// int.MaxValue marks a cancel or unreadable input, and the ROM is then left unchanged.
			if(val != int.MaxValue)
			{
				// Only the change is applied, so the words keep their spacing: a start of 5 and an
				// entry of 8 add 3 to each.
				setAdjust(val-startv);
			}
			dlg.Dispose();
			dlg = null;
			return null;
		}
	}


	public class IACVAdjustDlg : System.Windows.Forms.Form
	{
		private static int limit = 0x4280;
		private System.Windows.Forms.TextBox dcBox;
		private System.Windows.Forms.Label dcLab;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;
		private System.ComponentModel.Container components = null;

		public IACVAdjustDlg()
		{
			InitializeComponent();
		}

		public int IACVAdjust
		{
			get
			{
				try
				{
					int ans;
					ans = System.Convert.ToInt32(dcBox.Text);
					// This check comes before clamping so the cancel marker passes through instead
					// of being cut to the limit.
					if(ans == int.MaxValue)
					{
						return ans;
					}
					if(ans > limit)
					{
						return limit;
					}
					else if(ans < -limit)
					{
						return -1 * limit;
					}
					return ans;
				}
				catch
				{
					// Empty or non-numeric text reads as the cancel marker.
					return int.MaxValue;
				}
			}

			set
			{
				dcBox.Text = value.ToString();
			}
		}

		protected override void Dispose( bool disposing )
		{
			// Clean up any resources being used.

			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			dcBox = new System.Windows.Forms.TextBox();
			dcLab = new System.Windows.Forms.Label();
			okBtn = new System.Windows.Forms.Button();
			cancelBtn = new System.Windows.Forms.Button();
			SuspendLayout();
			// 
			// dcBox
			// 
			dcBox.Location = new System.Drawing.Point(128, 40);
			dcBox.Name = "dcBox";
			dcBox.Size = new System.Drawing.Size(80, 20);
			dcBox.TabIndex = 0;
			dcBox.Text = "";
			dcBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(dcBox_KeyPress);
			// 
			// dcLab
			// 
			dcLab.FlatStyle = System.Windows.Forms.FlatStyle.System;
			dcLab.Location = new System.Drawing.Point(32, 40);
			dcLab.Name = "dcLab";
			dcLab.Size = new System.Drawing.Size(88, 16);
			dcLab.TabIndex = 1;
			dcLab.Text = "IACV duty cycle:";
			// 
			// okBtn
			// 
			okBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			okBtn.Location = new System.Drawing.Point(192, 96);
			okBtn.Name = "okBtn";
			okBtn.Size = new System.Drawing.Size(56, 24);
			okBtn.TabIndex = 3;
			okBtn.Text = "OK";
			okBtn.Click += new System.EventHandler(okBtn_Click);
			// 
			// cancelBtn
			// 
			cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			cancelBtn.Location = new System.Drawing.Point(128, 96);
			cancelBtn.Name = "cancelBtn";
			cancelBtn.Size = new System.Drawing.Size(56, 24);
			cancelBtn.TabIndex = 4;
			cancelBtn.Text = "Cancel";
			cancelBtn.Click += new System.EventHandler(cancelBtn_Click);
			// 
			// dcform
			// 
			AcceptButton = okBtn;
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			CancelButton = cancelBtn;
			ClientSize = new System.Drawing.Size(264, 133);
			ControlBox = false;
			Controls.Add(cancelBtn);
			Controls.Add(okBtn);
			Controls.Add(dcLab);
			Controls.Add(dcBox);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			Name = "dcform";
			Text = "IACV Duty Cycle Adjust";
			ResumeLayout(false);
		}
		#endregion

		private void okBtn_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void cancelBtn_Click(object sender, System.EventArgs e)
		{
			// The marker is written into the box so the getter reports a cancel after the dialog
			// closes.
			this.IACVAdjust = int.MaxValue;
			this.Close();
		}

		private void dcBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			zaldaria.Common.handleIntKeyPress((TextBox) sender, e, true);
		}
	}

}
