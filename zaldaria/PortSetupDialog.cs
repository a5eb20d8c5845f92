/*
 * Exposes its three controls through plain getters and setters: the caller fills them, shows the
 * dialog and reads them back afterwards. OK is the only button, and the control box is hidden.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace zaldaria
{
	/// <summary>
	/// Serial port of the datalogger: device (COMn or a path such as /dev/ttyUSB0), baud rate and parity.
	/// </summary>
	public class PortSetupDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label portlabel;
		private System.Windows.Forms.TextBox portname;
		private System.Windows.Forms.Label baudlabel;
		private System.Windows.Forms.ComboBox baud;
		private System.Windows.Forms.Label paritylabel;
		private System.Windows.Forms.ComboBox parity;
		private System.Windows.Forms.Button okbutton;
		private System.ComponentModel.Container components = null;

		public PortSetupDialog()
		{
			InitializeComponent();
		}

		public void setPortName(string name)
		{
			portname.Text = name;
		}

		public string getPortName()
		{
			return portname.Text;
		}

		public void setBaud(int rate)
		{
			baud.Text = rate.ToString();
		}

		public int getBaud()
		{
			// The baud box is editable, so this throws FormatException for text that is not a
			// whole number.
			return Convert.ToInt32(baud.Text);
		}

		//0 none, 1 odd, 2 even, 3 mark, 4 space
		public void setParity(int par)
		{
			// The index follows the item order, which matches System.IO.Ports.Parity; an index
			// outside -1..4 throws ArgumentOutOfRangeException.
			parity.SelectedIndex = par;
		}

		public int getParity()
		{
			// -1 when nothing has been chosen.
			return parity.SelectedIndex;
		}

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
		private void InitializeComponent()
		{
			this.portlabel = new System.Windows.Forms.Label();
			this.portname = new System.Windows.Forms.TextBox();
			this.baudlabel = new System.Windows.Forms.Label();
			this.baud = new System.Windows.Forms.ComboBox();
			this.paritylabel = new System.Windows.Forms.Label();
			this.parity = new System.Windows.Forms.ComboBox();
			this.okbutton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// portlabel
			// 
			this.portlabel.Location = new System.Drawing.Point(8, 12);
			this.portlabel.Name = "portlabel";
			this.portlabel.Size = new System.Drawing.Size(48, 16);
			this.portlabel.Text = "Port:";
			// 
			// portname
			// 
			this.portname.Location = new System.Drawing.Point(64, 8);
			this.portname.Name = "portname";
			this.portname.Size = new System.Drawing.Size(128, 20);
			this.portname.TabIndex = 0;
			// 
			// baudlabel
			// 
			this.baudlabel.Location = new System.Drawing.Point(8, 44);
			this.baudlabel.Name = "baudlabel";
			this.baudlabel.Size = new System.Drawing.Size(48, 16);
			this.baudlabel.Text = "Baud:";
			// 
			// baud
			// 
			this.baud.Items.AddRange(new object[] {
				"9600",
				"19200",
				"38400",
				"57600",
				"115200"});
			this.baud.Location = new System.Drawing.Point(64, 40);
			this.baud.Name = "baud";
			this.baud.Size = new System.Drawing.Size(128, 21);
			this.baud.TabIndex = 1;
			// 
			// paritylabel
			// 
			this.paritylabel.Location = new System.Drawing.Point(8, 76);
			this.paritylabel.Name = "paritylabel";
			this.paritylabel.Size = new System.Drawing.Size(48, 16);
			this.paritylabel.Text = "Parity:";
			// 
			// parity
			// 
			this.parity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.parity.Items.AddRange(new object[] {
				"None",
				"Odd",
				"Even",
				"Mark",
				"Space"});
			this.parity.Location = new System.Drawing.Point(64, 72);
			this.parity.Name = "parity";
			this.parity.Size = new System.Drawing.Size(128, 21);
			this.parity.TabIndex = 2;
			// 
			// okbutton
			// 
			this.okbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okbutton.Location = new System.Drawing.Point(120, 104);
			this.okbutton.Name = "okbutton";
			this.okbutton.Size = new System.Drawing.Size(72, 24);
			this.okbutton.TabIndex = 3;
			this.okbutton.Text = "OK";
			// 
			// PortSetupDialog
			// 
			this.AcceptButton = this.okbutton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(200, 136);
			this.ControlBox = false;
			this.Controls.Add(this.okbutton);
			this.Controls.Add(this.parity);
			this.Controls.Add(this.paritylabel);
			this.Controls.Add(this.baud);
			this.Controls.Add(this.baudlabel);
			this.Controls.Add(this.portname);
			this.Controls.Add(this.portlabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "PortSetupDialog";
			this.ShowInTaskbar = false;
			this.Text = "Port Setup";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
