using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BGraphLib;
using Xunit;
using static zaldaria.Tests.WindowTests;

namespace zaldaria.Tests
{
	public class GraphTests
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		/// <summary>
		/// The GraphTest sample application is loaded from a GraphTest folder one level above the
		/// test output directory.
		/// </summary>
		static readonly string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "GraphTest", "GraphTest.exe");

		// presses the mouse on the node (col,row), moves it dy pixels down and lets go
		static void drag(Control graph, int col, int row, double value, int dy)
		{
			// colToX and valueToY return floats. Rounding them to the nearest pixel puts the press
			// on the node itself.
			int x = (int)Math.Round((float)call(graph, "colToX", col));
			int y = (int)Math.Round((float)call(graph, "valueToY", value));
			call(graph, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
			call(graph, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x, y + dy, 0));
			call(graph, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y + dy, 0));
		}

		[Fact]
		public void DraggingANodeRaisesNodeMovedWithItsColumnRowAndNewValue()
		{
			MapGraphControl graph = new MapGraphControl();
			graph.Size = new System.Drawing.Size(300, 200);
			graph.setSize(3, 2);
			for (int col = 0; col < 3; col++)
				for (int row = 0; row < 2; row++)
					graph.setValue(col, row, col + row * 4);
			graph.setupHeaders();
			GraphNodeDragEventArgs moved = null;
			graph.NodeMoved += new MapGraphControl.UpdateHandler((s, e) => moved = e);

			// a click that does not move the node changes nothing
			call(graph, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, (int)(float)call(graph, "colToX", 2), (int)(float)call(graph, "valueToY", 6.0), 0));
			// The release is at the same pixel as the press, with no move between, so NodeMoved
			// must not be raised.
			call(graph, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, (int)(float)call(graph, "colToX", 2), (int)(float)call(graph, "valueToY", 6.0), 0));
			Assert.Null(moved);

			// node (2,1) holds 6; dragged 30 pixels up
			drag(graph, 2, 1, 6.0, -30);
			Assert.NotNull(moved);
			Assert.Equal(2, moved.X);
			Assert.Equal(1, moved.Y);
			// The release pixel is 30 above the node, and screen y grows downward, so the expected
			// value is whatever yToValue reads at that pixel.
			int y = (int)Math.Round((float)call(graph, "valueToY", 6.0)) - 30;
			Assert.Equal((double)call(graph, "yToValue", y), moved.Value, 6);
			Assert.True(moved.Value > 6.0);
		}

		[Fact]
		public void MapPlotWritesTheDraggedNodeToTheCellItShows()
		{
			Form form = (Form)Activator.CreateInstance(Assembly.LoadFrom(exe).GetType("GraphTest.Form1"));
			Control graph = (Control)form.GetType().GetField("mapPlot", Any).GetValue(form);
			double[,] fuelMap = (double[,])form.GetType().GetField("fuelMap", Any).GetValue(form);
			// the graph shows column 3 of rpm row 11 as node (3,11), drawn on top of the rows near it
			double shown = fuelMap[11, 3];
			// The transposed cell must keep its value. That proves the drag writes fuelMap[row,
			// column] and not [column, row].
			double other = fuelMap[3, 11];
			// Twenty pixels down lowers the value, so the shown cell must fall below what it held.
			drag(graph, 3, 11, shown, 20);
			Assert.True(fuelMap[11, 3] < shown);
			Assert.Equal(other, fuelMap[3, 11]);
			form.Dispose();
		}

		// MapPlotControl's value lines stand where its points are drawn, also when every value is under 1.5
		[Fact]
		public void MapPlotValueLinesMeetThePoints()
		{
			foreach (double[,] map in new[] { new double[,] { { 2.0 }, { 4.6 } }, new double[,] { { 0.5 }, { 1.4 } } })
			{
				// Each map gets a fresh plot drawn at 400 x 300, the size the expected line
				// heights are worked out for.
				Control plot = (Control)Activator.CreateInstance(Assembly.LoadFrom(exe).GetType("GraphTest.MapPlotControl"));
				plot.Size = new System.Drawing.Size(400, 300);
				plot.GetType().GetProperty("Map").SetValue(plot, map, null);
				plot.GetType().GetProperty("RpmList").SetValue(plot, new int[] { 1000, 6000 }, null);
				System.Drawing.Bitmap b = new System.Drawing.Bitmap(400, 300);
				plot.DrawToBitmap(b, new System.Drawing.Rectangle(0, 0, 400, 300));
				// max 4.6 gives lines every 2 of 5 (the 2 at 2.0's point, y 155); max 1.4 only the 0 line (y 275)
				int y = map[1, 0] > 2 ? 300 - 300 * 2 / 5 - 25 : 275;
				// The pixel at x 300 and the expected y must have the line colour.
				Assert.Equal(System.Drawing.Color.GhostWhite.ToArgb(), b.GetPixel(300, y).ToArgb());
				plot.Dispose();
			}
		}
	}
}
