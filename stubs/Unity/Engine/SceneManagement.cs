// Stand-in for UnityEngine.SceneManagement: one active scene at a time; LoadScene takes effect at
// the start of the next frame, destroys the old scene's objects (not DontDestroyOnLoad ones), lets
// the host build the new one (StubEngine.BuildScene) and raises activeSceneChanged.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal const int AssetHandle = -1, DontDestroyOnLoadHandle = -2;
        private readonly string m_Name;
        internal readonly int handle;

        internal Scene(string name, int handle) { m_Name = name; this.handle = handle; }

        public string name { get { return m_Name; } }
        public override string ToString() { return m_Name; }
    }

    public static class SceneManager
    {
        private static Scene s_Active = new Scene("", 0);
        private static string s_Pending;
        private static int s_NextHandle = 1;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return s_Active; }

        /// <summary>Loads the scene alone (Unity's single mode) when the next frame starts.</summary>
        public static void LoadScene(string sceneName) { s_Pending = sceneName; }

        internal static void LoadPending()
        {
            if (s_Pending != null)
            {
                var name = s_Pending;
                s_Pending = null;
                var old = s_Active;
                StubEngine.UnloadScene(old.handle);
                s_Active = new Scene(name, s_NextHandle++);
                StubEngine.Build(() => StubEngine.BuildScene?.Invoke(name));
                activeSceneChanged?.Invoke(old, s_Active);
            }
        }

        internal static void ResetState() { s_Active = new Scene("", 0); s_Pending = null; }
    }
}
