/*
 * Loads the prefabs named in prefabNames from Resources at path plus name, either one per frame in
 * a coroutine with progress events, or all at once. After the load-end event fires, the load
 * handlers are reset to no-ops, so listeners must subscribe again for each load. Unload empties
 * the list, asks Unity to free unused assets and raises the unload event.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PrefabLoad : MonoBehaviour
{
	public string nameType = string.Empty;
	public string path = string.Empty;
	// Each name is loaded from Resources as path + name
	public List<string> prefabNames;
	public List<GameObject> prefabList = new List<GameObject> ();
	public float perc; // Percentage of loading in each loading process.
	
	// Number of prefabs loaded into memory. Used to track the percentage of loading.
	// This doesn't guarantee that the prefab has been instantiated.
	private int numPrefabsLoaded = 0;
	
	/// <summary>
	/// Empty lambdas let the events be raised without null checks until OnDestroy sets them to
	/// null.
	/// </summary>
	public event Action<float> OnLoadProgressEvent = (float a) => {};
	
	public event Action OnLoadEndedEvent = () => {};
	public event Action OnUnloadEndedEvent = () => {};
	
	public bool PrefabsLoaded{
		get{
			// With an empty name list this is true right away (0 == 0).
			return numPrefabsLoaded == prefabNames.Count;
		}
	}
	
	public void LoadAsync(){
		StartCoroutine(LoadCoroutine ());
	}
	
	public IEnumerator LoadCoroutine ()
	{
		prefabList = new List<GameObject>();
		numPrefabsLoaded = 0;
		GameObject prefab = null;
		foreach (string prefabName in prefabNames) {
			// A missing resource or a non-GameObject asset adds null yet still counts as loaded.
			prefab = Resources.Load (path + prefabName) as GameObject;
			prefabList.Add(prefab);
			numPrefabsLoaded++;
			// With four names the reported progress runs 0.25, 0.5, 0.75 and 1.
			perc = numPrefabsLoaded / (float)prefabNames.Count;
			OnLoadProgressEvent(perc);
			yield return null;
		}
		OnLoadEndedEvent();
		ResetLoadEventManagers ();
	}

	public void Unload(){
		prefabList.Clear();
		// The list was just cleared, so this sets the count to 0.
		numPrefabsLoaded = prefabList.Count;
		prefabList = new List<GameObject>();
		Resources.UnloadUnusedAssets ();
		OnUnloadEndedEvent();
	}
	
	public void Load(){
		GameObject prefab = null;
		// With no names, part is infinite, but the loop never runs and perc stays unchanged.
		float part = 1f / prefabNames.Count;
		foreach (string prefabName in prefabNames) {
			prefab = Resources.Load (path + prefabName) as GameObject;
			prefabList.Add(prefab);
			numPrefabsLoaded = prefabList.Count;
			perc = numPrefabsLoaded * part;
		}
		OnLoadEndedEvent();
		ResetLoadEventManagers ();
	}
	
	void Awake ()
	{
		useGUILayout = false;
		perc = 0;
	}
	
	void OnDestroy ()
	{
		nameType = null;
		path = null;
		prefabNames = null;
		prefabList = null;
		OnLoadProgressEvent = null;
		OnLoadEndedEvent = null;
		OnUnloadEndedEvent = null;
	}
	
	private IEnumerator UnloadCoroutine(){
		prefabList.Clear();
		prefabList = null;
		Resources.UnloadUnusedAssets ();
		yield return null;
		OnUnloadEndedEvent();
	}
	
	private void ResetLoadEventManagers(){
		OnLoadProgressEvent = (float a) => {};
		OnLoadEndedEvent = () => {};
	}
	
	private void ResetUnloadEventManagers(){
		OnUnloadEndedEvent = () => {};
	}
}
