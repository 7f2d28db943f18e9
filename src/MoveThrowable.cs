/*
 * Turns the model a fixed angle every tenth of a second from a coroutine, skipping turns while
 * time is scaled to zero.
 */
using System.Collections;
using UnityEngine;

public class MoveThrowable : MonoBehaviour
{
	private void Awake()
	{
		base.useGUILayout = false;
	}

	public void Reset()
	{
		base.StartCoroutine(RotateModel());
	}

	private IEnumerator RotateModel()
	{
		for (;;)
		{
			if (Time.timeScale > 0f)
			{
				// rotateUp wins when both flags are set; with neither set, the loop only waits.
				if (this.rotateUp)
				{
					this.thisTransform.Rotate(-base.transform.up, this.speedRotate);
				}
				else if (this.rotateRight)
				{
					this.thisTransform.Rotate(base.transform.right, this.speedRotate);
				}
			}
			// With speedRotate 1, that is 10 degrees a second.
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void Start()
	{
		// Must come first, since StartCoroutine runs the first turn at once.
		this.thisTransform = GetComponent<Transform>();
		base.StartCoroutine(RotateModel());
	}

	private Transform thisTransform;

	public bool rotateUp;

	public bool rotateRight;

	public float speedRotate = 1f;
}
