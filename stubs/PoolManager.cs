// Stand-in for PathologicalGames' PoolManager: named pools that hand out copies of a prefab and
// take them back, reusing a despawned copy before making a new one.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        // A reloaded scene creates its pool again.
        public SpawnPool Create(string poolName) => pools[poolName] = new SpawnPool();
        public SpawnPool this[string poolName] => pools[poolName];
    }

    public class SpawnPool
    {
        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        readonly Dictionary<Transform, Stack<Transform>> despawned = new Dictionary<Transform, Stack<Transform>>();

        public Transform Spawn(Transform prefab)
        {
            Transform instance = null;
            if (despawned.TryGetValue(prefab, out Stack<Transform> free))
                while (free.Count > 0 && instance == null) instance = free.Pop();
            if (instance == null)
            {
                instance = (Transform)Object.Instantiate(prefab);
                prefabOf[instance] = prefab;
            }
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            instance.gameObject.SetActive(false);
            Transform prefab = prefabOf[instance];
            if (!despawned.ContainsKey(prefab)) despawned[prefab] = new Stack<Transform>();
            despawned[prefab].Push(instance);
        }
    }
}
