// Stand-in for the A* Pathfinding Project's bundled DotNetZip (Pathfinding.Ionic.Zip): the namespace
// AssetUpdateManager imports; the game uses none of its types.
namespace Pathfinding.Ionic.Zip
{
    internal class ZipMarker { }
}
