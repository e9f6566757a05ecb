// Stand-in for Unity's UnityEngine.SceneManagement: loads the scenes that the host registered with
// EngineHost.RegisterScene, at the start of the next frame as Unity does.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name, int handle)
        {
            this.name = name;
            // buildIndex holds the host's scene handle, not an index into Unity's build settings.
            buildIndex = handle;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene(EngineHost.activeScene, EngineHost.sceneHandle);
        }

        public static void LoadScene(string sceneName)
        {
            EngineHost.pendingScene = sceneName;
            EngineHost.pendingSceneOperation = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            EngineHost.pendingScene = sceneName;
            EngineHost.pendingSceneOperation = new AsyncOperation();
            return EngineHost.pendingSceneOperation;
        }

        internal static void RaiseSceneLoaded(Scene scene)
        {
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
