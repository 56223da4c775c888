/*
 * Loads a prefab through PrefabCache and instantiates it at the given position with zero rotation,
 * then parents and renames it; returns null when the prefab cannot be loaded.
 */
using UnityEngine;

public static class ObjectPool
{
	public static GameObject Instantiate(string prefabPath, string name, GameObject parent, Vector3 position)
	{
		GameObject prefab = PrefabCache.LoadPrefabWithAssets(prefabPath);
		if (prefab != null)
		{
			GameObject instance = GameObject.Instantiate(prefab, position, Quaternion.Euler(Vector3.zero));
			if (instance != null)
			{
				if (parent != null)
				{
					instance.transform.parent = parent.transform;
				}
				instance.name = name;
				return instance;
			}
		}
		return null;
	}
}
