using System;

namespace DynoLib
{
	/// <summary>
	/// Summary description for GraphItem.
	/// </summary>
	public class GraphItem : IComparable
	{
		private float[] data;
		public GraphItem(float[] thedata) { this.Data = thedata; }
		public float[] Data { get { return this.data; } 
			set { 
					data = new float[value.Length];
					for (int i = 0; i < data.Length; i++)
						data[i] = value[i];
			}
		}
		public int DataLength { get { return this.data.Length; } }
		
		/// <summary>
		/// Gets a negative return value if the given item is greater, a positive if the inputted one is.
		/// We compare the values of each item's first point.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(object obj)
		{
			GraphItem g = (GraphItem) obj;
			if (this.DataLength > 0 && g.DataLength > 0)
			{
				if (this.Data[0] > g.Data[0]) return 1;
				if (this.Data[0] < g.Data[0]) return -1;
			}
			return 0;
		}
	}
}
