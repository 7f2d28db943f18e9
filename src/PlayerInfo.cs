/*
 * Game HUD showing ectoplasm, life, lost enemies, the current wave and coins. It reads from the
 * controllers given to SetControllers, which must be called before Init, since Init uses the level
 * and stage controllers directly. Init also turns the ectoplasm and life effect positions into
 * screen points for the counter effects. Gameplay code calls the Notify methods to refresh single
 * labels and play particles, and calls UpdateState to refresh life and the wave and enemy counts.
 */
using UnityEngine;

public class PlayerInfo : SGImage
{

    /*--------------------Controllers-------------------*/
    CharacterIAController characterController;
    LevelController levelController;
    StageInfo stageInfoController;
    /*--------------------------------------------------*/

    /*--------------------Buttons-----------------------*/
    public SGLabel ectoPlasmLabel;
    public SGLabel lifeLabel;
    public SGLabel enemysLabel;
    public SGLabel wavesLabel;
    public SGLabel coinsLabel;
    public SGImage enemyPassedImage;
    public Texture2D enemyPassedCompleteTexture;
    public Texture2D enemyPassedMediumTexture;
    public Texture2D enemyPassedLimitTexture;
    /*--------------------------------------------------*/

    /*--------------------Particles---------------------*/
    public ParticleSystem ectoplasmUpEffect;
    public ParticleSystem coinsUpEffect;
    public ParticleSystem shieldEffect;
    public ParticleSystem lifeEffect;
    /*--------------------------------------------------*/

    int currentEnemyPassed = 0; //Used for snd feedback
    string soundEnemyPassed = "GUI_EnemyPassed";

    /// <summary>
    /// The first refresh of life and of waves calls SetText with a different second argument than
    /// later refreshes do.
    /// </summary>
    bool firstLoadLife = true;
    bool firstLoadWaves = true;

    void Awake()
    {
        useGUILayout = false;
    }

    /// <summary>
    /// Drops every reference held by this HUD when it is destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        characterController = null;
        levelController = null;
        stageInfoController = null;

        ectoPlasmLabel = null;
        lifeLabel = null;
        enemysLabel = null;
        wavesLabel = null;
        coinsLabel = null;

        enemyPassedImage = null;

        enemyPassedCompleteTexture = null;
        enemyPassedMediumTexture = null;
        enemyPassedLimitTexture = null;

        ectoplasmUpEffect = null;
        coinsUpEffect = null;
        shieldEffect = null;
        lifeEffect = null;

        soundEnemyPassed = null;
    }

    public override void Init()
    {
        UpdateState();
        base.Init();

        // The ectoplasm target is the effect's first child, not the effect itself. Both points are
        // passed on with a depth of 15.
        Vector2 cTpos = SGObject.sgController.camera.WorldToScreenPoint(ectoplasmUpEffect.transform.GetChild(0).position);
        Vector2 lTpos = SGObject.sgController.camera.WorldToScreenPoint(lifeEffect.transform.position);

        CounterFXEffect.Instance.SetGUIPosition(CounterFXEffect.TYPE.FX_ECTOPLASM, new Vector3(cTpos.x, cTpos.y, 15f));
        CounterFXEffect.Instance.SetGUIPosition(CounterFXEffect.TYPE.FX_LIFE, new Vector3(lTpos.x, lTpos.y, 15f));

        coinsLabel.SetText(levelController.GetLevelMoney().ToString());
        // The wave is shown 1-based: currentWave 0 of 5 waves reads "1/5".
        wavesLabel.SetText((stageInfoController.currentWave + 1).ToString() + "/" + stageInfoController.waves.Count);
        enemysLabel.SetText(levelController.getActualLostEnemys().ToString() + "/" + levelController.getMaxLostEnemys().ToString());
        lifeLabel.SetText(GameController.GetInstance().GetHealthCharacter());
    }

    public void UpdateState()
    {
        // The life label is only refreshed once a character controller has been set.
        if (characterController != null)
        {
            if (firstLoadLife)
            {
                lifeLabel.SetText(GameController.GetInstance().GetHealthCharacter(), true);
                firstLoadLife = false;
            }
            else
                UpdateLifeGUI();
        }
            

        if (levelController != null)
        {
            UpdateEnemyPassed();

            if (firstLoadWaves)
            {
                wavesLabel.SetText((stageInfoController.currentWave + 1).ToString() + "/" + stageInfoController.waves.Count);
                enemysLabel.SetText(levelController.getActualLostEnemys().ToString() + "/" + levelController.getMaxLostEnemys().ToString());
                firstLoadWaves = false;
            }
            else
            {
                wavesLabel.SetText((stageInfoController.currentWave + 1).ToString() + "/" + stageInfoController.waves.Count, false);
                enemysLabel.SetText(levelController.getActualLostEnemys().ToString() + "/" + levelController.getMaxLostEnemys().ToString(), false);
            }
        }
    }



    /// <summary>
    /// total replaces the label text, and the particle burst only plays when sum is true.
    /// </summary>
    public void NotifySoulsChange(int total, bool sum)
    {

        ectoPlasmLabel.SetText(total.ToString(), true);
        if(sum) ectoplasmUpEffect.Play();
    }

    public void NotifyCoinsChange()
    {
        coinsLabel.SetText(levelController.GetLevelMoney().ToString(), false);
        coinsUpEffect.Play();
    }

    public void NotifyShieldChange()
    {
        shieldEffect.Play();
    }

    public void NotifyQuitLife()
    {
        lifeEffect.Play();
    }

    public void UpdateLifeGUI()
    {
        // Health is truncated to int, then clamped at 0: −3.7 becomes −3, then 0.
        int life = (int)characterController.health;
        if (life <= 0) life = 0;

        lifeLabel.SetText(life, false);
    }

    public void SetControllers(CharacterIAController ciacontroller, LevelController scontroller, StageInfo sicontroller)
    {
        characterController = ciacontroller;
        levelController = scontroller;
        stageInfoController = sicontroller;
    }

    void UpdateEnemyPassed()
    {
        if (currentEnemyPassed != levelController.getActualLostEnemys())
        {
            currentEnemyPassed = levelController.getActualLostEnemys();
            // Share of allowed losses still left, as a percentage. Example: 4 lost of 10 gives 60,
            // so the sound plays and the medium texture is used. Above 66 the complete texture is
            // used, above 33 the medium one, and otherwise the limit one.
            float rating = (1.0f - (float)currentEnemyPassed / (float)levelController.getMaxLostEnemys()) * 100.0f;
            if (rating <= 99f)
                SoundPool.PlaySound(soundEnemyPassed, SoundPool.SoundType.GUI);
            if (rating > 66f)
                enemyPassedImage.SetImageTexture(enemyPassedCompleteTexture);
            else if (rating > 33f)
                enemyPassedImage.SetImageTexture(enemyPassedMediumTexture);
            else
                enemyPassedImage.SetImageTexture(enemyPassedLimitTexture);
            
        }
    }
}
