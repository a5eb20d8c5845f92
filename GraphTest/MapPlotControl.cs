/*
 * Draws a line chart of a two-dimensional map on a Windows Forms control, with RPM along the X
 * axis and map values along the Y axis. Assigning Map and RpmList also works out the axis maxima
 * that painting scales by, so both must be set before the control paints. OnPaint draws the X
 * grid, then the Y grid, then the data, so the data lines end up on top of the grid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GraphTest
{
    public class MapPlotControl : UserControl
    {
        /// <summary>
        /// Indexed [row, column]. Row i is plotted at rpmList[i], and each column is drawn as its
        /// own line.
        /// </summary>
        private double[,] gridMap;
        private int[] rpmList;
        private double[] pressureList;
        private int maxY;
        private int maxX;

        //Hard codes for demo
        private int xScale = 1000; //Every thousand RPM
        private int yScale = 2; //Every two PSI
        private int xAxisIndent = 25;
        private int yAxisIndent = 25;

        private Point[,] pointList;
        

        public double[,] Map
        {
            get { return gridMap; }
            set
            {
                gridMap = value;
                // Rounds the largest map value to the nearest whole number. For example, 14.6
                // gives 15.1, which truncates to 15.
                maxY = (int)(FindMaxValue(gridMap) + .5);
            }
        }
        public int[] RpmList
        {
            get { return rpmList; }
            set 
            { 
                rpmList = value;
                maxX = FindMaxValue(rpmList);
                // Moves up to the next multiple of 1000. For example, 6500 becomes 6500 + 500 =
                // 7000, and 6000 becomes 7000 because a full step is added.
                maxX += 1000 - maxX % 1000;
            }
        }
        public double[] PressureList
        {
            get { return pressureList; }
            set { pressureList = value; }
        }
        private System.ComponentModel.Container components = null;

        public MapPlotControl()
        {
            InitializeComponent();
            Load += new EventHandler(OnRpmPressureControl_Load);
        }


        //Event Handlers
        void OnRpmPressureControl_Load(object sender, EventArgs e)
        {
            
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            DrawXAxis(g);
            DrawYAxis(g);
            PlotPoints(g);
        }

        private void PlotPoints(Graphics g)
        {
            SolidBrush gBrush = new SolidBrush(Color.Red);
            Pen gPen = new Pen(Color.Red, 1);
            gPen.Width = 2;
            // Draws one series per column. lastLocalPoint is reset for each column so that
            // separate series are not joined.
            for (int j = 0; j <= Map.GetUpperBound(1); j++)
            {
                // Fully qualified because GraphTest.Point is a different type in this namespace.
                System.Drawing.Point lastLocalPoint = new System.Drawing.Point(); 
                for (int i = 0; i <= Map.GetUpperBound(0); i++)
                {
                    // For example, with a height of 200, a value of 10 and maxY of 20, this gives
                    // 200 - 100 = 100, and then 75 after the indent.
                    int localY = (int)(ClientRectangle.Height - (ClientRectangle.Height * ((gridMap[i, j]) / maxY)))
                        - yAxisIndent; // Have to take into account the origin being upper left, and the X Axis indent
                    // For example, with a width of 300, an RPM of 3500 and maxX of 7000, this
                    // gives 150 + 25 = 175.
                    int localX = (int)((ClientRectangle.Width * ((float)rpmList[i] / maxX))) +
                     xAxisIndent;// Have to take into account the X Axis Indent
                    System.Drawing.Point localPoint = new System.Drawing.Point(localX, localY);
                    g.FillRectangle(gBrush, localPoint.X, localPoint.Y-2, 5, 5);
                    // An empty (0,0) point marks the start of a column, so there is no previous
                    // point to connect to.
                    if (!lastLocalPoint.IsEmpty)
                    {
                        g.DrawLine(gPen, lastLocalPoint, localPoint);
                    }
                    lastLocalPoint = localPoint;
                }
            }
            gPen.Dispose();
            gBrush.Dispose();
        }

        private void DrawXAxis(Graphics g)
        {
            Pen gPen = new Pen(Color.GhostWhite, 1);
            g.DrawLine(gPen, ClientRectangle.Left + xAxisIndent, ClientRectangle.Bottom - yAxisIndent,
                ClientRectangle.Right, ClientRectangle.Bottom - yAxisIndent);
            Font f = new Font("Arial", 6);
            SolidBrush gBrush = new SolidBrush(Color.GhostWhite);
            int intervalCounter = 0;
            try
            {
                // The step uses integer division. For example, with a width of 300 and maxX of
                // 7000, 7000/1000 = 7, so the step is 300/7 = 42 pixels. The labels read 0, 1000,
                // 2000 and so on.
                for (float position = xAxisIndent; position < ClientRectangle.Width; position += ClientRectangle.Width / (maxX / xScale))
                {
                    g.DrawString(intervalCounter.ToString(), f, gBrush, position,
                        ClientRectangle.Bottom - (xAxisIndent - f.Height / 3));
                    g.DrawLine(gPen, ClientRectangle.Left + position, ClientRectangle.Bottom - yAxisIndent,
                     ClientRectangle.Left + position, ClientRectangle.Top);
                    intervalCounter += xScale;
                }
            }
            catch (Exception exception)
            {
                // If maxX / xScale comes to zero, the integer division throws. The message is then
                // drawn in the corner instead of the grid.
                g.DrawString(exception.Message, f, gBrush, 10, 10);
            }
            gPen.Dispose();
            gBrush.Dispose();
            f.Dispose();
        }

        private void DrawYAxis(Graphics g)
        {
            Pen gPen = new Pen(Color.GhostWhite, 1);
            g.DrawLine(gPen, ClientRectangle.Left + xAxisIndent, ClientRectangle.Top,
                ClientRectangle.Left + xAxisIndent, ClientRectangle.Bottom - yAxisIndent);
            Font f = new Font("Arial", 6);
            SolidBrush gBrush = new SolidBrush(Color.GhostWhite);
            int intervalCounter = 0;
            // Positions are counted up from the bottom edge. For example, with a height of 200,
            // maxY of 15 and yScale of 2, the step is 200 / 7.5 ≈ 26.7 pixels, and the labels read
            // 0, 2, 4 and so on.
            for (float position = yAxisIndent; position < ClientRectangle.Height; position += ClientRectangle.Height / ((float)maxY / yScale))
            {
                g.DrawString(intervalCounter.ToString(), f, gBrush, ClientRectangle.Left + xAxisIndent - (f.Height + 6),
                    ClientRectangle.Bottom - position - f.Height / 2);
                g.DrawLine(gPen, ClientRectangle.Left + xAxisIndent, ClientRectangle.Bottom - position,
                    ClientRectangle.Right, ClientRectangle.Bottom - position);
                intervalCounter += yScale;
            }
            gPen.Dispose();
            f.Dispose();
            gBrush.Dispose();
        }

        private double FindMaxValue(double[,] array)
        {
            // Starts at zero, so input with only negative values returns 0.
            double currentMax = 0;
            for (int i = 0; i <= array.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= array.GetUpperBound(1); j++)
                {
                    if (array[i, j] > currentMax)
                    {
                        currentMax = array[i, j];
                    }
                }


            }
            return currentMax;
        }

        private int FindMaxValue(int[] array)
        {
            // Starts at zero, like the double overload. RpmList's setter relies on this value
            // before rounding it up.
            int currentMax = 0;
            for (int i = 0; i <= array.GetUpperBound(0); i++)
            {
                if (array[i] > currentMax)
                {
                    currentMax = array[i];
                }
            }
            return currentMax;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
