// Stand-in for the XNA Framework 3.1, not the library: the game names this namespace in using
// directives but calls nothing from it, so it holds only this empty internal type.
namespace Microsoft.Xna.Framework.Media
{
    internal static class MediaNamespace
    {
    }
}
