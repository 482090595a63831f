// Stand-in for Photon's ExitGames.Client.Photon.Hashtable: the properties of a room or player; a missing key reads as null.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }
    }
}
