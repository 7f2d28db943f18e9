/*
 * Declares inspector fields for a drop prefab and its start transform.
 */
using UnityEngine;

public class LaunchCoinTest : MonoBehaviour
{

	public bool setDrop;
	public GameObject dropPrefab;
	public Transform initPosTrans;
	private DropClick drop;
	private GameObject dropGO;

	void Start ()
	{
	}
	//EOF FUNC
}
