/*
 * Holds the settings for a mixture graph's y-axis: value range, units, padding, viewable and
 * previous heights, visibility and number of scale lines.
 */
namespace DynoLib
{
	/// <summary>
	/// Summary description for MixtureGraphConstraints.
	/// </summary>
	public class MixtureGraphConstraints
	{
		private float min;
		private float max;
		float mixGraphPad = 25;
		float mixGraphH = 150;
		float oldH = 150;
		private string units;
		private int numScales = 4;
		private bool show;

		/// <summary>
		/// The units the y-axis is displayed in
		/// </summary>
		public string Units { set { units = value; } get { return units; } }

		public float MixtureMin { set { min = value; } get { return min; } }

		public float MixtureMax { set { max = value; } get { return max; } }

		public float GraphPadding { set { mixGraphPad = value; } get { return mixGraphPad; } }

		public float GraphHeightViewable { set { mixGraphH = value; } get { return mixGraphH; } }

		public float GraphHeightOld { set{ oldH = value; } get { return oldH; } }

		/// <summary>
		/// Setting GraphHeight updates both the viewable and old heights, whereas
		/// GraphHeightViewable changes only the viewable one.
		/// </summary>
		public float GraphHeight { set { mixGraphH = value; oldH = value; } get { return mixGraphH; } }

		public bool Visible { set { this.show = value; } get { return show; } }

		/// <summary>
		/// Range per scale line: min 10, max 18 and 4 lines give 2.
		/// </summary>
		public float YScale { get { return ((max - min) / numScales); } }

		public int NumScaleLines { set { this.numScales = value; } get { return numScales; } }

		public MixtureGraphConstraints()
		{
			// Starts at float.MaxValue while max starts at zero.
			min = float.MaxValue;
			units = "AFR";
		}
	}
}
