// Stand-in for PoolManager's PathologicalGames.SpawnPool: a named pool that spawns and despawns clones of its prefabs under its own transform.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

        private void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name;
            PoolManager.Pools[poolName] = this;
        }

        private void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(poolName, out var pool) && ReferenceEquals(pool, this)) PoolManager.Pools.Remove(poolName);
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPool.spawnPool = this;
            prefabPools[prefabPool.prefab.name] = prefabPool;
            prefabPool.Preload();
        }

        public Transform Spawn(Transform prefab) => Spawn(prefab, prefab.position, prefab.rotation);

        public Transform Spawn(string prefabName)
        {
            if (!prefabPools.TryGetValue(prefabName, out var prefabPool))
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab pool named " + prefabName);
                return null;
            }
            return prefabPool.Spawn(prefabPool.prefab.position, prefabPool.prefab.rotation);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            if (!prefabPools.TryGetValue(prefab.name, out var prefabPool))
            {
                prefabPool = new PrefabPool(prefab);
                CreatePrefabPool(prefabPool);
            }
            return prefabPool.Spawn(pos, rot);
        }

        /// <summary>
        /// No OnDespawned message is sent to the instance here, unlike PoolManager, which sends one
        /// when it despawns a clone.
        /// </summary>
        public void Despawn(Transform instance)
        {
            if (!prefabPools.Values.Any(p => p.Despawn(instance)))
                Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
        }

        public void DespawnAll()
        {
            foreach (var prefabPool in prefabPools.Values)
                foreach (var inst in prefabPool.spawned.ToArray()) prefabPool.Despawn(inst);
        }
    }
}
