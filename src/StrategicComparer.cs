/*
 * Sorts board GameObjects into a fixed display order. Anything with a Towers component is ranked
 * by tower type and level; everything else is ranked by its StrategicObject type. Level-0 towers
 * take ranks 0–5, the three strategic objects take 6–8, and levels 1 to 3 take 9–26, so strategic
 * objects sort between base towers and upgraded ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StrategicComparer : IComparer<GameObject> {	
	/// <summary>
	/// This is an explicit interface implementation, so it is reached only through
	/// IComparer&lt;GameObject&gt;, as in List.Sort(comparer). Example: FIRE_0 (1) against
	/// BARRICADE (6) compares negative, so the fire tower comes first.
	/// </summary>
	int IComparer<GameObject>.Compare(GameObject a, GameObject b) {
		return this.GetTypeValue(a).CompareTo(this.GetTypeValue(b));
	}
	
	private int GetTypeValue(GameObject baseElement) {
		if (baseElement.GetComponent<Towers>()) {
			switch (baseElement.GetComponent<Towers>().type) {
			case Towers.TYPE.EXPLODE_0:
				return 0;
			case Towers.TYPE.FIRE_0:
				return 1;
			case Towers.TYPE.ELECTRIC_0:
				return 2;
			case Towers.TYPE.STUN_0:
				return 3;
			case Towers.TYPE.ICE_0:
				return 4;
			case Towers.TYPE.POISON_0:
				return 5;
			case Towers.TYPE.EXPLODE_1:
				return 9;
			case Towers.TYPE.FIRE_1:
				return 10;
			case Towers.TYPE.ELECTRIC_1:
				return 11;
			case Towers.TYPE.STUN_1:
				return 12;
			case Towers.TYPE.ICE_1:
				return 13;
			case Towers.TYPE.POISON_1:
				return 14;
			case Towers.TYPE.EXPLODE_2:
				return 15;
			case Towers.TYPE.FIRE_2:
				return 16;
			case Towers.TYPE.ELECTRIC_2:
				return 17;
			case Towers.TYPE.STUN_2:
				return 18;
			case Towers.TYPE.ICE_2:
				return 19;
			case Towers.TYPE.POISON_2:
				return 20;
			case Towers.TYPE.EXPLODE_3:
				return 21;
			case Towers.TYPE.FIRE_3:
				return 22;
			case Towers.TYPE.ELECTRIC_3:
				return 23;
			case Towers.TYPE.STUN_3:
				return 24;
			case Towers.TYPE.ICE_3:
				return 25;
			case Towers.TYPE.POISON_3:
				return 26;
			default:
				break;
			}
		} else {
			// Elements without a Towers component are ranked by their StrategicObject type.
			switch (baseElement.GetComponent<StrategicObject>().type) {
			case StrategicObject.TYPE.BARRICADE:
				return 6;
			case StrategicObject.TYPE.EXPLOSIVE:
				return 7;
			case StrategicObject.TYPE.MUSHROOM:
				return 8;
			default:
				break;
			}
		}
		// Any type with no case falls through to -1, which sorts ahead of every listed type.
		return -1;
	}
}
