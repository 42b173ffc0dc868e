// Stand-in for Photon's ExitGames.Client.Photon.Hashtable: a Dictionary<object, object> whose indexer gives null for a missing key.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }

        /// <summary>Copies the changes in: a null value removes the key, as Photon does for properties.</summary>
        internal void Merge(Hashtable changes)
        {
            if (changes == null)
            {
                return;
            }
            foreach (KeyValuePair<object, object> pair in changes)
            {
                if (pair.Value == null)
                {
                    Remove(pair.Key);
                }
                else
                {
                    base[pair.Key] = pair.Value;
                }
            }
        }
    }
}
