/*
 * A tab page of dyno settings. init subscribes to a global property-changed event and then builds
 * the controls, after which the constructor calls loadProperties. Text boxes filter key presses
 * through shared helpers: the car figures use a decimal filter and the minimum throttle box uses
 * an integer one. The drag and frontal area fields start disabled.
 */
using System.Drawing;
using System.Windows.Forms;

namespace zaldaria
{
	/// <summary>
	/// Summary description for DynoParameters.
	/// </summary>
	public partial class DynoParameters : System.Windows.Forms.TabPage
	{
		private System.Windows.Forms.GroupBox dynGenGrp;
		private System.Windows.Forms.GroupBox carParamGrp;
		private System.Windows.Forms.TextBox txtWeight;
		private System.Windows.Forms.TextBox txtRatio;
		private System.Windows.Forms.TextBox txtFDR;
		private System.Windows.Forms.TextBox txtTire;
		private System.Windows.Forms.TextBox txtArea;
		private System.Windows.Forms.TextBox txtDrag;
		private System.Windows.Forms.TextBox txtMinTps;
		private System.Windows.Forms.Label labMinTps;
		private System.Windows.Forms.Label unitLabMinTps;
		private System.Windows.Forms.Label labweight;
		private System.Windows.Forms.Label labratio;
		private System.Windows.Forms.Label labFDR;
		private System.Windows.Forms.Label labtire;
		private System.Windows.Forms.Label labarea;
		private System.Windows.Forms.Label labdrag;
		private System.Windows.Forms.Label unitLabTire;
		private System.Windows.Forms.Label unitLabFArea;
		private System.Windows.Forms.Label unitLabWeight;
		private System.Windows.Forms.CheckBox dynoEnable;

		private void init()
		{
			Globals.Props.OnPropertyChanged += new PropertyEventHandler(prop_Changed);
			InitializeComponent();
		}


		private void InitializeComponent()
		{
			this.dynGenGrp = new System.Windows.Forms.GroupBox();
			this.dynoEnable = new System.Windows.Forms.CheckBox();
			this.carParamGrp = new System.Windows.Forms.GroupBox();
			this.unitLabWeight = new System.Windows.Forms.Label();
			this.unitLabFArea = new System.Windows.Forms.Label();
			this.labdrag = new System.Windows.Forms.Label();
			this.labarea = new System.Windows.Forms.Label();
			this.labtire = new System.Windows.Forms.Label();
			this.labFDR = new System.Windows.Forms.Label();
			this.labratio = new System.Windows.Forms.Label();
			this.labMinTps = new System.Windows.Forms.Label();
			this.txtMinTps = new System.Windows.Forms.TextBox();
			this.txtDrag = new System.Windows.Forms.TextBox();
			this.txtArea = new System.Windows.Forms.TextBox();
			this.txtTire = new System.Windows.Forms.TextBox();
			this.txtFDR = new System.Windows.Forms.TextBox();
			this.txtRatio = new System.Windows.Forms.TextBox();
			this.txtWeight = new System.Windows.Forms.TextBox();
			this.labweight = new System.Windows.Forms.Label();
			this.unitLabTire = new System.Windows.Forms.Label();
			this.unitLabMinTps = new System.Windows.Forms.Label();
			this.dynGenGrp.SuspendLayout();
			this.carParamGrp.SuspendLayout();
			this.SuspendLayout();
			// 
			// dynoTab
			// 
			this.Controls.Add(this.dynGenGrp);
			this.Controls.Add(this.carParamGrp);
			this.Location = new System.Drawing.Point(4, 22);
			this.Name = "dynoTab";
			this.Size = new System.Drawing.Size(472, 262);
			this.TabIndex = 2;
			this.Text = "Dyno Parameters";
			// 
			// dynGenGrp
			// 
			this.dynGenGrp.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.dynGenGrp.Controls.Add(this.dynoEnable);
			this.dynGenGrp.Controls.Add(this.txtMinTps);
			this.dynGenGrp.Controls.Add(this.labMinTps);
			this.dynGenGrp.Controls.Add(this.unitLabMinTps);
			this.dynGenGrp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.dynGenGrp.Location = new System.Drawing.Point(8, 8);
			this.dynGenGrp.Name = "dynGenGrp";
			this.dynGenGrp.Size = new System.Drawing.Size(456, 50);
			this.dynGenGrp.TabIndex = 0;
			this.dynGenGrp.TabStop = false;
			this.dynGenGrp.Text = "General";
			// 
			// dynoEnable
			// 
			this.dynoEnable.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.dynoEnable.Location = new System.Drawing.Point(36, 20);
			this.dynoEnable.Name = "dynoEnable";
			this.dynoEnable.Size = new System.Drawing.Size(160, 16);
			this.dynoEnable.TabIndex = 0;
			this.dynoEnable.Enabled = false;
			this.dynoEnable.Text = "Dyno Enabled";
			// 
			// unitLabMinTps
			// 
			this.unitLabMinTps.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.unitLabMinTps.Location = new System.Drawing.Point(364, 20);
			this.unitLabMinTps.Name = "unitLabMinTps";
			this.unitLabMinTps.Size = new System.Drawing.Size(40, 16);
			this.unitLabMinTps.TabIndex = 14;
			this.unitLabMinTps.Text = "%";
			this.unitLabMinTps.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// labMinTps
			// 
			this.labMinTps.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labMinTps.Location = new System.Drawing.Point(212, 20);
			this.labMinTps.Name = "labMinTps";
			this.labMinTps.Size = new System.Drawing.Size(72, 16);
			this.labMinTps.TabIndex = 7;
			this.labMinTps.Text = "Min Tps:";
			this.labMinTps.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// txtMinTps
			// 
			this.txtMinTps.Location = new System.Drawing.Point(284, 20);
			this.txtMinTps.Name = "txtMinTps";
			this.txtMinTps.Size = new System.Drawing.Size(72, 20);
			this.txtMinTps.TabIndex = 1;
			this.txtMinTps.Text = "";
			this.txtMinTps.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.box_KeyPress);
			// 
			// carParamGrp
			// 
			this.carParamGrp.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.carParamGrp.Controls.Add(this.unitLabWeight);
			this.carParamGrp.Controls.Add(this.unitLabFArea);
			this.carParamGrp.Controls.Add(this.labdrag);
			this.carParamGrp.Controls.Add(this.labarea);
			this.carParamGrp.Controls.Add(this.labtire);
			this.carParamGrp.Controls.Add(this.labFDR);
			this.carParamGrp.Controls.Add(this.labratio);
			this.carParamGrp.Controls.Add(this.txtDrag);
			this.carParamGrp.Controls.Add(this.txtArea);
			this.carParamGrp.Controls.Add(this.txtTire);
			this.carParamGrp.Controls.Add(this.txtFDR);
			this.carParamGrp.Controls.Add(this.txtRatio);
			this.carParamGrp.Controls.Add(this.txtWeight);
			this.carParamGrp.Controls.Add(this.labweight);
			this.carParamGrp.Controls.Add(this.unitLabTire);
			this.carParamGrp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.carParamGrp.Location = new System.Drawing.Point(8, 72);
			this.carParamGrp.Name = "carParamGrp";
			this.carParamGrp.Size = new System.Drawing.Size(456, 182);
			this.carParamGrp.TabIndex = 1;
			this.carParamGrp.TabStop = false;
			this.carParamGrp.Text = "Car Parameters";
			// 
			// unitLabWeight
			// 
			this.unitLabWeight.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.unitLabWeight.Location = new System.Drawing.Point(364, 148);
			this.unitLabWeight.Name = "unitLabWeight";
			this.unitLabWeight.Size = new System.Drawing.Size(40, 16);
			this.unitLabWeight.TabIndex = 14;
			this.unitLabWeight.Text = "lbs.";
			this.unitLabWeight.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// unitLabFArea
			// 
			this.unitLabFArea.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.unitLabFArea.Location = new System.Drawing.Point(364, 40);
			this.unitLabFArea.Name = "unitLabFArea";
			this.unitLabFArea.Size = new System.Drawing.Size(40, 16);
			this.unitLabFArea.TabIndex = 13;
			this.unitLabFArea.Text = "cu.in.";
			this.unitLabFArea.Enabled = false;
			this.unitLabFArea.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// unitLabTire
			// 
			this.unitLabTire.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.unitLabTire.Location = new System.Drawing.Point(364, 92);
			this.unitLabTire.Name = "unitLabTire";
			this.unitLabTire.Size = new System.Drawing.Size(40, 16);
			this.unitLabTire.TabIndex = 84;
			this.unitLabTire.Text = "in.";
			this.unitLabTire.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// labdrag
			// 
			this.labdrag.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labdrag.Location = new System.Drawing.Point(36, 36);
			this.labdrag.Name = "labdrag";
			this.labdrag.Size = new System.Drawing.Size(72, 16);
			this.labdrag.TabIndex = 83;
			this.labdrag.Text = "Coeff. drag:";
			this.labdrag.Enabled = false;
			this.labdrag.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// labarea
			// 
			this.labarea.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labarea.Location = new System.Drawing.Point(212, 36);
			this.labarea.Name = "labarea";
			this.labarea.Size = new System.Drawing.Size(72, 16);
			this.labarea.TabIndex = 82;
			this.labarea.Text = "Frontal Area:";
			this.labarea.Enabled = false;
			this.labarea.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// labtire
			// 
			this.labtire.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labtire.Location = new System.Drawing.Point(212, 92);
			this.labtire.Name = "labtire";
			this.labtire.Size = new System.Drawing.Size(72, 16);
			this.labtire.TabIndex = 91;
			this.labtire.Text = "Tire Height:";
			this.labtire.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// labFDR
			// 
			this.labFDR.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labFDR.Location = new System.Drawing.Point(36, 148);
			this.labFDR.Name = "labFDR";
			this.labFDR.Size = new System.Drawing.Size(72, 16);
			this.labFDR.TabIndex = 81;
			this.labFDR.Text = "Final Drive:";
			this.labFDR.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// labratio
			// 
			this.labratio.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labratio.Location = new System.Drawing.Point(36, 92);
			this.labratio.Name = "labratio";
			this.labratio.Size = new System.Drawing.Size(72, 16);
			this.labratio.TabIndex = 71;
			this.labratio.Text = "Gear Ratio:";
			this.labratio.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// txtDrag
			// 
			this.txtDrag.Location = new System.Drawing.Point(108, 36);
			this.txtDrag.Name = "txtDrag";
			this.txtDrag.Size = new System.Drawing.Size(72, 20);
			this.txtDrag.TabIndex = 2;
			this.txtDrag.Text = "";
			this.txtDrag.Enabled = false;
			this.txtDrag.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.decbox_KeyPress);
			// 
			// txtArea
			// 
			this.txtArea.Location = new System.Drawing.Point(284, 36);
			this.txtArea.Name = "txtArea";
			this.txtArea.Size = new System.Drawing.Size(72, 20);
			this.txtArea.TabIndex = 3;
			this.txtArea.Text = "";
			this.txtArea.Enabled = false;
			this.txtArea.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.decbox_KeyPress);
			// 
			// txtTire
			// 
			this.txtTire.Location = new System.Drawing.Point(284, 92);
			this.txtTire.Name = "txtTire";
			this.txtTire.Size = new System.Drawing.Size(72, 20);
			this.txtTire.TabIndex = 5;
			this.txtTire.Text = "";
			this.txtTire.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.decbox_KeyPress);
			// 
			// txtFDR
			// 
			this.txtFDR.Location = new System.Drawing.Point(108, 148);
			this.txtFDR.Name = "txtFDR";
			this.txtFDR.Size = new System.Drawing.Size(72, 20);
			this.txtFDR.TabIndex = 6;
			this.txtFDR.Text = "";
			this.txtFDR.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.decbox_KeyPress);
			// 
			// txtRatio
			// 
			this.txtRatio.Location = new System.Drawing.Point(108, 92);
			this.txtRatio.Name = "txtRatio";
			this.txtRatio.Size = new System.Drawing.Size(72, 20);
			this.txtRatio.TabIndex = 4;
			this.txtRatio.Text = "";
			this.txtRatio.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.decbox_KeyPress);
			// 
			// txtWeight
			// 
			this.txtWeight.Location = new System.Drawing.Point(284, 148);
			this.txtWeight.Name = "txtWeight";
			this.txtWeight.Size = new System.Drawing.Size(72, 20);
			this.txtWeight.TabIndex = 7;
			this.txtWeight.Text = "";
			this.txtWeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.decbox_KeyPress);
			// 
			// labweight
			// 
			this.labweight.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labweight.Location = new System.Drawing.Point(212, 148);
			this.labweight.Name = "labweight";
			this.labweight.Size = new System.Drawing.Size(72, 16);
			this.labweight.TabIndex = 80;
			this.labweight.Text = "Weight:";
			this.labweight.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// DynoParameters
			// 
			this.dynGenGrp.ResumeLayout();
			this.carParamGrp.ResumeLayout();
			this.ResumeLayout();

		}

		/// <summary>
		/// Every car-parameter text box is wired here, so one decimal key filter covers them all.
		/// </summary>
		private void decbox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			Common.handleDoubleKeyPress((System.Windows.Forms.TextBox) sender, e, false);
		}

		/// <summary>
		/// Only txtMinTps is wired to this integer filter.
		/// </summary>
		private void box_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			Common.handleIntKeyPress((System.Windows.Forms.TextBox) sender, e, false);
		}

		/// <summary>
		/// init runs first, so the controls already exist when loadProperties is called.
		/// </summary>
		public DynoParameters()
		{
			init();
			this.loadProperties();
		}
	}
}
