/*
 * Adds a "Fuel Scaling..." entry to a ROM window's Scripts menu and runs a dialog that turns a
 * fuel-scaling patch on or off and edits one scale byte as a percentage. ScriptMain keeps the
 * window and registers mnu_click, which reads the byte, converts it and shows FuelScaleDlg. The
 * dialog's Apply and OK buttons raise ApplyClicked, handled by FuelScaling.btnApply_Click: it
 * first brings the patch to the checkbox state, then writes the new scale byte. Byte and percent
 * convert at 128 = 100%.
 */
using System;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using zaldaria;

namespace ZenneNia
{
   public class FuelScaling
   {
      private static int PR3ADD = 0x33f8;
      private static int EPW0ADD = 0x3aa6;
      private static int JPW0ADD = 0x3a9c;

      //address for the beginning of the scaling on the registers
      private static int start = 0x5022;
      //address of the main fueling scaler
      private static int mainAdd = 0x7ffb;
      private child romWind;
      private bool inited = false;

      public static object AppliesTo()
      {
         return "pr3:pw0";
      }
      //give the name of the script with a name that describes what it does
      public static object ScriptTitle()
      {
         return "Fuel Scaling by Alex Carter";
      }
      public object ScriptMain( params object[] args )
      {
         romWind = (child)args[1];
         romWind.AddMenuItem("Scripts", "Fuel Scaling...", "ZenneNia.FuelScaling.mnu_click");
         return null;
      }
      /// <summary>
      /// Integer division truncates, so 160 gives 160*100/128 = 125 and 255 gives 199.
      /// </summary>
      private int calcReal( int byt )
      {
         return byt*100/128;
      }
      private int calcByte( int real )
      {
         // Clamped to one byte: 150 gives 192, but 200 gives 256, which becomes 255.
         return Math.Min(real*128/100, 255);
      }
      private bool isEnabled()
      {
         return romWind.getRom().getByte(start)==0x44;
      }
      private void setScalingEnabled( bool en )
      {
         // Returns early when the ROM is already in the requested state, so the change file is not
         // parsed again.
         if( (en && isEnabled()) || (!en && !isEnabled()) )
            return;
         string rom_type = romWind.getRomType();
         string file = null;
         if( Common.isMatch("jdm pr3", rom_type, false) )
            file = "JPr3FuelScaleT2.txt";
         else if( Common.isMatch("jdm pw0", rom_type, false) )
            file = "JPw0FuelScaleT2.txt";
         else if( Common.isMatch("euro pw0", rom_type, false) )
            file = "EPw0FuelScaleT2.txt";
         // ROM types that match none of the three patterns leave the ROM untouched.
         if( file != null )
         {
            Assembly assem = Assembly.GetAssembly(this.GetType());
            // The change file is looked up in the folder of the assembly holding this script, and
            // the requested state is passed along.
            romWind.parseByteChanges(Path.GetDirectoryName(assem.Location) + "\\" + file, en);
         }
      }
	  /// <summary>
	  /// Only set while mnu_click has the dialog open, and the Apply handler reads it.
	  /// </summary>
	  FuelScaleDlg dlg;
	  private void btnApply_Click(object sender, EventArgs e)
	  {
		  setScalingEnabled(dlg.ScalingEnabled);
		  // No byte is written when scaling is off or the percent already matches the stored byte.
		  if( !dlg.ScalingEnabled || dlg.MainFuelScale == calcReal(romWind.getRom().getByte(mainAdd)) )
			  return;
		  int realValue = calcByte(dlg.MainFuelScale);
		  romWind.getRom().setByte(mainAdd, (byte)realValue);
		  // Shows the value the byte really holds, so an entry of 200 is redisplayed as 199.
		  dlg.MainFuelScale = calcReal(realValue);
	  }
     public object mnu_click( params object[] objs )
	 {
		int iv = romWind.getRom().getByte(mainAdd);
		iv = calcReal(iv);

		dlg = new FuelScaleDlg();
		dlg.ApplyClicked += new EventHandler( btnApply_Click );
        // MainFuelScale is set before ScalingEnabled because the ScalingEnabled setter fills the
        // text box from the value that setter stores.
        if( isEnabled() )
           dlg.MainFuelScale = iv;

        dlg.ScalingEnabled = isEnabled();

        dlg.ShowDialog();
        dlg.Dispose();
        dlg = null;
        return null;
    }
  }

  public class FuelScaleDlg : System.Windows.Forms.Form
  {
    /// <summary>
    /// Entries are clamped to 0 to 200 percent.
    /// </summary>
    const int max = 200;
    const int min = 0;
    private System.Windows.Forms.CheckBox chkEnable;
    private System.Windows.Forms.GroupBox grpScale;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Button btnApply;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Label labMain;
    private System.Windows.Forms.TextBox txtMain;
    private System.Windows.Forms.Label perc1;
    private System.ComponentModel.Container components = null;
    public FuelScaleDlg()
    {
      InitializeComponent();
      txtMain.Enabled = false;
    }
    public bool ScalingEnabled
    {
       get { return chkEnable.Checked; }
       set
       {
          chkEnable.Checked = value;
          txtMain.Enabled = value;
          // Turning scaling off blanks the box, and turning it on again shows the last stored
          // value.
          if( value == false )
             txtMain.Text = "";
          else
             txtMain.Text = val.ToString();
       }
    }
    public int MainFuelScale
    {
       get
       {
          // Text that fails to parse, including an empty box, reads as 100.
          val = 100;
          try {
             val = Convert.ToInt32(txtMain.Text);
          }
          catch {} 
          if( val > max )
             return max;
          else if( val < min )
             return min;
          return val;
       }
       set
       {
          val = value;
          if( val > max )
             val = max;
          else if( val < min )
             val = min;
          txtMain.Text = val.ToString();
       }
    }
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

    private void InitializeComponent()
    {
      this.chkEnable = new System.Windows.Forms.CheckBox();
      this.grpScale = new System.Windows.Forms.GroupBox();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnApply = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.labMain = new System.Windows.Forms.Label();
      this.txtMain = new System.Windows.Forms.TextBox();
      this.perc1 = new System.Windows.Forms.Label();
      this.grpScale.SuspendLayout();
      this.SuspendLayout();
      // 
      // chkEnable
      // 
      this.chkEnable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.chkEnable.Location = new System.Drawing.Point(24, 32);
      this.chkEnable.Name = "chkEnable";
      this.chkEnable.Size = new System.Drawing.Size(64, 16);
      this.chkEnable.TabIndex = 0;
      this.chkEnable.CheckedChanged += new System.EventHandler(this.chkEn_Checked);
      this.chkEnable.Text = "Enable";
      // 
      // grpScale
      // 
      this.grpScale.Controls.Add(this.perc1);
      this.grpScale.Controls.Add(this.txtMain);
      this.grpScale.Controls.Add(this.labMain);
      this.grpScale.Controls.Add(this.chkEnable);
      this.grpScale.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.grpScale.Location = new System.Drawing.Point(8, 8);
      this.grpScale.Name = "grpScale";
      this.grpScale.Size = new System.Drawing.Size(272, 184);
      this.grpScale.TabIndex = 1;
      this.grpScale.TabStop = false;
      this.grpScale.Text = "Fuel Scaling";
      // 
      // btnOk
      // 
      this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnOk.Location = new System.Drawing.Point(216, 208);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(56, 24);
      this.btnOk.TabIndex = 2;
      this.btnOk.Text = "OK";
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // btnApply
      // 
      this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnApply.Location = new System.Drawing.Point(152, 208);
      this.btnApply.Name = "btnApply";
      this.btnApply.Size = new System.Drawing.Size(56, 24);
      this.btnApply.TabIndex = 3;
      this.btnApply.Text = "Apply";
      this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnCancel.Location = new System.Drawing.Point(88, 208);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(56, 24);
      this.btnCancel.TabIndex = 4;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // labMain
      // 
      this.labMain.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.labMain.Location = new System.Drawing.Point(48, 64);
      this.labMain.Name = "labMain";
      this.labMain.Size = new System.Drawing.Size(72, 16);
      this.labMain.TabIndex = 1;
      this.labMain.Text = "Main Adjust:";
      // 
      // txtMain
      // 
      this.txtMain.Location = new System.Drawing.Point(128, 64);
      this.txtMain.Name = "txtMain";
      this.txtMain.Size = new System.Drawing.Size(80, 20);
      this.txtMain.TabIndex = 2;
      this.txtMain.Text = "";
      this.txtMain.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMain_KeyPress);

      // 
      // perc1
      // 
      this.perc1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.perc1.Location = new System.Drawing.Point(216, 64);
      this.perc1.Name = "perc1";
      this.perc1.Size = new System.Drawing.Size(16, 16);
      this.perc1.TabIndex = 3;
      this.perc1.Text = "%";
      // 
      // FuelScaleDlg
      // 
      this.AcceptButton = this.btnOk;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(292, 245);
      this.ControlBox = false;
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnApply);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.grpScale);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Name = "FuelScaleDlg";
      this.Text = "Fuel Scaling";
      this.grpScale.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    private void chkEn_Checked(object sender, System.EventArgs e)
    {
       // Routes checkbox clicks through the property so the text box is enabled and filled to
       // match.
       this.ScalingEnabled = chkEnable.Checked;
    }
    private void btnOk_Click(object sender, System.EventArgs e)
    {
      // OK applies through the same event before closing.
      btnApply_Click(null, null);
      this.Close();
    }
    private void btnApply_Click(object sender, System.EventArgs e)
    {
      OnApplyClicked();
    }
    private event EventHandler applyClicked;
    public event EventHandler ApplyClicked            
    {                                                
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
       add { applyClicked += value; }                          
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
       remove { applyClicked -= value; }                       
    }                                               
    protected void OnApplyClicked()                     
    {                                                
       // With no subscribers, Apply does nothing.
       if (applyClicked != null) applyClicked(this, new EventArgs()); 
    }     
    private void btnCancel_Click(object sender, System.EventArgs e)
    {
       this.Close();
    }
    private void txtMain_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
       Common.handleIntKeyPress((TextBox)sender, e, false);
    }
    /// <summary>
    /// Last scale shared by both properties and refilled into the box when scaling is switched on.
    /// </summary>
    private int val=100;
  }
}
