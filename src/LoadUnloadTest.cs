/*
 * Cycles a PrefabManager between loading and unloading. The init and unload-end events trigger a
 * load, and the load-end event triggers an unload, each after a 0.1 second Invoke delay.
 */
using UnityEngine;

public class LoadUnloadTest : MonoBehaviour
{

	public PrefabManager prefabManager;

	void Awake()
	{
		useGUILayout = false;
		PrefabManager.OnInitEvent += LoadAssets;
		PrefabManager.OnLoadEndedEvent += DestroyAssets;
		PrefabManager.OnUnloadEndedEvent += LoadAssets;
	}

	/// <summary>
	/// The handlers sit on static events, so they must be removed here or the events keep calling
	/// this destroyed component.
	/// </summary>
	void OnDestroy()
	{
		PrefabManager.OnInitEvent -= LoadAssets;
		PrefabManager.OnLoadEndedEvent -= DestroyAssets;
		PrefabManager.OnUnloadEndedEvent -= LoadAssets;
	}

	void LoadAssets()
	{
		Invoke("LoadDelayed", 0.1f);
	}

	void DestroyAssets()
	{
		Invoke("DestroyDelayed", 0.1f);
	}

	void LoadDelayed()
	{
		// The unload drops the loaders and tables, so each load starts with Init.
		prefabManager.Init();
		prefabManager.InitLoad();
	}

	void DestroyDelayed()
	{
		prefabManager.UnloadPrefabs();
	}
}
