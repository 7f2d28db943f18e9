using UnityEngine;

/// <summary>
/// An obstacle on an enemy's way; EnemyIAController keeps a field of this type.
/// </summary>
public class Obstacles : MonoBehaviour
{
	void Awake()
	{
		useGUILayout = false;
	}
}
