// Stand-in for the engine's scenes and timelines (UnityEngine.SceneManagement,
// UnityEngine.Playables): scenes are not written, so LoadScene only makes the named scene the
// active one; a director keeps its time and the duration its timeline would have.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => active = new Scene { name = sceneName };
    }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        public double time;
        /// <summary>Set by the scene, as the length of the timeline asset.</summary>
        public double duration { get; set; }

        /// <summary>Evaluates the timeline at time; no tracks are bound in the stand-in.</summary>
        public void Evaluate() { }
    }
}
