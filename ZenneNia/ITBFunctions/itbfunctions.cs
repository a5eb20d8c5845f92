/*
 * For ROMs whose type matches ITB, adds a menu item that opens ITBFunctionDlg to view and change
 * two TPS voltage bytes and a crossover column stored at fixed ROM offsets. ScriptMain must run
 * first to store the ROM window that the other methods read through. Each menu click builds a new
 * dialog, fills it from the ROM with setAll and hooks btnApply_Click to its ApplyClicked event;
 * applying writes only values that differ from the last* fields recorded at the previous fill,
 * then refills from the ROM.
 */
using System;
using System.Windows.Forms;

using zaldaria;
using RomRep;

namespace ZenneNia
{
	public class ITBFunctions
	{
        /// <summary>
        /// Fixed byte offsets in the ROM image, read and written with getByte and setByte.
        /// </summary>
        static int xoverAdd = 0x7FF0;
        static int maxtpsAdd = 0x7FEC;
        static int mintpsAdd = 0x7FEE;
        private zaldaria.child romWind;
        /// <summary>
        /// Values last loaded into the dialog; Apply compares against them to skip unchanged
        /// writes.
        /// </summary>
        int lastXOver;
        float lastMinTps, lastMaxTps;

        ITBFunctionDlg dlg;

		public static object AppliesTo()
		{
            return "pr3:pw0";
        }

		public static object ScriptTitle()
		{
			return "ITB Functions by Sam Carter";
		}

		public object ScriptMain(params object[] args)
		{
            // args[1] is taken as the ROM window; every later call depends on it being set here.
            romWind = (zaldaria.child)args[1];
            
            string romID = romWind.getRomType();
            if (Common.isMatch("ITB", romID, false))
            {
                // The handler is named by string and resolves to the public mnu_click below.
                romWind.AddMenuItem("Scripts", "ITB Functions...", "ZenneNia.ITBFunctions.mnu_click");
            }
			return null;
		}

        int voltsToRaw(float volts)
        {
            // Maps 0–5 V linearly onto 0–255 and truncates: 2.5 V gives 127.5, stored as 127; 5 V
            // gives 255.
            return (int)((255f * volts) / 5f);
        }

        void setMaxTps()
        {
            dlg.MaxTpsVolts = (float)Engine.rawToVolts(romWind.getRom().getByte(maxtpsAdd));
            // Reads back the dialog's two-decimal value, so the baseline matches what an unedited
            // box returns on Apply.
            lastMaxTps = dlg.MaxTpsVolts;
        }

        void setMinTps()
        {
            dlg.MinTpsVolts = (float)Engine.rawToVolts(romWind.getRom().getByte(mintpsAdd));
            lastMinTps = dlg.MinTpsVolts;
        }

        void setXOver()
        {
            dlg.XOverCol = ITBMapHelper.getXoverCol(romWind.getRom().getFile(), romWind.getRom().getWidth());
            lastXOver = dlg.XOverCol;
        }

        void setAll()
        {
            setMaxTps();
            setMinTps();
            setXOver();
        }

        void btnApply_Click(object sender, System.EventArgs e)
        {
            float maxTps = dlg.MaxTpsVolts, minTps = dlg.MinTpsVolts;
            
            // fail out if insane values
            if (maxTps <= minTps)
            {
                // A WOT voltage not above Min is rejected: both boxes are reset from the ROM and
                // nothing is written.
                setMaxTps();
                setMinTps();
                return;
            }

            if (maxTps > 5)
            {
                // Above 5 V the raw value would pass 255 and wrap in the byte cast, e.g. 5.1 V
                // gives 260, stored as 4.
                maxTps = 5;
            }

            // convert to raw
            int rawMaxTps = voltsToRaw(maxTps);
            int rawMinTps = voltsToRaw(minTps);

            // do the xover last
            int newXover = -1, dlgxover = dlg.XOverCol;
            // Only a column within 0..width-1 that differs from the loaded one is converted;
            // otherwise newXover stays -1 and the crossover byte is left alone.
            if (dlgxover > -1 && dlgxover < romWind.getRom().getWidth() && dlgxover != lastXOver)
            {
                newXover = ITBMapHelper.calcXoverCol(romWind.getRom().getFile(), dlgxover, romWind.getRom().getWidth()).getByte();
            }

            // anything change?
            if (maxTps != lastMaxTps)
            {
                romWind.getRom().setByte(maxtpsAdd, (byte)rawMaxTps);
            }

            if (minTps != lastMinTps)
            {
                romWind.getRom().setByte(mintpsAdd, (byte)rawMinTps);
            }

            if ( newXover != -1)
            {
                romWind.getRom().setByte(xoverAdd, (byte)newXover);
            }
            // Refreshing from the ROM resets the last* baselines, so a repeated Apply writes
            // nothing new.
            setAll();
        }

        public object mnu_click(params object[] objs)
        {
            dlg = new ITBFunctionDlg();
            dlg.ApplyClicked += new System.EventHandler(btnApply_Click);
            setAll();
            // ShowDialog blocks until the form closes; Apply and OK clicks reach btnApply_Click
            // during this call.
            dlg.ShowDialog();
            // A form shown with ShowDialog is not disposed on close, so it is disposed here and
            // the field cleared.
            dlg.Dispose();
            dlg = null;
            return null;
        }
	}
}
