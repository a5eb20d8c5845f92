/*
 * Adds a datalogger rule to a ROM window and turns each raw sample from the logger's hashtable
 * into gauge readings and key text. ScriptMain stores the child window and subscribes log_Opened
 * to the datalogger-opened event. log_Opened then builds a Vt0LoggerDef from that window's ROM and
 * adds it as a rule. setupRule must run before executeRule or updateRule, because it assigns the
 * form, keys and gauges they use. executeRule converts one sample, updateRule relabels gauges when
 * the SAE setting changes, and executeReplay fills only the fuel cell key.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace ZenneNia
{
	/// <summary>
	/// Logger for OBD0 VTEC software
	/// </summary>
	public class Vt0Logger
	{
		private zaldaria.child romWind; /**< Reference to child window that owns this script. */

		public static object AppliesTo()
		{
			return "pr3:pw0";
		}

		public static object ScriptTitle()
		{
			return "Obd0 Vtec Logger Defn by John Doe";
		}

		public object ScriptMain( params object[] args )
		{
			// The second argument must be the child window, and ScriptMain must run before
			// log_Opened, which reads romWind.
			romWind = (zaldaria.child)args[ 1 ];
			// The handler is found by this string, so it must match the namespace, class and
			// method name exactly.
			romWind.subscribeToEvent( "OnDataloggerOpened", "ZenneNia.Vt0Logger.log_Opened" );
			return null;
		}

		public object log_Opened( params object[] args )
		{
			romWind.addLoggerRule( new Vt0LoggerDef( romWind.getRom()) );
			return null;
		}
	}

	public class Vt0LoggerDef : zaldaria.Rule
	{
		private zaldaria.DataLogForm log; /**< reference to the logger. */
		private bool dev; /**< Whether this rom is the dev or prod. */
		private bool sae; /**< whether the user is using sae units. */
		/// <summary>
		/// Holds the SAE setting from the previous updateRule call, so a change can be detected.
		/// </summary>
		private bool oldsae;
		/// <summary>
		/// Read from the ROM file; above 1 it raises the boost gauge limit from 20 to 30, and it is
		/// passed to every pressure conversion.
		/// </summary>
		private int mapsensor;
		private int tpsmin;
		private int tpslen;
		private int tempmax;
		private RomRep.HondaEcu ecu;
		private string tempunit; /**< Current temp unit. */

		private zaldaria.LoggerKey rpm; /**< Rpm key. */
		private zaldaria.LoggerKey fcell; /**< Fuel cell. */
		private zaldaria.LoggerKey boost; /**< boost key. */
		private zaldaria.LoggerKey vac; /**< Vacuum key. */
		private zaldaria.LoggerKey vtec; /**< Vtec key. */
		private zaldaria.LoggerKey tps; /**< Tps key. */
		private zaldaria.LoggerKey speed; /**< Speed key. */
		private zaldaria.LoggerKey ect; /**< Water temp key. */
		private zaldaria.LoggerKey iat; /**< Air temp key. */
		private zaldaria.LoggerKey fuel; /**< Fuel */
		private zaldaria.LoggerKey ign; /**< Ignition */

		private Gauge.Gauge grpm; /**< rpm gauge. */
		private Gauge.Gauge gboost; /**< Boost gauge. */
		private Gauge.Gauge gvac; /**< Vacuum gauge. */
		private Gauge.Gauge gtps; /**< Tps gauge. */
		private Gauge.Gauge gspeed; /**< Vss gauge. */
		private Gauge.Gauge gect; /**< Water temp gauge. */
		private Gauge.Gauge giat; /**< Air temp gauge. */

		public Vt0LoggerDef(RomRep.HondaEcu rom)
		{		
			ecu = rom;
			// The dev flag decides whether executeRule reads the fuel column from "dev x" or from
			// "map image".
			dev = zaldaria.Common.isMatch("dev", rom.getType(), false);
			mapsensor = RomRep.DevUtil.getMapSensor(rom.getFile());
		}

		public override void setupRule( Form frm )
		{
			//cast the form to the correct type.
			log = (zaldaria.DataLogForm)frm;
			// Raw TPS 50 starts as 0% and 50 + 205 = 255 as 100%; executeRule slides this window
			// when readings fall outside it.
			tpsmin = 50;
			tpslen = 205;

			//setup the logger
			sae = oldsae = log.isSae();
			log.setParity(1);
			log.setBaud(19200);

			//initialize the logger keys
			rpm = new zaldaria.LoggerKey("Rpm", true, true);
			fcell = new zaldaria.LoggerKey("Fuel Cell", false, true);
			boost = new zaldaria.LoggerKey("Boost", true, true);
			vac = new zaldaria.LoggerKey("Vacuum", true, true);
			vtec = new zaldaria.LoggerKey("VTEC", true, true);
			tps = new zaldaria.LoggerKey("TPS", true, true);
			speed = new zaldaria.LoggerKey("Speed", true, true);
			ect = new zaldaria.LoggerKey("Water Temp", true, true);
			iat = new zaldaria.LoggerKey("Air Temp", true, true);
			fuel = new zaldaria.LoggerKey("Inj. (ms)", true, true);
			ign = new zaldaria.LoggerKey("Ignition", true, true);

			//initialize the gauges.
			int boostmax = 20;
			if ( mapsensor > 1 )
			{ boostmax = 30; }

			tempunit = "°C";
			tempmax = 120;

			string speedunit = "KPH";
			if( sae )
			{ speedunit = "MPH"; 
			  tempunit = "°F"; 
			  tempmax = 240; }

			gboost = log.addGauge( "Boost", "psi", 120, 520, 160, 0, boostmax, 10, 0 );
			gvac = log.addGauge( "Vacuum", "InHg", 120, 72, 160, 0, 30, 10, 0 );
			gtps = log.addGauge( "TPS", "%", 120, 296, 184, 0, 100, 10, 0 );
			gspeed = log.addGauge( "Speed", speedunit, 200, 360, 16, 0, 160, 8, 0 );
			grpm = log.addGauge( "Rpm", "x1000", 200, 152, 16, 0, 10, 10, 0 ); 
			gect = log.addGauge( "ECT", tempunit, 150, 0, 24, 0, tempmax, 12, 0 );
			giat = log.addGauge( "IAT", tempunit, 150, 560, 24, 0, tempmax, 12, 0 );

			// Keys are registered in this order after the gauges exist, so executeRule can fill
			// both.
			log.getLoggerData().addLoggerKey(rpm);
			log.getLoggerData().addLoggerKey(fcell);
			log.getLoggerData().addLoggerKey(boost);
			log.getLoggerData().addLoggerKey(vac);
			log.getLoggerData().addLoggerKey(vtec);
			log.getLoggerData().addLoggerKey(tps);
			log.getLoggerData().addLoggerKey(speed);
			log.getLoggerData().addLoggerKey(ect);
			log.getLoggerData().addLoggerKey(iat);
			log.getLoggerData().addLoggerKey(fuel);
			log.getLoggerData().addLoggerKey(ign);
		}

		public override bool executeRule( Form frm )
		{
			Hashtable ht = log.getLoggerData().getHashtable();

			try
			{
				// The rev value is stored as two bytes, e.g. low 32 and high 1 give 288, and rpm
				// is the rev constant divided by it; zero is shown as 12000 so the division is
				// never by zero.
				int tempint = ((zaldaria.Integer)ht["rpm low"]).Value;
				int high = ((zaldaria.Integer)ht["rpm high"]).Value;
				tempint += 256 * high;
				if( tempint != 0 )
				{ tempint = RomRep.VT0Ecu.getRevConstant() / tempint; }
				else
				{ tempint = 12000; }
				grpm.CurrentValue = (float)tempint / 1000.0f;
				rpm.Value = tempint.ToString();

				tempint = ((zaldaria.Integer)ht["tps"]).Value;
				// The window keeps its width: raw 40 moves tpsmin to 40 (0%), raw 260 moves it to
				// 55 (100%), so the percentage stays between 0 and 100.
				if (tempint < this.tpsmin)
				{
					tpsmin = tempint;
				}
				if (tempint > (this.tpsmin + this.tpslen))
				{
					tpsmin = (tempint - this.tpslen);
				}
				tempint -= tpsmin;
				// For example, raw 152 with tpsmin 50 gives 102 * 100 / 205 ≈ 49.76%.
				float tempfloat = ((float)(tempint * 100)/(float)tpslen);
				gtps.CurrentValue = tempfloat;
				tps.Value = tempfloat.ToString("0.00") + "%";

				tempint = ((zaldaria.Integer)ht["water temp"]).Value;
				int tempint2 = ((zaldaria.Integer)ht["air temp"]).Value;
				float iattemp = calcTemp( sae, tempint2 );
				tempfloat = calcTemp( sae, tempint );
				iat.Value = iattemp.ToString("0.00") + this.tempunit;
				ect.Value = tempfloat.ToString("0.00") + this.tempunit;
				giat.CurrentValue = iattemp;
				gect.CurrentValue = tempfloat;

				tempint = ((zaldaria.Integer)ht["vtec"]).Value;
				vtec.Value = "off " + tempint.ToString();
				int vtecsec = 0;
				// Raw 128 or more counts as VTEC on, and vtecsec then picks the secondary map
				// index and the second ignition map.
				if (tempint >= 128)
				{ vtec.Value = "ON  " + tempint.ToString(); vtecsec = 1; }
				log.setMapIndex( vtecsec ); // VTEC On/Off Secondary Index

				tempint = ((zaldaria.Integer)ht["speed"]).Value;
				// Raw 100 gives 64 KPH or 40 MPH; the int cast drops the fraction.
				float convert = 0.6436f;
				string units = "KPH";
				if( sae )
				{ convert = 0.4f; units = "MPH"; }
				tempint = (int)(tempint * convert);
				gspeed.CurrentValue = tempint;
				speed.Value = tempint.ToString() + units;

				tempint = ((zaldaria.Integer)ht["fuel y"]).Value;
				//Only the dev stores where we are currently on the X axis.
				//revisions store mapimage /16 and it either represents the 
				//current column, or the next one.
				if( dev )
				{ tempint2 = ((zaldaria.Integer)ht["dev x"]).Value; }
				else
				{ tempint2 = ((zaldaria.Integer)ht["map image"]).Value/16; }

				// Shown as "column,row", the same pair passed to setCurrentColumn and
				// setCurrentFuelRow.
				fcell.Value = tempint2.ToString() + "," + tempint.ToString();

				log.setCurrentColumn( tempint2 );
				log.setCurrentFuelRow( tempint );

				// The ignition value is looked up in the map for the current VTEC state, at the
				// fuel column and the "ign y" row.
				ign.Value = ecu.getIgnitionMap( vtecsec ).getVal( tempint2, ((zaldaria.Integer)ht["ign y"]).Value ).ToString( "0.0" );

				tempint = ((zaldaria.Integer)ht["map"]).Value;
				float volts = (float)RomRep.Engine.rawToVolts(tempint);
				tempfloat = (float)RomRep.Engine.voltsToPsi(volts, mapsensor);

				// Negative pressure is clamped, so the boost gauge never goes below 0 psi.
				if ( tempfloat < 0 ) { tempfloat = 0; }

				gboost.CurrentValue = tempfloat;
				boost.Value = tempfloat.ToString("0.00") + "psi";
				tempint2 = RomRep.Engine.voltsToInHg(volts, mapsensor);

				// Vacuum reads zero whenever there is positive boost, so only one of the two
				// gauges is nonzero.
				if ( tempfloat > 0 ) { tempint2 = 0; }
				gvac.CurrentValue = tempint2;
				vac.Value = tempint2.ToString() + "inhg";

				tempint = ((zaldaria.Integer)ht["fuel low"]).Value;
				tempint2 = ((zaldaria.Integer)ht["fuel high"]).Value;
				// Injector time comes from a two-byte raw value, low + 256 * high.
				tempint += tempint2*256;
				tempfloat = RomRep.VT0FuelMap.calculateInjMs(tempint);
				fuel.Value = tempfloat.ToString( "0.00" );
			}
			catch( Exception e )
			{ MessageBox.Show( e.Message + "\n\n" + e.StackTrace ); }

			// An exception during a sample is shown in a message box, and the rule still returns
			// true.
			return true;
		}

		public override bool updateRule(Form frm)
		{
			// Units are switched only when the form's SAE setting differs from the last call.
			oldsae = sae;
			sae = log.isSae();
			if ( oldsae != sae )
			{
				if ( sae )
				{ makeSae(); }
				else
				{ makeMetric(); }
			}

			return true;
		}

		/// <summary>
		/// Celsius is piecewise linear, split at raw 66: raw 100 gives -46.3 + 125.693 ≈ 79.39 °C,
		/// and SAE turns that into about 174.9 °F.
		/// </summary>
		private float calcTemp( bool sae, int raw )
		{
			if ( sae )
			{ return calcTemp( false, raw ) * 1.8f + 32; }
			else if ( !sae && raw > 66 )
			{ return (-0.463f * raw) + 125.693f; }
			else
			{ return (-1.037f * raw) + 163.888f; }
		}

		private void makeMetric()
		{
			// Only labels and limits change here; executeRule picks the speed and temperature
			// conversions from sae itself.
			gspeed.Units = "KPH";
			tempunit = "°C";
			tempmax = 120;
			updateUnits();
		}

		private void makeSae()
		{
			gspeed.Units = "MPH";
			tempunit = "°F";
			tempmax = 240;
			updateUnits();
		}

		private void updateUnits()
		{
			// Text is cleared so values in the old units are not shown until the next sample.
			iat.Value = "";
			ect.Value = "";
			speed.Value = "";
			giat.Units = tempunit;
			gect.Units = tempunit;
			gect.MaxValue = tempmax;
			giat.MaxValue = tempmax;
		}

		/// <summary>
		/// The replay expects string values under "col" and "row".
		/// </summary>
		public override bool executeReplay( string[] keys, Hashtable values )
		{
			//in the replay, just write to the fcell element.
			fcell.Value = (string)values["col"] + ", " + (string)values["row"];

			return true;
		}

		public override string modifiedFields()
		{ 
			return "Obd0 VTEC base";
		}
	}
}
