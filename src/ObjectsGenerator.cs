/*
 * Reuses scene copies of prefabs. SpawnObject takes an inactive copy from the prefab's list or
 * instantiates a new one, and DespawnBullet only deactivates the copy, which returns it to the
 * pool.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of each prefab; despawned copies are kept inactive for the next spawn.
/// </summary>
public static class ObjectsGenerator
{
    static Dictionary<Transform, List<Transform>> _pools = new Dictionary<Transform, List<Transform>>();

    public static Transform SpawnObject(Transform prefab, Vector3 pos, string parentName)
    {
        List<Transform> pool;
        if (!_pools.TryGetValue(prefab, out pool))
        {
            _pools[prefab] = pool = new List<Transform>();
        }
        // Copies destroyed elsewhere compare equal to null in Unity and are dropped, so Find never
        // touches them.
        pool.RemoveAll(copy => copy == null);

        Transform spawned = pool.Find(copy => !copy.gameObject.activeSelf);
        if (spawned == null)
        {
            spawned = Object.Instantiate(prefab, pos, Quaternion.identity);
            pool.Add(spawned);
        }
        GameObject parent = GameObject.Find(parentName);
        // The parent is looked up by name on every spawn; if none exists, the copy stays at the
        // scene root.
        spawned.SetParent(parent == null ? null : parent.transform);
        spawned.position = pos;
        spawned.gameObject.SetActive(true);
        return spawned;
    }

    public static void DespawnBullet(Transform tf)
    {
        tf.gameObject.SetActive(false);
    }
}
