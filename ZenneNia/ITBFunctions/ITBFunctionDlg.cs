/*
 * Modal dialog that shows two voltage values and one integer column in text boxes and raises
 * ApplyClicked when Apply or OK is pressed, leaving reading and writing of those values to whoever
 * handles the event. The three properties convert between numbers and box text, formatting volts
 * to two decimals on set and parsing on get. OK raises the event before setting DialogResult and
 * closing, so handlers read the values while the form is still open; Cancel closes without raising
 * it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using zaldaria;

namespace ZenneNia
{
	public class ITBFunctionDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox grpTpsX;
		private System.Windows.Forms.GroupBox grpTpsAdj;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Label labMinTps;
		private System.Windows.Forms.TextBox txtMinTps;
		private System.Windows.Forms.TextBox txtXOver;
		private System.Windows.Forms.Label labCol;
		private System.Windows.Forms.TextBox txtMaxTps;
		private System.Windows.Forms.Label labMaxTps;
		private System.Windows.Forms.Button btnApply;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Raised by both Apply and OK; subscribers read the properties below to get the user's
        /// entries.
        /// </summary>
        public event System.EventHandler ApplyClicked;
		protected void OnApplyClicked()
        {
			// With no subscriber the delegate is null, and invoking it unguarded would throw
			// NullReferenceException.
			if (ApplyClicked != null)
            {
                // This call returns when all the attached handlers have been invoked.
                ApplyClicked(this, new System.EventArgs());
            }
        }

		public ITBFunctionDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.grpTpsX = new System.Windows.Forms.GroupBox();
			this.grpTpsAdj = new System.Windows.Forms.GroupBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.labMinTps = new System.Windows.Forms.Label();
			this.txtMinTps = new System.Windows.Forms.TextBox();
			this.txtXOver = new System.Windows.Forms.TextBox();
			this.labCol = new System.Windows.Forms.Label();
			this.txtMaxTps = new System.Windows.Forms.TextBox();
			this.labMaxTps = new System.Windows.Forms.Label();
			this.btnApply = new System.Windows.Forms.Button();
			this.grpTpsX.SuspendLayout();
			this.grpTpsAdj.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpTpsX
			// 
			this.grpTpsX.Controls.Add(this.txtXOver);
			this.grpTpsX.Controls.Add(this.labCol);
			this.grpTpsX.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpTpsX.Location = new System.Drawing.Point(8, 8);
			this.grpTpsX.Name = "grpTpsX";
			this.grpTpsX.Size = new System.Drawing.Size(272, 96);
			this.grpTpsX.TabIndex = 0;
			this.grpTpsX.TabStop = false;
			this.grpTpsX.Text = "TPS Crossover";
			// 
			// grpTpsAdj
			// 
			this.grpTpsAdj.Controls.Add(this.txtMinTps);
			this.grpTpsAdj.Controls.Add(this.labMinTps);
			this.grpTpsAdj.Controls.Add(this.labMaxTps);
			this.grpTpsAdj.Controls.Add(this.txtMaxTps);
			this.grpTpsAdj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpTpsAdj.Location = new System.Drawing.Point(8, 112);
			this.grpTpsAdj.Name = "grpTpsAdj";
			this.grpTpsAdj.Size = new System.Drawing.Size(272, 104);
			this.grpTpsAdj.TabIndex = 1;
			this.grpTpsAdj.TabStop = false;
			this.grpTpsAdj.Text = "TPS Adjust";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(72, 232);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(64, 32);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOk
			// 
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(216, 232);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(64, 32);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// labMinTps
			// 
			this.labMinTps.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labMinTps.Location = new System.Drawing.Point(40, 32);
			this.labMinTps.Name = "labMinTps";
			this.labMinTps.Size = new System.Drawing.Size(80, 16);
			this.labMinTps.TabIndex = 0;
			this.labMinTps.Text = "Min (Volts):";
			// 
			// txtMinTps
			// 
			this.txtMinTps.Location = new System.Drawing.Point(48, 48);
			this.txtMinTps.Name = "txtMinTps";
			this.txtMinTps.Size = new System.Drawing.Size(80, 20);
			this.txtMinTps.TabIndex = 1;
			this.txtMinTps.Text = "";
			this.txtMinTps.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMinTps_KeyPress);
			// 
			// txtXOver
			// 
			this.txtXOver.Location = new System.Drawing.Point(48, 48);
			this.txtXOver.Name = "txtXOver";
			this.txtXOver.Size = new System.Drawing.Size(80, 20);
			this.txtXOver.TabIndex = 3;
			this.txtXOver.Text = "";
			this.txtXOver.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtXOver_KeyPress);
			// 
			// labCol
			// 
			this.labCol.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labCol.Location = new System.Drawing.Point(40, 32);
			this.labCol.Name = "labCol";
			this.labCol.Size = new System.Drawing.Size(80, 16);
			this.labCol.TabIndex = 2;
			this.labCol.Text = "Column:";
			this.labCol.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtMaxTps
			// 
			this.txtMaxTps.Location = new System.Drawing.Point(160, 48);
			this.txtMaxTps.Name = "txtMaxTps";
			this.txtMaxTps.Size = new System.Drawing.Size(80, 20);
			this.txtMaxTps.TabIndex = 5;
			this.txtMaxTps.Text = "";
			this.txtMaxTps.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMaxTps_KeyPress);
			// 
			// labMaxTps
			// 
			this.labMaxTps.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labMaxTps.Location = new System.Drawing.Point(152, 32);
			this.labMaxTps.Name = "labMaxTps";
			this.labMaxTps.Size = new System.Drawing.Size(80, 16);
			this.labMaxTps.TabIndex = 4;
			this.labMaxTps.Text = "WOT (Volts):";
			// 
			// btnApply
			// 
			this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnApply.Location = new System.Drawing.Point(144, 232);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(64, 32);
			this.btnApply.TabIndex = 4;
			this.btnApply.Text = "Apply";
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// ITBFunctionDlg
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.ControlBox = false;
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.grpTpsAdj);
			this.Controls.Add(this.grpTpsX);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ITBFunctionDlg";
			this.Text = "ITBFunctionDlg";
			this.grpTpsX.ResumeLayout(false);
			this.grpTpsAdj.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        public float MinTpsVolts
        {
            set
            {
                // Two-decimal format: 1.234f shows as "1.23", so reading the property back yields
                // the rounded value, not the one set.
                this.txtMinTps.Text = value.ToString("0.00");
            }
            get
            {
                // Convert.ToSingle throws FormatException on text that is not a number, including
                // an empty box.
                return Convert.ToSingle(this.txtMinTps.Text);
            }
        }

        public float MaxTpsVolts
        {
            set
            {
                this.txtMaxTps.Text = value.ToString("0.00");
            }
            get
            {
                return Convert.ToSingle(this.txtMaxTps.Text);
            }
        }

        public int XOverCol
        {
            set
            {
                this.txtXOver.Text = value.ToString();
            }
            get
            {
                return Convert.ToInt32(this.txtXOver.Text);
            }
        }

        private void txtXOver_KeyPress
            (object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Key filtering goes to the shared helper, with integer rules here and decimal rules
            // for the two voltage boxes.
            Common.handleIntKeyPress((TextBox)sender, e, false);
        }

        private void txtMinTps_KeyPress
            (object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            Common.handleDoubleKeyPress((TextBox)sender, e, false);
        }

        private void txtMaxTps_KeyPress
            (object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            Common.handleDoubleKeyPress((TextBox)sender, e, false);
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // btnCancel also carries DialogResult.Cancel, so ShowDialog returns Cancel.
            this.Close();
        }

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            OnApplyClicked();
            // Set only after the handlers have run, so ShowDialog returns OK once the changes are
            // applied.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnApply_Click(object sender, System.EventArgs e)
        {
            // Unlike OK, Apply leaves the dialog open so further edits can be applied.
            OnApplyClicked();
        }
    }
}
