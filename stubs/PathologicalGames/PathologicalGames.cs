// Stand-in for the PathologicalGames pooling plug-in: the scripts only import its namespace (the game pools with its
// own ObjectPoolManager), so it holds nothing but a name for the namespace.
namespace PathologicalGames
{
    internal static class PathologicalGamesNamespace
    {
    }
}
