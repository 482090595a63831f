// Stand-in for Unity's UnityEngine.Resources: data files under the output's Resources folder
// (copied from src/Resources), blank sprites and textures, and prefabs that the host registers by
// path (built once as an asset, then copied by Instantiate).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly string[] extensions = { ".json", ".txt", ".csv", ".bytes", "" };

        // Host API: registers the builder of the prefab at that path.
        public static void RegisterPrefab(string path, Func<GameObject> builder)
        {
            prefabBuilders[path] = builder;
            prefabs.Remove(path);
        }

        private static readonly Dictionary<string, string[]> folders = new Dictionary<string, string[]>();

        // Host API: names the assets in a folder, for LoadAll (each is then loaded as Load would).
        public static void RegisterFolder(string path, params string[] names) => folders[path] = names;

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            if (folders.TryGetValue(path, out var names))
                foreach (var n in names)
                    if (Load(path + "/" + n, typeof(T)) is T asset) found.Add(asset);
            return found.ToArray();
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type) || type == typeof(Object) && prefabBuilders.ContainsKey(path))
            {
                var prefab = LoadPrefab(path);
                if (prefab == null || type == typeof(GameObject) || type == typeof(Object)) return prefab;
                return prefab.GetComponent(type);
            }
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(AudioClip) || type == typeof(Material))
            {
                var blank = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type);
                blank.name = Path.GetFileName(path);
                return blank;
            }
            var text = ReadText(path);
            if (text == null) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // The asset is of the class its file is named after, when that is the type asked for
                // or derives from it.
                var named = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(Path.GetFileName(path))).FirstOrDefault(t => t != null && type.IsAssignableFrom(t));
                var so = (Object)JsonConvert.DeserializeObject(text, named ?? type);
                so.name = Path.GetFileName(path);
                return so;
            }
            return new TextAsset(text) { name = Path.GetFileName(path) };
        }

        private static string ReadText(string path)
        {
            foreach (var ext in extensions)
            {
                var file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return File.ReadAllText(file);
            }
            return null;
        }

        private static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out var prefab)) return prefab;
            if (!prefabBuilders.TryGetValue(path, out var builder)) return null;
            prefab = Engine.BuildAsset(builder);
            prefabs[path] = prefab;
            return prefab;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
