// Stand-in for Unity's SceneManager, written for this project: scenes are registered by name with
// the code that builds their objects, since there are no scene files.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static Scene active;

        internal static void Reset()
        {
            scenes.Clear();
            active = new Scene { name = "" };
        }

        /// <summary>
        /// Host call: the code that builds the named scene's objects.
        /// </summary>
        public static void Register(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>
        /// Every root not kept by DontDestroyOnLoad is destroyed, then the scene is built and wakes.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (!scenes.TryGetValue(sceneName ?? "", out Action build))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            World.UnloadScene();
            active = new Scene { name = sceneName };
            World.Build(build);
        }

        /// <summary>
        /// The load happens at the start of the next frame.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            World.frameActions.Add(() =>
            {
                LoadScene(sceneName);
                operation.isDone = true;
            });
            return operation;
        }
    }
}
