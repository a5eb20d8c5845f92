using System;

namespace DynoLib
{
	/// <summary>
	/// Sent with DynoGraph.RunsChanged when a run is added to the graph.
	/// </summary>
	public class RunsChangedArgs : EventArgs
	{
	}
}
