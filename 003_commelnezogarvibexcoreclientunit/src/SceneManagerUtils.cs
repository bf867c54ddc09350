using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.melnezo.garvibex.core.client.unity
{
    /// <summary>
    /// Scene navigation over Unity's SceneManager: each scene's data is kept under its name, and a
    /// history of the scenes left lets GoBack return. CurrentSceneName and the data are already set
    /// for the new scene when its objects wake up (the load itself happens at the next frame).
    /// </summary>
    public static class SceneManagerUtils
    {
        private static readonly Dictionary<string, object> _sceneData = new Dictionary<string, object>();
        private static readonly Stack<string> _history = new Stack<string>();
        private static string _currentSceneName;

        static SceneManagerUtils()
        {
            // Scenes loaded without GotoScene (the boot scene) still become the current one.
            SceneManager.activeSceneChanged += (oldScene, newScene) => _currentSceneName = newScene.name;
        }

        /// <summary>
        /// Raised before the scene changes, while CurrentSceneName still names the old scene.
        /// </summary>
        public static event Action OnActiveSceneChanging;

        public static string CurrentSceneName
        {
            get { return _currentSceneName ?? SceneManager.GetActiveScene().name; }
        }

        /// <summary>
        /// GoBack from this scene, or with no history left, quits the application.
        /// </summary>
        public static string SceneNameToQuit { get; set; }

        public static object GetSceneData(string sceneName)
        {
            object data;
            return sceneName != null && _sceneData.TryGetValue(sceneName, out data) ? data : null;
        }

        /// <summary>
        /// Loads the scene alone, as every scene here is (overlay is kept for the callers' form;
        /// BaseView passes its loadScene there). With history set the scene starts a new history
        /// (BaseView passes its clearHistory there); otherwise the scene being left is remembered
        /// for GoBack.
        /// </summary>
        public static void GotoScene(string sceneName, bool overlay, bool history, object sceneData)
        {
            if (history)
                _history.Clear();
            else if (CurrentSceneName != sceneName)
                _history.Push(CurrentSceneName);
            Load(sceneName, sceneData);
        }

        public static void GotoScene(string sceneName, bool overlay = true, bool history = true)
        {
            GotoScene(sceneName, overlay, history, null);
        }

        public static void GotoScene(string sceneName, bool overlay, object sceneData)
        {
            GotoScene(sceneName, overlay, true, sceneData);
        }

        /// <summary>
        /// Back to the scene left last, with the data it had.
        /// </summary>
        public static void GoBack()
        {
            if (_history.Count == 0 || CurrentSceneName == SceneNameToQuit)
            {
                Application.Quit();
                return;
            }
            var sceneName = _history.Pop();
            Load(sceneName, GetSceneData(sceneName));
        }

        private static void Load(string sceneName, object sceneData)
        {
            if (OnActiveSceneChanging != null)
                OnActiveSceneChanging();
            _sceneData[sceneName] = sceneData;
            _currentSceneName = sceneName;
            SceneManager.LoadScene(sceneName);
        }
    }
}
