/*
 * Caches prefabs loaded from Resources by path, so repeated requests reuse the first load;
 * ClearCache empties the cache, unloads unused assets and forces garbage collection.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PrefabCache {
    private static Dictionary<string, GameObject> _prefabs = new 	Dictionary<string, GameObject>();
    public static GameObject LoadPrefabWithAssets(string path) {
        if (_prefabs.ContainsKey(path)) {
            return _prefabs[path];
        } else {
            GameObject prefab = Resources.Load(path) as GameObject;
            // Failed loads are not cached, so each later call retries Resources.Load.
            if (prefab != null) {
                _prefabs.Add(path, prefab);
                return prefab;
            }
        }
        return null;
    }

    public static void ClearCache()
    {
        _prefabs.Clear();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
