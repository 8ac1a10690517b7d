using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the scene's prefabs by name. Spawn reuses a despawned instance of that name or instantiates the
/// prefab; Despawn deactivates an instance for reuse.
/// </summary>
[System.Serializable]
public class PoolManager : MonoBehaviour {
	
	public GameObject[] prefabs;
	static PoolManager instance;
	Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();
	
	public void Awake() {
		instance = this;
	}
	
	public static GameObject Spawn(string name) {
		List<GameObject> pool;
		if(!instance.pools.TryGetValue(name, out pool)) {
			pool = new List<GameObject>();
			instance.pools[name] = pool;
		}
		foreach(GameObject go in pool) {
			if(!go.activeSelf) {
				go.SetActive(true);
				return go;
			}
		}
		GameObject spawned = (GameObject)Instantiate(System.Array.Find(instance.prefabs, p => p.name == name));
		spawned.name = name;
		pool.Add(spawned);
		return spawned;
	}
	
	public static GameObject Spawn(string name, Vector3 position, Quaternion rotation) {
		GameObject go = Spawn(name);
		go.transform.position = position;
		go.transform.rotation = rotation;
		return go;
	}
	
	public static void Despawn(GameObject go) {
		go.SetActive(false);
	}
}
