using System;

namespace BGraphLib
{
	/// <summary>
	/// Sent by MapGraphControl.NodeMoved: the column (X) and row (Y) of the node
	/// that was dragged and the value it was dropped at.
	/// </summary>
	public class GraphNodeDragEventArgs : EventArgs
	{
		private int x;
		private int y;
		private double value;

		public int X { get { return x; } }
		public int Y { get { return y; } }
		public double Value { get { return value; } }

		public GraphNodeDragEventArgs(int col, int row, double value)
		{
			this.x = col;
			this.y = row;
			this.value = value;
		}
	}
}
