// Stand-in for Unity's UnityEngine.SceneManagement: loading a scene drops the objects not kept
// alive and runs the builder that the host registered for that scene name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => name != null;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static Scene active;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Host API: registers the builder of that scene.
        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.TryGetValue(sceneName, out var builder))
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded: no builder is registered");
            if (mode == LoadSceneMode.Single) Engine.UnloadScene();
            active = new Scene { name = sceneName };
            Engine.BuildScene(builder);
            sceneLoaded?.Invoke(active, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Engine.NextFrame(() => { LoadScene(sceneName, mode); op.Complete(); });
            return op;
        }
    }
}
