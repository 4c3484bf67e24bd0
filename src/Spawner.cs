/*
 * Keeps pools of inactive copies of prefabs, looked up by prefab name, behind a singleton that is
 * created on first use and kept across scene loads. The static methods only forward to the
 * instance methods. listPrefab and queue are parallel lists, so the name at listPrefab[i] owns the
 * pool at queue[i]. A prefab must go through InitPrefab before Instantiate or Destroy can find it;
 * otherwise an error is logged. Instantiate takes a copy from the pool and refills the pool when
 * it is empty, and Destroy deactivates a copy and puts it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Spawner : MonoBehaviour {
    private static Spawner instance;
    /// <summary>
    /// Number of copies made by the one-argument InitPrefab, and by each refill in instantiate2.
    /// </summary>
    private int preloadMin = 15;
    /// <summary>
    /// Index-aligned with listPrefab, so adding or removing an entry must touch both lists at the
    /// same index.
    /// </summary>
    private List<Queue<GameObject>> queue = new List<Queue<GameObject>>();
    
    private List<GameObject> listPrefab = new List<GameObject>();

    private static Spawner Instance {
	// Builds a new GameObject with a Spawner component when no instance has been assigned yet, and
	// keeps it alive across scene loads.
	get {
	    if(instance == null) {
		var G = new GameObject("Default Spawner");
		instance = (Spawner) G.AddComponent(typeof(Spawner));
		DontDestroyOnLoad(instance);
	    }
	    return instance;
	}}

    public static bool isInitPrefab(GameObject prefab) {
	return Instance.isInitPrefab2(prefab);
    }

    public static void InitPrefab(GameObject prefab) {
	Instance.initPrefab2(prefab);
    }

    public static void InitPrefab(GameObject prefab, int nb) {
	Instance.initPrefab2(prefab, nb);
    }

    public void initPrefab2(GameObject prefab) {
	initPrefab2(prefab, preloadMin);
    }

    public bool isInitPrefab2(GameObject prefab) {
	// Matches by name only, so a different prefab with the same name counts as already
	// initialized.
	return listPrefab.Find(a => a.name == prefab.name) != null;
    }

    public void initPrefab2(GameObject prefab, int nb) {
	/* Test si on a deja l instanciation du prefab */
	for(int i = 0; i < listPrefab.Count; i++) {
	    // An existing name returns early, so InitPrefab(p, 5) followed by InitPrefab(p, 20) still
	    // leaves 5 copies.
	    if(listPrefab[i].name == prefab.name) {
		return;
	    }
	}
	// The queue is appended here and the prefab at the end of the method, so both land at the same
	// index.
	queue.Add(new Queue<GameObject>());
	for(int i = 0; i < nb; i++) {
	    GameObject n = Object.Instantiate<GameObject>(prefab);
	    // The copy takes the prefab's name so that destroy2 can find its pool by the object's
	    // name.
	    n.name = prefab.name;
	    n.SetActive(false);
	    n.transform.parent = transform;
	    queue[queue.Count - 1].Enqueue(n);
	}
	listPrefab.Add(prefab);
    }

    public static void DestroyPrefab(GameObject prefab) {
	Instance.destroyPrefab2(prefab);
    }
    public void destroyPrefab2(GameObject prefab) {
	int i;
	for(i = 0; i < listPrefab.Count; i++) {
	    if(listPrefab[i].name == prefab.name) {
		break;
	    }
	}
	if(i >= listPrefab.Count) {
	    Debug.LogError("Prefab inexistant");
	    return;
	}
	// Only idle copies in the queue are destroyed; copies handed out by instantiate2 are not in
	// the queue and stay.
	foreach(Object o in queue[i]) {
	    Destroy(o);
	}
	listPrefab.RemoveAt(i);
	queue.RemoveAt(i);
    }

    public static void DestroyAllPrefab() {
	Instance.destroyAllPrefab2();
    }

    public void destroyAllPrefab2() {
	foreach(Queue<GameObject> q in queue) {
	    foreach(Object o in q) {
		Destroy(o);
	    }
	}
	queue.Clear();
	listPrefab.Clear();
    }

    public static GameObject Instantiate(GameObject prefab, Vector3 pos, Quaternion rot) {
	return Instance.instantiate2(prefab, pos, rot);
    }

    public static GameObject Instantiate(GameObject prefab, Vector3 pos) {
	return Instance.instantiate2(prefab, pos, Quaternion.identity);
    }

    public static GameObject Instantiate(GameObject prefab) {
	return Instance.instantiate2(prefab, Vector3.zero, Quaternion.identity);
    }

    public GameObject instantiate2(GameObject prefab, Vector3 pos, Quaternion rot) {
	int i;
	for(i = 0; i < listPrefab.Count; i++) {
	    if(listPrefab[i].name == prefab.name) {
		break;
	    }
	}
	if(i >= listPrefab.Count) {
	    Debug.LogError("Prefab inexistant");
	    return null;
	}
	// An empty pool is refilled instead of failing; with preloadMin at 15, the 16th copy still out
	// at once triggers 15 new ones.
	if(queue[i].Count == 0) {
	    for(int j = 0; j < preloadMin; j++) {
		GameObject n = Object.Instantiate<GameObject>(prefab);
		n.name = prefab.name;
		n.SetActive(false);
		n.transform.parent = transform;
		queue[i].Enqueue(n);
	    }
	}
	var obj = queue[i].Dequeue();
	// The copy is detached from the spawner before it is activated and placed.
	obj.transform.parent = null;
	obj.SetActive(true);
	obj.transform.position = pos;
	obj.transform.rotation = rot;
	return obj;
    }

    public static void Destroy(GameObject obj) {
	Instance.destroy2(obj);
    }

    public void destroy2(GameObject obj) {
	int i;
	for(i = 0; i < listPrefab.Count; i++) {
	    // The pool is found by the object's name, so a renamed copy logs an error and is not
	    // returned.
	    if(listPrefab[i].name == obj.name) {
		break;
	    }
	}
	if(i >= listPrefab.Count) {
	    Debug.LogError("Prefab inexistant");
	    return;
	}

	obj.SetActive(false);
	queue[i].Enqueue(obj);
	obj.transform.parent = transform;
    }
}
