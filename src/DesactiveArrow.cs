using UnityEngine;

/// <summary>
/// Takes a spent arrow out of play: Arrow.FinishArrow calls Desactive once the hit is resolved
/// (arrows stuck by a critical hit stay).
/// </summary>
public class DesactiveArrow : MonoBehaviour
{
	void Awake()
	{
		useGUILayout = false;
	}

	public void Desactive()
	{
		gameObject.SetActive(false);
		Destroy(gameObject);
	}
}
