using UnityEngine;

/// <summary>
/// Holds design data for one level, read by LevelController.
/// </summary>
public class LevelDetail : MonoBehaviour {
	// Level detail info, this item shouldn't be changed as this info come from design
	[SerializeField]
	public LevelDetailInfo levelDetailInfo;
	
	void Awake() {
		useGUILayout = false;
	}

	[System.Serializable]
	public class Prize {
		
		public bool noPrizes = false;
		
		public GameObject[] prizesListGame = null;
		public GameObject[] prizesListShop = null;
		
		public int coinsPrize = 0;
		
		public bool carcajSlotPrize = false;
		
		public bool healthImprove = false;
		public int health = 0;
		
		public int potionStaminaPrize = 0;
		public int potionIcePrize = 0;
		public int potionFirePrize = 0;
		public int potionElectricPrize = 0;
		public int potionPoisonPrize = 0;
		public int potionStunPrize = 0;
		public int potionExplosivePrize = 0;
		
		/// <summary>
		/// Shallow copy. The prize arrays are shared, noPrizes and the potion counts are left at
		/// their defaults.
		/// </summary>
		public Prize Clone() {
			var c = new Prize () { 
				prizesListGame = this.prizesListGame,
				prizesListShop = this.prizesListShop,
				coinsPrize = this.coinsPrize,
				healthImprove = this.healthImprove,
				health = this.health,
				carcajSlotPrize = this.carcajSlotPrize
			};
			return c;
		}
	}
	
	[System.Serializable]
	public class Tips
	{
		public Vector2 toLevelTips;
		public Vector2 toMainMenuTips;
	}
	
	// Here contains all the info that needs to be used by LevelController
	// when All Stage object are divided in Levels and Chapters.
	// Lets take the name "SerpentsAttack" from the unity editor as an example.
	//
	// logicName -> The name of the scene, the name without "Cap01_", use to load level.	
	[System.Serializable]
	public class LevelDetailInfo{
		public Texture2D image = null;
		public string    name = null;
		public string    logicName = null;//to load the scene
		public string    description = null;
		public AudioClip backgroundMusic = null;
		public AudioClip effectsMusic = null;
		public GameObject[] nextLevels = null;
		public GameObject[] enemies = null;
		
		public int minStarsToPlay = 0;
		public int maxLostEnemysHard = 0;
		public int maxLostEnemyMedium = 0;
		public int maxLostEnemyEasy = 0;
		
		[SerializeField]
		public Prize prize;
		
		public Tips tips;
		
		public GameObject[] PrizesGame {
			get { return prize.prizesListGame; }
		}
		
		
		public GameObject[] PrizesShop {
			get { return prize.prizesListShop; }
		}
		
		
		public int CoinsPrize {
			get { return prize.coinsPrize; }
		}

		
		public bool CarcajSlotPrize {
			get { return prize.carcajSlotPrize; }
		}

		
		public bool HealthImprove {
			get { return prize.healthImprove; }
		}

		/// <summary>
		/// Shallow copy. The arrays and prize are shared with the source, and tips is not copied.
		/// </summary>
		public LevelDetailInfo Clone() {
			var c = new LevelDetailInfo (){
				image = this.image,
				name = this.name,
				logicName = this.logicName,
				description = this.description,
				backgroundMusic = this.backgroundMusic,
				effectsMusic = this.effectsMusic,
				nextLevels = this.nextLevels,
				enemies = this.enemies,
				minStarsToPlay = this.minStarsToPlay,
				maxLostEnemyMedium = this.maxLostEnemyMedium,
				maxLostEnemyEasy = this.maxLostEnemyEasy,
				maxLostEnemysHard = this.maxLostEnemysHard,
				prize = this.prize
			};
			return c;
		}
	}
	
}
