namespace Pathfinding
{
    /// <summary>Determines how the heuristic for the A* algorithm is calculated. Different heuristics give different paths.</summary>
    public enum Heuristic
    {
        /// <summary>Manhattan distance. |x1-x2| + |z1-z2|</summary>
        Manhattan,
        /// <summary>Manhattan distance without upper bound (works only on grid graphs). + or - doesn't matter on the second term</summary>
        DiagonalManhattan,

        /// <summary>Euclidean distance. sqrt ((x2-x1)^2 + (z2-z1)^2)</summary>
        Euclidean,
        /// <summary>No heuristic is used when this option is selected. Will result in Dijkstra's algorithm</summary>
        None
    }
}
