// Stand-in for the Unity engine (not Unity): scene loading from the scenes the host gives.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame; an unknown scene is reported and nothing changes.</summary>
        public static void LoadScene(string sceneName) => LoadScene(Host.scenes.FindIndex(s => s.name == sceneName), sceneName);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, "#" + sceneBuildIndex);

        static void LoadScene(int index, string label)
        {
            if (index < 0 || index >= Host.scenes.Count)
            {
                Debug.Log($"Scene '{label}' couldn't be loaded: it is not in the build.");
                return;
            }
            Host.pendingScene = index;
        }

        public static Scene GetActiveScene() => Host.activeScene < 0
            ? new Scene { name = "", buildIndex = -1 }
            : new Scene { name = Host.scenes[Host.activeScene].name, buildIndex = Host.activeScene };
    }
}
