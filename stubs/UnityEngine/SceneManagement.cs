// Stand-in for Unity's SceneManagement (UnityEngine.SceneManagement): scenes are the host's builders (Engine.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // during a frame the load happens at the frame's end (Unity's "next frame"); from the host, at once
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName, false); }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(Engine.SceneName(sceneBuildIndex), false); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { Engine.RequestLoad(sceneName, true); return new AsyncOperation(); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
