// Stand-in for the A* Pathfinding Project's types that the game's delegates name (NavGraph,
// GraphNode, Path, Progress, AstarPath): plain types; nothing here finds paths.
namespace Pathfinding
{
    public class NavGraph { }

    public class GraphNode { }

    public class Path { }

    public struct Progress { }
}

public class AstarPath { }
