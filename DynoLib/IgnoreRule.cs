namespace DynoLib
{
	/// <summary>
	/// Tells the DynoGraph to leave out the points of a run whose item Data[Index] is
	/// below Value (or above it, see DynoGraph.addIgnoreRule).
	/// </summary>
	public class IgnoreRule
	{
		private int index;
		private float value;

		public int Index { get { return index; } }
		public float Value { get { return this.value; } }

		public IgnoreRule(int index, float value)
		{
			this.index = index;
			this.value = value;
		}
	}
}
