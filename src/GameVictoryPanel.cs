using System.Collections;
using UnityEngine;

/// <summary>
/// Victory panel: slides in, then in turn shows the stars, counts up the score and coins, and fills
/// the level bar; continue works after a clamped one-second wait.
/// </summary>
public class GameVictoryPanel : SGButton
{
    /// <summary>
    /// A quien le pertenece esta pantalla
    /// </summary>
    private GameGUI mainGuiController;
    /// <summary>
    /// Estrellas obtenidas
    /// </summary>
    public SGImage[] starImages;
    /// <summary>
    /// Etiqueta de las monedas totales
    /// </summary>
    public SGLabel totalCoinsLabel;
    /// <summary>
    /// Etiqueta de la puntuación máxima
    /// </summary>
    public SGLabel scoreLabel;
    /// <summary>
    /// Imagen destello que indica que el jugador ha conseguido la mejor puntuación del nivel en curso
    /// </summary>
    public SGImage scoreRecordImage;
    /// <summary>
    /// Etiqueta de las monedas obtenidas en la victoria
    /// </summary>
    public SGLabel collectedCoinsLabel;
    /// <summary>
    /// Etiqueta de nivel del jugador
    /// </summary>
    public SGLabel playerLevelLabel;

    /// <summary>
    /// Barra que representa el nivel de jugador
    /// </summary>
    public SGImage playerLevelBar;
    /// <summary>
    /// Barra que representa la posición del nivel del jugador en el total del juego
    /// </summary>
    public SGImage totalPlayerLevelBar;
    /// <summary>
    /// Imagen que indica que el jugador ha subido de nivel
    /// </summary>
    public SGImage playerLevelUpImage;

    /// <summary>
    /// Etiqueta de la dificultad
    /// </summary>
    public SGLabel difficultyLabel;

    /// <summary>
    /// Pulsa aqui para continuar
    /// </summary>
    public SGButton continueButton;

    /// <summary>
    /// Etiqueta que menciona el máximo de nivel
    /// </summary>
    public SGLabel maximumLevelLabel;

    /// <summary>
    /// Estrellas obtenidas en la victoria a mostrar
    /// </summary>
    private int stars;
    /// <summary>
    /// Monedas totales a mostrar
    /// </summary>
    private int totalCoins;
    /// <summary>
    /// Monedas obtenidas a mostrar
    /// </summary>
    private int winCoins;

    /// <summary>
    /// Puntuación conseguida por el jugador en el nivel
    /// </summary>
    private int score;
    /// <summary>
    /// Mejor puntuación que ha conseguido el jugador en el nivel
    /// </summary>
    private int bestScore;
    /// <summary>
    /// Nivel del jugador antes de la victoria
    /// </summary>
    private float oldLevel;

    /// <summary>
    /// Nivel del jugador después de la victoria
    /// </summary>
    private float newLevel;
    /// <summary>
    /// ¿Ha conseguido una puntuación récord el jugador?
    /// </summary>
    private bool scoreRecord;
    /// <summary>
    /// ¿Ha subido de nivel el jugador?
    /// </summary>
    private bool levelUp;
    
    /// <summary>
    /// Animacion de entrada
    /// </summary>
    private SGMoveAnimation moveIn;
    /// <summary>
    /// Animacion de salida
    /// </summary>
    private SGMoveAnimation moveOut;
    /// <summary>
    /// ¿Está escondiendo este panel ahora mismo?
    /// </summary>
    private bool isHiding;
    /// <summary>
    /// Monitor que ordena ocultar este panel
    /// </summary>
    private int hideMonitor;

    /// <summary>
    /// Efecto de subida de nivel
    /// </summary>
    public ParticleSystem levelUpEffect;

    /// <summary>
    /// Tiempo necesario para mostrar toda la puntuación en pantalla
    /// </summary>
    public float timeRecolectedScore = 2;

    /// <summary>
    /// Tiempo necesario para recolectar todas las monedas de la pantalla
    /// </summary>
    public float timeRecolectedCoins = 2;

    /// <summary>
    /// Tiempo que tarda en difuminarse el sonido de las monedas
    /// </summary>
    private float fadeOutTime = 0.2f;

    /// <summary>
    /// Sonido de monedas
    /// </summary>
    private string moneySoundName = "GUI_CoinsCollect";
    /// <summary>
    /// Sonido de monedas a cantar
    /// </summary>
    private string moneySoundLoopName = "GUI_CoinsCollectLoop";
    /// <summary>
    /// Sonido cuando entran los niveles del jugador
    /// </summary>
    private string levelUpBarSoundName = "GUI_LevelProgressBar";
    /// <summary>
    /// Sonido en bucle mientras avanza la barra de nivel
    /// </summary>
    private string levelUpBarSoundNameLoop = "GUI_LevelProgressBarLoop";
    /// <summary>
    /// Sonido cuando entran las estrellas en escena
    /// </summary>
    private string starsWinSoundName = "GUI_WinStar";
    /// <summary>
    /// Sonido cuando entra el cartel de puntuación
    /// </summary>
    private string levelUpRecordSoundName = "GUI_LevelUpRecord";
    /// <summary>
    /// Sonido de continuar
    /// </summary>
    private string continueButtonClickSound = "GUI_Go";
    /// <summary>
    /// Sonido de victoria
    /// </summary>
    private string winLevelSound = "GUI_Victory";

    /// <summary>
    /// A no-op start keeps moveOut's end action safe before continue is pressed.
    /// </summary>
    private System.Action hideAction = () => { };
    /// <summary>
    /// ¿Está el panel realizando la animación de entrada/salida?
    /// </summary>
    private bool isMoving = true;

    private void Awake()
    {
        //Que no avise, le viene bien que la pantalla se mueva
        this.useGUILayout = false;
    }

    /// <summary>
    /// Inicializa el panel
    /// </summary>
    public override void Init()
    {
        if (!properties.initialized)
        {
            //Animación de entrada del panel
            moveIn = (SGMoveAnimation)SGAnimation.GetAnimation(FindChild<SGImage>("0_box_GameVictory").gameObject, "movein");
            // The continue delay and the count-up start together, so continue can cut the count-up
            // short; each loop stops once isHiding is set.
            moveIn.endAnimationAction = () =>
            {
                StartCoroutine(WaitToReleasePanel());
                //Dar monedas al finalizar
                ChargeValues();
            };
            //Animación de salida del panel
            moveOut = (SGMoveAnimation)SGAnimation.GetAnimation(FindChild<SGImage>("0_box_GameVictory").gameObject, "moveout");
            // isMoving is never cleared after moveOut, so no further presses are taken on this
            // instance after hiding.
            moveOut.endAnimationAction = () =>
            {
                //Cumolocación de Acción a realizar cuando se acabe el movimiento
                if (hideAction != null)
                    hideAction();
            };
            //Inicia el estado del botón
            base.Init();
            //Añade la acción a ejecutar
            OnClickAction = continueButton.OnClickAction = (eventDown, eventUp) =>
            {
                // Both the panel and the continue button share this handler, so a tap anywhere
                // continues.
                if (!isMoving && !isHiding)
                {
                    SoundPool.PlaySound(continueButtonClickSound, SoundPool.SoundType.NO_REPEAT);
                    SetDisabled(true);
                    //Accion al ocultarse
                    hideAction = () => mainGuiController.NotifyEndGameVictoryMessage();
                    //Ocultar Panel
                    HidePanel();
                }
            };
            //Lo oculta hasta que se requiera
            properties.canShow = false;
        }
    }

    /// <summary>
    /// Muestra el panel de victoria
    /// </summary>
    public void ShowPanel(GameGUI gui, int stars, int winCoins, int totalCoins, int score, int bestScore, float oldLevel, float newLevel, GameController.DIFFICULT difficulty)
    {
        // The controller is stored only on the first show.
        if (!properties.initialized)
        {
            mainGuiController = gui;
            Init();
        }

        switch (difficulty)
        {
            case GameController.DIFFICULT.EASY:
                difficultyLabel.SetText(Lang.getText("GAME_DIFFICULTY_EASY"));
                break;
            case GameController.DIFFICULT.MEDIUM:
                difficultyLabel.SetText(Lang.getText("GAME_DIFFICULTY_MEDIUM"));
                break;
            case GameController.DIFFICULT.HARD:
                difficultyLabel.SetText(Lang.getText("GAME_DIFFICULTY_HARD"));
                break;
        }

        properties.canShow = true;
        isHiding = false;

        this.stars = stars;
        this.winCoins = winCoins;
        this.totalCoins = totalCoins;

        this.score = score;
        this.bestScore = bestScore;
        this.oldLevel = oldLevel;
        this.newLevel = newLevel;

        // Floor of the fractional level is the integer level. At max level, the bar left from the
        // previous show stays and the progress fill is skipped.
        if (!GameController.GetInstance().IsMaxLevel(Mathf.FloorToInt(oldLevel)))
        {
            SetLevel(oldLevel);
            maximumLevelLabel.properties.canShow = false;
            maximumLevelLabel.Hide();
        }
        else
        {
            maximumLevelLabel.SetText(Lang.getText("GAMEVICTORY_MAXLEVEL"));

            totalPlayerLevelBar.properties.canShow = false;
            totalPlayerLevelBar.Hide();
        }
        totalCoinsLabel.SetText(totalCoins);
        collectedCoinsLabel.SetText(0);

        //Activar los objetos indicados
        Show();

        // Assumes exactly three star images; stars above 3 would go out of range in
        // ChargeValuesThread.
        starImages[0].Hide();
        starImages[1].Hide();
        starImages[2].Hide();
        scoreRecordImage.Hide();
        playerLevelUpImage.Hide();

        // Reset for each show because both flags fire at most once per show.
        levelUp = false;
        scoreRecord = false;

        //Inicio de animacion de victoria
        moveIn.PrepareAnimation();
        moveIn.PlayAnimation();

        SoundPool.PlaySound(winLevelSound, SoundPool.SoundType.MUSIC_ONE);
    }

    public void HidePanel()
    {
        isHiding = true;
        // Set again so presses are blocked while sliding out.
        isMoving = true;
        //Inicio de animacion de ocultado
        moveOut.PrepareAnimation();
        moveOut.PlayAnimation();
    }

    /// <summary>
    /// Carga los valores de monedas y experiencia necesarios
    /// </summary>
    private void ChargeValues()
    {
        StartCoroutine(ChargeValuesThread());
    }

    /// <summary>
    /// Cargador de estrellas, puntuación, monedas y nivel en pantalla
    /// </summary>
    private IEnumerator ChargeValuesThread()
    {
        //Iniciar puntuacion
        for (int i = 0; i < stars; i++)
        {
            //Animar la estrella pertinente
            starImages[i].Show();
            SoundPool.PlaySound(starsWinSoundName, SoundPool.SoundType.NO_REPEAT);
            // Each star waits 0.65 s before the next, so three stars take about 2 s.
            yield return StartCoroutine(SGTime.WaitForSeconds(0.65f));
        }

        //Probar logros
        AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_WALKOFFAME");
		AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_STEADY_HANDED");

        yield return StartCoroutine(SGTime.WaitForSeconds(0.7f));

        scoreLabel.SetText(0);

        //¿Cuanto tiempo tenemos que esperar tras cada actualizacion?
        float timeStep = timeRecolectedScore / (20.0f);
        //¿Cuanto llevamos esperado? es un porcentajes de 0 a 1
        float timeStepAcumulate = 0.0f;
        int shownScore = 0;
        while (timeStepAcumulate < 1.0f)
        {
            //Esperar el tiempo establecido
            yield return StartCoroutine(SGTime.WaitForSeconds(timeStep));
            //Marcar el contador de tiempo transcurrido
            timeStepAcumulate += timeStep / timeRecolectedScore;

            // 20 steps as in the coin loop; Min keeps float drift from overshooting. With score
            // 1000, step 5 shows 250.
            shownScore = Mathf.Min(score, Mathf.RoundToInt(score * timeStepAcumulate));

            scoreLabel.SetText(shownScore);

            // The record badge appears the first time the running value passes bestScore, so a
            // score equal to the best never shows it.
            if (!scoreRecord && bestScore < shownScore)
            {
                scoreRecord = true;
                scoreRecordImage.Show();
                SoundPool.PlaySound(levelUpRecordSoundName, SoundPool.SoundType.NO_REPEAT);
            }

            // Leaves mid-count when continue is pressed, fading all sounds instead of finishing.
            if (isHiding)
            {
                SoundPool.StopAllSoundsWhenFinish(fadeOutTime);
                yield break;
            }
        }

        // Set directly so the last shown value is exact regardless of rounding.
        scoreLabel.SetText(score);
        scoreLabel.UpdateSGObject();

        yield return StartCoroutine(SGTime.WaitForSeconds(0.7f));

        //Poner sonido
        if (0 < winCoins)
        {
            SoundPool.PlaySound(moneySoundName, SoundPool.SoundType.GUI);
            SoundPool.PlaySound(moneySoundLoopName, SoundPool.SoundType.FX_LOOP);
        }

        collectedCoinsLabel.SetText(0);

        //¿Cuanto tiempo tenemos que esperar tras cada actualizacion?
        timeStep = timeRecolectedCoins / (20.0f);
        //¿Cuanto llevamos esperado? es un porcentajes de 0 a 1
        timeStepAcumulate = 0.0f;
        int shownCoins = 0;

        while (timeStepAcumulate < 1.0f)
        {
            //Esperar el tiempo establecido
            yield return StartCoroutine(SGTime.WaitForSeconds(timeStep));
            //Marcar el contador de tiempo transcurrido
            timeStepAcumulate += timeStep / timeRecolectedCoins;

            //Monedas obtenidas mostradas
            shownCoins = Mathf.Min(winCoins, Mathf.RoundToInt(winCoins * timeStepAcumulate));

            //Establecer los valores
            collectedCoinsLabel.SetText(shownCoins);
            // The total shows the base plus the coins counted so far, so both labels move
            // together.
            totalCoinsLabel.SetText(totalCoins + shownCoins);

            if (isHiding)
            {
                SoundPool.StopAllSoundsWhenFinish(fadeOutTime);
                yield break;
            }
        }

        SoundPool.StopAllSoundsWhenFinish(fadeOutTime);
        collectedCoinsLabel.SetText(winCoins);
        totalCoinsLabel.SetText(totalCoins + winCoins);


        yield return StartCoroutine(SGTime.WaitForSeconds(0.7f));

        // Level is fractional: the whole part is the level, the fraction is bar progress. The bar
        // fills at half a level per second.
        float actual = oldLevel;

        if (!GameController.GetInstance().IsMaxLevel(Mathf.FloorToInt(oldLevel)) && actual < newLevel)
        {
            bool playLevelProgress = true;
            while (actual < newLevel)
            {
                if (playLevelProgress)
                {
                    SoundPool.PlaySound(levelUpBarSoundName, SoundPool.SoundType.GUI);
                    SoundPool.PlaySound(levelUpBarSoundNameLoop, SoundPool.SoundType.FX_LOOP);
                    playLevelProgress = false;
                }
                yield return null;

                actual += SGTime.deltaTime * 0.5f;

                // Fires only on the first whole-level crossing; more levels crossed in one win
                // fill without a second notice.
                if (!levelUp && Mathf.Floor(oldLevel) < Mathf.Floor(actual))
                {
                    levelUp = true;

                    playLevelProgress = true;
                    SoundPool.PlaySound(levelUpRecordSoundName, SoundPool.SoundType.NO_REPEAT);
                    playerLevelUpImage.Show();
                    levelUpEffect.Play();
                    // Reaching max level jumps the bar to the end value rather than animating it.
                    if (GameController.GetInstance().IsMaxLevel(Mathf.FloorToInt(newLevel)))
                    {
                        actual = newLevel;
                    }
                }

                SetLevel(actual);

                if (isHiding)
                {
                    SoundPool.StopAllSoundsWhenFinish(fadeOutTime);
                    yield break;
                }
            }

            SoundPool.StopAllSoundsWhenFinish(fadeOutTime);
            SetLevel(newLevel);

            //Probar logros
            AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_IMNOTANOOB");
        }
    }

    private void SetLevel(float level)
    {
            // Offsets the bar left by the missing fraction: level 4.25 with width 200 gives
            // (0.25-1)*200 = -150.
            playerLevelBar.SetPosition((int)((level % 1 - 1) * playerLevelBar.guiSize.x), 0);
            playerLevelBar.UpdateSGObject();

            playerLevelLabel.SetText(Mathf.FloorToInt(level));
    }

    private void SetLevel(string s)
    {
        playerLevelLabel.SetText("MAX. LEVEL " + s);
    }

    private IEnumerator WaitToReleasePanel()
    {
        yield return StartCoroutine(SGTime.WaitForSecondsClamped(1f));
        isMoving = false;
    }
}
