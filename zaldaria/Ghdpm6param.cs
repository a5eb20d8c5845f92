/*
 * Adds a launch-limit field to the PM6 parameter page and binds it to a GhdPm6 ROM. The base
 * constructor calls the overridden init. That fills the rev and idle boxes, builds the launch
 * label and box, wires their handlers and shows the current limit. Leaving the box or pressing
 * Enter writes the typed value through the ROM setter and then shows what the ROM reports.
 */
using System;
using System.Windows.Forms;

namespace zaldaria
{
	/// <summary>
	/// Summary description for PM6Param.
	/// </summary>
	public class GhdPM6Param : PM6Param
	{
		private System.Windows.Forms.Label launchlabel;
		private System.Windows.Forms.TextBox launchbox;
		public GhdPM6Param(RomRep.HondaEcu ecu):base(ecu)
		{
		}
		public GhdPM6Param():base()
		{
		}
		
		/// <summary>
		/// Runs from the base constructor after setupPage, so the inherited boxes already exist.
		/// rom must cast to Obd0Ecu, Pm6 and GhdPm6, or the casts throw.
		/// </summary>
		protected override void init()
		{
			int revlimit,idle,launch;
			
			revlimit=((RomRep.Obd0Ecu)rom).getRevlimit();
			idle=((RomRep.Pm6)rom).getIdle();

			revbox.Text=revlimit.ToString();
			idlebox.Text=idle.ToString();
			launchlabel=new Label();
			launchbox=new TextBox();
			this.Controls.Add(launchbox);
			this.Controls.Add(launchlabel);
			// 
			// launchlabel
			// 
			this.launchlabel.Location = new System.Drawing.Point(24, 72);
			this.launchlabel.Name = "launchlabel";
			this.launchlabel.Size = new System.Drawing.Size(48, 16);
			this.launchlabel.TabIndex = 1;
			this.launchlabel.Text = "Launch:";
			// 
			// launchbox
			// 
			this.launchbox.Location = new System.Drawing.Point(24, 88);
			this.launchbox.Name = "launchbox";
			this.launchbox.Size = new System.Drawing.Size(64, 20);
			this.launchbox.TabIndex = 3;
			this.launchbox.Text = "";
			this.launchbox.Leave +=new EventHandler(launchbox_Leave);
			this.launchbox.KeyPress += new KeyPressEventHandler(launch_KeyPress);
			launch=((RomRep.GhdPm6)rom).getLaunchLimit();
			launchbox.Text=launch.ToString();
		}
		private void launchbox_Leave(object sender, System.EventArgs e)
		{
			int oldval,newval;
			oldval=((RomRep.GhdPm6)rom).getLaunchLimit();
			newval=getBoxVal(launchbox);
			if(oldval==newval) 
			{
				return;
			}
			// Negative input, for example -5, is refused and the box is reset to the stored limit
			// without writing anything.
			if(newval<0) 
			{
				launchbox.Text=oldval.ToString();
				return;
			}
			
			((RomRep.GhdPm6)rom).setLaunchLimit(newval);
			
			// The limit is read back after the write, so the box shows what getLaunchLimit returns
			// rather than the raw typed text.
			oldval=((RomRep.GhdPm6)rom).getLaunchLimit();
			launchbox.Text=oldval.ToString();
			return;

		}
		
			
		private void launch_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		
		{
			if (e.KeyChar=='\r') 
			{
				// The handler ignores its arguments, so null is passed and Enter commits the same
				// way as leaving the box.
				this.launchbox_Leave(null,null);
			}
		}
	}
}
