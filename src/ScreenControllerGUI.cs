/*
 * Drives a Unity menu scene through five screens (init, map, dark book, armor selection and shop),
 * keeping the current one in the static state field. UpdateMenuState compares the requested screen
 * with that field, switches music, logs the screen with SkullFlurry, and then either plays
 * show/hide animations directly or passes a pair of delegates to LoadingScreen. The delegates come
 * from two static tables indexed [from, to], which ConfigureTransitions fills during Awake; the
 * diagonal entries [X, X] serve the first call after Init, when a scene opens straight into screen
 * X. Panels for bank, sandwich, messages and book items are created from prefabs on first use and
 * parented under this object. Arriving at the map runs a tutorial check and, if no tutorial step
 * is pending, a one-time server message.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Derives from SGImage, which supplies properties and the base Init used once on scene start;
/// GetInstance exposes the most recently awakened instance.
/// </summary>
public class ScreenControllerGUI : SGImage
{
    //STATE
    public enum State
    {
        /// <summary>
        /// The integer value of each member is used as a row and column index into the transition
        /// tables, which are sized from the member count, so the order matters and a new member
        /// widens both tables.
        /// </summary>
        INITMENU,
        MAINMENU,
        BOOKMENU,
        ARMORSELECTION,
        SHOP
    };

    //--> Visual State
    public static State state = State.INITMENU;

    /// <summary>
    /// True only from Init until the end of the next UpdateMenuState call, so that exactly one call
    /// takes the scene-start branch.
    /// </summary>
    private bool startScene = false;

    /// <summary>
    /// Saved on every UpdateMenuState call so the deferred callback in the map-to-shop case can
    /// still index [MAINMENU, SHOP]; if it runs after the method returns, state already equals
    /// SHOP.
    /// </summary>
    private int actualStateIndex = 0;
    private int newStateIndex = 0;
    
    /// <summary>
    /// All five menu references are shown and initialised on the scene-start call, so each must be
    /// set before Init runs.
    /// </summary>
    public InitControllerGUI initMenu;
    public PlayerControllerGUI playerMenu;
    public BookControllerGUI bookMenu;
    public ArmorSelectionGUI armorSelectionMenu;
    public ShopControllerGUI shopMenu;
    /// <summary>
    /// These four panels may start null; the Show methods below create them from prefabs on first
    /// use.
    /// </summary>
    public BankPanel bankPanel;
    public SandwichPanel sandwichPanel;
    public MessagePanel messagePanel;
    public BookItemPanel bookItemPanel;

    private TutorialController tutorialController;

    //STATE TRANSITIONS
    private static Action[,] loadingActions = new Action[Enum.GetNames(typeof(State)).Length, Enum.GetNames(typeof(State)).Length];
    /// <summary>
    /// Parallel to loadingActions with the same [from, to] indexing; pairs ConfigureTransitions
    /// never sets stay null and are passed to LoadingScreen as null.
    /// </summary>
    private static Action[,] endLoadingActions = new Action[Enum.GetNames(typeof(State)).Length, Enum.GetNames(typeof(State)).Length];
    private static Action ts;

    /// <summary>
    /// Clip names handed to SoundPool; currentMusic below records which of them was last started so
    /// a screen change restarts music only when the track differs.
    /// </summary>
    private readonly string PRELOAD_SOUND = "Preload";
    private readonly string MUSIC_SOUND = "DefendingtheLand";
    private readonly string DARKBOOK_SOUND = "Dark Book";
    private readonly string MARKET_SOUND = "Market";
    /// <summary>
    /// Stays empty until the first track starts, so the first StopOneSound call receives an empty
    /// name.
    /// </summary>
    private string currentMusic = string.Empty;

    /// <summary>
    /// Slot chosen on the init menu before moving to the map; -1 means none. The
    /// INITMENU-to-MAINMENU load action gives newGameSlot priority and resets both to -1.
    /// </summary>
    public static int newGameSlot = -1;
    public static int loadGameSlot = -1;

    // Singleton
    private static ScreenControllerGUI instance = null;

    // Awake
    void Awake()
    {
        // Turns off Unity's GUILayout pass for this MonoBehaviour.
        useGUILayout = false;

        // Configuraciones iniciales
        if (!PlayerPrefs.HasKey("ConfigurationInitialized"))
        {
            // Defaults are written only on the first run; the ConfigurationInitialized marker set
            // below keeps later launches from overwriting player settings.
            PlayerPrefs.SetFloat("MusicVolume", 0.5f);
            PlayerPrefs.SetFloat("EffectsVolume", 0.5f);
            PlayerPrefs.SetInt("Vibration", 0);
            PlayerPrefs.SetInt("ConfigurationInitialized", 1);
        }

        // Guardo el singleton
        instance = this;

        //configuro las transiciones        
        ConfigureTransitions();

        //calculo las medidas para adaptar la GUI a cada pantalla
        GuiMeasures.initialize();        
    }


    /// <summary>
    /// Sets the scene-start flag, then re-enters the screen already stored in the static state, so
    /// a scene reloaded while state is SHOP opens through the [SHOP, SHOP] entries.
    /// </summary>
    override public void Init()
    {
        startScene = true;
        UpdateMenuState(state);
    }

    /// <summary>
    /// Returns null until some instance has run Awake.
    /// </summary>
    public static ScreenControllerGUI GetInstance()
    {
        return instance;
    }

    //MAIN FUNCTION    
    public void UpdateMenuState(State newState)
    {
        // Taken before state is overwritten at the end of this method, when state still holds the
        // screen being left.
        newStateIndex = (int)newState;
        actualStateIndex = (int)state;

        // The scene-start path uses the diagonal table entries; the other path uses [state,
        // newState] or direct animations.
        if (startScene)
        {
            // Every menu is shown and initialised first so all of them are set up, then each case
            // hides the ones it does not use.
            playerMenu.Show();
            initMenu.Show();
            bookMenu.Show();
            armorSelectionMenu.Show();
            shopMenu.Show();

            playerMenu.Init();
            initMenu.Init();
            bookMenu.Init();
            armorSelectionMenu.Init();
            shopMenu.Init();

            // Base initialisation runs only once, guarded by properties.initialized.
            if (!properties.initialized)
            {
                base.Init();
            }

            // Here newState equals state, so the diagonal entries [X, X] are the ones read.
            switch (newState)
            {
            case State.INITMENU:
                // Switches to the preload track, played as MUSIC_ONE rather than LOOP, whenever
                // the current track is anything but the map music.
                if (currentMusic != MUSIC_SOUND)
                {
                    SoundPool.StopOneSound(0.2f, currentMusic);
                    SoundPool.PlaySound(PRELOAD_SOUND, SoundPool.SoundType.MUSIC_ONE);
                    currentMusic = PRELOAD_SOUND;
                }

                SkullFlurry.LogEnterTo("SelectGame");
                playerMenu.Hide();
                bookMenu.Hide();
                armorSelectionMenu.Hide();
                shopMenu.Hide();
                // The init menu is the only menu left shown and is animated without a loading
                // screen.
                initMenu.AnimateMenu();
                break;

            case State.MAINMENU:
                initMenu.Hide();
                bookMenu.Hide();
                armorSelectionMenu.Hide();
                shopMenu.Hide();

                // The [MAINMENU, MAINMENU] load action sets map music and updates the player GUI;
                // its end action shows the menus and runs the tutorial or server-message check.
                LoadingScreen.GetInstance().ShowChangeLevelScreenNotInitFading(loadingActions[(int)State.MAINMENU, (int)State.MAINMENU],
                                                                   endLoadingActions[(int)State.MAINMENU, (int)State.MAINMENU],
                                                                   0, 9, 0f);
                break;

            // Nothing is hidden in this case, so all five menus remain shown.
            case State.BOOKMENU:
                break;

            case State.ARMORSELECTION:
                if (currentMusic != MUSIC_SOUND)
                {
                    SoundPool.StopOneSound(0.2f, currentMusic);
                    SoundPool.PlaySound(MUSIC_SOUND, SoundPool.SoundType.LOOP);
                    currentMusic = MUSIC_SOUND;
                }
                SkullFlurry.LogEnterTo("ArmorSelectionMenu");
                playerMenu.Hide();
                initMenu.Hide();
                bookMenu.Hide();
                shopMenu.Hide();
                LoadingScreen.GetInstance().ShowChangeLevelScreenNotInitFading(loadingActions[(int)State.ARMORSELECTION, (int)State.ARMORSELECTION],
                                                                   endLoadingActions[(int)State.ARMORSELECTION, (int)State.ARMORSELECTION], 
                                                                   0, 9, 0f);
                break;

            // Music and logging are not handled in this case; the [SHOP, SHOP] load action does
            // both.
            case State.SHOP:
                armorSelectionMenu.Hide();
                playerMenu.Hide();
                initMenu.Hide();
                bookMenu.Hide();
                LoadingScreen.GetInstance().ShowChangeLevelScreenNotInitFading(loadingActions[(int)State.SHOP, (int)State.SHOP],
                                                                   endLoadingActions[(int)State.SHOP, (int)State.SHOP], 
                                                                   0, 9, 0f);
                break;
            }

            // Later calls take the transition branch below.
            startScene = false;
        }
        else
        {
            // Here state still holds the previous screen, and each case selects behaviour from it.
            switch(newState)
            {
            case State.INITMENU:
                if (currentMusic != MUSIC_SOUND)
                {
                    SoundPool.StopOneSound(0.2f, currentMusic);
                    SoundPool.PlaySound(PRELOAD_SOUND, SoundPool.SoundType.MUSIC_ONE);
                    currentMusic = PRELOAD_SOUND;
                }

                SkullFlurry.LogEnterTo("SelectGame");

                // Only a load action is passed; the table holds one for INITMENU only when coming
                // from MAINMENU, so from other screens both arguments are null.
                LoadingScreen.GetInstance().ShowBasicTransitionScreen(
                    loadingActions[(int)state, (int)newState],
                    null);
                break;

            case State.MAINMENU:
                if (currentMusic != MUSIC_SOUND)
                {
                    SoundPool.StopOneSound(0.2f, currentMusic);
                    SoundPool.PlaySound(MUSIC_SOUND, SoundPool.SoundType.LOOP);
                    currentMusic = MUSIC_SOUND;
                }
                SkullFlurry.LogEnterTo("MapMenu");

                // A transition to MAINMENU from MAINMENU matches none of these branches and only
                // switches music and logs.
                if (state == State.INITMENU)
                {
                    //Aqui se entra desde el menu de seleccion de juego(virgen o upgradeando)
                    StartCoroutine(UnloadUnusedAssets());
                    // For the init-to-map pair the load action starts or loads a game slot and
                    // swaps the menus; the end action then shows the map menus.
                    Action load = loadingActions[(int)state, (int)newState];
                    Action endLoad = endLoadingActions[(int)state, (int)newState];

                    LoadingScreen.GetInstance().ShowBasicTransitionScreen(load, endLoad);
                } 
                else if (state == State.BOOKMENU)
                {
                    // Book to map is animated without the loading screen; the player menu is
                    // reactivated first, since entering the book deactivates its game object.
                    playerMenu.Show();

                    SGAnimation bookOut = SGAnimation.GetAnimation(bookMenu.gameObject, "hideM");
                    SGAnimation mapIn = SGAnimation.GetAnimation(playerMenu.gameObject, "showM");

                    // Both end callbacks may run the tutorial check and ShowMenus; the flag lets
                    // only the first one to finish do so.
                    bool menusShown = false;
                    mapIn.endAnimationAction = delegate ()
                    {
                        if (menusShown) return;
                        menusShown = true;
                        if (!TryMainMenuTutorial())
                            TryMenuMessageServer();
                        playerMenu.ShowMenus();
                    };

                    bookOut.endAnimationAction = delegate ()
                    {
                        // The book menu is hidden only by its own hide animation finishing,
                        // whichever callback wins the flag.
                        bookMenu.Hide();
                        if (menusShown) return;
                        menusShown = true;
                        if (!TryMainMenuTutorial())
                            TryMenuMessageServer();
                        playerMenu.ShowMenus();
                    };

                    // Both animations are prepared before either plays, and the map's show
                    // animation is started after the book's hide animation.
                    bookOut.PrepareAnimation();
                    mapIn.PrepareAnimation();

                    bookOut.PlayAnimation();
                    mapIn.PlayAnimation();
                }
                else if (state == State.ARMORSELECTION)
                {
                    LoadingScreen.GetInstance().ShowBasicTransitionScreen(loadingActions[(int)state, (int)newState], 
                                                                          endLoadingActions[(int)state, (int)newState]);
                }
                else if(state == State.SHOP)
                {
                    // The coroutine started here waits one frame and does nothing else.
                    StartCoroutine(UnloadUnusedAssets());
                    LoadingScreen.GetInstance().ShowBasicTransitionScreen(loadingActions[(int)state, (int)newState],
                                                                          endLoadingActions[(int)state, (int)newState]);
                }

                break;

            // Book is entered from any screen by animation alone; no table entry exists for
            // BOOKMENU.
            case State.BOOKMENU:
                if (currentMusic != DARKBOOK_SOUND)
                {
                    SoundPool.StopOneSound(0.2f, currentMusic);
                    SoundPool.PlaySound(DARKBOOK_SOUND, SoundPool.SoundType.LOOP);
                    currentMusic = DARKBOOK_SOUND;
                }
                SkullFlurry.LogEnterTo("DarkBookMenu");
                bookMenu.Show();
                // Map menus are hidden at once while the map itself slides out with its hide
                // animation.
                playerMenu.HideMenus();

                SGAnimation mapOut = SGAnimation.GetAnimation(playerMenu.gameObject, "hideM");
                SGAnimation bookIn = SGAnimation.GetAnimation(bookMenu.gameObject, "showM");

                mapOut.endAnimationAction = delegate ()
                {
                    // Deactivates the whole player menu object once it is off screen; the
                    // book-to-map path calls Show to undo this.
                    playerMenu.gameObject.SetActive(false);
                };

                mapOut.PrepareAnimation();
                bookIn.PrepareAnimation();

                mapOut.PlayAnimation();
                bookIn.PlayAnimation();
                break;

            case State.ARMORSELECTION:
                if (currentMusic != MUSIC_SOUND)
                {
                    SoundPool.StopOneSound(0.2f, currentMusic);
                    SoundPool.PlaySound(MUSIC_SOUND, SoundPool.SoundType.LOOP);
                    currentMusic = MUSIC_SOUND;
                }
                SkullFlurry.LogEnterTo("ArmorSelectionMenu");
                // Only MAINMENU and SHOP lead anywhere; from other screens this case only switches
                // music and logs.
                if(state == State.MAINMENU)
                {
                    LoadingScreen.GetInstance().ShowBasicTransitionScreen(loadingActions[(int)state, (int)newState],
                                                                      endLoadingActions[(int)state, (int)newState]);
                }
                else if(state == State.SHOP)
                {
                    StartCoroutine(UnloadUnusedAssets());
                    LoadingScreen.GetInstance().ShowBasicTransitionScreen(loadingActions[(int)state, (int)newState],
                                                                      endLoadingActions[(int)state, (int)newState]);
                }
                
                break;

            case State.SHOP:
                if (currentMusic != MARKET_SOUND)
                {
                    SoundPool.StopOneSound(0.2f, currentMusic);
                    SoundPool.PlaySound(MARKET_SOUND, SoundPool.SoundType.LOOP);
                    currentMusic = MARKET_SOUND;
                }
                SkullFlurry.LogEnterTo("ShopMenu");
                // The end action is null here because the [ARMORSELECTION, SHOP] load action
                // already runs the shop tutorial check.
                if (state == State.ARMORSELECTION)
                {
                    LoadingScreen.GetInstance().ShowBasicTransitionScreen(loadingActions[(int)state, (int)newState],
                                                                      null);
                }
                else if (state == State.MAINMENU)
                {
                    // Waits for the map menus to finish hiding before the loading screen runs the
                    // [MAINMENU, SHOP] load action.
                    playerMenu.HideMenus(delegate()
                    {
						LoadingScreen.GetInstance().ShowBasicTransitionScreen(loadingActions[actualStateIndex, newStateIndex],
								                                              null);
                    });
                }
                break;
                
            }
        }

        // Assigned last so that every branch above reads the screen being left.
        state = newState;
    }

    /// <summary>
    /// Fills eleven load entries and eight end entries, one of them empty; all other cells stay
    /// null, and the BOOKMENU row and column are never filled. Each delegate captures this
    /// instance, and the tables are static, so each Awake replaces them with delegates bound to the
    /// newest instance.
    /// </summary>
    private void ConfigureTransitions()
    {
        //state para iniciar la escena en el MapMenu
        int actualState = (int)State.MAINMENU;
        // These two locals are reassigned before each pair of entries and only serve as indices.
        int newState = (int)State.MAINMENU;

        // Used when the scene opens on the map.
        loadingActions[actualState, newState] = delegate()
        {
            if (currentMusic != MUSIC_SOUND)
            {
                SoundPool.StopOneSound(0.2f, currentMusic);
                SoundPool.PlaySound(MUSIC_SOUND, SoundPool.SoundType.LOOP);
                currentMusic = MUSIC_SOUND;
            }
            SkullFlurry.LogEnterTo("MapMenu");
            playerMenu.UpdateGUI();
        };

        // Unlike the other map entries, this one shows the menus before running the tutorial
        // check.
        endLoadingActions[actualState, newState] = delegate()
        {
            // playerMenu can be updated with changes macthing tutorial steps
            playerMenu.ShowMenus();

            //look for tutorial messages or server messages
            if (!TryMainMenuTutorial())
                TryMenuMessageServer();
        };
        
        //state para nueva partida o para cargar partida guardada desde el initMenu
        actualState = (int)State.INITMENU;
        newState = (int)State.MAINMENU;

        // Runs behind the loading screen: sets up game, achievement and tutorial data for the
        // chosen slot, then swaps the init menu for the map.
        loadingActions[actualState, newState] = delegate()
        {
            // A new game takes priority; otherwise loadGameSlot is loaded, even when it is still
            // -1.
            if (newGameSlot != -1)
            {
                int slot = newGameSlot;
                // The save name is "Game" followed by the slot, e.g. slot 2 gives "Game2".
                GameController.GetInstance().NewGame("Game" + slot, slot);
                AchievementController.GetInstance().NewAchievements(slot);
                TutorialController.Instance.Reset();
                TutorialController.Instance.GameSlot = slot;
                TutorialController.Instance.Init();
                TutorialController.Instance.Persist();
            }
            else
            {
                // The tutorial controller is reset and initialised before loading the slot, then
                // game and achievement data are loaded for the same slot.
                int slot = loadGameSlot;
                TutorialController.Instance.Reset();
                TutorialController.Instance.Init();
                TutorialController.Instance.Load(slot);
                GameController.GetInstance().LoadGame(slot);
                AchievementController.GetInstance().Load(slot);
            }
            // Both selections are cleared so a later trip from the init menu needs a slot chosen
            // again.
            newGameSlot = -1;
            loadGameSlot = -1;
            
            initMenu.Hide();
            playerMenu.Show();
            playerMenu.UpdateGUI();
            // Menus are prepared here and only shown by the end action, after the tutorial check.
            playerMenu.PrepareMenusShow();
        };

        endLoadingActions[actualState, newState] = delegate()
        {
            //look for tutorial messages or server messages
            if (!TryMainMenuTutorial())
                TryMenuMessageServer();

            // playerMenu can be updated with changes macthing tutorial steps
            playerMenu.ShowMenus();
        };

        //state para ir del ArmorSelection al MapMenu   
        actualState = (int)State.ARMORSELECTION;
        newState = (int)State.MAINMENU;

        // This load action already shows the menus, and the end action shows them again after the
        // tutorial check.
        loadingActions[actualState, newState] = delegate()
        {
            armorSelectionMenu.Hide();
            playerMenu.Show();
            playerMenu.UpdateGUI();
            playerMenu.PrepareMenusShow();
            playerMenu.ShowMenus();
        };

        endLoadingActions[actualState, newState] = delegate()
        {
            //look for tutorial messages or server messages
            if (!TryMainMenuTutorial())
                TryMenuMessageServer();

            // playerMenu can be updated with changes macthing tutorial steps
            playerMenu.ShowMenus();
        };

        //state para ir del Shop al MapMenu
        actualState = (int)State.SHOP;
        newState = (int)State.MAINMENU;

        // Shows the map before hiding the shop so a screen is always visible behind the loading
        // screen.
        loadingActions[actualState, newState] = delegate()
        {
            playerMenu.Show();
            shopMenu.Hide();
            playerMenu.UpdateGUI();
            playerMenu.PrepareMenusShow();
            playerMenu.ShowMenus();
        };

        endLoadingActions[actualState, newState] = delegate()
        {
            //look for tutorial messages or server messages
            if (!TryMainMenuTutorial())
                TryMenuMessageServer();

            // playerMenu can be updated with changes macthing tutorial steps
            playerMenu.ShowMenus();
            // Shows the player menu again after ShowMenus, which the load action has already done
            // once.
            playerMenu.Show();
        };

        //state para iniciar la escena en el ArmorSelectionMenu
        actualState = (int)State.ARMORSELECTION;
        newState = (int)State.ARMORSELECTION;

        // Used when the scene opens on armor selection; the preview tutorial runs before the menu
        // is shown.
        loadingActions[actualState, newState] = delegate () {
            armorSelectionMenu.Show();
            armorSelectionMenu.UpdateGUI(true);
            armorSelectionMenu.PrepareMenu();
        };

        endLoadingActions[actualState, newState] = delegate () {
            TryPreviewTutorial();
            armorSelectionMenu.ShowMenu();
        };
        
        //state para ir del MapMenu al ArmorSelectionMenu
        actualState = (int)State.MAINMENU;
        newState = (int)State.ARMORSELECTION;

        // Passes true to UpdateGUI and prepares the menu before hiding the map; the end action
        // shows the menu before the preview tutorial, the reverse of the scene-start order.
        loadingActions[actualState, newState] = delegate () {
            armorSelectionMenu.Show();
            armorSelectionMenu.UpdateGUI(true);
            armorSelectionMenu.PrepareMenu();
            playerMenu.Hide();
        };

        endLoadingActions[actualState, newState] = delegate () {
            armorSelectionMenu.ShowMenu();
			TryPreviewTutorial();
        };

        //state para ir del Shop al ArmorSelectionMenu
        actualState = (int)State.SHOP;
        newState = (int)State.ARMORSELECTION;

        // Returning from the shop passes false to UpdateGUI and skips PrepareMenu; its end action
        // is set but empty.
        loadingActions[actualState, newState] = delegate () {
            armorSelectionMenu.Show();
            armorSelectionMenu.UpdateGUI(false);
            shopMenu.Hide();
        };

        endLoadingActions[actualState, newState] = delegate () {
            
        };

        //state para iniciar la escena en el Shop
        actualState = (int)State.SHOP;
        newState = (int)State.SHOP;

        // Handles music and logging itself because the scene-start SHOP case does neither.
        loadingActions[actualState, newState] = delegate () {
            SkullFlurry.LogEnterTo("ShopMenu");
            if (currentMusic != MARKET_SOUND)
            {
                SoundPool.StopOneSound(0.2f, currentMusic);
                SoundPool.PlaySound(MARKET_SOUND, SoundPool.SoundType.LOOP);
                currentMusic = MARKET_SOUND;
            }
            shopMenu.Show();
            // The shop gets MENUMODE when entered from the map or at scene start and
            // ARMORSELECTIONMODE when entered from armor selection.
            shopMenu.UpdateGUI(ShopControllerGUI.MENUMODE);
        };

        // The shop tutorial is checked only after the loading screen finishes.
        endLoadingActions[actualState, newState] = delegate () {
            TryShopTutorial();
        };

        //state para ir del ArmorSelectionMenu al Shop
        actualState = (int)State.ARMORSELECTION;
        newState = (int)State.SHOP;

        // Without an end entry for this pair, the shop tutorial check runs inside the load action.
        loadingActions[actualState, newState] = delegate () {
            shopMenu.Show();
            shopMenu.UpdateGUI(ShopControllerGUI.ARMORSELECTIONMODE);
            armorSelectionMenu.Hide();
            TryShopTutorial();
        };

        //state para ir del MapMenu al Shop
        actualState = (int)State.MAINMENU;
        newState = (int)State.SHOP;

        // Same as the entry from armor selection but in MENUMODE, with the map hidden instead.
        loadingActions[actualState, newState] = delegate () {
            shopMenu.Show();
            shopMenu.UpdateGUI(ShopControllerGUI.MENUMODE);
            playerMenu.Hide();
            TryShopTutorial();
        };

        // Hide the MapMenu background and show the InitMenu
        actualState = (int)State.MAINMENU;
        newState = (int)State.INITMENU;

        // Only a load action is set for this pair; the INITMENU case passes null as the end
        // action.
        loadingActions[actualState, newState] = delegate () {
            playerMenu.Hide();
            initMenu.Show();
            initMenu.GetComponent<InitControllerGUI>().UpdateGUI();
        };

    }

    /// <summary>
    /// Stops whatever track was last recorded, but leaves currentMusic unchanged so
    /// PlayCurrentMusic can restart it.
    /// </summary>
    public void StopCurrentMusic()
    {
        SoundPool.StopOneSound(0.2f, currentMusic);
    }

    /// <summary>
    /// Always plays as LOOP, even when the recorded track was started as MUSIC_ONE.
    /// </summary>
    public void PlayCurrentMusic()
    {
        SoundPool.PlaySound(currentMusic, SoundPool.SoundType.LOOP);
    }

    /// <summary>
    /// Starts the shop tutorial once at least three levels have been played; with two played,
    /// nothing happens.
    /// </summary>
    private void TryShopTutorial()
    {
        if (GameController.GetInstance().PlayedLevels >= 3)
            TutorialController.Instance.SetTutorialState("shopTutorial:shopTutorialStep1");
    }

    /// <summary>
    /// Always sets step 2; moves on to step 3 only when step 2 is returned as completed and the
    /// electric item is available.
    /// </summary>
    private void TryPreviewTutorial()
    {
        // Comprueba si ya se han pasado los tutoriales basicos
        ITutorialState tutorial = TutorialController.Instance.SetTutorialState("menuTutorial:menuTutorialStep2");
        if (tutorial != null && tutorial.Completed && GameController.GetInstance().IsItemAvailabe(Item.TYPE.ELECTRIC))
        {
            tutorial = TutorialController.Instance.SetTutorialState("menuTutorial:menuTutorialStep3");
        }

    }

	/// <summary>
	/// Returns true when a menu tutorial step is still pending, which callers use to skip the
	/// server message. Tracing: no step 1 gives false; step 1 completed with exactly 2 levels
	/// played returns whether step 5 is incomplete; in every other case it returns whether step 1
	/// is incomplete.
	/// </summary>
	private bool TryMainMenuTutorial() 
	{
        ITutorialState tutorial = TutorialController.Instance.SetTutorialState("menuTutorial:menuTutorialStep1");
        if (tutorial != null)
        {
            if (tutorial.Completed && GameController.GetInstance().PlayedLevels == 2)
            {
                tutorial = TutorialController.Instance.SetTutorialState("menuTutorial:menuTutorialStep5");
                if (tutorial.Completed)
                    return false;
                else
                    return true;
            }
            else
            {
                if (tutorial.Completed)
                    return false;
                else
                    return true;
            }
        }

        return false;
	}

    /// <summary>
    /// Shows a non-empty server message only when it differs from the text stored under
    /// ServerMessage in PlayerPrefs, storing it first, so each distinct message appears once across
    /// launches.
    /// </summary>
    private void TryMenuMessageServer()
    {
        string serverMessage = ValuesManager.GetServerMessage();
        if (serverMessage != null && !Utils.SafeCompare(serverMessage, String.Empty))
        {
            if (PlayerPrefs.HasKey("ServerMessage"))
            {
                if (!Utils.SafeCompare(PlayerPrefs.GetString("ServerMessage"), serverMessage))
                {
                    PlayerPrefs.SetString("ServerMessage", serverMessage);
                    CreateServerMessage(serverMessage);
                }
            }
            else
            {
                PlayerPrefs.SetString("ServerMessage", serverMessage);
                CreateServerMessage(serverMessage);
            }
        }
    }

    /// <summary>
    /// Builds message data with its own start and end coordinates for each of the three screen
    /// profiles and hands it to the tutorial message factory with no callbacks.
    /// </summary>
    private void CreateServerMessage(string s)
    {
        GUIMessageData data = GUIMessageData.Create(0.6f, 0.8f, false);
        data.forceText = s;

        data.initPos.guiPosition_IPadFull = new Vector2(330, 1536);
        data.initPos.guiPosition_IPhone4s = new Vector2(150, 640);
        data.initPos.guiPosition_IPhone5 = new Vector2(250, 640);

        data.endPos.guiPosition_IPadFull = new Vector2(330, 850);
        data.endPos.guiPosition_IPhone4s = new Vector2(150, 345);
        data.endPos.guiPosition_IPhone5 = new Vector2(250, 345);

        TutorialGUIFactory.ShowMessagePanelTutorial(data, null, null, null);
    }

    /// <summary>
    /// Waits one frame and ends; it unloads nothing.
    /// </summary>
    IEnumerator UnloadUnusedAssets()
    {
        yield return null;
    }
    
    /// <summary>
    /// Creates the panel on first use, then shows it with the caller's end action and back
    /// position.
    /// </summary>
    public void ShowBankPanel(Action endAction, Vector2 backPosition)
    {
        if (bankPanel == null)
            LoadBankPanel();

        bankPanel.ShowPanel(endAction, backPosition);
    }

    /// <summary>
    /// Instantiates the panel prefab under this object, initialises it once, and leaves it hidden
    /// with canShow false until ShowPanel is called.
    /// </summary>
    private void LoadBankPanel()
    {
        bankPanel = SGUtils.CreateSGObject<BankPanel>("BankPanel", "Prefabs/GUI/scenes/Bank/BankPanel");
        bankPanel.transform.parent = this.transform;

        if (!bankPanel.properties.initialized)
        {
            bankPanel.Init();
        }

        bankPanel.Hide();

        bankPanel.properties.canShow = false;
    }

    public void ShowSandwichPanel(Action endAction, string[] text)
    {
        if (sandwichPanel == null)
            LoadSandwichPanel();

        sandwichPanel.ShowPanel(endAction, text);
    }

    /// <summary>
    /// Same lazy creation as the overload above, with custom entry and exit positions and timing.
    /// </summary>
    public void ShowSandwichPanel(Action endAction, string[] text, Vector2 inPosition, Vector2 outPosition, float time)
    {
        if (sandwichPanel == null)
            LoadSandwichPanel();

        sandwichPanel.ShowPanel(endAction, text, inPosition, outPosition, time);
    }

    private void LoadSandwichPanel()
    {
        sandwichPanel = SGUtils.CreateSGObject<SandwichPanel>("SandwichPanel", "Prefabs/GUI/scenes/Sandwich/SandwichPanel");
        sandwichPanel.transform.parent = this.transform;

        if (!sandwichPanel.properties.initialized)
        {
            sandwichPanel.Init();
        }

        sandwichPanel.Hide();

        sandwichPanel.properties.canShow = false;
    }

    /// <summary>
    /// params lets callers pass message lines directly; the panel is created on first use.
    /// </summary>
    public void ShowMessagePanel(Action endAction, params string[] text)
    {
        if (messagePanel == null)
            LoadMessagePanel();

        messagePanel.ShowPanel(endAction, text);
    }

    public void ShowMessagePanel(Action endAction, string[] text, Vector2 inPosition, Vector2 outPosition, float time)
    {
        if (messagePanel == null)
            LoadMessagePanel();

        messagePanel.ShowPanel(endAction, text, inPosition, outPosition, time);
    }

    private void LoadMessagePanel()
    {
        messagePanel = SGUtils.CreateSGObject<MessagePanel>("MessagePanel", "Prefabs/GUI/basic/Message/MessagePanel");
        // Layer and priority are both set to 15 before parenting and Init.
        messagePanel.properties.layersOnParent = 15;
        messagePanel.properties.priority = 15;
        messagePanel.transform.parent = this.transform;

        if (!messagePanel.properties.initialized)
        {
            messagePanel.Init();
        }

        messagePanel.Hide();

        messagePanel.properties.canShow = false;
    }
    
    /// <summary>
    /// Keeps the item's 3D object inactive while the panel slides in and turns it on when the entry
    /// animation ends; the entry callback is attached before ShowItemPanel is called.
    /// </summary>
    public void ShowBookItem (GameObject item, Vector2 position)
    {
        if (bookItemPanel == null)
            LoadBookItem();

        SGMoveAnimation entryAnimation = (SGMoveAnimation) SGAnimation.GetAnimation(bookItemPanel.gameObject, "showM");
        entryAnimation.endAnimationAction = delegate () {
            bookItemPanel.Set3DObjectActive(true);
        };
        
        // The position argument places the panel's back button, not the panel itself.
        bookItemPanel.backButton.SetPosition(position);
		bookItemPanel.Set3DObjectActive(false);
        // The close callback deactivates the 3D object first, then plays the hide animation and
        // hides the panel when it ends.
        bookItemPanel.ShowItemPanel(item, delegate () {
			bookItemPanel.Set3DObjectActive(false);

			SGMoveAnimation exitAnimation = (SGMoveAnimation)SGAnimation.GetAnimation(bookItemPanel.gameObject, "hideM");
			exitAnimation.endAnimationAction = delegate () {
				bookItemPanel.Hide();
			};
			exitAnimation.PrepareAnimation();
			exitAnimation.PlayAnimation();
			} , true);
    }

    /// <summary>
    /// Same lazy setup as the other panels, loaded from the book item prefab.
    /// </summary>
    private void LoadBookItem()
    {
        bookItemPanel = SGUtils.CreateSGObject<BookItemPanel>("BookItemPanel", "Prefabs/GUI/scenes/InitMenu/Book/BookItemPanel");
        bookItemPanel.transform.parent = this.transform;
               
        if (!bookItemPanel.properties.initialized)
        {
            bookItemPanel.Init();
        }

        bookItemPanel.Hide();

        bookItemPanel.properties.canShow = false;
    }
}
