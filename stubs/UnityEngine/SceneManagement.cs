// Stand-in for the game engine's scene manager. Scenes are editor data: at the end of the frame a
// load destroys what DontDestroyOnLoad did not keep, makes the scene active and raises sceneLoaded,
// where the host builds the scene's objects.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active;
        static string pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
            Debug.Log("SceneManager.LoadScene " + sceneName);
        }

        internal static void Reset(string scene)
        {
            active = new Scene { name = scene };
            pending = null;
            sceneLoaded = null;
        }

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            active = new Scene { name = pending };
            pending = null;
            Time.levelLoadedAt = Time.timeAsDouble;
            foreach (GameObject go in Engine.objects.Where(g => g.transform.parent == null && !g.keep).ToList())
                Engine.DestroyNow(go);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
