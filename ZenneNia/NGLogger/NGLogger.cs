/*
 * Turns raw datalogger samples into gauge readings, key text and a highlighted map cell for a host
 * window. NGLogger's ScriptMain keeps the window passed as the second argument and subscribes
 * log_Opened by its string name; when that event fires, an NGLoggerDef built from the window's rom
 * is added as a rule. On that rule, setupRule must run before executeRule or updateRule, because
 * it stores the logger form and creates the keys and gauges they write to. updateRule follows the
 * SAE flag so the speed gauge units switch with it.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using zaldaria;
using Gauge;

using RomRep;

namespace ZenneNia
{
    public class NGLogger
    {
        private child romWind;

        public static Object AppliesTo() { return "NG"; }
        public static Object ScriptTitle() { return "NG Logger Defn by Alex Smith"; }
        public Object ScriptMain(params Object[] args) {
            // The window must be stored here before the event fires, since log_Opened reads it to
            // fetch the rom and add the rule.
            this.romWind = (child)args[1];
            romWind.subscribeToEvent("OnDataloggerOpened", "ZenneNia.NGLogger.log_Opened");
            return null;
        }

        public Object log_Opened(params Object[] args) {
            romWind.addLoggerRule(new NGLoggerDef(romWind.getRom()));
            return null;
        }
    }

    public class NGLoggerDef : Rule
    {
        Logger log;
        private bool sae, oldsae;

        private int mapsensor;

        private LoggerKey rpm, cell, boost, vac, tps, speed;
        private Gauge.Gauge grpm, gboost, gvac, gtps, gspeed;

        public NGLoggerDef(HondaEcu rom) {
            // Read once per rule; it widens the boost gauge in setupRule and is passed to every
            // Engine pressure conversion.
            this.mapsensor = Pm6Ng.getMapSensor(rom.getFile());
        }

        public override void setupRule(Form frm) {
            log = (Logger)frm;
            this.sae = this.oldsae = log.isSae();

            log.setParity(0);
            log.setBaud(38400);
            log.setSendMode(1);

            rpm = new LoggerKey("Rpm", true, true);
            cell = new LoggerKey("Cell", false, true);
            boost = new LoggerKey("Boost", true, true);
            vac = new LoggerKey("Vacuum", true, true);
            tps = new LoggerKey("TPS", true, true);
            speed = new LoggerKey("Speed", true, true);

            int boostlimit = 20;
            // Sensor values above 1 raise the boost gauge's top from 20 to 30.
            if(mapsensor > 1) boostlimit = 30;

            string spunits = "KPH";
            if(sae) spunits = "MPH";

            gboost = log.addGauge("Boost", "psi", 120, 296, 0, 0, boostlimit, 10, 0);
            gvac = log.addGauge("Vacuum", "InHg", 120, 176, 0, 0, 30, 10, 0);
            gtps = log.addGauge("TPS", "%", 120, 56, 0, 0, 100, 10, 0);
            gspeed = log.addGauge("Speed", spunits, 200, 240, 120, 0, 160, 8, 0);
            grpm = log.addGauge("Rpm", "x1000", 200, 32, 120, 0, 8, 8, 0);

            log.getLoggerData().addLoggerKey(rpm);
            log.getLoggerData().addLoggerKey(cell);
            log.getLoggerData().addLoggerKey(boost);
            log.getLoggerData().addLoggerKey(vac);
            log.getLoggerData().addLoggerKey(tps);
            log.getLoggerData().addLoggerKey(speed);
        }

        public override bool executeRule(Form frm) {
            Hashtable hash = log.getLoggerData().getHashtable();
            float f;
            int data;

            /* RPM */
            int revconstant = Pm6Ng.getRevConstant();
            int rlow = ((Integer)hash["rpm low"]).Value;
            int rhigh = ((Integer)hash["rpm high"]).Value;
            // Two bytes make one 16-bit count, e.g. low 16 and high 2 give 528; the rev constant
            // is then divided by it, so a larger count means lower rpm, and a zero count stays 0
            // instead of dividing by zero.
            int rpm = rlow + (256 * rhigh);
            if(rpm > 0) rpm = revconstant / rpm;

            grpm.CurrentValue = rpm / (float)1000;
            this.rpm.Value = "" + rpm;

            /* TPS */
            int tps = ((Integer)hash["tps"]).Value;
            // Raw values at or below 50 read 0%, and each 2 counts above it is one percent, so raw
            // 150 gives 100 and then 50.00%.
            tps -= 50;
            if(tps < 0) tps = 0;
            f = (float)tps / (float)2;

            gtps.CurrentValue = f;
            this.tps.Value = f.ToString("0.00") + "%";

            /* Cells */
            int mapx = ((Integer)hash["x"]).Value;
            int mapx_offset = 0;
            // A column of 17 selects map offset 1 and column 2; columns up to 14 stay in the first
            // map with offset 0.
            if(mapx > 14) {
                mapx_offset = 1;
                mapx -= 15;
            }
            this.log.setMapIndex(mapx_offset);

            /* Speed */
            int speed = ((Integer)hash["speed"]).Value;
            float convert = 0.6436f;
            string spunits = "KPH";
            if(sae) {
                convert = 0.4f;
                spunits = "MPH";
            }
            // The product is truncated, so raw 100 gives 64 KPH or 40 MPH.
            speed = (int)(speed * convert);
            gspeed.CurrentValue = speed;
            this.speed.Value = speed + spunits;

            /* Cell */
            rpm = ((Integer)hash["rpm image"]).Value;
            int map = ((Integer)hash["map image"]).Value;

            // The low four bits are the interpolation fraction and the rest the row, so an rpm
            // image of 87 gives row 5 and fraction 7.
            int rpminterp = rpm % 16;
            int mapinterp = map % 16;
            rpm = rpm / 16;

            cell.Value = ""+map+":"+(map / 16)+":"+mapx+","+rpm;

            log.setCurrentColumn(mapx);
            log.setCurrentFuelRow(rpm);
            log.setCurrentIgnitionRow(rpm);

            setWeights(hash, map, mapinterp, rpm, rpminterp);

            /* Boost */
            data = ((Integer)hash["map"]).Value;
            f = Engine.voltsToPsi(Engine.rawToVolts(data), mapsensor);
            // Readings below zero pressure show as 0 psi boost.
            if(f < 0) f = 0;
            gboost.CurrentValue = f;
            boost.Value = f.ToString("0.00") + "psi";

            /* Vacuum */
            data = Engine.voltsToInHg(Engine.rawToVolts(data), mapsensor);
            // Vacuum is forced to 0 whenever boost is positive, so only one of the two gauges
            // reads above zero.
            if(f > 0) data = 0;
            gvac.CurrentValue = data;
            vac.Value = data + "inhg";

            return true;
        }

        public override bool updateRule(Form frm) {
            // Keeping the previous flag lets the units change only on the sample where the setting
            // toggles.
            oldsae = sae;
            sae = log.isSae();

            if(oldsae != sae) {
                if(sae) makeSae(); else makeMetric();
            }

            return true;
        }

        private void makeMetric() {
            gspeed.Units = "KPH";
        }

        private void makeSae() {
            gspeed.Units = "MPH";
        }

        private void setWeights(Hashtable hash, int col, int colinterp, int row, int rowinterp) {
            // Each axis splits its weight between two neighbouring cells by the fraction over 15:
            // fraction 0 puts all weight on the first cell, fraction 7 gives 8/15 and 7/15. The
            // four corner weights are products of a column share and a row share.
            float distx1 = (float)(15 - colinterp) / 15;
            float distx2 = (float)colinterp / 15;
            float disty1 = (float)(15 - rowinterp) / 15;
            float disty2 = (float)rowinterp / 15;

            if(disty1 > 1) disty1 = 1;
            if(disty2 > 1) disty2 = 1;
                    
            log.setCellWeight(0, 0, distx1 * disty1);
            log.setCellWeight(1, 0, distx2 * disty1);
            log.setCellWeight(1, 1, distx2 * disty2);
            log.setCellWeight(0, 1, distx1 * disty2);
        }

        public override bool executeReplay(String[] keys, Hashtable values) {
            // Replay only rebuilds the cell text from the recorded column and fuel row strings;
            // gauges are not updated.
            cell.Value = (string)values["x"] +", "+ (string)values["fuely"];
            return true;
        }

        public override string modifiedFields() {
            return "NG base";
        }
    }
}
