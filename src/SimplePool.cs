using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prefab pool. Spawn reuses a despawned copy of the prefab (enabling it again, so its OnEnable
/// runs) or instantiates a new one; Despawn disables a pooled copy and keeps it for reuse, and
/// destroys objects that did not come from the pool.
/// </summary>
public static class SimplePool
{
    /// <summary>
    /// Despawned copies of each prefab.
    /// </summary>
    private static Dictionary<GameObject, Stack<GameObject>> _pools = new Dictionary<GameObject, Stack<GameObject>>();
    /// <summary>
    /// The pool each spawned copy goes back to.
    /// </summary>
    private static Dictionary<GameObject, Stack<GameObject>> _members = new Dictionary<GameObject, Stack<GameObject>>();

    /// <summary>
    /// Makes qty copies ahead of use and keeps them despawned; they are never enabled, so a prefab
    /// saved inactive runs no OnEnable or OnDisable until it is spawned.
    /// </summary>
    public static void Preload(GameObject prefab, int qty)
    {
        GameObject[] objs = new GameObject[qty];
        for (int i = 0; i < qty; i++)
            objs[i] = Spawn(prefab, prefab.transform.position, prefab.transform.rotation, false);
        for (int i = 0; i < qty; i++)
            Despawn(objs[i]);
    }

    public static void Preload<T>(T prefab, int qty) where T : Component
    {
        Preload(prefab.gameObject, qty);
    }

    public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot, bool active)
    {
        Stack<GameObject> pool;
        if (!_pools.TryGetValue(prefab, out pool))
        {
            pool = new Stack<GameObject>();
            _pools[prefab] = pool;
        }
        // Copies destroyed meanwhile (e.g. by a scene load) are skipped.
        GameObject obj = null;
        while (obj == null && pool.Count > 0)
            obj = pool.Pop();
        if (obj == null)
        {
            obj = Object.Instantiate(prefab, pos, rot);
            _members[obj] = pool;
        }
        else
        {
            obj.transform.position = pos;
            obj.transform.rotation = rot;
        }
        obj.SetActive(active);
        return obj;
    }

    public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        return Spawn(prefab, pos, rot, true);
    }

    public static GameObject Spawn(GameObject prefab)
    {
        return Spawn(prefab, prefab.transform.position, prefab.transform.rotation, true);
    }

    public static T Spawn<T>(T prefab, Vector3 pos, Quaternion rot) where T : Component
    {
        return Spawn(prefab.gameObject, pos, rot, true).GetComponent<T>();
    }

    public static T Spawn<T>(T prefab) where T : Component
    {
        return Spawn(prefab.gameObject).GetComponent<T>();
    }

    /// <summary>
    /// A second despawn of the same object (e.g. from its own OnDisable) does nothing.
    /// </summary>
    public static void Despawn(GameObject obj)
    {
        Stack<GameObject> pool;
        if (!_members.TryGetValue(obj, out pool))
        {
            Object.Destroy(obj);
            return;
        }
        if (pool.Contains(obj))
            return;
        pool.Push(obj);
        obj.SetActive(false);
    }
}
