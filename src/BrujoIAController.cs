/*
 * Handles an enemy that carries a magic shield, overriding its base controller's damage handlers
 * and barricade attack. Each handler takes the resisted damage, doubles it on a critical hit,
 * halves it while the shield is up, then lowers health, refreshes the life bar and posts the
 * damage. Ice, poison and stun can also start or extend a timed status effect.
 */
using UnityEngine;

public class BrujoIAController : EnemyIAController
{

	/// <summary>
	/// Starts true, so every damage handler halves damage until SetMagicShield(false) is called.
	/// </summary>
	private bool magicShieldActive = true;

	void Awake()
	{
		useGUILayout = false;
	}

	public void SetMagicShield(bool b)
	{
		magicShieldActive = b;
	}

	public override void AttackBarricade()
	{
		if (barricadeLogic != null)
		{
			// Integer division halves the barricade damage and rounds down, so 7 becomes 3.
			barricadeLogic.Attacked(enemyDamageCC / 2);
		}
	}

	public override void damageNormal(Damage d)
	{
		// Example: 10 damage resisted to 6, doubled by a critical hit to 12, then halved by the
		// shield to 6.
		int _dmg = calculateDamageWithResistence(d, resistences.normal);
		if (d.IsCriticalHit())
		{
			_dmg = _dmg + _dmg;
		}

		if (magicShieldActive)
		{
			_dmg /= 2;
		}

		health -= _dmg;
		lifeBar.SetLifeBar(health, initHealth);
		calculateDamagePoster(d, _dmg);  
	}

	public override void damageElectric(Damage d)
	{
		int _dmg = calculateDamageWithResistence(d, resistences.electric);
		if (d.IsCriticalHit())
		{
			_dmg = _dmg + _dmg;
		}
		
		if (magicShieldActive)
		{
			_dmg /= 2;
		}

		health -= _dmg;
		lifeBar.SetLifeBar(health, initHealth);
		calculateDamagePoster(d, _dmg);  
	}

	public override void damageExplosive(Damage d)
	{
		int _dmg = calculateDamageWithResistence(d, resistences.explosive);
		if (d.IsCriticalHit())
		{
			_dmg = _dmg + _dmg;
		}
		
		if (magicShieldActive)
		{
			_dmg /= 2;
		}

		health -= _dmg;
		lifeBar.SetLifeBar(health, initHealth);
		calculateDamagePoster(d, _dmg);  
	}

	public override void damageIce(Damage d)
	{
		int _dmg = calculateDamageWithResistence(d, resistences.ice);

		// Checked before the critical and shield steps, so the shield never stops a freeze.
		if (d.damage / 2 <= _dmg)
		{
			if (enemyfrozen)
			{
				timeFrozen += d.timeTotalEffect;
			}
			else
			{
				enemyfrozen = true;
				timeFrozen = d.timeTotalEffect;
				if (animationController != null)
				{
					animationController.ActivateFrozen();
				}
				if (moveController != null)
				{
					moveController.ActivateFrozen();
				}
			}
		}
		if (d.IsCriticalHit())
		{
			_dmg = _dmg + _dmg;
		}
		
		if (magicShieldActive)
		{
			_dmg /= 2;
		}

		health -= _dmg;
		lifeBar.SetLifeBar(health, initHealth);
		calculateDamagePoster(d, _dmg);
	}

	public override void damagePoison(Damage d)
	{
		int _dmg = calculateDamageWithResistence(d, resistences.poison);
		if (d.IsCriticalHit())
		{
			_dmg = _dmg + _dmg;
		}
		
		if (magicShieldActive)
		{
			_dmg /= 2;
		}

		health -= _dmg;
		lifeBar.SetLifeBar(health, initHealth);
		if (health > 0)
		{
			// Checked after the shield, so 10 damage resisted to 8 and halved to 4 falls below 5
			// and does not poison.
			if (d.damage / 2 <= _dmg)
			{
				if (enemyPoisoned)
				{
					timePoisoned += d.timeTotalEffect;
				}
				else
				{
					enemyPoisoned = true;
					timePoisoned = d.timeTotalEffect;
					// The poison ticks run as a coroutine, so they are started only while the
					// object is active.
					if (gameObject.activeSelf)
					{
						StartCoroutine(recursiveDamagePoison(d.timeRepeatEffect, d));
					}
				}
			}
			calculateDamagePoster(d, _dmg); 
		}
		else
		{
			calculateDamagePoster(d, _dmg); 
		}
	}

	public override void damageStun(Damage d)
	{
		int _dmg = calculateDamageWithResistence(d, resistences.stun);
		if (d.IsCriticalHit())
		{
			_dmg = _dmg + _dmg;
		}
		
		if (magicShieldActive)
		{
			_dmg /= 2;
		}

		health -= _dmg;
		lifeBar.SetLifeBar(health, initHealth);
		if (health > 0)
		{
			if (d.damage / 2 <= _dmg)
			{
				if (enemyStunned)
				{
					timeStunned += d.timeTotalEffect;
				}
				else
				{
					enemyStunned = true;
					timeStunned = d.timeTotalEffect;
					ChangeStateTo(ENEMY_STATE.STUN);
					goStunFX = poolFX.Play(PoolFX.FX_TYPE.STUN_EFFECT, this.transform.position, false);
				}
			}
			calculateDamagePoster(d, _dmg, false); 
		}
		else
		{
			calculateDamagePoster(d, _dmg); 
		}
	}
}
