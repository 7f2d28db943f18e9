/*
 * Holds the player's soul total. Gains are queued and applied a frame later, while spends apply at
 * once and clamp at zero. Each change raises UpdateSoulsEvent, which BaseElement slots listen to,
 * and updates GameGUI.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Collector : MonoBehaviour {
	private int level;
	private int totalSouls;
	private int currentSouls;

	public float timeUpdateSouls = 1f;
	public float timeUpdateGenerate = 4f;

	public int initSouls = 100;

	public string initLevel;
	private int initIndexLevel;

	private List<int> soulsToAdd = new List<int>();

	public GameGUI guiController;

	private bool recolectedFlag = false;

	public event System.Action UpdateSoulsEvent = delegate{};

	void Awake() {
		useGUILayout = false;
		// The empty delegate keeps Invoke from ever seeing null; resetting it in Awake drops any
		// subscriber added earlier.
		UpdateSoulsEvent = delegate { };
	}

	void Start() {
		guiController = (GameGUI) GameObject.FindObjectOfType(typeof(GameGUI));

		initIndexLevel = 0;

		totalSouls = initSouls;
		currentSouls = 0;
		guiController.NotifySoulsUpdated(0, totalSouls, initIndexLevel);
	}

	public void SetInitLevel(string s, int n) {
		initLevel = s;
		initIndexLevel = n;
	}

	public void AddSouls(int souls) {
		soulsToAdd.Add(souls);
		StartCoroutine(UpdateSoulsCoroutine());
	}

	/// <summary>
	/// Waits one frame, so all AddSouls calls in that frame are summed into one update, e.g. 10 and
	/// 5 become 15. Later coroutines find the list empty and do nothing.
	/// </summary>
	private IEnumerator UpdateSoulsCoroutine() {
		yield return null;

		if (soulsToAdd.Count > 0) {
			foreach (int souls in soulsToAdd) {
				currentSouls += souls;
			}
			soulsToAdd.Clear();
			UpdateSouls();
		}
	}

	public void SpendSouls(int souls) {
		totalSouls -= souls;
		if (totalSouls <= 0) {
			totalSouls = 0;
		}
		UpdateSoulsEvent.Invoke();
		guiController.NotifySoulsUpdated(0, totalSouls, initIndexLevel);
	}

	public void UpdateSouls() {
		if (currentSouls != 0) {
			int beforeSouls = currentSouls;
			totalSouls += beforeSouls;

			UpdateSoulsEvent.Invoke();
			guiController.NotifySoulsUpdated(beforeSouls, totalSouls, initIndexLevel);

			currentSouls = 0;
		}
		recolectedFlag = false;
	}

	public int GetSouls() {
		return totalSouls;
	}

	/// <summary>
	/// Stores the difference that brings the total to n, e.g. total 80 and n 100 gives 20; it is
	/// applied at once only when the flag is clear.
	/// </summary>
	public void SetSouls(int n) {
		currentSouls = 0;
		currentSouls += n - totalSouls;
		if (recolectedFlag == false) {
			UpdateSouls();
			recolectedFlag = true;
		}
	}

	public void SetLevel(int level) {
		initIndexLevel = level;

		guiController.ReloadRecolector();
		guiController.NotifySoulsUpdated(0, totalSouls, initIndexLevel);
	}
}
