// Stand-in for the Unity engine (headless): the UnityEngine.Playables namespace (named by a script, nothing used from it).
namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }
}
