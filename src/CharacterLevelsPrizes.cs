/*
 * Holds level prizes set in the inspector and hands out a new array filled with each prize's
 * Clone() result.
 */
using UnityEngine;

public class CharacterLevelsPrizes : MonoBehaviour {
	
	[SerializeField]
	public LevelDetail.Prize[] prizes;
	
	private void Awake() {
		useGUILayout = false;
	}
	
	public LevelDetail.Prize[] ClonePrizes() {
		LevelDetail.Prize[] ret = new LevelDetail.Prize[prizes.Length];
		for (int cont = 0; cont < ret.Length; cont++) {
			ret[cont] = prizes[cont].Clone();
		}
		return ret;
	}
}
