// Stand-in for PoolManager's PathologicalGames.PrefabPool: the clones of one prefab, live and despawned, with preload and limits.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool limitInstances;
        public int limitAmount = 100;
        public bool limitFIFO;
        /// <summary>
        /// Never read in this stub; in PoolManager, turning it on makes the pool destroy despawned
        /// clones above a set count.
        /// </summary>
        public bool cullDespawned;

        internal SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        internal int totalCount => spawned.Count + despawned.Count;

        internal void Preload()
        {
            int amount = limitInstances ? System.Math.Min(preloadAmount, limitAmount) : preloadAmount;
            while (totalCount < amount)
            {
                Transform inst = NewInstance();
                inst.gameObject.SetActive(false);
                despawned.Add(inst);
            }
        }

        private Transform NewInstance() => Object.Instantiate(prefab, spawnPool.transform);

        internal Transform Spawn(Vector3 pos, Quaternion rot)
        {
            despawned.RemoveAll(t => t == null);
            spawned.RemoveAll(t => t == null);
            Transform inst;
            if (despawned.Count > 0)
            {
                inst = despawned[0];
                despawned.RemoveAt(0);
            }
            else if (limitInstances && totalCount >= limitAmount)
            {
                if (!limitFIFO || spawned.Count == 0) return null;
                inst = spawned[0];
                spawned.RemoveAt(0);
                inst.gameObject.SetActive(false);
            }
            else
            {
                inst = NewInstance();
                inst.gameObject.SetActive(false);
            }
            inst.position = pos;
            inst.rotation = rot;
            spawned.Add(inst);
            // No OnSpawned message is sent to the instance here, as PoolManager sends one on each
            // spawn.
            inst.gameObject.SetActive(true);
            return inst;
        }

        internal bool Despawn(Transform inst)
        {
            if (!spawned.Remove(inst)) return false;
            inst.gameObject.SetActive(false);
            despawned.Add(inst);
            return true;
        }
    }
}
