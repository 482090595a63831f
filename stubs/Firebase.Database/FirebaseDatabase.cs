// Stand-in for Firebase Realtime Database: one JSON tree kept in database.json in the save folder
// (GAME_SAVE_DIR), written on every change; a listener hears its path's value when it attaches and
// each time a write changes it. Writing null removes the node.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        private static FirebaseDatabase instance;
        private readonly string file;
        private readonly JObject root;
        private readonly List<Listener> listeners = new List<Listener>();

        private class Listener
        {
            public DatabaseReference reference;
            public EventHandler<ValueChangedEventArgs> handler;
            public string json;
        }

        private FirebaseDatabase(string file)
        {
            this.file = file;
            root = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        }

        public static FirebaseDatabase DefaultInstance
        {
            get
            {
                string file = Path.Combine(UnityEngine.PlayerPrefs.Folder, "database.json");
                if (instance == null || instance.file != file) instance = new FirebaseDatabase(file);
                return instance;
            }
        }

        public DatabaseReference RootReference => new DatabaseReference(this, "");

        public DatabaseReference GetReference(string path) => RootReference.Child(path);

        internal static string[] Split(string path) => path.Split('/', StringSplitOptions.RemoveEmptyEntries);

        internal JToken Get(string path)
        {
            JToken node = root;
            foreach (string key in Split(path))
            {
                // A path that goes into a JSON array reads as null here, though Firebase keeps
                // arrays as objects keyed by index.
                node = node is JObject obj ? obj[key] : null;
                if (node == null) return null;
            }
            return node;
        }

        /// <summary>
        /// Removing a node can leave empty parent objects, and JSON nulls inside a written object
        /// are stored as they are; Firebase keeps neither empty objects nor nulls.
        /// </summary>
        internal void Set(string path, JToken value)
        {
            string[] keys = Split(path);
            if (keys.Length == 0)
            {
                // A value that is not an object, written at the root, only empties the tree here,
                // where Firebase would store that value as the root.
                root.RemoveAll();
                if (value is JObject obj) foreach (var p in obj.Properties()) root[p.Name] = p.Value.DeepClone();
            }
            else if (value.Type == JTokenType.Null)
            {
                (Get(string.Join("/", keys, 0, keys.Length - 1)) as JObject)?.Remove(keys[keys.Length - 1]);
            }
            else
            {
                JObject parent = root;
                for (int i = 0; i < keys.Length - 1; i++)
                {
                    if (!(parent[keys[i]] is JObject child))
                    {
                        child = new JObject();
                        parent[keys[i]] = child;
                    }
                    parent = child;
                }
                parent[keys[keys.Length - 1]] = value.DeepClone();
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, root.ToString(Formatting.Indented));

            foreach (var listener in listeners.ToArray())
            {
                string json = Json(listener.reference.path);
                if (json == listener.json) continue;
                listener.json = json;
                listener.handler(listener.reference, new ValueChangedEventArgs(Snapshot(listener.reference)));
            }
        }

        private string Json(string path) => Get(path)?.ToString(Formatting.None);

        internal DataSnapshot Snapshot(DatabaseReference reference) => new DataSnapshot(reference.Key, Get(reference.path)?.DeepClone());

        internal void Listen(DatabaseReference reference, EventHandler<ValueChangedEventArgs> handler)
        {
            listeners.Add(new Listener { reference = reference, handler = handler, json = Json(reference.path) });
            handler(reference, new ValueChangedEventArgs(Snapshot(reference)));
        }

        internal void StopListening(DatabaseReference reference, EventHandler<ValueChangedEventArgs> handler) =>
            listeners.RemoveAll(l => l.reference.path == reference.path && l.handler == handler);
    }
}
