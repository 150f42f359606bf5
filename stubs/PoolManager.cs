// Replacement for PoolManager (PathologicalGames), written from the game's calls: named spawn
// pools (a GameObject "<name>Pool" with a SpawnPool and a child group "<name>"), prefab pools keyed
// by the prefab's name with preload and a limit (FIFO reuse of the oldest spawned instance, or
// none), despawn under a given parent, and spawn of a prefab not registered yet. Instances are
// reused in the order they were despawned; the cull settings are only stored.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>The registry of spawn pools by name.</summary>
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        /// <summary>A new pool; an existing name logs an error and returns the pool already there.</summary>
        public SpawnPool Create(string poolName)
        {
            if (pools.TryGetValue(poolName, out var existing) && existing != null)
            {
                Debug.LogError("A pool named " + poolName + " already exists");
                return existing;
            }
            var go = new GameObject(poolName + "Pool");
            var pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            pool.group = new GameObject(poolName).transform;
            pool.group.SetParent(go.transform, false);
            pool.registry = this;
            pools[poolName] = pool;
            return pool;
        }

        public bool ContainsKey(string poolName) => pools.ContainsKey(poolName);
        public bool TryGetValue(string poolName, out SpawnPool pool) => pools.TryGetValue(poolName, out pool);
        public SpawnPool this[string poolName] => pools[poolName];

        /// <summary>Destroys the pool's GameObject (and its group, wherever it was moved) and forgets the pool.</summary>
        public bool Destroy(string poolName)
        {
            if (!pools.TryGetValue(poolName, out var pool)) return false;
            pools.Remove(poolName);
            if (pool == null) return true;
            if (pool.group != null) Object.Destroy(pool.group.gameObject);
            Object.Destroy(pool.gameObject);
            return true;
        }

        internal void Forget(SpawnPool pool)
        {
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out var p) && ReferenceEquals(p, pool)) pools.Remove(pool.poolName);
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        /// <summary>Where instances are made and spawned.</summary>
        public Transform group;
        /// <summary>The registered prefabs by name.</summary>
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        internal SpawnPoolsDict registry;
        readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
        readonly Dictionary<string, PrefabPool> byName = new Dictionary<string, PrefabPool>();
        readonly Dictionary<Transform, PrefabPool> byPrefab = new Dictionary<Transform, PrefabPool>(ReferenceEqualityComparer.Instance);
        readonly Dictionary<Transform, PrefabPool> owners = new Dictionary<Transform, PrefabPool>(ReferenceEqualityComparer.Instance);

        /// <summary>Spawned instances that still exist.</summary>
        public int Count
        {
            get
            {
                int count = 0;
                foreach (var p in prefabPools) count += p.SpawnedCount();
                return count;
            }
        }

        /// <summary>Registers the prefab pool under its prefab's name and preloads its inactive copies under group.</summary>
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (byPrefab.ContainsKey(prefabPool.prefab))
            {
                Debug.LogWarning("The prefab " + prefabPool.prefab.name + " already has a pool in " + poolName);
                return;
            }
            prefabPool.spawnPool = this;
            prefabPools.Add(prefabPool);
            byPrefab[prefabPool.prefab] = prefabPool;
            byName[prefabPool.prefab.name] = prefabPool;
            prefabs[prefabPool.prefab.name] = prefabPool.prefab;
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                var instance = NewInstance(prefabPool);
                instance.gameObject.SetActive(false);
                prefabPool.despawned.Enqueue(instance);
            }
        }

        /// <summary>Spawns the prefab registered under that name at the origin; null if there is none.</summary>
        public Transform Spawn(string prefabName)
        {
            if (byName.TryGetValue(prefabName, out var prefabPool)) return Spawn(prefabPool, Vector3.zero, Quaternion.identity);
            Debug.LogError("No prefab named " + prefabName + " in pool " + poolName);
            return null;
        }

        /// <summary>Spawns the prefab, giving it a prefab pool of its own first if it has none.</summary>
        public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            if (!byPrefab.TryGetValue(prefab, out var prefabPool)) CreatePrefabPool(prefabPool = new PrefabPool(prefab));
            return Spawn(prefabPool, position, rotation);
        }

        /// <summary>
        /// A despawned copy made active again, or a new one; at the limit the oldest spawned one is
        /// reused with limitFIFO, else there is none (null).
        /// </summary>
        Transform Spawn(PrefabPool p, Vector3 position, Quaternion rotation)
        {
            Transform instance = null;
            if (p.limitInstances && p.spawned.Count >= p.limitAmount && p.SpawnedCount() >= p.limitAmount)
            {
                if (!p.limitFIFO || p.spawned.Count == 0) return null;
                instance = p.spawned.First.Value;
                p.RemoveSpawned(instance);
                instance.gameObject.SetActive(false);
            }
            while (instance == null && p.despawned.Count > 0) instance = p.despawned.Dequeue();
            if (instance == null) instance = NewInstance(p);
            if (instance.parent != group) instance.SetParent(group, false);
            instance.position = position;
            instance.rotation = rotation;
            p.AddSpawned(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        Transform NewInstance(PrefabPool p)
        {
            var instance = Object.Instantiate(p.prefab.gameObject, group, false).transform;
            owners[instance] = p;
            return instance;
        }

        /// <summary>Deactivates a spawned instance and puts it under parent (group if null) for reuse.</summary>
        public void Despawn(Transform instance, Transform parent)
        {
            if (instance == null || !owners.TryGetValue(instance, out var p))
            {
                Debug.LogWarning("Despawn of an instance that pool " + poolName + " did not spawn");
                return;
            }
            if (!p.RemoveSpawned(instance)) return;
            instance.gameObject.SetActive(false);
            instance.SetParent(parent != null ? parent : group);
            p.despawned.Enqueue(instance);
        }

        public void DespawnAll()
        {
            foreach (var p in prefabPools)
                foreach (var instance in new List<Transform>(p.spawned)) Despawn(instance, group);
        }

        void OnDestroy() => registry?.Forget(this);
    }

    public class PrefabPool
    {
        public Transform prefab;
        /// <summary>With limitInstances, at most limitAmount spawned at once.</summary>
        public bool limitInstances;
        public int limitAmount;
        /// <summary>At the limit, reuse the oldest spawned instance instead of spawning none.</summary>
        public bool limitFIFO;
        public int preloadAmount;
        /// <summary>Only stored.</summary>
        public bool cullDespawned;
        public int cullAbove, cullDelay;

        internal SpawnPool spawnPool;
        /// <summary>Oldest first.</summary>
        internal readonly LinkedList<Transform> spawned = new LinkedList<Transform>();
        readonly Dictionary<Transform, LinkedListNode<Transform>> spawnedNodes = new Dictionary<Transform, LinkedListNode<Transform>>(ReferenceEqualityComparer.Instance);
        internal readonly Queue<Transform> despawned = new Queue<Transform>();

        public PrefabPool(Transform prefab) { this.prefab = prefab; }

        internal void AddSpawned(Transform instance) => spawnedNodes[instance] = spawned.AddLast(instance);

        internal bool RemoveSpawned(Transform instance)
        {
            if (!spawnedNodes.Remove(instance, out var node)) return false;
            spawned.Remove(node);
            return true;
        }

        /// <summary>Forgets destroyed instances and counts the spawned ones left.</summary>
        internal int SpawnedCount()
        {
            for (var node = spawned.First; node != null;)
            {
                var next = node.Next;
                if (node.Value == null) RemoveSpawned(node.Value);
                node = next;
            }
            return spawned.Count;
        }
    }
}
