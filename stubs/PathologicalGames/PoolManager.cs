// Stands in for Path-o-logical Games' PoolManager: named pools spawn the prefabs the host registers,
// reuse despawned instances, and send OnSpawned as the real pools do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

        // Host: forget every pool (with Engine.Reset).
        public static void Reset() { Pools.Clear(); }
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(poolName, out pool))
                    throw new KeyNotFoundException("A Pool with the name '" + poolName + "' not found.");
                return pool;
            }
        }

        // Host: a new, empty pool under that name.
        public SpawnPool Create(string poolName)
        {
            SpawnPool pool = new SpawnPool(poolName);
            pools[poolName] = pool;
            return pool;
        }

        internal void Clear() { pools.Clear(); }
    }

    public class SpawnPool
    {
        public readonly string poolName;
        readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        readonly Dictionary<string, List<Transform>> despawned = new Dictionary<string, List<Transform>>();
        readonly List<Transform> spawned = new List<Transform>();
        readonly Dictionary<Transform, string> prefabOf = new Dictionary<Transform, string>();
        readonly Dictionary<Transform, Vector3> prefabScale = new Dictionary<Transform, Vector3>();

        internal SpawnPool(string poolName) { this.poolName = poolName; }

        public int Count { get { spawned.RemoveAll(t => t == null); return spawned.Count; } }

        // Host: the builder makes one instance of the prefab (its root GameObject).
        public void RegisterPrefab(string prefabName, Func<GameObject> build)
        {
            prefabs[prefabName] = build;
            despawned[prefabName] = new List<Transform>();
        }

        public Transform Spawn(string prefabName, Transform parent)
        {
            Transform inst = Take(prefabName);
            inst.parent = parent;
            inst.localPosition = Vector3.zero;
            return Activate(inst);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            Transform inst = Take(prefabName);
            inst.parent = parent;
            inst.position = pos;
            inst.rotation = rot;
            return Activate(inst);
        }

        public void Despawn(Transform instance)
        {
            if (!spawned.Remove(instance))
            {
                string prefabName;
                if (prefabOf.TryGetValue(instance, out prefabName))
                    Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " has already been despawned. You cannot despawn something more than once!");
                else
                    Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " not found in SpawnPool");
                return;
            }
            instance.gameObject.SetActive(false);
            despawned[prefabOf[instance]].Add(instance);
        }

        public void DespawnAll()
        {
            spawned.RemoveAll(t => t == null);
            foreach (Transform inst in spawned.ToArray()) Despawn(inst);
        }

        Transform Take(string prefabName)
        {
            Func<GameObject> build;
            if (!prefabs.TryGetValue(prefabName, out build))
                throw new KeyNotFoundException("SpawnPool " + poolName + ": prefab '" + prefabName + "' not found.");
            List<Transform> free = despawned[prefabName];
            free.RemoveAll(t => t == null); // destroyed with a scene
            if (free.Count > 0)
            {
                Transform reused = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
                return reused;
            }
            GameObject built = null;
            // New instances come from the builder the host registered for the name, run through
            // Engine.Build, where the real pools instantiate a prefab asset.
            Engine.Build(() => built = build());
            prefabOf[built.transform] = prefabName;
            prefabScale[built.transform] = built.transform.localScale;
            return built.transform;
        }

        Transform Activate(Transform inst)
        {
            inst.localScale = prefabScale[inst];
            spawned.Add(inst);
            inst.gameObject.SetActive(true);
            // As the real pools' BroadcastMessage: the instance and its descendants.
            List<GameObject> receivers = new List<GameObject>();
            Collect(inst, receivers);
            foreach (GameObject go in receivers) go.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        static void Collect(Transform t, List<GameObject> into)
        {
            into.Add(t.gameObject);
            foreach (Transform child in t) Collect(child, into);
        }
    }
}
