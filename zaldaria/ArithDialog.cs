/*
 * A modal number-entry dialog. The caller builds it with a title, seeds it with setNumber, shows
 * it, and reads getNumber after OK. okbutton_Click either parses the box text into value or falls
 * back to the seeded default. It then sets DialogResult to OK, which closes a dialog shown with
 * ShowDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CSScriptLibrary;
using RomRep;
namespace zaldaria
{
    public partial class ArithDialog : System.Windows.Forms.Form
    {

        private System.Windows.Forms.TextBox numbox;
        private System.Windows.Forms.Button okbutton;
        private System.Windows.Forms.Label label1;
        protected bool multiply;
        protected double value;
        
        /// <summary>
        /// Fallback that okbutton_Click uses when the text cannot be parsed. Only setNumber assigns
        /// it, so it stays 0 if setNumber was never called.
        /// </summary>
        protected double defaultv;
		private System.ComponentModel.Container components;
		
        public ArithDialog( string title )
		{
			//
			// Required for Windows Form Designer support
			//
            InitializeComponent();
          
            // Set after InitializeComponent so it replaces the designer's "ArithDialog" caption.
            this.Text=title;

		}
        public void setNumber( double num )
        {
            this.defaultv=num;
            numbox.Text = num.ToString();
            
        }
        public double getNumber()
        {
            // Returns whatever okbutton_Click stored; before OK has been pressed this is still the
            // field's initial 0.
            double retval = this.value;
            return retval;
        }

        //takes the entered number; an entry that is no number leaves the default
        private void okbutton_Click(object sender, System.EventArgs e)
        {
            if (!System.Double.TryParse(numbox.Text, out this.value))
                this.value = this.defaultv;
            this.DialogResult = DialogResult.OK;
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
            this.numbox = new System.Windows.Forms.TextBox();
            this.okbutton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();

            this.SuspendLayout();
            // 
            // numbox
            // 
            this.numbox.Location = new System.Drawing.Point(16, 32);
            this.numbox.Name = "numbox";
            this.numbox.Size = new System.Drawing.Size(200, 20);
            this.numbox.TabIndex = 0;
            this.numbox.Text = "";
            // 
            // okbutton
            // 
            this.okbutton.Location = new System.Drawing.Point(120, 72);
            this.okbutton.Name = "okbutton";
            this.okbutton.Size = new System.Drawing.Size(96, 24);
            this.okbutton.TabIndex = 1;
            this.okbutton.Text = "OK";
            this.okbutton.Click += new System.EventHandler(this.okbutton_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(144, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "Enter Number:";
            // 
            // ArithDialog
            // 
            this.AcceptButton = this.okbutton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(234, 110);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.okbutton);
            this.Controls.Add(this.numbox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ArithDialog";
            this.Text = "ArithDialog";
            this.ResumeLayout(false);

		}

		#endregion
	}
}
