// Stand-in for UnityEngine.SceneManagement.SceneManager: a load empties the scene (objects kept by DontDestroyOnLoad stay) at the end of the frame; an additive load adds a name only.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The stub starts with one loaded and active scene named Main, unlike Unity, which starts
        /// with the first scene of the build settings.
        /// </summary>
        private const string FirstScene = "Main";

        private static readonly List<string> sLoaded = new List<string> { FirstScene };
        private static string sActive = FirstScene;

        public static Scene GetActiveScene()
        {
            return new Scene(sActive);
        }

        // An unknown name gives an invalid scene, as Unity does.
        public static Scene GetSceneByName(string name)
        {
            return sLoaded.Contains(name) ? new Scene(name) : new Scene(null);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || !sLoaded.Contains(scene.name))
            {
                return false;
            }
            sActive = scene.name;
            return true;
        }

        public static void LoadScene(string sceneName)
        {
            Engine.QueueSceneLoad(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.QueueSceneLoad(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.QueueSceneLoad(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Engine.QueueSceneLoad(sceneName, mode);
        }

        internal static void SceneLoaded(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                sLoaded.Clear();
                sActive = name;
            }
            if (!sLoaded.Contains(name))
            {
                sLoaded.Add(name);
            }
        }

        internal static void ResetScenes()
        {
            sLoaded.Clear();
            sLoaded.Add(FirstScene);
            sActive = FirstScene;
        }
    }
}
