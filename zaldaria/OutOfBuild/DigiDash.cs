/*
 * A tab page with four gauges (rpm, speed, throttle and pressure) that turns the raw values passed
 * to its set methods into gauge readings. The constructor lays out the gauges, then calls makeSae,
 * which sets the speed factor and the speedometer scale. convertUnits switches between makeSae and
 * makeMetric. Those two methods are the only place speedconv and the speedometer range change, so
 * setSpeed always scales by the current unit.
 */
using System.Windows.Forms;
using System.Drawing;

namespace zaldaria
{
	/// <summary>
	/// Summary description for DigiDash.
	/// </summary>
	public class DigiDash : TabPage
	{
		
		private Gauge.Gauge tach;
		private Gauge.Gauge speedo;
		private Gauge.Gauge tps;
		private Gauge.Gauge pressure;

		protected bool sae;
		protected float speedconv;

		public DigiDash()
		{
			sae = true;
			
			this.Location = new Point(4, 22);
			this.Text = "Digital Dash";
			this.tach = new Gauge.Gauge();
			this.speedo = new Gauge.Gauge();
			this.tps = new Gauge.Gauge();
			this.pressure = new Gauge.Gauge();
			this.Controls.Add( this.pressure);
			this.Controls.Add(	this.tps);
			this.Controls.Add(this.speedo);
			this.Controls.Add(this.tach);
			this.tach.CurrentValue = 0F;
			this.tach.GaugeSize = new System.Drawing.Size(200, 200);
			this.tach.Location = new System.Drawing.Point(136, 32);
			// The tach reads in thousands: with setRpm's 0.001 scaling, 8 on the dial is 8000 rpm.
			this.tach.MaxValue = 8F;
			this.tach.MinValue = 0F;
			this.tach.Name = "tach";
			this.tach.NumberDivisions = 8;
			this.tach.NumberIntermediateLines = 5;
			this.tach.NumberOfDecimals = 0;
			this.tach.Size = new System.Drawing.Size(200, 200);
			this.tach.TabIndex = 0;
			this.tach.Title = "RPM";
			this.tach.Units = "x1000";
			this.speedo.CurrentValue = 0F;
			this.speedo.GaugeSize = new System.Drawing.Size(200, 200);
			this.speedo.Location = new System.Drawing.Point(344, 32);
			this.speedo.Name = "speedo";
			this.speedo.NumberIntermediateLines = 5;
			this.speedo.NumberOfDecimals = 0;
			this.speedo.Size = new System.Drawing.Size(200, 200);
			this.speedo.TabIndex = 1;
			this.tps.CurrentValue = 0F;
			this.tps.GaugeSize = new System.Drawing.Size(120, 120);
			this.tps.Location = new System.Drawing.Point(8, 8);
			this.tps.MaxValue = 100F;
			this.tps.MinValue = 0F;
			this.tps.Name = "tps";
			this.tps.NumberDivisions = 10;
			this.tps.NumberIntermediateLines = 5;
			this.tps.NumberOfDecimals = 0;
			this.tps.Size = new System.Drawing.Size(120, 120);
			this.tps.TabIndex = 2;
			this.tps.Title = "TPS";
			this.tps.Units = "%";
			this.pressure.CurrentValue = 0F;
			this.pressure.GaugeSize = new System.Drawing.Size(120, 120);
			this.pressure.Location = new System.Drawing.Point(8, 136);
			this.pressure.MaxValue = 160F;
			this.pressure.MinValue = 0F;
			this.pressure.Name = "pressure";
			this.pressure.NumberDivisions = 8;
			this.pressure.NumberIntermediateLines = 5;
			this.pressure.NumberOfDecimals = 0;
			this.pressure.Size = new System.Drawing.Size(120, 120);
			this.pressure.TabIndex = 3;
			this.pressure.Title = "MAP";
			this.pressure.Units = "Raw";

			// The speedo gets no MaxValue, divisions or units above, and speedconv is still zero,
			// so this call must come last, before setSpeed is used.
			makeSae();
		}

	    /// <summary>
		/// changes the digital dash from metric to imperial units and vice-versa
		/// </summary>
		/// <param name="sae">true=imperial, false=metric</param>
		public virtual void convertUnits(bool sae)
		{
			// Calling with the units already in effect does nothing, so the gauge scale is not
			// reset needlessly.
			if(this.sae != sae)
			{
				if(sae)
				{
					makeSae();
				}
				else
				{
					makeMetric();
				}
			}
		}
		
		
		/// <summary>
		/// returns the current units
		/// </summary>
		/// <returns>int 0 == sae, 1==metric</returns>
		public virtual int getUnits()
		{
			return (sae ? 0 : 1);
		}

		/// <summary>
		/// sets the speed on the gauge
		/// </summary>
		/// <param name="raw">the raw speed value in bits</param>
		public virtual void setSpeed(float raw)
		{
			// For example, a raw value of 100 shows 40 MPH in sae mode and 64.36 KPH in metric
			// mode.
			speedo.CurrentValue = speedconv * raw;
		}


		public virtual void setMap(float raw)
		{
			// Passed through unscaled, which matches the "Raw" units and the 0 to 160 range.
			pressure.CurrentValue = raw;
		}

		public virtual void setRpm(float rpm)
		{
			tach.CurrentValue = rpm * 0.001F;
		}

		public virtual void setTps(float raw)
		{
			
			// Readings at or below 20 clamp to 0%. Raw 227 gives 207 * (1/207) * 100 = 100%.
			float temp = raw - 20;
			if(temp < 0)
				temp = 0;
			tps.CurrentValue = temp * 0.00483091787F * 100;
		}

		protected virtual void makeSae()
		{
			sae = true;
			speedconv = .4F;
			speedo.MaxValue = 130;
			speedo.MinValue = 0;
			speedo.NumberDivisions = 13;
			speedo.Title = "Speed";
			speedo.Units = "MPH";
		}

		protected virtual void makeMetric()
		{
			sae = false;
			// 0.6436 is 0.4 times 1.609, the miles-to-kilometres factor, so a raw value gives the
			// same speed in KPH.
			speedconv = .6436F;
			speedo.MaxValue = 220;
			speedo.MinValue = 0;
			speedo.NumberDivisions = 11;
			speedo.Title = "Speed";
			speedo.Units = "KPH";
		}
	}

}
