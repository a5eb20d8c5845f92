/*
 * Holds an x by y table of doubles in unmanaged memory as x pointers, each to a block of y
 * doubles; the finalizer frees every block and then the pointer array.
 */
using System.Runtime.InteropServices;

namespace zaldaria
{
	/// <summary>
	/// Summary description for DoubleArray.
	/// </summary>
	public class DoubleArray
	{
		unsafe protected double **values;
		protected int width;
		protected int height;
		protected int mode;

		unsafe public DoubleArray(int x, int y, int mode)
		{
			width = x;
			height = y;
			this.mode = mode;
			int i;
			double *ptr;

			values = (double **)Marshal.AllocHGlobal(x * sizeof(double *)).ToPointer();
			for(i = 0; i < x; i++)
			{
				// Eight bytes per entry, the size of a double.
				ptr = (double *)Marshal.AllocHGlobal(y * 8).ToPointer();
				values[i] = ptr;
			}
		}

		public DoubleArray()
		{
			width = 0;
			height = 0;
			mode = 0;
		}

		unsafe ~DoubleArray()
		{
			// The parameterless constructor leaves values null and width zero, so no block is
			// freed here.
			for(int i = 0; values != null && i < width; i++)
				Marshal.FreeHGlobal((System.IntPtr)values[i]);
			Marshal.FreeHGlobal((System.IntPtr)values);
		}

		public int getWidth()
		{
			return width;
		}

		public int getHeight()
		{
			return height;
		}

		public int getMode()
		{
			return mode;
		}
	}
}
