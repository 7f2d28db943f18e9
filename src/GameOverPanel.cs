using System.Collections;
using UnityEngine;

/// <summary>
/// Defeat panel: slides in, counts the match coins up onto the total, then waits for quit or retry;
/// nothing can be pressed while it slides.
/// </summary>
public class GameOverPanel : SGButton
{
    /// <summary>
    /// A quien le pertenece esta pantalla
    /// </summary>
    private GameGUI mainGuiController;
    /// <summary>
    /// Etiqueta de las monedas totales
    /// </summary>
    public SGLabel totalCoinsLabel;
    /// <summary>
    /// Etiqueta de las monedas obtenidas en la partida
    /// </summary>
    public SGLabel collectedCoinsLabel;
    /// <summary>
    /// Pulsa aqui para salir
    /// </summary>
    public SGButton quit;
    /// <summary>
    /// Pulsa aqui para repetir
    /// </summary>
    public SGButton tryAgain;

    /// <summary>
    /// Monedas totales a mostrar
    /// </summary>
    private int totalCoins;
    /// <summary>
    /// Monedas obtenidas a mostrar
    /// </summary>
    private int collectedCoins;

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
    /// Tiempo necesario para recolectar todas las monedas de la pantalla
    /// </summary>
    public float timeRecolectedGold = 2;

    /// <summary>
    /// Sonido de derrota
    /// </summary>
    private string loseLevelSound = "GUI_LoseLevel";
    /// <summary>
    /// Sonido de monedas
    /// </summary>
    private string moneySoundName = "GUI_CoinsCollect";
    /// <summary>
    /// Sonido al pulsar los botones del panel
    /// </summary>
    private string tryAgainSound = "GUI_Go";

    /// <summary>
    /// Tiempo que tarda en difuminarse el sonido de las monedas
    /// </summary>
    private float fadeOutTime = 0.2f;

    /// <summary>
    /// Starts as a no-op so moveOut's end action has something to call even if the panel hides
    /// before a button sets it.
    /// </summary>
    private System.Action hideAction = () => { };

    /// <summary>
    /// ¿Está el panel realizando la animación de entrada/salida?
    /// </summary>
    private bool movingPanel = true;

    /// <summary>
    /// Turns off Unity's OnGUI layout pass; these panels place themselves.
    /// </summary>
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
        // Init runs once; ShowPanel calls it on first use, and the guard keeps later calls from
        // rebuilding animations and click handlers.
        if (!properties.initialized)
        {
            //Animación de entrada del panel
            moveIn = (SGMoveAnimation)SGAnimation.GetAnimation(FindChild<SGImage>("0_box_GameOver").gameObject, "movein");
            // Coins are counted only after the slide-in ends, so the count-up is seen in full;
            // movingPanel clears here and only then do the buttons respond.
            moveIn.endAnimationAction = () =>
            {
                //Dar monedas al finalizar
                ChargeCoins();
                //Siguiente canción
                SoundPool.PlaySound(loseLevelSound, SoundPool.SoundType.MUSIC_ONE);
                //No hay movimiento
                movingPanel = false;
            };
            //Animación de salida del panel
            moveOut = (SGMoveAnimation)SGAnimation.GetAnimation(FindChild<SGImage>("0_box_GameOver").gameObject, "moveout");
            // The notify action runs only after the slide-out ends, so the game moves on only once
            // the panel is off screen.
            moveOut.endAnimationAction = () =>
            {
                //No hay movimiento
                movingPanel = false;
                //Cumolocación de Acción a realizar cuando se acabe el movimiento
                if (hideAction != null)
                    hideAction();
            };
            //Inicia el estado del botón
            base.Init();
            //Añade la acción a ejecutar
            quit.OnClickAction = (eventDown, eventUp) =>
            {
                // Both checks stop a second press from restarting the hide or swapping hideAction
                // while the panel is still moving.
                if (!isHiding)
                {
                    if (!movingPanel)
                    {
                        //Sonido
                        SoundPool.PlaySound(tryAgainSound, SoundPool.SoundType.GUI);
                        //Accion al ocultarse
                        hideAction = () => mainGuiController.NotifyEndGameOverMessage(false);
                        //Ocultar Panel
                        HidePanel();
                    }
                }
            };
            // Same as quit, but the notification passes true so the level is replayed.
            tryAgain.OnClickAction = (eventDown, eventUp) =>
            {
                if (!isHiding)
                {
                    if (!movingPanel)
                    {
                        //Sonido
                        SoundPool.PlaySound(tryAgainSound, SoundPool.SoundType.GUI);
                        //Accion al ocultarse
                        hideAction = () => mainGuiController.NotifyEndGameOverMessage(true);
                        //Ocultar Panel
                        HidePanel();
                    }
                }
            };
            //Lo oculta hasta que se requiera
            properties.canShow = false;
            // Runs during Init, while collectedCoins is still zero on first use, so in that case
            // it starts nothing.
            ChargeCoins();
        }
    }

    /// <summary>
    /// Muestra el panel de derrota
    /// </summary>
    public void ShowPanel(GameGUI gui, int winGold, int totalGold)
    {
        // The controller is stored only on the first show; later calls keep the first GameGUI
        // whatever gui is passed.
        if (!properties.initialized)
        {
            mainGuiController = gui;
            Init();
        }

        // Panel state is reset on every show, since the same instance is reused for each defeat.
        properties.canShow = true;
        isHiding = false;

        collectedCoins = winGold;
        totalCoins = totalGold;

        // The total starts without the match coins and the collected label starts at zero; the
        // coroutine then moves the coins across.
        totalCoinsLabel.SetText(totalCoins);
        collectedCoinsLabel.SetText(0);

        //Activar los objetos indicados
        Show();

        // Set before the slide starts so the buttons ignore presses until moveIn's end action
        // clears it.
        movingPanel = true;
        //Inicio de animacion de entrada
        moveIn.PrepareAnimation();
        moveIn.PlayAnimation();
    }

    /// <summary>
    /// Sets isHiding first, so further presses are ignored for the whole slide-out.
    /// </summary>
    public void HidePanel()
    {
        isHiding = true;
        //Inicio de animacion de ocultado
        moveOut.PrepareAnimation();
        moveOut.PlayAnimation();
    }

    /// <summary>
    /// Carga los valores de monedas necesarios
    /// </summary>
    private void ChargeCoins()
    {
        // With zero or negative coins there is no count-up and no coin sound; the labels stay as
        // ShowPanel set them.
        if (collectedCoins > 0)
        {
            StartCoroutine(ChargeCoinsThread());
        }
    }

    /// <summary>
    /// Cargador de las monedas en pantalla
    /// </summary>
    private IEnumerator ChargeCoinsThread()
    {
        //¿Cuanto tiempo tenemos que esperar tras cada actualizacion?
        float timeStep = timeRecolectedGold / (20.0f);
        //¿Cuanto llevamos esperado? es un porcentajes de 0 a 1
        float timeStepAcumulate = 0.0f;
        //Poner sonido
        SoundPool.PlaySound(moneySoundName, SoundPool.SoundType.LOOP);
        // The count-up runs in 20 steps of timeRecolectedGold/20 seconds. With 50 coins, after
        // step 4 the fraction is 0.2, so collected shows 10 and total shows totalCoins+10.
        collectedCoinsLabel.SetText(0);
        // Float steps may add up to a little under 1.0 and run one more step; the Min clamp keeps
        // the shown value from passing collectedCoins.
        while (timeStepAcumulate < 1.0f)
        {
            //Esperar el tiempo establecido
            yield return StartCoroutine(SGTime.WaitForSeconds(timeStep));
            //Marcar el contador de tiempo transcurrido
            timeStepAcumulate += timeStep / timeRecolectedGold;

            //Monedas totales mostradas
            int totalCoinsInt = totalCoins + Mathf.Min(collectedCoins, Mathf.RoundToInt(collectedCoins * timeStepAcumulate));
            //Monedas obtenidas mostradas
            int collectedCoinsInt = Mathf.Max(0, Mathf.RoundToInt(collectedCoins * timeStepAcumulate));

            //Establecer los valores
            totalCoinsLabel.SetText(totalCoinsInt);
            collectedCoinsLabel.SetText(collectedCoinsInt);
        }

        //Detener sonido poco a poco
        SoundPool.StopOneSound(fadeOutTime, moneySoundName);

        // Final values are set directly so rounding during the steps can never leave the labels
        // off by one.
        collectedCoinsLabel.SetText(collectedCoins);
        totalCoinsLabel.SetText(totalCoins + collectedCoins);
    }
}
