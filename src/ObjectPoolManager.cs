using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named pools of effect objects. Get hands out an active copy of the pool's prefab, Release takes
/// it back inactive under this object, DelPool destroys every copy the pool made.
/// </summary>
public class ObjectPoolManager : UnitySingleton<ObjectPoolManager> {

    private class Pool {
        public GameObject prefab;
        public int maxSize;
        public List<GameObject> all = new List<GameObject>();
        public Stack<GameObject> free = new Stack<GameObject>();
    }

    private Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

    /// <summary>
    /// Makes the pool poolName with initSize inactive copies of prefab. maxSize caps the number of
    /// copies; 0 means no cap. An existing pool of that name is replaced.
    /// </summary>
    public void CreatePool(string poolName, int initSize, int maxSize, GameObject prefab) {
        if (pools.ContainsKey(poolName)) {
            DelPool(poolName);
        }
        Pool pool = new Pool();
        pool.prefab = prefab;
        pool.maxSize = maxSize;
        pools[poolName] = pool;
        for (int i = 0; i < initSize; i++) {
            pool.free.Push(createObject(pool, poolName));
        }
    }

    /// <summary>
    /// An active object from the pool, or null when there is no such pool or it is at its cap.
    /// </summary>
    public GameObject Get(string poolName) {
        Pool pool;
        if (!pools.TryGetValue(poolName, out pool)) {
            Debug.LogWarning("ObjectPoolManager: no pool " + poolName);
            return null;
        }
        GameObject obj = null;
        while (obj == null && pool.free.Count > 0) {
            obj = pool.free.Pop();
        }
        if (obj == null) {
            if (pool.maxSize > 0 && pool.all.Count >= pool.maxSize) {
                return null;
            }
            obj = createObject(pool, poolName);
        }
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Takes obj back into poolName; without that pool the object is destroyed.
    /// </summary>
    public void Release(string poolName, GameObject obj) {
        if (obj == null) {
            return;
        }
        Pool pool;
        if (!pools.TryGetValue(poolName, out pool)) {
            Destroy(obj);
            return;
        }
        obj.SetActive(false);
        obj.transform.SetParent(transform, false);
        if (!pool.free.Contains(obj)) {
            pool.free.Push(obj);
        }
    }

    public void DelPool(string poolName) {
        Pool pool;
        if (!pools.TryGetValue(poolName, out pool)) {
            return;
        }
        pools.Remove(poolName);
        foreach (GameObject obj in pool.all) {
            if (obj != null) {
                Destroy(obj);
            }
        }
    }

    // The copy is made active and then turned off, so scripts on it see their first OnEnable here
    // and every later Get enables it again (EffetAutoDestruction counts on that).
    private GameObject createObject(Pool pool, string poolName) {
        GameObject obj = Instantiate(pool.prefab, transform);
        obj.name = poolName;
        obj.SetActive(false);
        pool.all.Add(obj);
        return obj;
    }
}
