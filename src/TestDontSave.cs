using UnityEngine;

/// <summary>
/// Runs in the editor too, so the duplicate exists while editing, not only in play mode.
/// </summary>
[ExecuteInEditMode]
public class TestDontSave : MonoBehaviour
{
	public GameObject duplicateMe;

	private GameObject duplicated;
	private GameObject duplicatedInstance;

	void Update()
	{
		// Rebuilds only when the assigned reference changes; reassigning the same object does
		// nothing.
		if (duplicateMe != duplicated)
		{
			if (duplicatedInstance != null)
			{
				DestroyImmediate(duplicatedInstance);
				duplicatedInstance = null;
			}
			
			if (duplicateMe)
			{
				if (duplicateMe.activeSelf)  // Ignore disabled objects.
				{
					// The copy always appears at (2, 2, 0), whatever the source position.
					duplicatedInstance = Instantiate(duplicateMe, new Vector3(2, 2, 0), Quaternion.identity) as GameObject;
					
					// It might be a good idea to hide this temporary GameObject from view and prevent accidental 
					// modification. This isn't actually necessary though because it's surely going to explode when
					// a compile happens.
					duplicatedInstance.hideFlags = HideFlags.HideAndDontSave;
					
					// However it's useful to keep the locations similar so that layout and draw gets the equivalent 
					// view as possible.
					duplicatedInstance.transform.parent = duplicateMe.transform.parent;
				}
			}
			
			// We need to remember what we were duplicating, otherwise we'll just keep rebuilding it.
			duplicated = duplicateMe;
		}
	}
	
	void OnApplicationQuit()
	{
		RemoveDupe();
	}
	
	void OnDisable()
	{
		RemoveDupe();
	}

	private void RemoveDupe()
	{
		// Also clears duplicated, so if duplicateMe is still set the next Update builds a new
		// copy.
		if (duplicatedInstance != null)
		{
			// Detach it first because it might just be a temporary object and we don't want to destroy something we were
			// may be still using. 
			duplicatedInstance.transform.parent = null;
			DestroyImmediate(duplicatedInstance);  // We must absolutely clean this up!
			
			duplicatedInstance = null;
			duplicated = null;
		}
	}
}// EOF CLASS
