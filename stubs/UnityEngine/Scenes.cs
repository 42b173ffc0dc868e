// Stand-in for Unity's UnityEngine.SceneManagement (one scene, no loading) and the UnityEngine.Experimental.PlayerLoop namespace.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name => "Main";
        public int buildIndex => 0;
        public bool isLoaded => true;
        public bool IsValid() => true;
        public int rootCount => Engine.roots.Count;
        public GameObject[] GetRootGameObjects() => Engine.roots.ToArray();
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static int sceneCount => 1;
        public static Scene GetActiveScene() => new Scene();
        public static void LoadScene(string sceneName) => Debug.LogWarning("SceneManager.LoadScene(" + sceneName + ") ignored: one scene only");
        public static void LoadScene(int index) => Debug.LogWarning("SceneManager.LoadScene(" + index + ") ignored: one scene only");
        public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new AsyncOperation(); }
    }
}

namespace UnityEngine.Experimental.PlayerLoop
{
    public struct Update { }
}
