/*
 * Runs one pooled enemy: a state machine over ENEMY_STATE, a health pool plus optional visor and
 * shield pools, timed frozen, poisoned and stunned effects, and a damage pipeline that applies a
 * per-type resistance and shows a floating points poster. Start scales health by difficulty,
 * caches the components and scene objects the other methods rely on, then calls the virtual init
 * hook. ChangeStateTo dispatches each request to a virtual ChangeStateToX handler and pushes the
 * resulting state onto stackBackState, which GetLastValidState pops to resume an earlier movement
 * state after hits, stuns, barricades or cover. Update advances the state timers and the effect
 * countdowns every frame. Death, destruction or the end of the path leads to DesactiveEnemy, which
 * resets the enemy, hands it to StageInfo's inactive cache and deactivates it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyIAController : MonoBehaviour
{
    /// <summary>
    /// NORMAL is an alias with CLOTH's value, so the two compare equal.
    /// </summary>
    public enum COSTUME_TYPE
    {
        CLOTH,
        METAL,
        NORMAL = CLOTH
    }
    /// <summary>
    /// Values count up from STOP = 0 in declaration order, and every alias on the last line equals
    /// STOP. A test against STOP therefore also matches those aliases, and IsDeadDestroyedOrFrozen
    /// treats all of them as finished.
    /// </summary>
    public enum ENEMY_STATE
    {
        STOP,
        MOVING_IN_LINE,
        MOVING,
        RUN,
        SPECIAL_MOVE,
        IN_BARRICADE,
        DESTROY_OBSTACLE,
        EXIT_BARRICADE,
        COVER_STATIC_MOVE,
        COVER_STATIC_IDDLE,
        COVER_MOVE,
        MOVE_IN_OBSTACLE,
        IN_ENEMY_WALL,
        SEARCH_MINI_WALL,
        IN_MINI_WALL,
        WAIT_FRONT_ENEMY,
        FINISH_PATH,
        HIT,
        HIT_CRITICAL,
        DEAD,
        DESTROY,
        FROZEN_DEAD,
        STUN,
        DEFLECT,
        INFINITY_SPECIAL_MOVE,
        INFINITY_IDDLE,
        CHANGE_MODEL,
        INVOKE,
        THROW_MAGIC,
        MOVE_LICH,
        MOVE_ARMOR,
        STUN_LICH,
        STUN_ARMOR,
        IDLE_SIT,
        INVOKE_SIT,
        NONE = STOP, IDDLE = STOP, NO_INIT = STOP, INIT = STOP, MOVE_IN_WALL = STOP // "no state yet" names of STOP
    }
    
    /// <summary>
    /// GetClass returns the part of the name before the first underscore, so the prefix of each
    /// name (SMALL, MEDIUM, BIG, SPECIAL, FINAL) acts as its class.
    /// </summary>
    public enum ENEMY_TYPE
    {
        SMALL_MEDIEVAL,         //0
        SMALL_GALO,             //1
        SMALL_ASESINO,          //2
        MEDIUM_LEGIONARIO_ROMANO,//3
        BIG_VIKINGO,              //4
        SMALL_SQUIRE,           //5
        MEDIUM_GLADIADOR,       //6
        SMALL_HEREJE,           //7
        MEDIUM_ESPARTANO,       //8
        MEDIUM_SAMURAI,         //9
        SPECIAL_FRAILE,         //10
        SPECIAL_BRUJO,
        BIG_BIG_VIKINGO,        //12
        BIG_GLADIADOR_PESADO,   //13
        BIG_GUERRERO_CELTA,     //14
        FINAL_BOSS            // 15
    }
    /// <summary>
    /// calculateDamageWithResistence multiplies incoming damage by 1 minus the matching field. A
    /// value of 0 takes full damage, 1 takes none, values above 1 are clamped to zero damage, and
    /// negative values increase the damage.
    /// </summary>
    [System.Serializable]
    public class DamageResistence
    {
        /// <summary>
        /// Static and shared by every enemy. A resistance above it marks the hit as wrong, and in
        /// calculateDamagePoster a wrong non-tower hit does not put the enemy into HIT.
        /// </summary>
        public static float limitResistenceDamage = 0.50f;

        public float normal;
        public float fire;
        public float electric;
        public float explosive;
        public float ice;
        public float poison;
        public float stun;
    }

    public COSTUME_TYPE costume;
    public ENEMY_STATE state = ENEMY_STATE.MOVING_IN_LINE;
    /// <summary>
    /// History of entered states. ChangeStateTo pushes after each handled transition, GetLastState
    /// peeks, and GetLastValidState pops until it finds a state it can resume. DesactiveEnemy
    /// clears it and reseeds it with MOVING_IN_LINE.
    /// </summary>
    public Stack<ENEMY_STATE> stackBackState = new Stack<ENEMY_STATE>();
    protected AnimationEnemyController animationController;
    public MoveEnemyController moveController;

    /// <summary>
    /// Starts as the prefab value and is rescaled once in Start. It is a float and can drop below
    /// zero; any value at or below zero counts as a kill in calculateDamagePoster.
    /// </summary>
    public float health = 0;
    /// <summary>
    /// Health cap captured after difficulty scaling. It is the maximum for the life bar, the
    /// ceiling for RestoreHealt and the value DesactiveEnemy restores.
    /// </summary>
    protected float initHealth;
    protected LifeBar lifeBar;

    /// <summary>
    /// Absorbs the raw damage of shielded hits in damageInHalf. The shield pieces are ejected once
    /// it falls to zero or below.
    /// </summary>
    public float healthShield = 0;
    protected float healthShieldInit = 0;
    protected bool hasShield = false;

    /// <summary>
    /// Reduced by the raw damage of critical hits in damageInCritical. The visor is ejected once it
    /// drops below zero.
    /// </summary>
    public float healthVisor = 0;
    protected float healthVisorInit = 0;
    /// <summary>
    /// EnemyInfo.souls as read in Start. StoleSoul lowers souls during a life, and DesactiveEnemy
    /// restores this value before reuse.
    /// </summary>
    protected int soulsInit = 0;
    public VisorEject visorScript;
    public EjectParts shieldEjectScript;

    public ENEMY_TYPE type;

    //--LOGIC STATES
    // timing variables
    public float timeSpecialMove = 2;
    /// <summary>
    /// Seconds spent in MOVING before evaluateState switches to SPECIAL_MOVE. While frozen this
    /// takes twice as long.
    /// </summary>
    public float timeMoving = 3;
    /// <summary>
    /// Seconds of COVER_STATIC_IDDLE before evaluateState starts another COVER_STATIC_MOVE.
    /// </summary>
    public float timeCoverStaticIddle = 4;
    /// <summary>
    /// Total static-cover budget, counted across both the idle and the move phases. Once it is
    /// exceeded the enemy returns to the state it had before taking cover.
    /// </summary>
    public float timeCoverStaticTime = 15;
    /// <summary>
    /// Seconds of INFINITY_IDDLE between two INFINITY_SPECIAL_MOVE phases.
    /// </summary>
    public float timeInfinityIddle = 1.5f;

    //lógica variables
    protected float currentTimeSpecialMove = 0;
    /// <summary>
    /// Counters compared with the durations above. evaluateState advances them at half speed while
    /// enemyfrozen is set, and the ChangeStateToX handlers reset them on specific transitions.
    /// </summary>
    protected float currentTimeMoving = 0;
    protected float currentTimeCoverStaticIddle = 0;
    protected float currentTimeCoverStaticTime = 0;
    protected float currentTimeInfinityIddle = 0;

    //lógica in barricade
    protected GameObject arrowTouched = null;
    /// <summary>
    /// Damage passed to the barricade on each AttackBarricade call.
    /// </summary>
    public int enemyDamageCC = 5;
    /// <summary>
    /// Multiplied once in Start on HARD difficulty, with the product truncated to an int.
    /// </summary>
    public int enemyDamageDistance;
    protected int hitCount = 0;
    protected bool detectMoveInObstacle = true;
    protected bool detectEnemyWall = true;
    public float timeInBarricade = 2f;
    public float timeInEnemyWall = 4f;
    //lógica in barricade

    //--END-LOGIC-STATE
    [SerializeField]
    public DamageResistence resistences;
    /// <summary>
    /// If not assigned in the inspector, Start looks it up on the scene object named Character.
    /// </summary>
    protected CharacterIAController character;
    //-
    public GameObject path;
    /// <summary>
    /// Set together with path by InitPath.
    /// </summary>
    public int wave;
    protected Obstacles obstacle;
    /// <summary>
    /// Makes ChangeStateToDead award points and drops only once per life. DesactiveEnemy clears it.
    /// </summary>
    protected bool enemyDeath = false;
    /// <summary>
    /// timeFrozen is the freeze length, and ice hits taken while frozen add to it. evaluateFrozen
    /// counts currentFrozen up until it passes timeFrozen.
    /// </summary>
    protected bool enemyfrozen = false;
    protected float timeFrozen = 0;
    protected float currentFrozen = 0;
    //efectos
    protected bool enemyStunned = false;
    /// <summary>
    /// The stun and poison pairs work like the frozen pair: a total length that repeated hits
    /// extend, and a counter advanced in Update while the flag is set.
    /// </summary>
    protected bool enemyPoisoned = false;
    protected float timeStunned = 0;
    protected float timePoisoned = 0;
    protected float currentStunned = 0;
    protected float currentPoisoned = 0;
    /// <summary>
    /// Poster currently showing this enemy's damage. While it stays active, further hits add to it
    /// instead of spawning a new one.
    /// </summary>
    protected GameObject instantDamagePoster = null;
    /// <summary>
    /// Set by EnterInBarricade and cleared by ExitFromBarricade and DesactiveEnemy. AttackBarricade
    /// does nothing while it is null.
    /// </summary>
    protected BarricadeLogic barricadeLogic = null;
    /// <summary>
    /// The stun effect returned by poolFX.Play when a stun starts. It is released when the stun
    /// ends or when the enemy is destroyed.
    /// </summary>
    protected GameObject goStunFX = null;

    /// <summary>
    /// Assigned in StartPath. DesactiveEnemy uses it without a null check, so StartPath must run
    /// before the enemy can be deactivated.
    /// </summary>
    protected StageInfo stageInfo;
    protected PoolFX poolFX;

    protected GameObject collectorGO;
    protected Collector collector;
    //POINTS CARTEL
    protected static GameObject PointCartelObject = null;
    /// <summary>
    /// Static, like the poster prefab above, so it is shared by every enemy and looked up only
    /// once. Its children form the poster pool that SearchDesactivePoster scans.
    /// </summary>
    protected static Transform parentPointCartePool = null;

    //lightMap
    protected LightMapColor lightMapColor;
    protected EnemyInfo enemyInfo;
    /// <summary>
    /// Rewards snapshot taken when the enemy dies. WaitForDestroy later animates lastSouls, the
    /// souls held at the moment of death.
    /// </summary>
    protected EnemyInfo.Drop lastDrop;
    protected int lastExperience;
    protected int lastSouls;

    /// <summary>
    /// Only ChangeStateToWaitFrontEnemy checks it for null. Every other handler that uses it
    /// expects it to be assigned.
    /// </summary>
    public SoundController soundController;

    /// <summary>
    /// True for DEAD, DESTROY, FROZEN_DEAD and STOP, including STOP's aliases. It reads only the
    /// state, so an enemy that is just slowed by enemyfrozen does not count.
    /// </summary>
    public bool IsDeadDestroyedOrFrozen
    {
        get
        {
            return this.state == EnemyIAController.ENEMY_STATE.DEAD || this.state == EnemyIAController.ENEMY_STATE.DESTROY || this.state == EnemyIAController.ENEMY_STATE.FROZEN_DEAD || this.state == EnemyIAController.ENEMY_STATE.STOP;
        }
    }

    public bool IsDead
    {
        get
        {
            return this.state == EnemyIAController.ENEMY_STATE.DEAD;
        }
    }

    public bool IsHitted
    {
        get
        {
            return this.state == EnemyIAController.ENEMY_STATE.HIT;
        }
    }

    public bool IsCriticalHitted
    {
        get
        {
            return this.state == EnemyIAController.ENEMY_STATE.HIT_CRITICAL;
        }
    }

    /// <summary>
    /// Also true for enemies that never had a shield, since their healthShield stays at 0.
    /// </summary>
    public bool IsShieldBroken
    {
        get
        {
            return this.healthShield <= 0f;
        }
    }

    /// <summary>
    /// Pops entries until it finds one that is not a transient or terminal state and is neither
    /// other nor other2. Every popped entry is discarded, including the one returned. If the stack
    /// runs empty it returns MOVING_IN_LINE. With the default arguments STOP and its aliases are
    /// also skipped. Example: with the stack [MOVING_IN_LINE, MOVING, HIT] from bottom to top, HIT
    /// is dropped and MOVING is returned, leaving [MOVING_IN_LINE].
    /// </summary>
    public ENEMY_STATE GetLastValidState(ENEMY_STATE other = ENEMY_STATE.STOP, ENEMY_STATE other2 = ENEMY_STATE.STOP)
    {
        ENEMY_STATE result = EnemyIAController.ENEMY_STATE.MOVING_IN_LINE;
        bool found = false;
        while (!found && this.stackBackState.Count > 0)
        {
            EnemyIAController.ENEMY_STATE poppedState = this.stackBackState.Pop();
            if (poppedState != EnemyIAController.ENEMY_STATE.HIT && poppedState != EnemyIAController.ENEMY_STATE.HIT_CRITICAL && poppedState != ENEMY_STATE.STUN && poppedState != EnemyIAController.ENEMY_STATE.COVER_MOVE && poppedState != EnemyIAController.ENEMY_STATE.SPECIAL_MOVE && poppedState != EnemyIAController.ENEMY_STATE.DEFLECT && poppedState != EnemyIAController.ENEMY_STATE.DESTROY && poppedState != EnemyIAController.ENEMY_STATE.DEAD && poppedState != EnemyIAController.ENEMY_STATE.FROZEN_DEAD && poppedState != other && poppedState != other2)
            {
                result = poppedState;
                found = true;
                // The resumed state restarts its moving and cover-idle countdowns from zero.
                currentTimeCoverStaticIddle = 0f;
                currentTimeMoving = 0f;
            }
        }
        return result;
    }
    /// <summary>
    /// ChangeStateTo pushes only after a handler returns, so a handler that calls this sees the
    /// state that was current before the transition.
    /// </summary>
    public ENEMY_STATE GetLastState()
    {
        if (stackBackState.Count == 0)
        {
            return EnemyIAController.ENEMY_STATE.MOVING_IN_LINE;
        }
        return stackBackState.Peek();
    }

    public void AddChangeState(ENEMY_STATE o)
    {
        stackBackState.Push(o);
    }

    // Use this for initialization
    void Awake()
    {
        // Turns off Unity's OnGUI layout pass for this behaviour.
        useGUILayout = false;
    }

    /// <summary>
    /// Runs once per object, so a pooled enemy keeps its scaled health across reuses. Difficulties
    /// other than the three handled below keep the prefab health unscaled.
    /// </summary>
    void Start()
    {
        GameController.DIFFICULT difficult = LevelController.GetInstance().GetDifficult();
        // Without the key the factor reads 0; the fallback then scales the prefab's health.
        float prefabHealth = health;
        if (difficult == GameController.DIFFICULT.HARD)
        {
            // Example: a prefab health of 100 with a stored factor of 1.5 gives 150. Mathf.Round
            // then keeps the result a whole number.
            health = Mathf.Round(health * PlayerPrefs.GetFloat(ValuesManager.ENEMYSHEALTH_PREFIX + difficult.ToString()));
            // Only HARD scales the throw damage. A value of 7 with a factor of 1.5 gives 10.5,
            // which the int cast truncates to 10.
            enemyDamageDistance = (int) (enemyDamageDistance * ValuesManager.GetEnemyThrowDamageHard());
            if (health <= 0)
            {
                health = Mathf.Round(prefabHealth * 1.25f);
            }
        }
        else if (difficult == GameController.DIFFICULT.MEDIUM)
        {
            health = Mathf.Round(health * PlayerPrefs.GetFloat(ValuesManager.ENEMYSHEALTH_PREFIX + difficult.ToString()));
            if (health <= 0)
            {
                health = Mathf.Round(prefabHealth * 1f);
            }
        }
        else if (difficult == GameController.DIFFICULT.EASY)
        {
            health = Mathf.Round(health * PlayerPrefs.GetFloat(ValuesManager.ENEMYSHEALTH_PREFIX + difficult.ToString()));
            if (health <= 0)
            {
                health = Mathf.Round(prefabHealth * 0.75f);
            }
        }

        // Captured after scaling, so the life bar, RestoreHealt and DesactiveEnemy all work from
        // the difficulty-adjusted value.
        initHealth = health;
        healthVisorInit = healthVisor;
        healthShieldInit = healthShield;
        // The damage methods and DesactiveEnemy call lifeBar without a null check, so a LifeBar
        // child is expected.
        if (transform.FindChild("LifeBar") != null)
        {
            lifeBar = transform.FindChild("LifeBar").GetComponent<LifeBar>();
        }
        GameObject poolFXGO = GameObject.Find("PoolFX");
        if (poolFXGO != null)
        {
            poolFX = poolFXGO.GetComponent<PoolFX>();
        }
        if (character == null)
        {
            // This local variable shadows the field of the same name; the this. prefix below
            // assigns the field.
            GameObject character = GameObject.Find("Character");
            if (character != null)
            {
                this.character = character.GetComponent<CharacterIAController>();
            }
        }
        if (animationController == null)
        {
            animationController = GetComponent<AnimationEnemyController>();
        }
        if (moveController == null)
        {
            moveController = GetComponent<MoveEnemyController>();
        }
        // An enemy counts as shielded only if its prefab starts with shield health.
        if (healthShield > 0)
        {
            hasShield = true;
        }
        lightMapColor = GetComponent<LightMapColor>();


        //Collector
        collectorGO = GameObject.Find("Collector");
        if (collectorGO != null)
        {
            collector = collectorGO.GetComponent<Collector>();
        }

        //InstantPointsCartel
        if(PointCartelObject == null)
        {
            // The prefab is loaded once from Resources and then shared by every enemy.
            PointCartelObject = (GameObject)Resources.Load("Prefabs/Text/Points");
        }
        if (parentPointCartePool == null)
        {
            // Throws if no object named PointCartelPool exists when the first enemy starts.
            parentPointCartePool = GameObject.Find("PointCartelPool").transform;
        }

        soulsInit = GetComponent<EnemyInfo>().souls;

        // Called last so that subclasses see every reference cached above.
        init();

    }

    /// <summary>
    /// Empty extension point for subclasses, run at the end of Start.
    /// </summary>
    public virtual void init()
    { }
    // Update is called once per frame
    void Update()
    {
        // The state timers run before evaluateFrozen, so a freeze that ends this frame still
        // halves this frame's timer advance.
        evaluateState();

        evaluateFrozen();

        if (enemyStunned)
        {
            EvaluateStunned();
        }

        if (enemyPoisoned)
        {
            EvaluatePoisoned();
        }

        // Drops the reference once the poster has deactivated itself, so the next hit takes a
        // fresh poster from the pool.
        if (instantDamagePoster != null && instantDamagePoster.activeSelf == false)
        {
            instantDamagePoster = null;
        }
    }

    /// <summary>
    /// If the state has already moved away from STUN while the stun effect is still active, the
    /// counter is forced to float.MaxValue so the stun ends this frame. enemyStunned is set only in
    /// damageStun, which also assigns goStunFX, so goStunFX is set whenever this runs.
    /// </summary>
    public void EvaluateStunned()
    {
        if (state != EnemyIAController.ENEMY_STATE.STUN)
        {
            if (goStunFX.activeSelf)
            {
                currentStunned = float.MaxValue;
            }
        }
        // Strictly greater: with timeStunned 2 the stun ends on the first frame after the counter
        // passes 2 seconds.
        if (currentStunned > timeStunned)
        {
            enemyStunned = false;
            currentStunned = 0;
            timeStunned = 0;
            // GetLastValidState skips STUN, HIT and the other transient states, so the enemy
            // resumes its earlier movement. If it is already in a terminal state, ChangeStateTo
            // ignores a movement request, but the popped entries are still consumed.
            ChangeStateTo(GetLastValidState(ENEMY_STATE.STOP,ENEMY_STATE.STOP));
            poolFX.DesactiveFX(goStunFX);
        }
        else
        {
            currentStunned += Time.deltaTime;
        }
    }

    /// <summary>
    /// Clearing enemyPoisoned also stops recursiveDamagePoison on its next tick.
    /// </summary>
    public void EvaluatePoisoned()
    {
        if (currentPoisoned > timePoisoned)
        {
            enemyPoisoned = false;
            currentPoisoned = 0;
            timePoisoned = 0;
            lightMapColor.DesactivateState(LightMapColor.COLOR_STATE.POISONED);
        }
        else
        {
            currentPoisoned += Time.deltaTime;
        }
    }

    /// <summary>
    /// Undoes the ActivateFrozen calls made by damageIce once the accumulated freeze time has
    /// passed.
    /// </summary>
    public void evaluateFrozen()
    {
        if (enemyfrozen)
        {
            if (currentFrozen > timeFrozen)
            {
                enemyfrozen = false;
                currentFrozen = 0;
                timeFrozen = 0;
                if (animationController != null)
                {
                    animationController.DesactivateFrozen();
                }
                if (moveController != null)
                {
                    moveController.DesactivateFrozen();
                }
                lightMapColor.DesactivateState(LightMapColor.COLOR_STATE.FROZEN);
            }
            else
            {
                currentFrozen += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Guarded by enemyDeath, so a second DEAD request changes nothing. ChangeStateTo still pushes
    /// the current state again in that case. The handler awards experience as level points and
    /// drops gold, but it does not deactivate the enemy.
    /// </summary>
    public virtual void ChangeStateToDead(ENEMY_STATE newState)
    {
        if (!enemyDeath)
        {

            enemyDeath = true;

            // The achievement is checked on each enemy death that passes the guard.
            AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_EASYTRIGGER");

            enemyInfo = GetComponent<EnemyInfo>();

            lastDrop = enemyInfo.drop;
            lastSouls = enemyInfo.souls;
            lastExperience = enemyInfo.experience;

            soundController.PlayGroupRandom(1, 1f);
            soundController.StopBag(0);

            LevelController.GetInstance().AddPoints(lastExperience); 
            lastDrop.dropGold(this.transform);
            // State is set only after the rewards, so everything above runs while the enemy is
            // still in its previous state.
            state = newState;
        }
    }
    /// <summary>
    /// Releases the stun effect, then runs the teardown in a coroutine after a zero-second wait.
    /// </summary>
    public virtual void ChangeStateToDestroy(ENEMY_STATE newState)
    {
        poolFX.DesactiveFX(goStunFX);
        StartCoroutine(WaitForDestroy(0));
        soundController.StopBag(0);
        state = newState;
    }
    /// <summary>
    /// Plays the death effect and animates the souls captured at death. It then tells
    /// LevelController the enemy is gone, removes the visor and returns the enemy to the pool.
    /// Passing activeFX as false skips only the effects.
    /// </summary>
    public virtual IEnumerator WaitForDestroy(float time, bool activeFX = true)
    {
        yield return new WaitForSeconds(time);
        if (poolFX != null && activeFX)
        {
            poolFX.Play(PoolFX.FX_TYPE.FATALITY_DEAD, transform.position, true);
            if (CounterFXEffect.Instance != null)
            {
                CounterFXEffect.Instance.AnimateSouls(CounterFXEffect.TYPE.FX_ECTOPLASM, transform.position, lastSouls);
            }
        }
        LevelController.GetInstance().destroyedEnemy(this.gameObject);
        if (visorScript != null)
        {
            visorScript.ForceDestroy();
        }
        DesactiveEnemy();
    }

    /// <summary>
    /// Resets every per-life value to its spawn state so the object can be reused. The final
    /// SetActive(false) also stops any coroutines still running on it, such as poison ticks and
    /// delayed state changes.
    /// </summary>
    public virtual void DesactiveEnemy()
    {
        instantDamagePoster = null;
        state = ENEMY_STATE.MOVING_IN_LINE;
        this.health = this.initHealth;
        this.healthVisor = healthVisorInit;
        this.healthShield = healthShieldInit;
        enemyInfo = GetComponent<EnemyInfo>();
        enemyInfo.souls = this.soulsInit;
        currentFrozen = 0;
        currentPoisoned = 0;
        currentStunned = 0;
        currentTimeCoverStaticTime = 0;
        enemyfrozen = false;
        enemyPoisoned = false;
        enemyStunned = false;
        enemyDeath = false;
        barricadeLogic = null;
        stackBackState.Clear();
        // The reseeded stack makes GetLastValidState return MOVING_IN_LINE on the next life, even
        // before any transition is pushed.
        stackBackState.Push(EnemyIAController.ENEMY_STATE.MOVING_IN_LINE);
        stageInfo.AddToEnemyDesactiveCache(gameObject);
        if (visorScript != null)
        {
            visorScript.Init();
        }

        if(shieldEjectScript != null)
        {
            shieldEjectScript.Init();
        }

        lightMapColor.DesactivateState(LightMapColor.COLOR_STATE.FROZEN);
        lightMapColor.DesactivateState(LightMapColor.COLOR_STATE.POISONED);
        this.lifeBar.SetLifeBar(0, initHealth);
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// The enemy is moved 1000 units down so it is out of view while its sound plays. After 0.2
    /// seconds DestroyFinishEnemy removes it. This path gives no points or drops.
    /// </summary>
    public virtual void ChangeStateToFinishPath(ENEMY_STATE newState)
    {
        soundController.PlayGroupRandom(2, 1f);
        soundController.StopBag(0);
        transform.position = Vector3.down * 1000;
        state = newState;
        // Invoke looks the method up by name, so renaming DestroyFinishEnemy silently breaks this
        // call.
        Invoke("DestroyFinishEnemy", 0.2f);

    }

    private void DestroyFinishEnemy()
    {
        LevelController.GetInstance().destroyedEnemy(this.gameObject);
        DesactiveEnemy();
    }

    public virtual void ChangeStateToHit(ENEMY_STATE newState)
    {
        // The stack top is still the state before the hit. Coming out of COVER_STATIC_MOVE, the
        // special-move timer restarts.
        if (GetLastState() == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
        {
            currentTimeSpecialMove = 0f;
        }
        state = newState;
        soundController.StopBag(0);
    }

    public virtual void ChangeStateToHitCritical(ENEMY_STATE newState)
    {
        if (GetLastState() == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
        {
            currentTimeSpecialMove = 0f;
        }
        state = newState;
        soundController.StopBag(0);
    }

    /// <summary>
    /// newState is ignored. The enemy goes straight to DESTROY_OBSTACLE, so ChangeStateTo pushes
    /// DESTROY_OBSTACLE rather than IN_BARRICADE. AttackBarricade is handed to the animation
    /// controller as its action.
    /// </summary>
    public virtual void ChangeStateToInBarricade(ENEMY_STATE newState)
    {
        animationController.setAction(AttackBarricade);
        state = ENEMY_STATE.DESTROY_OBSTACLE;
        soundController.StopBag(0);
    }

    public virtual void ChangeStateToDestroyObstacle(ENEMY_STATE newState)
    {
        animationController.setAction(AttackBarricade);
        state = newState;
        soundController.StopBag(0);
    }

    public virtual void ChangeStateToExitBarricade(ENEMY_STATE newState)
    {
        // State is set directly, so no handler for the resumed state runs. Example: the stack
        // [MOVING_IN_LINE, MOVING, DESTROY_OBSTACLE] gives MOVING.
        state = GetLastValidState(EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE, EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY);
    }

    /// <summary>
    /// Leaving SPECIAL_MOVE restarts the moving timer, which sets up the MOVING and SPECIAL_MOVE
    /// cycle in evaluateState. A MOVING request made while attacking an obstacle keeps
    /// DESTROY_OBSTACLE.
    /// </summary>
    public virtual void ChangeStateToMoving(ENEMY_STATE newState)
    {
        if (state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
        {
            this.currentTimeMoving = 0;
        }
        else if (state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE)
        {
            newState = ENEMY_STATE.DESTROY_OBSTACLE;
        }
        this.state = newState;
    }
    public virtual void ChangeStateToSpecialMove(ENEMY_STATE newState)
    {
        if (state != EnemyIAController.ENEMY_STATE.STUN)
        {
            this.currentTimeSpecialMove = 0;
        }
        else
        {
            // Coming from STUN, the timer starts full. Example: with both values at 2,
            // evaluateState sees 2 > 2 as false on the first frame, adds deltaTime, and switches
            // to MOVING on the frame after.
            this.currentTimeSpecialMove = timeSpecialMove;
        }
        soundController.StopBag(0);
        this.state = newState;
    }
    public virtual void ChangeStateToMoveInLine(ENEMY_STATE newState)
    {
        // Leaving MOVING clears both cycle timers, so a later MOVING phase starts fresh.
        if (state == EnemyIAController.ENEMY_STATE.MOVING)
        {
            this.currentTimeMoving = 0;
            this.currentTimeSpecialMove = 0;
        }
        this.state = newState;
    }

    public virtual void ChangeStateToWaitFrontEnemy(ENEMY_STATE newState)    
    {
        moveController.WaitRutine();
        if (soundController != null)
        {
            soundController.StopBag(0);
        }
        this.state = newState;
        
    }
    /// <summary>
    /// The target state is computed now, when the coroutine is created, and not when the delay
    /// ends. Because ChangeStateTo has not yet pushed COVER_MOVE, the previous state is popped.
    /// Example: [MOVING_IN_LINE, MOVING] pops MOVING, COVER_MOVE is then pushed, and after
    /// timeSpecialMove seconds MOVING is requested.
    /// </summary>
    public virtual void ChangeStateToCoverMove(ENEMY_STATE newState)
    {
        state = newState;
        soundController.StopBag(0);
        // StartCoroutine cannot run on an inactive GameObject, so the delayed return is started
        // only while the enemy is active.
        if (gameObject.activeSelf)
        {
            StartCoroutine(ChangeStateCoroutine(timeSpecialMove, GetLastValidState(EnemyIAController.ENEMY_STATE.STOP, EnemyIAController.ENEMY_STATE.STOP)));
        }

    }

    public virtual void ChangeStateToStun(ENEMY_STATE newState)
    {
        soundController.StopBag(0);
        state = newState;
    }

    /// <summary>
    /// Static cover alternates two phases. This one lasts timeSpecialMove seconds and then returns
    /// to COVER_STATIC_IDDLE, and evaluateState decides when the next move phase or the exit comes.
    /// </summary>
    public virtual void ChangeStateToCoverStaticMove(ENEMY_STATE newState)
    {
        state = newState;
        soundController.StopBag(0);
        currentTimeCoverStaticIddle = 0;
        if (gameObject.activeSelf)
        {
            StartCoroutine(ChangeStateCoroutine(timeSpecialMove, ENEMY_STATE.COVER_STATIC_IDDLE));
        }
    }

    public virtual void ChangeStateToCoverStaticIddle(ENEMY_STATE newState)
    {
        state = newState;
        soundController.StopBag(0);
    }


    public virtual void ChangeStateToDeflect(ENEMY_STATE newState)
    {
        state = newState;
        soundController.StopBag(0);
    }

    /// <summary>
    /// Both the Fatality and FatalityHielo children must exist, because each lookup is chained
    /// directly. The null check covers only a missing FatalityIce component. After 5 seconds the
    /// ice explodes and DESTROY is requested. This handler does not run ChangeStateToDead's rewards
    /// itself.
    /// </summary>
    public virtual void ChangeStateToFrozenDead(ENEMY_STATE newState)
    {
        FatalityIce ice =  transform.FindChild("Fatality").FindChild("FatalityHielo").
                    GetComponent<FatalityIce>();
        if (ice != null)
        {
            ice.ActiveFatality(this);
        }
        state = newState;
        StartCoroutine(ChangeStateCoroutine(5f, ENEMY_STATE.DESTROY, delegate{ 
            if(ice != null){
                ice.Explode();
            }
        })); 
    }

    public virtual void ChangeStateToInfinitySpecialMove(ENEMY_STATE newState)
    {
        this.currentTimeSpecialMove = 0f;
        this.state = newState;
        soundController.StopBag(0);
    }

    public virtual void ChangeStateToInfinityIddle(ENEMY_STATE newState)
    {
        // The idle timer restarts only when the enemy is coming from an INFINITY_SPECIAL_MOVE
        // phase.
        if (state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE)
        {
            this.currentTimeInfinityIddle = 0;
        }
        soundController.StopBag(0);
        this.state = newState;
    }

    /// <summary>
    /// The state change goes through ChangeStateTo, so its guards apply to the state of the enemy
    /// when the delay ends.
    /// </summary>
    public virtual IEnumerator ChangeStateCoroutine(float t, ENEMY_STATE es)
    {
        yield return new WaitForSeconds(t);
        ChangeStateTo(es);
    }

    public virtual IEnumerator ChangeStateCoroutine(float t, ENEMY_STATE es, Action action)
    {
        yield return new WaitForSeconds(t);
        // The callback runs before the state change, so in the frozen death the ice explodes
        // before the DESTROY handler deactivates the enemy.
        action();
        ChangeStateTo(es);
    }

    /// <summary>
    /// DEAD, DESTROY, FINISH_PATH and FROZEN_DEAD are always handled. Every other state is ignored
    /// once IsDeadDestroyedOrFrozen is true, which includes STOP. States without a branch here,
    /// such as RUN or INVOKE, change nothing and push nothing. The pushed value is state after the
    /// handler, which can differ from newState, as with IN_BARRICADE becoming DESTROY_OBSTACLE.
    /// </summary>
    public virtual void ChangeStateTo(ENEMY_STATE newState)
    {
        if (newState == EnemyIAController.ENEMY_STATE.DEAD)
        {
            ChangeStateToDead(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.DESTROY)
        {
            ChangeStateToDestroy(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.FINISH_PATH)
        {
            ChangeStateToFinishPath(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.HIT && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToHit(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.HIT_CRITICAL && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToHitCritical(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.IN_BARRICADE && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToInBarricade(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.EXIT_BARRICADE && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToExitBarricade(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.MOVING && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToMoving(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToSpecialMove(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.MOVING_IN_LINE && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToMoveInLine(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.WAIT_FRONT_ENEMY && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToWaitFrontEnemy(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.COVER_MOVE && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToCoverMove(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToCoverStaticMove(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToCoverStaticIddle(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToDestroyObstacle(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.FROZEN_DEAD)
        {
            ChangeStateToFrozenDead(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.STUN && !IsDeadDestroyedOrFrozen) 
        {
            ChangeStateToStun(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.DEFLECT && !IsDeadDestroyedOrFrozen) 
        {
            ChangeStateToDeflect(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToInfinitySpecialMove(newState);
            this.AddChangeState(state);
        }
        else if (newState == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE && !IsDeadDestroyedOrFrozen)
        {
            ChangeStateToInfinityIddle(newState);
            this.AddChangeState(state);
        }
    }

    /// <summary>
    /// Invoked through the animation action set when the barricade state starts. Each call deals
    /// enemyDamageCC, and it does nothing once the barricade reference has been cleared.
    /// </summary>
    public virtual void AttackBarricade()
    {
        if (barricadeLogic != null)
        {
            barricadeLogic.Attacked(enemyDamageCC);
        }
    }

    protected virtual void DestroyBarricade()
    {
        if(barricadeLogic != null)
        {
            barricadeLogic.Destroy();
        }
    }

    public void ExitFromBarricade(BarricadeLogic b)
    {
        // The reference is cleared before the transition, so any attack callback still pending
        // afterwards does nothing.
        barricadeLogic = null;
       
        ChangeStateTo(ENEMY_STATE.EXIT_BARRICADE);
    }

    void evaluateState()
    {


        // Every timer comparison below is strictly greater than its duration, and each frozen
        // frame adds only half of deltaTime. Example: with timeMoving 3, a frozen enemy leaves
        // MOVING after about 6 seconds.
        if (state == EnemyIAController.ENEMY_STATE.MOVING)
        {
            if (this.currentTimeMoving > this.timeMoving)
            {
                this.ChangeStateTo(EnemyIAController.ENEMY_STATE.SPECIAL_MOVE);
            }
            else
            {
                if (enemyfrozen)
                {
                    currentTimeMoving += Time.deltaTime / 2;
                }
                else
                {
                    currentTimeMoving += Time.deltaTime;
                }
            }
        }
        else if (state == EnemyIAController.ENEMY_STATE.SPECIAL_MOVE)
        {
            if (this.currentTimeSpecialMove > this.timeSpecialMove)
            {
                this.ChangeStateTo(EnemyIAController.ENEMY_STATE.MOVING);
            }
            else
            {
                //si esta helado tarda el doble en hacerlo
                if (enemyfrozen)
                {
                    currentTimeSpecialMove += Time.deltaTime / 2;
                }
                else
                {
                    currentTimeSpecialMove += Time.deltaTime;
                }
            }
        }
        else if (state == EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE)
        {
            // The two infinity states cycle on their own. Each one's handler resets the other's
            // timer, so the cycle continues until another request interrupts it.
            if (this.currentTimeSpecialMove > this.timeSpecialMove)
            {
                this.ChangeStateTo(EnemyIAController.ENEMY_STATE.INFINITY_IDDLE);
            }
            else
            {
                //si esta helado tarda el doble en hacerlo
                if (enemyfrozen)
                {
                    currentTimeSpecialMove += Time.deltaTime / 2;
                }
                else
                {
                    currentTimeSpecialMove += Time.deltaTime;
                }
            }
        }
        else if (state == EnemyIAController.ENEMY_STATE.INFINITY_IDDLE)
        {
            if (this.currentTimeInfinityIddle > this.timeInfinityIddle)
            {
                this.ChangeStateTo(EnemyIAController.ENEMY_STATE.INFINITY_SPECIAL_MOVE);
            }
            else
            {
                //si esta helado tarda el doble en hacerlo
                if (enemyfrozen)
                {
                    currentTimeInfinityIddle += Time.deltaTime / 2;
                }
                else
                {
                    currentTimeInfinityIddle += Time.deltaTime;
                }
            }
        }
        else if (state == EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE)
        {
            //si esta helado tarda el doble en hacerlo
            if (enemyfrozen)
            {
                // The overall cover budget advances before the checks below. It also grows during
                // COVER_STATIC_MOVE, so both phases count toward timeCoverStaticTime.
                currentTimeCoverStaticTime += Time.deltaTime / 2;
            }
            else
            {
                currentTimeCoverStaticTime += Time.deltaTime;
            }

            // A waypoint whose exit state is STOP (its cover is gone) ends static cover at once.
            if (moveController.pathEnemyInfo.wpInit.GetComponent<WayPointLogic>().exitState == EnemyIAController.ENEMY_STATE.STOP)
            {
                currentTimeCoverStaticTime = 0;
                // Both static cover states are excluded, so the enemy resumes what it did before
                // taking cover. Example: [MOVING_IN_LINE, MOVING, COVER_STATIC_MOVE,
                // COVER_STATIC_IDDLE] returns MOVING.
                ChangeStateTo(GetLastValidState(EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE, EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE));
            }
            else if (currentTimeCoverStaticTime > timeCoverStaticTime)
            {
                currentTimeCoverStaticTime = 0;
                ChangeStateTo(GetLastValidState(EnemyIAController.ENEMY_STATE.COVER_STATIC_IDDLE, EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE));
            }
            else if (currentTimeCoverStaticIddle > timeCoverStaticIddle)
            {
                // The budget is checked first, so once both limits have passed, the enemy leaves
                // cover instead of moving inside it.
                ChangeStateTo(ENEMY_STATE.COVER_STATIC_MOVE);
            }
            else
            {
                //si esta helado tarda el doble en hacerlo
                if (enemyfrozen)
                {
                    currentTimeCoverStaticIddle += Time.deltaTime / 2;
                }
                else
                {
                    currentTimeCoverStaticIddle += Time.deltaTime;
                }
            }
        }
        else if (state == EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)
        {
            // This phase counts at full speed, even while frozen.
            currentTimeCoverStaticTime += Time.deltaTime;
        }
    }

    public void ResetTimeMoving()
    {
        currentTimeMoving = 0f;
    }

    /// <summary>
    /// A repeat contact with the same barricade is ignored. A different barricade replaces the
    /// current one and restarts the attack.
    /// </summary>
    public virtual void EnterInBarricade(BarricadeLogic b)
    {
        if (this.barricadeLogic != b)
        {
            this.barricadeLogic = b;
            ChangeStateTo(ENEMY_STATE.IN_BARRICADE);
        }
    }


    bool evaluateDestroyBarricade()
    {
        return false;
    }
    /// <summary>
    /// Must run before StartPath, which hands path to the move controller.
    /// </summary>
    public virtual void InitPath(GameObject p, int n)
    {
        path = p;
        wave = n;
    }

    /// <summary>
    /// Funcion para comenzar el camino desde el principio
    /// </summary>
    public virtual void StartPath(StageInfo s)
    {
        // StartPath can run before Start, so the move controller may still need to be looked up
        // here.
        if (moveController == null)
        {
            moveController = GetComponent<MoveEnemyController>();
        }
        moveController.SetPath(path, s);
        stageInfo = s;
    }

    public virtual void damageEnemy(Damage d)
    {
        // STOP is not excluded here, unlike in IsDeadDestroyedOrFrozen, so an enemy in STOP still
        // takes damage. Damage types without a case are ignored.
        if (state != ENEMY_STATE.FROZEN_DEAD && state != ENEMY_STATE.DEAD && state != ENEMY_STATE.DESTROY)
        {
            

            switch (d.type)
            {
                case Damage.TYPE.NORMAL:
                    damageNormal(d);
                    break;
                case Damage.TYPE.ELECTRIC:
                    damageElectric(d);
                    break;
                case Damage.TYPE.EXPLOSIVE:
                    damageExplosive(d);
                    break;
                case Damage.TYPE.FIRE:
                    damageFire(d);
                    break;
                case Damage.TYPE.ICE:
                    damageIce(d);
                    break;
                case Damage.TYPE.POISON:
                    damagePoison(d);
                    break;
                case Damage.TYPE.STUN:
                    damageStun(d);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Also sets d.isWrongHit as a side effect. Example with 40 damage: resistance 0.25 gives 30;
    /// 0.75 gives 10 and marks a wrong hit; 1.5 gives -20, which is clamped to 0.
    /// </summary>
    public virtual int calculateDamageWithResistence(Damage d, float r)
    {
        int damageToMake = 0;
        d.isWrongHit = r > DamageResistence.limitResistenceDamage;
        damageToMake = (int)(d.damage * (1f - r));

        if(damageToMake < 0)
        {
            damageToMake = 0;
        }

        return damageToMake;
    }

    public virtual void damageNormal(Damage d)
    {
        int damageToMake = 0;
        damageToMake = calculateDamageWithResistence(d, resistences.normal);
        // Doubling comes after resistance: 30 resisted damage becomes 60 on a critical hit.
        if (d.IsCriticalHit())
        {
            damageToMake *= 2;
        }
        health -= damageToMake;

        lifeBar.SetLifeBar(health, initHealth);
        // The poster call also drives the HIT, HIT_CRITICAL or DEAD transition.
        calculateDamagePoster(d, damageToMake);
    }

    /// <summary>
    /// Same steps as damageNormal, using the electric resistance.
    /// </summary>
    public virtual void damageElectric(Damage d)
    {
        int damageToMake = 0;
        damageToMake = calculateDamageWithResistence(d, resistences.electric);
        if (d.IsCriticalHit())
        {
            damageToMake *= 2;
        }
        health -= damageToMake;

        lifeBar.SetLifeBar(health, initHealth);
        calculateDamagePoster(d, damageToMake);
    }

    /// <summary>
    /// Same steps as damageNormal, using the explosive resistance.
    /// </summary>
    public virtual void damageExplosive(Damage d)
    {
        int damageToMake = 0;
        damageToMake = calculateDamageWithResistence(d, resistences.explosive);
        if (d.IsCriticalHit())
        {
            damageToMake *= 2;
        }
        health -= damageToMake;

        lifeBar.SetLifeBar(health, initHealth);
        calculateDamagePoster(d, damageToMake);
    }

    /// <summary>
    /// Same steps as damageNormal, using the fire resistance.
    /// </summary>
    public virtual void damageFire(Damage d)
    {
        int damageToMake = 0;
        damageToMake = calculateDamageWithResistence(d, resistences.fire);
        if (d.IsCriticalHit())
        {
            damageToMake *= 2;
        }
        health -= damageToMake;

        lifeBar.SetLifeBar(health, initHealth);
        calculateDamagePoster(d, damageToMake);
    }

    public virtual void damageIce(Damage d)
    {
        int damageToMake = 0;
        damageToMake = calculateDamageWithResistence(d, resistences.ice);
        // The enemy freezes only when the resisted damage is at least half the raw damage, which
        // the resistance allows up to 0.5. Example with 40 raw damage: resistance 0.5 leaves 20
        // and freezes, while 0.75 leaves 10 and does not. The check runs before critical doubling
        // and without a health check.
        if ((d.damage / 2) <= damageToMake)
        {
            if (enemyfrozen)
            {
                // Further ice hits extend the freeze: 3 seconds plus 3 seconds freezes for 6
                // seconds counted from the first hit.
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
                lightMapColor.ActivateState(LightMapColor.COLOR_STATE.FROZEN);
            }
        }
        if (d.IsCriticalHit())
        {
            damageToMake *= 2;
        }
        health -= damageToMake;

        lifeBar.SetLifeBar(health, initHealth);
        calculateDamagePoster(d, damageToMake);
    }

    public virtual void damagePoison(Damage d)
    {
        int damageToMake = 0;
        damageToMake = calculateDamageWithResistence(d, resistences.poison);
        if (d.IsCriticalHit())
        {
            damageToMake *= 2;
        }
        health -= damageToMake;

        this.lifeBar.SetLifeBar(health, initHealth);
        // Poison is applied only if the hit leaves the enemy alive. Both branches still post the
        // damage.
        if (health > 0)
        {
            if ((d.damage / 2) <= damageToMake)
            {

                if (enemyPoisoned)
                {
                    // A hit while already poisoned only extends the duration, so a single tick
                    // coroutine runs at a time.
                    timePoisoned += d.timeTotalEffect;
                }
                else
                {
                    enemyPoisoned = true;
                    timePoisoned = d.timeTotalEffect;
                    d.DesactiveBowBonus();
                    if (gameObject.activeSelf)
                    {
                        // The tick coroutine can be started only while the enemy is active.
                        StartCoroutine(recursiveDamagePoison(d.timeRepeatEffect, d));
                    }
                    lightMapColor.ActivateState(LightMapColor.COLOR_STATE.POISONED);
                }
            }
            calculateDamagePoster(d, damageToMake);
        }
        else
        {
            calculateDamagePoster(d, damageToMake);
        }

    }


    /// <summary>
    /// Ticks every time seconds while enemyPoisoned stays true and reschedules itself; it ends on
    /// the first tick after EvaluatePoisoned clears the flag, the enemy dies or the object is
    /// deactivated.
    /// </summary>
    public IEnumerator recursiveDamagePoison(float time, Damage d)
    {
        yield return new WaitForSeconds(time);
        if (enemyPoisoned && health > 0)
        {
            // Ticks are never critical, and each one deals the poison-resisted d.damage again.
            d.SetCriticalFlag(false);
            int damageRecursive = calculateDamageWithResistence(d, resistences.poison);
            health -= damageRecursive;
            this.lifeBar.SetLifeBar(health, initHealth);
            calculateDamagePoster(d, damageRecursive);
            if (gameObject.activeSelf)
            {
                StartCoroutine(recursiveDamagePoison(time, d));
            }
        }
    }

    public virtual void damageStun(Damage d)
    {
        int damageToMake = 0;
        damageToMake = calculateDamageWithResistence(d, resistences.stun);
        if (d.IsCriticalHit())
        {
            damageToMake *= 2;
        }
        health -= damageToMake;

        lifeBar.SetLifeBar(health, initHealth);
        if (health > 0)
        {
            // Same half-damage threshold as ice and poison. The first qualifying hit enters STUN
            // and spawns the stun effect, and later hits only extend timeStunned.
            if ((d.damage / 2) <= damageToMake)
            {

                if (enemyStunned)
                {
                    timeStunned += d.timeTotalEffect;
                }
                else
                {
                    enemyStunned = true;
                    timeStunned = d.timeTotalEffect;
                    ChangeStateTo(EnemyIAController.ENEMY_STATE.STUN);
                    goStunFX = poolFX.Play(PoolFX.FX_TYPE.STUN_EFFECT, transform.position, false);
                }
            }
            // changeState is false here, so a surviving stunned enemy is not switched from STUN to
            // HIT by its own damage.
            calculateDamagePoster(d, damageToMake, false);
        }
        else
        {
            calculateDamagePoster(d, damageToMake);
        }
    }

    /// <summary>
    /// Body hits take the full damage with no modifier.
    /// </summary>
    public virtual void damageInBody(Damage d)
    {
        damageEnemy(d);
    }

    /// <summary>
    /// The visor loses the raw damage, but the full critical hit still reaches health through
    /// CriticalHit.
    /// </summary>
    public virtual void damageInCritical(Damage d)
    {
        if (healthVisor > 0)
        {
            healthVisor -= d.damage;
            if (healthVisor < 0f)
            {
                visorScript.Eject();
            }
        }
        CriticalHit(d);

    }

    /// <summary>
    /// Returns true when the shield did not take the hit, either because it is gone or because
    /// shieldFlag is false. In both cases health takes half damage. Example: with a shield of 50, a
    /// 30-damage hit leaves 20 shield and applies 15 raw damage before resistance.
    /// </summary>
    public virtual bool damageInHalf(Damage d, bool shieldFlag)
    {
        bool result = false;
        if (healthShield > 0 && shieldFlag)
        {
            animationController.HitInShield();
            healthShield -= d.damage;
            if (IsShieldBroken)
            {
                soundController.Play(3, 0);
                shieldEjectScript.EjectBroken(false);
            }

            HalfHit(d);
        }
        else
        {
            result = true;
            HalfHit(d);
        }
        return result;
    }

    /// <summary>
    /// The critical flag makes the per-type damage methods double the result and makes the poster
    /// show a critical hit.
    /// </summary>
    public virtual void CriticalHit(Damage d)
    {
        Damage damageCritical = d;
        damageCritical.SetCriticalFlag(true);
        damageEnemy(damageCritical);
    }

    /// <summary>
    /// Halves the raw damage before resistance. For example, 30 becomes 15, and 30 percent
    /// resistance then leaves 10.
    /// </summary>
    public virtual void HalfHit(Damage d)
    {
        Damage halfDamage = d;
        halfDamage.damage /= 2;

        damageEnemy(halfDamage);
    }

    public virtual void calculateDamagePoster(Damage d, int dTotal)
    {
        calculateDamagePoster(d, dTotal, true);
    }

    /// <summary>
    /// Picks the poster type from the critical flag and from whether health reached zero. While the
    /// enemy is already in HIT or HIT_CRITICAL, only a kill changes its state. Otherwise a normal
    /// hit goes to HIT unless it is wrong and not from a tower, and a critical hit goes to
    /// HIT_CRITICAL. Example: a killing critical hit yields DEAD_CRITICAL and requests DEAD.
    /// </summary>
    public virtual void calculateDamagePoster(Damage d, int dTotal, bool changeState)
    {
        PointsCartel.TypePoints typePointCartel = PointsCartel.TypePoints.NORMAL;
        if (d.IsCriticalHit())
        {
            typePointCartel = PointsCartel.TypePoints.CRITICAL;
        }
        if (health <= 0)
        {
            if (typePointCartel == PointsCartel.TypePoints.CRITICAL)
            {
                typePointCartel = PointsCartel.TypePoints.DEAD_CRITICAL;
            }
            else
            {
                typePointCartel = PointsCartel.TypePoints.DEAD;
            }
            if (animationController != null)
            {
                animationController.SetTypeOfDead(d.type);
            }

            // Records the time of death and the damage's origin whenever a hit leaves health at or
            // below zero.
            CacheDeathCounter.AddEnemyDeath(Time.time, d.originDamage);

        }
        if(changeState)
        {
            if (!IsDeadDestroyedOrFrozen)
            {
                if (state == ENEMY_STATE.HIT || state == ENEMY_STATE.HIT_CRITICAL)
                {
                    if (typePointCartel == PointsCartel.TypePoints.DEAD || typePointCartel == PointsCartel.TypePoints.DEAD_CRITICAL)
                    {
                        ChangeStateTo(ENEMY_STATE.DEAD);
                    }
                }
                else
                {
                    if (typePointCartel == PointsCartel.TypePoints.NORMAL)
                    {
                        if (d.isTowerAttack)
                        {
                            animationController.HitFromTower();
                            ChangeStateTo(ENEMY_STATE.HIT);
                        }
                        else if (!d.isWrongHit)
                        {
                            ChangeStateTo(ENEMY_STATE.HIT);
                        }


                    }
                    else if (typePointCartel == PointsCartel.TypePoints.CRITICAL)
                    {
                        ChangeStateTo(ENEMY_STATE.HIT_CRITICAL);
                    }
                    else if (typePointCartel == PointsCartel.TypePoints.DEAD || typePointCartel == PointsCartel.TypePoints.DEAD_CRITICAL)
                    {
                        ChangeStateTo(ENEMY_STATE.DEAD);
                    }
                }
            }
        }

        //instant Cartel
        if (instantDamagePoster == null || instantDamagePoster.activeSelf == false)
        {
            instantDamagePoster = null;
            SearchDesactivePoster();
            if (instantDamagePoster == null)
            {
                // When the pool has no free poster, a new one is created under the pool parent, so
                // the pool grows and can reuse it later.
                instantDamagePoster = (GameObject)Instantiate(PointCartelObject);
                instantDamagePoster.transform.parent = parentPointCartePool;
            }


            instantDamagePoster.GetComponent<PointsCartel>().setInfo(dTotal, lifeBar.transform.position, typePointCartel);
            instantDamagePoster.GetComponent<PointsCartel>().init();
        }
        else
        {
            instantDamagePoster.GetComponent<PointsCartel>().setAddInfo(dTotal, typePointCartel);
        }
    }

    protected void SearchDesactivePoster()
    {
        // Takes the first inactive child and activates it. The loop keeps running but takes no
        // more, because the field is no longer null.
        foreach (Transform poster in parentPointCartePool)
        {

            if (instantDamagePoster == null && !poster.gameObject.activeSelf)
            {
                instantDamagePoster = poster.gameObject;
                instantDamagePoster.SetActive(true);
            }

        }
    }

    /// <summary>
    /// percF is a fraction of the capped health, and the result is clamped to initHealth. Example:
    /// with initHealth 200 and health 150, 0.5 gives 250, which is clamped to 200.
    /// </summary>
    public void RestoreHealt(float percF) 
    {
        health += initHealth*percF;
        if (health > initHealth)
             health = initHealth;
        lifeBar.SetLifeBar(health, initHealth);
    }

    public int StoleLife(float percLifeStolen)
    {
        // The amount is a fraction of current health, truncated: health 75 with 0.1 gives 7,
        // leaving 68. The amount is returned to the caller.
        int dmg = (int)(health * percLifeStolen);
        health -= dmg;
        lifeBar.SetLifeBar(health, initHealth);
        poolFX.Play(PoolFX.FX_TYPE.LIFE_STEAL_HIT, transform.position, true);
        ChangeStateTo(ENEMY_STATE.HIT);
        return dmg;
    }

    public virtual void StoleSoul(float fGenerate, float fStolen)
    {   
        poolFX.Play(PoolFX.FX_TYPE.FATALITY_DEAD, transform.position, true);
        EnemyInfo info = GetComponent<EnemyInfo>();
        // Both products truncate, so 9 souls with 0.5 gives 4 stolen and leaves 4. DesactiveEnemy
        // restores the original count for the next life.
        int stolenSouls = (int)(info.souls * fStolen);
        info.souls = (int) (info.souls * (1f -fStolen));
        
        ChangeStateTo(ENEMY_STATE.HIT);
        CounterFXEffect.Instance.AnimateSouls(CounterFXEffect.TYPE.FX_ECTOPLASM, transform.position, stolenSouls);
    }

    public string GetClass()
    {
        // Example: MEDIUM_SAMURAI returns MEDIUM and FINAL_BOSS returns FINAL.
        return this.type.ToString().Split('_')[0];
    }
}
