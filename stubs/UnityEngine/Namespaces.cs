// Stand-in for the parts of Unity the game's scripts name in a using but call nothing from
// (UnityEngine.SceneManagement, UnityEngine.Video): one empty type each, so the namespaces exist.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour { }
}
