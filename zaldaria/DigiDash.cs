/*
 * Tab page showing four dial gauges for RPM, speed, throttle position and raw MAP, which callers
 * feed with raw readings through the set methods. Speed readings are scaled by a factor that
 * makeSae or makeMetric picks together with the speedometer's range and labels. convertUnits
 * switches between the two only when the requested units differ from the current ones, and the
 * constructor starts in SAE.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms; 
using Gauge;

namespace zaldaria
{
	public class DigiDash : System.Windows.Forms.TabPage
	{
		#region my variables

		// gauges setup
		Gauge.Gauge tach;
		Gauge.Gauge speedo;
		Gauge.Gauge tps;
		Gauge.Gauge pressure;

		/// <summary>
		/// True while the speedometer is set up for MPH; kept in step by makeSae and makeMetric.
		/// </summary>
		protected bool	sae = true;		// units 
		/// <summary>
		/// Multiplier from the raw speed reading to the shown unit; set to 0.4 for MPH and 0.6436
		/// for KPH.
		/// </summary>
		protected double speedconv; 		// kph -> mph or vice-versa

		#endregion

		#region Windows Form Designer generated code

		//Constructor
		public DigiDash()
		{
			this.Location = new Point(4, 22);
			this.Text = "Digital Dash";

			tach = new Gauge.Gauge();
			speedo = new Gauge.Gauge();
			tps = new Gauge.Gauge();
			pressure = new Gauge.Gauge();

			this.Controls.Add(pressure);
			this.Controls.Add(tps);
			this.Controls.Add(speedo);
			this.Controls.Add(tach);

			// tach
			tach.CurrentValue = 0;
			tach.GaugeSize = new System.Drawing.Size(200, 200);
			tach.Location = new System.Drawing.Point(136, 32);
			// The tach reads in thousands of RPM, so 0 to 8 covers 0 to 8000 RPM in eight
			// divisions.
			tach.MaxValue = 8;
			tach.MinValue = 0;
			tach.Name = "tach";
			tach.NumberDivisions = 8;
			tach.NumberIntermediateLines = 5;
			tach.NumberOfDecimals = 0;
			tach.Size = new System.Drawing.Size(200, 200);
			tach.TabIndex = 0;
			tach.Title = "RPM";
			tach.Units = "x1000";


			//	speedo
			speedo.CurrentValue = 0;
			speedo.GaugeSize = new System.Drawing.Size(200, 200);
			speedo.Location = new System.Drawing.Point(344, 32);
			speedo.Name = "speedo";
			speedo.NumberIntermediateLines = 5;
			speedo.NumberOfDecimals = 0;
			speedo.Size = new System.Drawing.Size(200, 200);
			speedo.TabIndex = 1;


			//tps
			tps.CurrentValue = 0;
			tps.GaugeSize = new System.Drawing.Size(120, 120);
			tps.Location = new System.Drawing.Point(8, 8);
			tps.MaxValue = 100;
			tps.MinValue = 0;
			tps.Name = "tps";
			tps.NumberDivisions = 10;
			tps.NumberIntermediateLines = 5;
			tps.NumberOfDecimals = 0;
			tps.Size = new System.Drawing.Size(120, 120);
			tps.TabIndex = 2;
			tps.Title = "TPS";
			tps.Units = "%";


			//map
			pressure.CurrentValue = 0;
			pressure.GaugeSize = new System.Drawing.Size(120, 120);
			pressure.Location = new System.Drawing.Point(8, 136);
			pressure.MaxValue = 160;
			pressure.MinValue = 0;
			pressure.Name = "pressure";
			pressure.NumberDivisions = 8;
			pressure.NumberIntermediateLines = 5;
			pressure.NumberOfDecimals = 0;
			pressure.Size = new System.Drawing.Size(120, 120);
			pressure.TabIndex = 3;
			pressure.Title = "MAP";
			pressure.Units = "Raw";


			// Sets speedconv and the speedometer scale, which setSpeed needs before its first
			// call.
			makeSae(); // default units

		}
		#endregion

		// convert sae->metric or vice-versa
		public virtual void convertUnits(bool sae)
		{
			// Returns early when already in the requested units, so the gauge setup is not redone.
			if(this.sae == sae)
				return; //same units

			// make sae
			if(sae)
			{
				makeSae();
			}
			else
			{
				makeMetric();
			}		
		
		}

		public virtual int getUnits()
		{
			// Returns the same codes as DatalogOptions.SAE and DatalogOptions.METRIC.
			if(sae)
				return 0; //SAE
			return 1; //Metric
		}


		public virtual void setSpeed(double raw)
		{
			// A raw reading of 100 shows 40 MPH or 64.36 KPH; the two factors differ by the
			// mile-to-kilometre ratio of about 1.609.
			speedo.CurrentValue = (float)(raw * speedconv);
		}
		public virtual void setMap(double raw)
		{
			pressure.CurrentValue = (float)raw;
		}

		public virtual void setRpm(double rpm)
		{
			// For example, 3500 RPM shows as 3.5 on the x1000 scale.
			tach.CurrentValue = (float)(rpm/1000);
		}
		public virtual void setTps(double raw)
		{
			// Raw readings at or below 20 count as closed throttle and show 0%, and 227 maps to
			// 100%: (227 - 20) / 207 * 100 = 100, while a raw 123.5 shows 50%.
			double pct = raw - 20.0;
			if( pct < 0 ) pct = 0;
			pct = (pct/207.0)*100;
			tps.CurrentValue = (float)pct;
		}

		// make miles per hour
		protected virtual void makeSae()
		{
			sae = true;
			speedconv = 0.4;
			speedo.MaxValue = 130;
			speedo.MinValue = 0;
			// Gives 10 MPH per division over 0 to 130.
			speedo.NumberDivisions = 13;
			speedo.Title = "Speed";
			speedo.Units = "MPH";
		}

		// make km per hour
		protected virtual void makeMetric()
		{
			sae = false;
			speedconv = 0.6436;
			speedo.MaxValue = 220;
			speedo.MinValue = 0;
			// Gives 20 KPH per division over 0 to 220.
			speedo.NumberDivisions = 11;
			speedo.Title = "Speed";
			speedo.Units = "KPH";
		}
	}
}
