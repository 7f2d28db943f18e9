using UnityEngine;

/// <summary>
/// Template skill: InitStole, then StoleFromEnemy for every "enemy"-tagged object, then EndStole.
/// </summary>
public class SkillStoleFromEnemy : Skill
{

    // Private attribute
    protected int numEnemiesAffected;

    // Executes the skill
    public override void ExecuteSkill()
    {
        base.ExecuteSkill();
        // Get Enemies with a tag
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("enemy");
        // Counted before filtering, so subclasses that skip some enemies still see the full count
        // here.
        numEnemiesAffected = enemies.Length;

        // Init Stole
        InitStole();
        if (enemies != null)
        {
            // Make it for each enemy
            for (int i = 0; i < numEnemiesAffected; i++)
            {
                // Enemies without an EnemyIAController pass null to StoleFromEnemy.
                EnemyIAController enemyIA = enemies[i].GetComponent<EnemyIAController>();
                StoleFromEnemy(enemyIA);
            }
        }
        // End Stole
        EndStole();
    }

    // Private method for initalize stuff
    protected virtual void Awake()
    {
       useGUILayout = false;
    }

    // Function that will be called when stole is going to start		
    protected virtual void InitStole()
    {
    }

    // Function that will specify the type of stole
    protected virtual void StoleFromEnemy(EnemyIAController enemyIA)
    {
    }

    // Function that will be called when all enemies are affected.
    protected virtual void EndStole()
    {
    }
}
