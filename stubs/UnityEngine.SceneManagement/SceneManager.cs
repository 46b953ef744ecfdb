// Stand-in for the Unity engine's SceneManager and Scene (not the engine): scenes are the builders the host registers.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineHost.ActiveScene };
        }

        // As in the engine, a load asked for during a frame happens at the frame's end.
        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }
    }
}
