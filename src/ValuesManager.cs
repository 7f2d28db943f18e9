/*
 * Downloads a JSON document of prices and balance values, stores it in PlayerPrefs, and applies
 * the stored prices to prefabs held by PrefabManager. InitLoad and each resume from an application
 * pause start LoadPrices, which waits for PrefabManager before requesting PRICES_URL. LoadValues
 * parses the reply into private fields, and SetValuesPreferences writes them under prefixed keys.
 * LoadLocalValues then copies prices onto prefab components and writes built-in defaults for
 * groups whose keys are absent. The server message and hard throw damage stay in static fields.
 */
using UnityEngine;
using System.Collections;
using System;

public class ValuesManager : MonoBehaviour {

	/// <summary>
	/// Address requested by LoadPrices; the reply is parsed only when its first character is '{'.
	/// </summary>
	public string PRICES_URL;
	
	/// <summary>
	/// Price keys are this prefix plus the prefab's name, so renaming a prefab detaches it from its
	/// stored price.
	/// </summary>
	public static string PRICE_PREFIX="PRICE_";
	/// <summary>
	/// Tables keyed by prefab name from the 'potions', 'arrows', 'bows' and 'bracers' entries; an
	/// absent entry leaves the field null and SavePrices skips it.
	/// </summary>
	private Hashtable potionsOnlinePrices;	
	private Hashtable arrowsOnlinePrices;
	private Hashtable bowsOnlinePrices;
	private Hashtable bracersOnlinePrices;
	
	/// <summary>
	/// Followed by a difficulty enum name, e.g. ENEMYSHEALTH_PREFIX + "HARD".
	/// </summary>
	public static string ENEMYSHEALTH_PREFIX="HealthEnemy_";
	/// <summary>
	/// Index 0 is stored for HARD, 1 for MEDIUM and 2 for EASY.
	/// </summary>
	private float[] enemysHealthDefault={1.25f,1f,0.75f}; //false==>hard / true==>easy
	/// <summary>
	/// Online list in the same HARD, MEDIUM, EASY order; it needs at least three entries.
	/// </summary>
	private ArrayList enemysHealth;

	/// <summary>
	/// Keys add an optional difficulty name and a two-digit level, e.g. this prefix + "MEDIUM" +
	/// "Level07".
	/// </summary>
	public static string RECHARGESTAMINA_PREFIX="ImproveRechargeStamina_";
	/// <summary>
	/// Twenty-four values, one per level from Level01 to Level24, stored with no difficulty segment
	/// in their keys.
	/// </summary>
	private float[] rechargeStaminaDefault=	{1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,
											1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,1f}; 
	private ArrayList rechargeStamina;
	private float[] rechargeStaminaDefaultMedium=	{1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,
												1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,1f}; 
	private ArrayList rechargeStaminaMedium;
	
	private float[] rechargeStaminaDefaultHard={1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,
											    1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,1f,1f}; 
	private ArrayList rechargeStaminaHard;

	public static string PERCENTAGEDROP_PREFIX="PercentageDrop_";
	/// <summary>
	/// Drop percentages in HARD, MEDIUM, EASY order, stored as ints.
	/// </summary>
	private int[] percentageDropDefault={10,10,8}; 
	private ArrayList dropPercentage;
	
	/// <summary>
	/// Static so GetServerMessage needs no instance; null until a parsed reply sets it, and a
	/// parsed reply without 'message' sets it back to null.
	/// </summary>
	private static string message;
	/// <summary>
	/// Keeps its initial 1 unless a parsed reply carries enemyThrowDamageHard, so
	/// GetEnemyThrowDamageHard returns 1 until then.
	/// </summary>
	private static float enemyThrowDamageHard=1f;

	/// <summary>
	/// Set only while LoadValues runs, not during the wait in LoadPrices; InitLoad and a resume
	/// start no new LoadPrices while it is set.
	/// </summary>
	private bool loadPricesFlag=false;

	public void InitLoad()
	{
		if(!loadPricesFlag)
		{
			StartCoroutine(LoadPrices());
		}
	}
		
	/// <summary>
	/// Yields a frame before the first check, so even a ready PrefabManager costs one frame.
	/// </summary>
	IEnumerator LoadPrices()
	{
		//sometimes, loads more fast that prefabmanager, is necessary to be sure that that this load correctly
		do
		{
			yield return null;
		}while(PrefabManager.Instance==null || !PrefabManager.Instance.LoadComplete);
		
		// The request is created only after the wait, so its results can be applied to loaded
		// prefabs.
		StartCoroutine(LoadValues(new WWW(PRICES_URL)));

	}

	IEnumerator LoadValues(WWW www)
	{
		// Set before the first yield so a resume during the download does not start a second one.
		loadPricesFlag=true;
		
		// Resumes once the request finishes, whether it succeeded or failed.
		yield return www;
		
		// Only a reply with no error whose first character is '{' is parsed; anything else, e.g.
		// an empty body, goes straight to the local values.
		if(www.error==null && www.text.Length>0 && www.text[0]=='{')
		{
			// A malformed document is reported and kept only as far as it was stored; the local
			// values below are applied either way.
			try
			{
				// Missing keys give null, so each field below may end up null; a value of another
				// type makes its cast throw and ends the block.
				Hashtable dataTable = (Hashtable)JSONParser.JSON.JsonDecode(www.text);
				potionsOnlinePrices = (Hashtable)dataTable["potions"];
				arrowsOnlinePrices = (Hashtable)dataTable["arrows"];
				bowsOnlinePrices = (Hashtable)dataTable["bows"];
				bracersOnlinePrices = (Hashtable)dataTable["bracers"];
				enemysHealth=(ArrayList)dataTable["enemysHealth"];
				rechargeStamina=(ArrayList)dataTable["rechargeStamina"];
				rechargeStaminaMedium=(ArrayList)dataTable["rechargeStaminaMedium"];
				rechargeStaminaHard=(ArrayList)dataTable["rechargeStaminaHard"];
				dropPercentage=(ArrayList)dataTable["dropPercentage"];
				message=(string)dataTable["message"];	
				// Checked because calling ToString on a missing entry would throw before
				// SetValuesPreferences runs.
				if(dataTable["enemyThrowDamageHard"]!=null)
				{
					enemyThrowDamageHard=float.Parse(dataTable["enemyThrowDamageHard"].ToString());
				}	
				// Runs only after every field above is assigned, so PlayerPrefs receives the fresh
				// values.
				SetValuesPreferences();
			}
			catch(Exception e)
			{
				Debug.LogWarning(e.Message);
			}
		}

		// Runs after a failed request or parse as well, so prefabs still get prices saved earlier
		// and missing keys get defaults.
		LoadLocalValues();
				
		loadPricesFlag=false;

	}

	public static string GetServerMessage()
	{
		return message;
	}
	public static float GetEnemyThrowDamageHard()
	{
		return enemyThrowDamageHard;
	}

	/// <summary>
	/// Walks every value of the enum GameSubtype, looks up its prefab through GetGO and stores a
	/// price for each prefab whose name is in the table.
	/// </summary>
	public void SavePrices<GameSubtype>(Hashtable onlinePrices, Func<GameSubtype,GameObject> GetGO)
	{
		if(onlinePrices!=null)
		{
			Array valuesArray = Enum.GetValues(typeof(GameSubtype));
			foreach(GameSubtype type in valuesArray)
			{
				SavePrefabPrice(onlinePrices,GetGO(type));
			}
		}
	}
	
	/// <summary>
	/// Parses the table value through its text, so 150 and "150" both store 150 under PRICE_PREFIX
	/// + name; a non-numeric value throws FormatException.
	/// </summary>
	public void SavePrefabPrice(Hashtable onlinePrices, GameObject goPrefab)
	{
		if(goPrefab!=null && onlinePrices.Contains(goPrefab.name))
		{
			PlayerPrefs.SetInt(PRICE_PREFIX+goPrefab.name,int.Parse(onlinePrices[goPrefab.name].ToString()));
		}
	}

	/// <summary>
	/// Adapters with the Func shape SavePrices expects, each fixed to one PrefabManager element.
	/// </summary>
	private GameObject GetPrefabPotion(Potion.TYPE type)
	{
		return PrefabManager.Instance.GetPrefabPotion(type);
	}

	private GameObject GetPrefabArrow(Item.TYPE type)
	{
		return PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.ARROW, type);
	}
	
	private GameObject GetPrefabBow(Item.TYPE type)
	{
		return PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BOW, type);
	}
	private GameObject GetPrefabBracer(Item.TYPE type)
	{
		return PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BRACER, type);
	}
	private GameObject GetPrefabSpecial(Item.TYPE type )
	{
		return PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.SPECIAL, type);
	}

	/// <summary>
	/// Pads single-digit levels to two digits: 5 gives "Level05", 12 gives "Level12".
	/// </summary>
	private string GetLevelString(int levelIndex)
	{
		if(levelIndex<10)
		{
			return "Level0"+levelIndex;
		}
		else
		{
			return "Level"+levelIndex;
		}
	}
	/// <summary>
	/// Writes entries 0 to 23 as Level01 to Level24 under RECHARGESTAMINA_PREFIX + diffString. A
	/// list shorter than 24 throws on the first missing index, which the catch in LoadValues logs,
	/// and the steps after it in SetValuesPreferences are skipped.
	/// </summary>
	private void SaveStamina(ArrayList stamina, string diffString)
	{
		if(stamina!=null)
		{
			for(int i=0;i<24;++i)
			{
				string levelString=RECHARGESTAMINA_PREFIX+diffString+GetLevelString(i+1);
				float newRechargeTime=float.Parse(stamina[i].ToString());
				PlayerPrefs.SetFloat(levelString,newRechargeTime);
			}
		}
	}

	/// <summary>
	/// Mirrors the online fields into PlayerPrefs; each null field is skipped, so the keys it would
	/// write keep earlier or default values.
	/// </summary>
	private void SetValuesPreferences()
	{	
		GameObject go=null;

		//pocions & equipment	
		SavePrices<Potion.TYPE>(potionsOnlinePrices, GetPrefabPotion);
		SavePrices<Item.TYPE>(arrowsOnlinePrices, GetPrefabArrow);
		SavePrices<Item.TYPE>(bowsOnlinePrices, GetPrefabBow);
		SavePrices<Item.TYPE>(bracersOnlinePrices, GetPrefabBracer);
		
		// These prefabs sit under the SPECIAL element, which no SavePrices call queries, so they
		// are priced here from the bows and bracers tables.
		go=GetPrefabSpecial(Item.TYPE.ALL_BOWS);
		SavePrefabPrice(bowsOnlinePrices,go);
		go=GetPrefabSpecial(Item.TYPE.ALL_BRACERS);
		SavePrefabPrice(bracersOnlinePrices,go);

		//enemys health
		if(enemysHealth!=null)
		{
			ArrayList healthEnemies=enemysHealth;
			// Index 0 goes to HARD, 1 to MEDIUM and 2 to EASY, the same order as
			// enemysHealthDefault.
			PlayerPrefs.SetFloat(ENEMYSHEALTH_PREFIX+GameController.DIFFICULT.HARD.ToString(), float.Parse(healthEnemies[0].ToString()));
			PlayerPrefs.SetFloat(ENEMYSHEALTH_PREFIX+GameController.DIFFICULT.MEDIUM.ToString(), float.Parse(healthEnemies[1].ToString()));
			PlayerPrefs.SetFloat(ENEMYSHEALTH_PREFIX+GameController.DIFFICULT.EASY.ToString(), float.Parse(healthEnemies[2].ToString()));
		}

		//improvements
		SaveStamina(rechargeStamina,"");
		SaveStamina(rechargeStaminaMedium,GameController.DIFFICULT.MEDIUM.ToString());
		SaveStamina(rechargeStaminaHard,GameController.DIFFICULT.HARD.ToString());

		//drop percentage
		if(dropPercentage!=null)
		{
			ArrayList percentage=dropPercentage;
			// Same HARD, MEDIUM, EASY order as percentageDropDefault.
			PlayerPrefs.SetInt(PERCENTAGEDROP_PREFIX+GameController.DIFFICULT.HARD.ToString(), int.Parse(percentage[0].ToString()));
			PlayerPrefs.SetInt(PERCENTAGEDROP_PREFIX+GameController.DIFFICULT.MEDIUM.ToString(), int.Parse(percentage[1].ToString()));
			PlayerPrefs.SetInt(PERCENTAGEDROP_PREFIX+GameController.DIFFICULT.EASY.ToString(), int.Parse(percentage[2].ToString()));
		}
	}
		
	/// <summary>
	/// Pushes stored prices onto the prefab components, then writes default balance values only for
	/// groups whose marker key is missing.
	/// </summary>
	void LoadLocalValues()
	{
		//pocions & armas & equipamento
		GameObject go=null;
		// A price is applied only when its key exists, so a prefab without a saved price keeps its
		// own; each prefab needs the matching component type.
		foreach(Potion.TYPE type in Enum.GetValues(typeof(Potion.TYPE)))
		{
			go=PrefabManager.Instance.GetPrefabPotion(type);
			if(go!=null && PlayerPrefs.HasKey(PRICE_PREFIX+go.name))
			{
				go.GetComponent<Potion>().price=PlayerPrefs.GetInt(PRICE_PREFIX+go.name);
			}
		}
		foreach(Item.TYPE type in Enum.GetValues(typeof(Item.TYPE)))
		{
			go=PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.ARROW, type);
			if(go!=null && PlayerPrefs.HasKey(PRICE_PREFIX+go.name))
			{
				go.GetComponent<Arrow>().price=PlayerPrefs.GetInt(PRICE_PREFIX+go.name);
			}
		}
		foreach(Item.TYPE type in Enum.GetValues(typeof(Item.TYPE)))
		{
			go=PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BOW, type);
			if(go!=null && PlayerPrefs.HasKey(PRICE_PREFIX+go.name))
			{
				go.GetComponent<Bow>().price=PlayerPrefs.GetInt(PRICE_PREFIX+go.name);
			}
		}
		foreach(Item.TYPE type in Enum.GetValues(typeof(Item.TYPE)))
		{
			go=PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BRACER, type);
			if(go!=null && PlayerPrefs.HasKey(PRICE_PREFIX+go.name))
			{
				go.GetComponent<Bracer>().price=PlayerPrefs.GetInt(PRICE_PREFIX+go.name);
			}
		}
		
		// Both special prefabs are read through the Item component rather than Bow or Bracer.
		go=PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.SPECIAL, Item.TYPE.ALL_BOWS);
		if(go!=null && PlayerPrefs.HasKey(PRICE_PREFIX+go.name))
		{
			go.GetComponent<Item>().price=PlayerPrefs.GetInt(PRICE_PREFIX+go.name);
		}
		go=PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.SPECIAL, Item.TYPE.ALL_BRACERS);
		if(go!=null && PlayerPrefs.HasKey(PRICE_PREFIX+go.name))
		{
			go.GetComponent<Item>().price=PlayerPrefs.GetInt(PRICE_PREFIX+go.name);
		}

		//enemys health
		if(!PlayerPrefs.HasKey(ENEMYSHEALTH_PREFIX+GameController.DIFFICULT.HARD.ToString()))
		{
			PlayerPrefs.SetFloat(ENEMYSHEALTH_PREFIX+GameController.DIFFICULT.HARD.ToString(), enemysHealthDefault[0]);
			PlayerPrefs.SetFloat(ENEMYSHEALTH_PREFIX+GameController.DIFFICULT.MEDIUM.ToString(), enemysHealthDefault[1]);
			PlayerPrefs.SetFloat(ENEMYSHEALTH_PREFIX+GameController.DIFFICULT.EASY.ToString(), enemysHealthDefault[2]);
		}

		//Improve recharge stamina
		if(!PlayerPrefs.HasKey(RECHARGESTAMINA_PREFIX+GameController.DIFFICULT.HARD.ToString()+"Level01"))
		{
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level01",rechargeStaminaDefault[0]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level02",rechargeStaminaDefault[1]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level03",rechargeStaminaDefault[2]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level04",rechargeStaminaDefault[3]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level05",rechargeStaminaDefault[4]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level06",rechargeStaminaDefault[5]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level07",rechargeStaminaDefault[6]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level08",rechargeStaminaDefault[7]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level09",rechargeStaminaDefault[8]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level10",rechargeStaminaDefault[9]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level11",rechargeStaminaDefault[10]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level12",rechargeStaminaDefault[11]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level13",rechargeStaminaDefault[12]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level14",rechargeStaminaDefault[13]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level15",rechargeStaminaDefault[14]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level16",rechargeStaminaDefault[15]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level17",rechargeStaminaDefault[16]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level18",rechargeStaminaDefault[17]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level19",rechargeStaminaDefault[18]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level20",rechargeStaminaDefault[19]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level21",rechargeStaminaDefault[20]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level22",rechargeStaminaDefault[21]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level23",rechargeStaminaDefault[22]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+"Level24",rechargeStaminaDefault[23]);

			// Same 24 levels with the difficulty name inserted before the level.
			string diffString=GameController.DIFFICULT.MEDIUM.ToString();
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level01",rechargeStaminaDefaultMedium[0]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level02",rechargeStaminaDefaultMedium[1]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level03",rechargeStaminaDefaultMedium[2]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level04",rechargeStaminaDefaultMedium[3]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level05",rechargeStaminaDefaultMedium[4]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level06",rechargeStaminaDefaultMedium[5]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level07",rechargeStaminaDefaultMedium[6]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level08",rechargeStaminaDefaultMedium[7]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level09",rechargeStaminaDefaultMedium[8]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level10",rechargeStaminaDefaultMedium[9]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level11",rechargeStaminaDefaultMedium[10]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level12",rechargeStaminaDefaultMedium[11]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level13",rechargeStaminaDefaultMedium[12]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level14",rechargeStaminaDefaultMedium[13]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level15",rechargeStaminaDefaultMedium[14]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level16",rechargeStaminaDefaultMedium[15]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level17",rechargeStaminaDefaultMedium[16]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level18",rechargeStaminaDefaultMedium[17]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level19",rechargeStaminaDefaultMedium[18]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level20",rechargeStaminaDefaultMedium[19]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level21",rechargeStaminaDefaultMedium[20]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level22",rechargeStaminaDefaultMedium[21]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level23",rechargeStaminaDefaultMedium[22]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level24",rechargeStaminaDefaultMedium[23]);

			diffString=GameController.DIFFICULT.HARD.ToString();
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level01",rechargeStaminaDefaultHard[0]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level02",rechargeStaminaDefaultHard[1]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level03",rechargeStaminaDefaultHard[2]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level04",rechargeStaminaDefaultHard[3]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level05",rechargeStaminaDefaultHard[4]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level06",rechargeStaminaDefaultHard[5]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level07",rechargeStaminaDefaultHard[6]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level08",rechargeStaminaDefaultHard[7]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level09",rechargeStaminaDefaultHard[8]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level10",rechargeStaminaDefaultHard[9]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level11",rechargeStaminaDefaultHard[10]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level12",rechargeStaminaDefaultHard[11]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level13",rechargeStaminaDefaultHard[12]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level14",rechargeStaminaDefaultHard[13]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level15",rechargeStaminaDefaultHard[14]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level16",rechargeStaminaDefaultHard[15]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level17",rechargeStaminaDefaultHard[16]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level18",rechargeStaminaDefaultHard[17]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level19",rechargeStaminaDefaultHard[18]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level20",rechargeStaminaDefaultHard[19]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level21",rechargeStaminaDefaultHard[20]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level22",rechargeStaminaDefaultHard[21]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level23",rechargeStaminaDefaultHard[22]);
			PlayerPrefs.SetFloat(RECHARGESTAMINA_PREFIX+diffString+"Level24",rechargeStaminaDefaultHard[23]);
		}
		
		//Percentage drop
		if(!PlayerPrefs.HasKey(PERCENTAGEDROP_PREFIX+GameController.DIFFICULT.HARD.ToString()))
		{
			PlayerPrefs.SetInt(PERCENTAGEDROP_PREFIX+GameController.DIFFICULT.HARD.ToString(), percentageDropDefault[0]);
			PlayerPrefs.SetInt(PERCENTAGEDROP_PREFIX+GameController.DIFFICULT.MEDIUM.ToString(), percentageDropDefault[1]);
			PlayerPrefs.SetInt(PERCENTAGEDROP_PREFIX+GameController.DIFFICULT.EASY.ToString(), percentageDropDefault[2]);
		}

	}


	/// <summary>
	/// Time scale saved at pause so a resume restores it instead of forcing 1.
	/// </summary>
	private float prevTimeScale=1;
	void OnApplicationPause(bool pauseStatus) {		
		if(!pauseStatus)
		{
			// The scale is restored before SGTime resumes, and a fresh price load follows.
			Time.timeScale=prevTimeScale;
			SGTime.UnPause();
			//if despause, refresh prices
			if(!loadPricesFlag)
			{
				StartCoroutine(LoadPrices());
			}
		}
		if(pauseStatus)
		{
			// Saved before zeroing, otherwise a resume would restore 0.
			prevTimeScale=Time.timeScale;
			Time.timeScale=0;
			SGTime.Pause();
		}
        
    }

	void OnApplicationQuit()
	{
		//free mem de exit
		StartCoroutine(RealeaseMemory());
	}
	/// <summary>
	/// Waits one frame, then unloads unused assets and polls each frame until that finishes before
	/// forcing a garbage collection and waiting for finalizers.
	/// </summary>
	IEnumerator RealeaseMemory()
	{
		yield return null;
		AsyncOperation asyncOp=Resources.UnloadUnusedAssets();
		while(!asyncOp.isDone)
		{
			yield return null;
		}
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
	}
}
