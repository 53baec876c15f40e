using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Pool manager.
/// Keeps hidden and shown instances of each prefab so they are reused instead of being destroyed.
/// </summary>
[Serializable]
public class PoolManager : MonoBehaviour {
	public static PoolManager instance;
	public Transform parent;
	/// <summary>
	/// The object prefabs which can be instantiated.
	/// </summary>
	public List<Transform> prefabs;
	/// <summary>
	/// Indexes match prefabs; Hide finds the slot by the object's name, so entries must equal the
	/// prefab names.
	/// </summary>
	public List<string> prefabNames;
	/// <summary>
	/// Per-prefab counters indexed like prefabs; addedCount grows by one for each new instance.
	/// </summary>
	public List<int> prefabCount, addedCount;
	public List<ListWrapper> hiddenObjects = new List<ListWrapper>();
	public List<ListWrapper> shownObjects = new List<ListWrapper>();
	/// <summary>
	/// When true and none are hidden, Show reuses the oldest shown object instead of creating one.
	/// </summary>
	public List<bool> lockedAmount;

	public int prefabSize;

	void Awake ()
	{
		instance = this;
	}
	/// <summary>
	/// show from pool
	/// </summary>
	/// <param name="prefab">Prefab.</param>
	public Transform Show (Transform prefab)
	{
		// Every per-prefab list is indexed by this position, so all must have the same length and
		// order.
		int index = prefabs.IndexOf (prefab);
		if (index == -1) {
			Debug.LogWarning ("No " + prefab.gameObject.name + " in PoolManager");
			return null;
		}
			
		Transform shownObject = null;
		if (hiddenObjects [index].list.Count == 0) {
			//instantiate new
			if(lockedAmount[index]){
				
					// The oldest shown object is taken and moved to the end, so repeated calls
					// cycle through them in order.
					shownObject = shownObjects[index].list[0];
					shownObjects[index].list.Remove(shownObject);
				shownObjects[index].list.Add(shownObject);
				var poolObject = shownObject.GetComponent<PooledMonoBehaviour>();
				poolObject.isActive = false;
				return shownObject;
				}

			// Renamed to the prefab name so Hide can match it through prefabNames.
			shownObject = Instantiate (prefabs [index]);
			shownObject.SetParent (parent);
			shownObject.gameObject.name = prefabs [index].gameObject.name;
			shownObject.localPosition = Vector3.zero;
			shownObject.localScale = new Vector3(3,3,3);
			addedCount [index]++;
		} else {
			//retrieve existing from main list
			shownObject = hiddenObjects [index].list [0];
			hiddenObjects [index].list.RemoveAt (0);
		}

		//move to new used list item
		shownObjects [index].list.Add (shownObject);

		return shownObject;
	}
	/// <summary>
	/// hide with poolobject
	/// </summary>
	/// <param name="poolObject">Object.</param>
	public void Hide (PooledMonoBehaviour poolObject)
	{
		poolObject.isActive = false;
		Transform shownObject = poolObject.transform;

		shownObject.SetParent (parent);
		// Parked far below the parent instead of being deactivated.
		shownObject.localPosition = Vector2.down * 1000;
		int index = prefabNames.IndexOf (shownObject.gameObject.name);
		if (index == -1) {
			Debug.LogWarning ("No " + shownObject.gameObject.name + " in PoolManager");
			return;
		}
		//move to new unused list
		if (!shownObjects [index].list.Contains (shownObject)) {
			Debug.LogWarning (shownObject.gameObject.name + " was not in shownObjects");
			return;
		}
		shownObjects [index].list.Remove (shownObject);
		hiddenObjects [index].list.Add (shownObject);
	}
	/// <summary>
	/// Hides all pooled objects
	/// </summary>
	public void HideAll ()
	{
		for (int i = 0; i < prefabs.Count; i++) {
			for (int j = 0; j < shownObjects [i].list.Count; j++) {
				Transform shownObject = shownObjects [i].list [j];
				shownObject.SetParent (parent);
				shownObject.localPosition = Vector2.down * 1000;

				shownObject.localScale = new Vector3 (3, 3, 3);
				hiddenObjects [i].list.Add (shownObject);

				var poolObject = shownObject.GetComponent<PooledMonoBehaviour> ();
				poolObject.isActive = false;
			}

			// The shown list is replaced after the loop because removing while iterating would
			// skip items.
			shownObjects [i] = new ListWrapper ();

		}
	}
}
/// <summary>
/// List has to be wrapped to make it serializable
/// </summary>
[Serializable]
public class ListWrapper
{
	public List<Transform> list = new List<Transform>();
}
