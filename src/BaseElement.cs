/*
 * Manages a build slot that holds either a tower or a strategic object, depending on its type. It
 * lights up when the player's souls cover the cheapest available option. It spends souls through
 * Collector when elements are built or upgraded, and refunds half the cost when they are removed.
 * Start subscribes CustomUpdate to Collector's soul-change event and picks the model for the slot
 * type. It then loops every half second to toggle particles and to fetch the cheapest cost from
 * the game controller's dictionaries. Static counters track tower and strategic counts, built
 * tower types and the highest tower level across all slots, and every instance's Awake resets
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseElement : MonoBehaviour {
	public enum TYPE { TOWERS, STRATEGIC };

	public TYPE type;

	public GameObject tower;
	public GameObject strategic;
	
	public GameGUI gui;

	public bool create;

	public Material activeMaterial;
	public Material desactiveMaterial;

	public GameObject strategicModel;
	public GameObject towerModel;

	public ParticleSystem smoke;
	public ParticleSystem activeParticles;

	private Collector collector;
	private bool activeStone;

	public float radiousToRoad;
	public float radiousMinRange;
	public float radiousMaxRange;

	public Color colorRadiousToRoad;
	public Color colorRadiousMinRange;
	public Color colorRadiousMaxRange;

	public Transform towerArea;
	/// <summary>
	/// Range radius per tower level, indexed by levelTower and doubled into a scale in touched;
	/// after the first build levelTower is 1, so the area scale is 5.8 * 2 = 11.6 on each axis.
	/// </summary>
	public float[] levelTowerAreas = {5.2f, 5.8f, 6.4f, 7f};

	private GameController gameController;
	private SoundController soundController;

	private GameObject currentModel;
	private MeshRenderer currentModelMeshRenderer;
	private Material currentMaterial;

	/// <summary>
	/// int.MaxValue means "not computed yet": Start keeps calling CalculateMinCost until it returns
	/// a smaller value, which needs at least one entry flagged true.
	/// </summary>
	private int minBaseElementCost = int.MaxValue;
	
	private int levelTower;

	public static int strategicsCount;

	public static int towersCount = 0;
	/// <summary>
	/// Keys are Towers.TYPE values; a key missing when a tower is built triggers the architect
	/// achievement check.
	/// </summary>
	public static Hashtable towerTypes;

	public static int maxLevelTower;
	private SortedDictionary<GameObject, bool> towerObjectsDict;
	private SortedDictionary<GameObject, bool> strategicObjectsDict;

	void Awake() {
		useGUILayout = false;
		
		gui = (GameGUI) FindObjectOfType(typeof(GameGUI));

		soundController = GetComponent<SoundController>();

		towersCount = 0;
		strategicsCount = 0;
		maxLevelTower = 0;
		towerTypes = new Hashtable();
	}

	/// <summary>
	/// Hides the model of the other slot type, so only the chosen model can show, and matches its
	/// visibility to this object's active state.
	/// </summary>
	private void SetCorrectModel() {
		if (type == TYPE.STRATEGIC) {
			towerModel.SetActive(false);
			currentModel = strategicModel;
		} else if (type == TYPE.TOWERS) {
			strategicModel.SetActive(false);
			currentModel = towerModel;
		}
		currentModel.SetActive(this.gameObject.activeSelf);
	}

	// Use this for initialization
	IEnumerator Start () {
		// Relies on scene objects named "Collector", "StageInfo" and "Character".
		collector = GameObject.Find("Collector").GetComponent<Collector>();
		collector.UpdateSoulsEvent += new System.Action(CustomUpdate);

		LoadShadersMaterial loadShadersMaterial = GameObject.Find("StageInfo").GetComponent<LoadShadersMaterial>();
		if (loadShadersMaterial != null) {
			// Sets the color on the material assets themselves, so every renderer sharing these
			// materials takes the same color.
			this.activeMaterial.color = loadShadersMaterial.baseElementColor;
			this.desactiveMaterial.color = loadShadersMaterial.baseElementColor;
		}

		gameController = GameController.GetInstance();

		GameObject charObject = GameObject.Find("Character");
		Vector3 dirAttackedEnemy = charObject.transform.position - transform.position;

		SetCorrectModel();
		
		currentModel.SetActive(gameObject.activeSelf);

		if (type == TYPE.TOWERS) {
			// Turns the tower model toward Character: it zeroes the quaternion's x and z
			// components, not Euler angles, then adds 90 degrees of yaw.
			Quaternion newRotation = Quaternion.LookRotation(dirAttackedEnemy, Vector3.forward);
			newRotation.x = 0f;
			newRotation.z = 0f;
			newRotation.eulerAngles = new Vector3(newRotation.eulerAngles.x, newRotation.eulerAngles.y + 90f, newRotation.eulerAngles.z);
			currentModel.transform.rotation = newRotation;
		}

		currentModelMeshRenderer = currentModel.GetComponent<MeshRenderer>();
		currentModelMeshRenderer.sharedMaterial = desactiveMaterial;
		currentMaterial = desactiveMaterial;

		// Polls twice a second: an empty slot refreshes its model and material, and an occupied
		// slot stops the active particles.
		while (true) {
			if (IsEmpty()) {
				LightActive(true);
				if (activeStone && activeParticles.isPlaying == false) {
					activeParticles.Play();
				}
			} else {
				if (activeParticles.isPlaying == true) {
					activeParticles.Stop();
				}
			}
			
			yield return new WaitForSeconds(0.5f);

			if (minBaseElementCost == int.MaxValue) {
				minBaseElementCost = CalculateMinCost();
			}
		}
	}

	void UpdateMaterial() {
		if (PrefabManager.Instance.LoadComplete) {
			CheckStrategicState(collector.GetSouls());
		}
	}
	
	/// <summary>
	/// The stone is active when the cheapest option is affordable, e.g. cost 50 with 60 souls. The
	/// material test makes the sound and particles start only on the switch to active, and an
	/// occupied slot never switches to the active material.
	/// </summary>
	void CheckStrategicState(int currentSouls) {
		activeStone = (minBaseElementCost <= currentSouls);
		if (activeStone && currentMaterial != activeMaterial && HasElementOnIt == false) {
			soundController.Play(1);
			currentModelMeshRenderer.sharedMaterial = activeMaterial;
			currentMaterial = activeMaterial;
			if (activeParticles.isPlaying == false) {
				activeParticles.Play();
			}
		} else if (!activeStone && currentMaterial != desactiveMaterial) {
			currentModelMeshRenderer.sharedMaterial = desactiveMaterial;
			currentMaterial = desactiveMaterial;
			if (activeParticles.isPlaying == true) {
				activeParticles.Stop();
			}
		}
	}

	/// <summary>
	/// Counts only entries whose value is true and caches the dictionary on first use; with none it
	/// returns int.MaxValue, so activeStone stays false.
	/// </summary>
	int CalculateMinCost() {
		int min = int.MaxValue;
		if (type == TYPE.STRATEGIC) {
			if (strategicObjectsDict == null) {
				strategicObjectsDict = gameController.GetStrategic();
			}
			foreach (var pair in strategicObjectsDict) {
				if (pair.Value == true) {
					min = Mathf.Min(min, pair.Key.GetComponent<StrategicObject>().GetSoulCost());
				}
			}
		} else {
			if (towerObjectsDict == null) {
				towerObjectsDict = gameController.GetTowers();
			}
			foreach (var pair in towerObjectsDict) {
				if (pair.Value == true) {
					min = Mathf.Min(min, pair.Key.GetComponent<Towers>().GetSoulCost());
				}
			}
		}
		return min;
	}

	private bool HasElementOnIt {
		get {
			return (tower != null || strategic != null);
		}
	}

	/// <summary>
	/// Runs on every Collector soul change: a slot that is empty but flagged create is lit again;
	/// otherwise only the material is refreshed.
	/// </summary>
	void CustomUpdate() {
		if (IsEmpty() && create == true) {
			LightActive(true);
		} else {
			UpdateMaterial();
		}
	}

	/// <summary>
	/// Checks only the reference that matches the slot type, so a tower slot with a stale strategic
	/// reference still counts as empty.
	/// </summary>
	public bool IsEmpty() {
		if (type == TYPE.TOWERS && (tower == null)) {
			return true;
		} else if (type == TYPE.STRATEGIC && (strategic == null)) {
			return true;
		}
		return false;
	}
	
	public Towers GetTower() {
		if (tower != null) {
			return tower.GetComponent<Towers>();
		}
		return null;
	}

	public StrategicObject GetStrategic() {
		if (strategic != null) {
			return strategic.GetComponent<StrategicObject>();
		}
		return null;
	}
	
	/// <summary>
	/// Only for tower slots, and it expects a tower already built.
	/// </summary>
	public Towers GetNextLevel() {
		if (type == TYPE.TOWERS) {
			return tower.GetComponent<Towers>().GetLevelUpObject().GetComponent<Towers>();
		}
		return null;
	}

	/// <summary>
	/// Spawns one unit below the slot, and SetFinishPos is given the slot position. The first build
	/// raises levelTower to 1.
	/// </summary>
	public void CreateElement(Towers.TYPE t) {
		GameObject newTower = gameController.GetPrefab(t);

		Vector3 posToInit = transform.position - Vector3.up;
		tower = (GameObject) Instantiate(newTower, posToInit, transform.rotation);
		tower.GetComponent<Towers>().SetFinishPos(transform.position);

		collector.SpendSouls(tower.GetComponent<Towers>().GetSoulCost());
		soundController.Play(0);
		
		LightActive(false);
		smoke.Play();

		levelTower++;
		maxLevelTower = Mathf.Max(maxLevelTower, levelTower);

		AchievementController.GetInstance().CheckAchievements( "ACHIEVEMENTS_NAME_EXPERTINGENEER" );
				
		towerArea.gameObject.SetActive(false);
			
		towersCount++;
		// The architect check runs only the first time a tower type appears; the constructor check
		// runs on every build.
		if (!towerTypes.Contains(t)) {
			towerTypes.Add(t, true);
			AchievementController.GetInstance().CheckAchievements( "ACHIEVEMENTS_NAME_ARCHITECT" );
		}
		
		AchievementController.GetInstance().CheckAchievements( "ACHIEVEMENTS_NAME_CONSTRUCTOR" );
	}

	public void CreateElement(StrategicObject.TYPE t) {
		GameObject newStrategic = gameController.GetPrefab(t);

		Vector3 posToInit = transform.position - Vector3.up;
		strategic = (GameObject) Instantiate(newStrategic, posToInit, transform.rotation);
		strategic.GetComponent<StrategicObject>().SetBaseElement(this);
		strategic.GetComponent<StrategicObject>().SetFinishPos(transform.position);

		// The slot's collider stays off while a strategic object occupies it, and DestroyElement
		// turns it back on.
		collider.enabled = false;

		collector.SpendSouls(strategic.GetComponent<StrategicObject>().GetSoulCost());
		soundController.Play(0);
		
		LightActive(false);
		smoke.Play();

		strategicsCount++;
		AchievementController.GetInstance().CheckAchievements( "ACHIEVEMENTS_NAME_TRAFFICWARDEN" );
	}

	/// <summary>
	/// create is always the inverse of the model's visibility, which CustomUpdate reads to decide
	/// whether to relight the slot.
	/// </summary>
	void LightActive(bool active) {
		currentModel.SetActive(active);
		create = !active;
		UpdateMaterial();
	}

	/// <summary>
	/// Unlike CreateElement, the upgraded tower spawns at the slot position and keeps the old
	/// tower's rotation; the new object's own cost is charged.
	/// </summary>
	public void LevelUp() {
		if (type == TYPE.TOWERS) {
			GameObject newTower = tower.GetComponent<Towers>().GetLevelUpObject();
			GameObject newElem = (GameObject) Instantiate(newTower, transform.position, tower.transform.rotation);
			Towers t = newElem.GetComponent<Towers>();
			t.SetFinishPos(transform.position);

			collector.SpendSouls(t.GetSoulCost());
			soundController.Play(0);
			
			Destroy(tower);
			tower = newElem;

			smoke.Play();

			levelTower++;
			maxLevelTower = Mathf.Max(maxLevelTower, levelTower);

			AchievementController.GetInstance().CheckAchievements( "ACHIEVEMENTS_NAME_EXPERTINGENEER" );
			
			towerArea.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Refunds half the cost by integer division, e.g. 75 gives back 37; the null checks make
	/// repeated calls do nothing.
	/// </summary>
	public void DestroyElement() {
		if (collector == null) {
			return;
		}
		
		if (type == TYPE.TOWERS) {
			if (tower == null) {
				return;
			}
			collector.AddSouls(tower.GetComponent<Towers>().GetSoulCost() / 2);
			// Removes the Towers.TYPE key that CreateElement added.
			towerTypes.Remove(tower.GetComponent<Towers>().type);
			soundController.Play(0);
			Destroy(tower);
			tower = null;
			LightActive(true);
			smoke.Play();
			// Resets the level so the next build starts again at level 1 and the smallest range
			// area.
			levelTower = 0;
			towerArea.gameObject.SetActive(false);
			
			towersCount--;
		} else if (type == TYPE.STRATEGIC) {
			if (strategic == null) {
				return;
			}
			collector.AddSouls(strategic.GetComponent<StrategicObject>().GetSoulCost() / 2);
			if (strategic.GetComponent<BarricadeLogic>() != null) {
				strategic.GetComponent<BarricadeLogic>().NotifyRemoveStrategic();
			}
			collider.enabled = true;
			soundController.Play(0);
			Destroy(strategic);
			strategic = null;
			LightActive(true);
			smoke.Play();

			strategicsCount--;
		}
	}

	public void TouchedDesactive() {
		if (type == TYPE.TOWERS) {
			towerArea.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Toggles on each touch: the first opens the GUI base menu, the second reports it closed.
	/// </summary>
	private bool showingMenu = false;
	public void touched() {
		if (showingMenu == false) {
			showingMenu = true;
			if (gui != null) {	
				// The range area shows only for tower slots and only when the GUI accepts the
				// menu; past the last entry of levelTowerAreas the previous scale is kept.
				bool activateTowerArea = gui.NotifyBaseMenu(this) && (type == TYPE.TOWERS);

				if (activateTowerArea) {
					towerArea.gameObject.SetActive(true);
					if (levelTower < levelTowerAreas.Length) {
						towerArea.localScale = new Vector3(levelTowerAreas[levelTower] * 2, levelTowerAreas[levelTower] * 2, levelTowerAreas[levelTower] * 2);
					}
				}
			}
		} else {
			showingMenu = false;
			gui.NotifyBaseMenuClosed();
		}
	}

	/// <summary>
	/// Editor-only wire spheres showing the three tower radii in their configured colors.
	/// </summary>
	void OnDrawGizmos() {
		if (type == TYPE.TOWERS) {
			Gizmos.color = colorRadiousToRoad;
			Gizmos.DrawWireSphere(transform.position, radiousToRoad);
			
			Gizmos.color = colorRadiousMinRange;
			Gizmos.DrawWireSphere(transform.position, radiousMinRange);
			
			Gizmos.color = colorRadiousMaxRange;
			Gizmos.DrawWireSphere(transform.position, radiousMaxRange);
		}
	}

}
