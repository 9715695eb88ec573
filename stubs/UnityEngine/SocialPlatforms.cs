// Stand-in for UnityEngine.SocialPlatforms and UnityEngine.SocialPlatforms.Impl: the scripts only import them, so they
// hold nothing of their own but a name for the namespace.
namespace UnityEngine.SocialPlatforms
{
    internal static class SocialPlatformsNamespace
    {
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    internal static class SocialPlatformsImplNamespace
    {
    }
}
