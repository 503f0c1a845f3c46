/*
 * Graph debug display modes, Areas through Tags, valued 0 to 6 in declaration order.
 */
namespace Pathfinding {
	public enum GraphDebugMode {
		Areas,
		G,
		H,
		F,
		Penalty,
		Connections,
		Tags
	}
}
