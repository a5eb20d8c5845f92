using System.Drawing;

namespace DynoLib
{
	/// <summary>
	/// Holds scaling information for graphing functions.
	/// </summary>
	public class GraphScaleData
	{
		/// <summary>
		/// PointF is a struct, so the properties return copies; assigning Scale.X directly does not
		/// compile, so replace the whole value.
		/// </summary>
		private PointF scale;
		private PointF indent;
		private PointF max;
		private PointF min;
		/// <summary>
		/// Not set by the constructor, so it stays at (0, 0) until NumberOfScales is assigned.
		/// </summary>
		private Point scalenum;

		/// <summary>
		/// Gets and sets the number of Scale intervals in the graph.  Your graph needs to know
		/// this.
		/// </summary>
		public Point NumberOfScales{ get { return this.scalenum; } set { this.scalenum = value; } }
		/// <summary>
		/// Gets and sets the scale of the current graph.
		/// </summary>
		public PointF Scale { get { return this.scale; } set { this.scale = value; } }
		/// <summary>
		/// Gets and sets the indent of the current graph (this is the indent that the scale starts on).
		/// </summary>
		public PointF Indent { get {return this.indent;} set { indent = value; } }
		/// <summary>
		/// Gets and sets the maximum scale range.
		/// </summary>
		public PointF Max { get { return this.max; } set { this.max = value; } }
		/// <summary>
		/// Gets and sets the minimum scale range.
		/// </summary>
		public PointF Min { get { return this.min; } set { this.min = value; } }

		/// <summary>
		/// Sets the scales
		/// </summary>
		/// <param name="scale"></param>
		/// <param name="indent"></param>
		/// <param name="max"></param>
		/// <param name="min"></param>
		public GraphScaleData(PointF scale, PointF indent, PointF max, PointF min)
		{
			this.scale = scale;
			this.indent = indent;
			this.max = max;
			this.min = min;
		}
	}
}
