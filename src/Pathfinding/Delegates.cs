using System;

namespace Pathfinding {
	/// <summary>
	/// A function that is called when a graph is scanned or loaded.
	/// Scanning can either be initiated when pressing the Scan button in the inspector for a graph, by calling Scan() on the script or by creating a new instance of a graph (in that case it will be loaded)
	/// </summary>
	public delegate void OnGraphDelegate (NavGraph graph);

	/// <summary>
	/// Called for every node in a NodeRunner graph when it is scanned
	/// </summary>
	public delegate void NodeDelegate (GraphNode node);

	/// <summary>
	/// Delegate for path callbacks
	/// </summary>
	public delegate void OnPathDelegate (Path p);

	/// <summary>
	/// Delegate for scan callbacks
	/// </summary>
	public delegate void OnScanDelegate (AstarPath script);

	/// <summary>
	/// Delegate for scan status updates
	/// </summary>
	public delegate void OnScanStatus (Progress progress);
}
