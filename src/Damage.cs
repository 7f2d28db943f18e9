/*
 * Carries one hit's damage amount, type and timed-effect settings, plus private flags for
 * criticals, bow bonus and area copies that callers set and read through methods.
 */
using UnityEngine;

[System.Serializable]
public class Damage
{
	public enum ORIGIN_DAMAGE{OTHER, ARROW};

	public enum TYPE{NORMAL, EXPLOSIVE, FIRE, ICE, ELECTRIC, STUN, POISON, BASIC = NORMAL, BLUNT = NORMAL, COLD = NORMAL};

	public ORIGIN_DAMAGE originDamage;

	public TYPE type;
	public int damage;
	public float radius;
	public float timeTotalEffect;
	public float timeRepeatEffect;
	public bool isTowerAttack;
	public bool isWrongHit;

	bool critical;
	bool damageInRadius;
	int bonusForBow;

	public void SetCriticalFlag(bool b){
		this.critical = b;
	}

	public void SetBonusForBow(int n){
		this.bonusForBow = n;
	}

	/// <summary>
	/// Subtracts the stored bonus without clearing it, so damage 12 with bonus 4 becomes 8, and a
	/// second call would leave 4.
	/// </summary>
	public void DesactiveBowBonus(){
		this.damage -= this.bonusForBow;
	}

	public bool IsCriticalHit(){
		return this.critical;
	}

	/// <summary>
	/// The copy leaves out originDamage, isWrongHit, the critical flag and the bow bonus, which
	/// keep their defaults on it.
	/// </summary>
	public Damage InRadius(){
		Damage dmg = new Damage ();
		dmg.damage = this.damage;
		dmg.type = this.type;
		dmg.radius = this.radius;
		dmg.timeRepeatEffect = this.timeRepeatEffect;
		dmg.timeTotalEffect = this.timeTotalEffect;
		dmg.SetDamageInRadius ();
		dmg.isTowerAttack = this.isTowerAttack;
		return dmg;
	}

	public void SetDamageInRadius(){
		this.damageInRadius = true;
	}

	public bool IsDamageInRadius(){
		return this.damageInRadius;
	}
}
