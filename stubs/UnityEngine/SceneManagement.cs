// Stand-in of the Unity engine's scene loading (the engine itself is not rebuilt): the host answers sceneLoaded
// by building the scene's objects.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene { public string name; }

    public static class SceneManager
    {
        static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Loads inside the call; Unity completes a LoadScene only in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Load(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation { load = () => Load(sceneName, mode) };
            Engine.operations.Add(op);
            return op;
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            Scene scene = new Scene { name = sceneName };
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject g in GameObject.all.ToArray()) Object.Destroy(g);
                active = scene;
            }
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
