// Stand-in for Firebase's DataSnapshot: the value found at a path when it was read.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class DataSnapshot
    {
        private readonly JToken value;

        internal DataSnapshot(string key, JToken value)
        {
            Key = key;
            this.value = value;
        }

        public string Key { get; }

        public bool Exists => value != null;

        public string GetRawJsonValue() => value?.ToString(Formatting.None);
    }
}
