// Part of the plain stand-in for the Unity engine: SceneManager; scenes are built by the host's builders.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;

        public string name => m_Name;
    }

    public static class SceneManager
    {
        // At the end of this frame: everything not DontDestroyOnLoad is destroyed, the scene's builder runs
        // (its objects wake), then the operation is done. Null when no builder can make the scene.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return UnityHost.QueueLoad(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { m_Name = UnityHost.s_ActiveScene };
        }
    }
}
