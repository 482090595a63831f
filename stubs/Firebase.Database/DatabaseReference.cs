// Stand-in for Firebase's DatabaseReference: a path in the database stand-in's tree; reads and
// writes are done at once and their tasks come back completed.
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class DatabaseReference
    {
        private readonly FirebaseDatabase database;
        internal readonly string path;

        internal DatabaseReference(FirebaseDatabase database, string path)
        {
            this.database = database;
            this.path = string.Join("/", FirebaseDatabase.Split(path));
        }

        public string Key
        {
            get
            {
                string[] keys = FirebaseDatabase.Split(path);
                return keys.Length == 0 ? null : keys[keys.Length - 1];
            }
        }

        /// <summary>
        /// The path is not checked for the characters Firebase forbids in keys (. # $ [ ]), so
        /// nothing throws on them here.
        /// </summary>
        public DatabaseReference Child(string pathString) => new DatabaseReference(database, path + "/" + pathString);

        public Task<DataSnapshot> GetValueAsync() => Task.FromResult(database.Snapshot(this));

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            database.Set(path, JToken.Parse(jsonValue));
            return Task.CompletedTask;
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { database.Listen(this, value); }
            remove { database.StopListening(this, value); }
        }
    }
}
