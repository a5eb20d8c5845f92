using System;
using System.Drawing;
using System.Collections;

namespace DynoLib
{
	/// <summary>
	/// Summary description for GraphData.
	/// </summary>
	public class GraphData
	{
		private ArrayList allData;
		private ArrayList runData;
		private string name;
		private Color graphColor;
		private byte[] alphaNums;
		private bool[] showGraph;
		private int interval;		
		private bool isVisible;

		public string Name { set { name = value; } get { return name; } }
		public bool Visible { get { return isVisible; } set { isVisible = value; } }
		public Color GraphColor { get{ return graphColor; } set{ graphColor = value; } }
		public int Interval { get { return interval; } set{ interval = value; } }

		/// <summary>
		/// Gets and sets the data for the line to be DISPLAYED in the graph.  Existing runs on 
		/// the graph will be replaced with the new data.
		/// </summary>
		public ArrayList AllData 
		{
			get{ return allData; }
			set
			{ 
				allData = value; 
				if (allData != null && allData.Count > 0) 
				{
					alphaNums = new byte[((GraphItem)allData[0]).DataLength];
					showGraph = new bool[alphaNums.Length];
					for (int i = 0; i < alphaNums.Length; i++)
					{
						alphaNums[i] = (byte)255;
						showGraph[i] = true;
					}
				}
			}
		}

		/// <summary>
		/// Gets and sets the data for a DynoRun curve.  In contrast to MixtureCurve, where all data
		/// is displayed, the DynoRun separates the displayed data (AllData) from it's run (RunData).
		/// </summary>
		public ArrayList RunData 
		{
			get{ return runData; }
			set 
			{ 
				runData = value; 
				if (allData == null) this.AllData = value;
			}
		}

		/// <summary>
		/// The base constructor for the GraphData class.
		/// </summary>
		/// <param name="uniqueName"></param>
		/// <param name="c"></param>
		public GraphData(string uniqueName, Color c)
		{
			name = uniqueName;
			graphColor = c;
			this.Visible = true;
		}
		#region Public Methods
		/// <summary>
		/// Returns the alpha channel value for the passed item.
		/// </summary>
		/// <param name="ind"></param>
		/// <returns></returns>
		public byte GetAlphaChannel(int ind)
		{
			if (!isInBounds(ind)) return 255;
			return alphaNums[ind - 1];
		}

		/// <summary>
		/// Sets the alpha channel value for the passed item.
		/// </summary>
		/// <param name="alpha"></param>
		/// <param name="ind"></param>
		public void SetAlphaChannel(byte alpha, int ind)
		{
			if (!isInBounds(ind)) return;
			alphaNums[ind - 1] = alpha;
		}

		/// <summary>
		/// Returns the color of a specified element (allData[ind]) used in displaying the data.
		/// The color contains its own alpha chanel, making it easy to just pass it to an
		/// open graphics stream.
		/// </summary>
		/// <param name="ind"></param>
		/// <returns></returns>
		public Color GetColor(int ind)
		{
			if (!isInBounds(ind)) return Color.Empty;
			else return Color.FromArgb((int)alphaNums[ind - 1], (int)this.GraphColor.R, (int)this.GraphColor.G, (int)this.GraphColor.B);
		}

		/// <summary>
		/// Returns true if the element allData[ind] is showing on the graph.
		/// </summary>
		/// <param name="ind"></param>
		/// <returns></returns>
		public bool GetGraphShowing(int ind)
		{
			bool graphshowing;
			if (!isInBounds(ind)) 
			{
				graphshowing = false;
			}
			else 
			{
				graphshowing = showGraph[ind - 1];
			}
			return graphshowing;
		}

		/// <summary>
		/// Sets whether or not allData[ind] is showing in the graph.  The data is not removed.
		/// </summary>
		/// <param name="show"></param>
		/// <param name="ind"></param>
		public void SetGraphShowing(bool show, int ind)
		{
			if (!isInBounds(ind)) return;
			showGraph[ind - 1] = show;
		}
		#endregion Public Methods

		#region Private/Hidden Methods
		/// <summary>
		/// Returns if an index ind is at most the length of data AND ind > 0.
		/// </summary>
		/// <param name="ind"></param>
		/// <returns></returns>
		private bool isInBounds(int ind)
		{
			return (alphaNums != null && ind > 0 && ind <= this.alphaNums.Length);
		}

		public GraphItem GetItem(int index)
		{
			if (index < runData.Count && index > -1) return (GraphItem)runData[index];
			else return null;
		}

		/// <summary>
		/// Returns the maximum values of the run data in the given indices.
		/// </summary>
		/// <param name="index">The indices to search in.</param>
		/// <returns></returns>
		public float getMax(int[] index)
		{
			if (runData == null || runData.Count == 0) return 0;
			float max = 0;
			foreach(int j in index)
			{
				// catch invalid indices
				if (j >= this.GetItem(0).DataLength || j < 0) continue;
				for (int i = 0; i < runData.Count; i++)
					if (max < this.GetItem(i).Data[j]) max = this.GetItem(i).Data[j];
			}
			return max;
		}

		/// <summary>
		/// Returns the min values in the sent index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public float getMin(int[] index)
		{
			if (runData == null || runData.Count == 0) return 0;
			float min = float.MaxValue;
			foreach(int j in index)
			{
				// catch invalid indices
				if (j >= this.GetItem(0).DataLength || j < 0) continue;
				for (int i = 0; i < runData.Count; i++)
					if (min > ((GraphItem)runData[i]).Data[j]) min = ((GraphItem)runData[i]).Data[j];			
			}
			return min;
		}

		/// <summary>
		/// Does a binary search of the data attached to this DynoCurve in its runData,
		/// for the passed value.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public Point BinarySearch(float key)	
		{
			return GraphData.BinarySearch(this.runData, key);
		}

		/// <summary>
		/// Does a binary search on the passed data, assuming it is the first variable (x).
		/// </summary>
		/// <param name="run"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static Point BinarySearch(ArrayList run, float key)
		{
			// set the upper and lower bounds for our search
			int low, high;
			low = 0;
			high = run.Count-1;
			while (high >= low)
			{
				int middle = (low + high)/2;
				if (key == ((GraphItem)run[middle]).Data[0])
					return new Point(middle, -1);
				if (middle > 0)
					if (key < ((GraphItem)run[middle]).Data[0] && key > ((GraphItem)run[middle - 1]).Data[0])
						return new Point(middle - 1, middle);
				if (middle < run.Count - 1)
					if (key > ((GraphItem)run[middle]).Data[0] && key < ((GraphItem)run[middle + 1]).Data[0])
						return new Point(middle, middle + 1);

				if (key < ((GraphItem)run[middle]).Data[0])
					high = middle - 1;
				else
					low = middle + 1;
			
			}
			return Point.Empty;
		}

		/// <summary>
		/// Sorts all of the run data from lowest value to highest value.
		/// </summary>
		public void SortData()
		{
			if (runData == null) return;
			runData.Sort();
		}

		/// <summary>
		/// RectangularComparer is used only to sort rectanglar arrays when passed 
		/// to the Array.Sort call
		/// </summary>
		private class RectangularComparer : IComparer
		{
			private float[,] sortArray;
			public RectangularComparer(float[,] theArray) { sortArray = theArray; }
			public int Compare(Object x, Object y) 
			{ 
				int ix = (int)x;
				int iy = (int)y;
				return sortArray[0,ix].CompareTo(sortArray[0,iy]);
			}
		}
		#endregion Private/Hidden Methods
	}
}
