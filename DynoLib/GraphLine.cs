using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace DynoLib
{
	/// <summary>
	/// Summary description for GraphLine.
	/// </summary>
	public class GraphLine : UserControl
	{
		#region Public Members
		public static int LINEMODE_CURVE = 0;
		public static int LINEMODE_LINE = 1;
		private static int LINEMODE_MAX = 1;
		protected GraphScaleData scaledata;
		private Point index;
		private float[,] data;
		private Color color;
		#endregion Public Members

		#region Public Properties
		/// <summary>
		/// Return the index of the data that this class was initiated with.
		/// </summary>
		public Point Index { get{ return this.index; } }
		public Color LineColor { get{ return this.color; } set { color = value; } }
		public float[,] Data { get  {return data;} set {if (value != null) data = value;}}
		/// <summary>
		/// Sets how the graphing engine will display the passed data.  For now, there are only to
		/// modes: curve (the default) and line.
		/// </summary>
		public int LineMode 
		{ 
			set 
			{	lineMode = value; 
				if (value > LINEMODE_MAX || value < LINEMODE_CURVE) lineMode = LINEMODE_CURVE; } 
			get { return lineMode; }
		} 
		private int lineMode = LINEMODE_CURVE;
		#endregion Public Properties
		#region Menu Code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region Public Methods
		/// <summary>
		/// A constructor which takes in the data object, a point (x,y) indicating which indices 
		/// to take the data from. 
		/// </summary>
		/// <param name="scaledat"></param>
		/// <param name="dat"></param>
		/// <param name="ind"></param>
		/// <param name="c"></param>
		public GraphLine(GraphScaleData scaledat, float[,] dat, Point ind, Color c)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			index = ind;
			this.scaledata = scaledat;
			this.color = c;
			if (dat == null) throw new NullReferenceException("Line data cannot be null.");
			data = dat;
			// tell the control that it has a special background
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}
		#endregion Public Methods

		#region Private/Hidden Methods
		/// <summary>
		/// Occurs when the graph line is updated.  Currently, it just draws the line.
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			Pen p = new Pen(color, 2);
			DrawGraphLine(pe.Graphics, p);
			p.Dispose();
		}

		/// <summary>
		/// Does the work of drawing the graph line.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="p"></param>
		private void DrawGraphLine(Graphics g, Pen p)
		{
			int j = data.GetUpperBound(1) + 1;
			PointF[] pointsLeft = new PointF[j];
			PointF[] pointsRight = new PointF[j];
			// translate the points
			for (int i = 0; i < j; i++) 
			{
				pointsLeft[i] = TranslatePoint(data[index.X, i], data[index.Y, i], true);
				pointsRight[i] = TranslatePoint(data[index.X, i], data[index.Y, i], false);
			}
			if (lineMode == LINEMODE_LINE) DrawLine(g, p, pointsLeft);
			else
			{
				GraphicsPath gp = new GraphicsPath();
				gp.AddCurve(pointsLeft);
				gp.AddCurve(pointsRight);
				Region old = this.Region;
				this.Region = new Region(gp);
				if (old != null) old.Dispose();
				gp.Dispose();
				this.BackColor = Color.Transparent;
				g.DrawCurve(p, pointsLeft);
			}
		}

		/// <summary>
		/// Does the actual work of translating the given points to the scale gotten from 
		/// the GraphScaleData class.  The bool left defines whether or not to calulate a smooth
		/// curve based on the left half of the point, or the right half.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="left"></param>
		/// <returns></returns>
		private PointF TranslatePoint(float x, float y, bool left)
		{
			float dxy = 2; // the x and y adjustment factor for the left half of each point
			if (left) dxy = (-2);
			float newx = (((float)base.ClientRectangle.Width - scaledata.Indent.X) * x / scaledata.Max.X ) + dxy;
			float newy = base.ClientRectangle.Bottom - 
				(((float)base.ClientRectangle.Height - scaledata.Indent.Y) * y / scaledata.Max.Y ) + dxy;
			
			return new PointF(newx, newy);
		}

		/// <summary>
		/// Handles drawing the data as simple lines.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="p"></param>
		/// <param name="points"></param>
		private void DrawLine(Graphics g, Pen p, PointF[] points)
		{
			PointF lastPoint = points[0];
			foreach (PointF newPoint in points)
			{
				g.DrawLine(p, lastPoint, newPoint);
				lastPoint = newPoint;
			}
		}
		#endregion Private/Hidden Methods

		#region Designer Methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		#region InitializeComponent
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
