/*
 * Shows one save slot on a load-game menu and starts a game from it. UpdateSlot reads the slot
 * from GameController. It then either fills the level, gold and stars labels or shows only the
 * new-game label, and installs a touch handler that records the slot for ScreenControllerGUI and
 * switches to the main menu. The delete button opens a confirm box whose Yes and No handlers
 * delete or cancel and then call UpdateSlot again. A static flag shared by every instance lets
 * only the first tap through until the next UpdateSlot.
 */
using UnityEngine;

public class GameLoadButton : SGButton
{

    public static string NEWGAME_PREFF="NEWGAME_SLOT";
    public static string LOADGAME_PREFF="LOADGAME_SLOT";

    public int gameSlot;

    PersistenceManager.PersistantObject data;

    public SGLabel newGame;

    public SGLabel level;
    public SGLabel gold;
    public SGLabel stars;

    public SGButton deleteBox;

    public SGButton deleteButton;

    /// <summary>
    /// Static, so one tap on any slot button blocks the touch handlers of all of them; UpdateSlot
    /// on any instance clears it.
    /// </summary>
    public static bool gameLoadButtonClickMonitor;

    void Awake()
    {
        useGUILayout=false;
       
    }

    public override void Init()
    {
        if (!properties.initialized)
        {
            InitVars();

            // The Yes and No handlers are reassigned each time the box opens, so each one uses
            // this instance's gameSlot.
            deleteButton.OnClickAction=(eventDown,eventUp) =>
            {
                HideChildren();
                deleteBox.Show();
                deleteBox.FindChild<SGLabel>("0_label_DeleteTitle").SetText(Lang.getText("INITCONTROLLER_DELETEGAME_LABEL")+gameSlot+" ?");
                deleteBox.FindChild("1_button_Yes").Show();
                deleteBox.FindChild("2_button_No").Show();
                SoundPool.PlaySound("GUI_Cancelar",SoundPool.SoundType.GUI);
                deleteBox.FindChild<SGButton>("1_button_Yes").OnClickAction=(eventDown2,eventUp2) =>
                {
                    SoundPool.PlaySound("GUI_Aceptar",SoundPool.SoundType.GUI);
                    AchievementController.GetInstance().Delete(gameSlot);
                    GameController.GetInstance().DeleteBySlot(gameSlot.ToString());
                    deleteBox.Hide();
                    UpdateSlot();
                };

                deleteBox.FindChild<SGButton>("2_button_No").OnClickAction=(eventDown2,eventUp2) =>
                {
                    SoundPool.PlaySound("GUI_Cancelar",SoundPool.SoundType.GUI);
                    deleteBox.Hide();
                    UpdateSlot();
                };

            };

            UpdateSlot();

            base.Init();
            
        }
        else
        {
            // Later calls only re-read the slot; the delete handlers above are wired once.
            UpdateSlot();
        }
    }

    public void InitVars()
    {
        newGame.SetText(Lang.getText("INITCONTROLLER_NEWGAME_LABEL"));
    }

    public void UpdateSlot()
    {
        data=GameController.GetInstance().GetBySlot(gameSlot.ToString());
        gameLoadButtonClickMonitor=false;
        if(data!=null)
        {
            Show();
            newGame.Hide();
            deleteBox.Hide();

            // pointsExp is cast straight to string and parsed; int.Parse throws if it is not a
            // whole number.
            level.SetText(GameController.GetInstance().GetLevel(int.Parse((string)data.Get("pointsExp"))));
            gold.SetText(GameController.GetInstance().HackMoneyControl(data));
            stars.SetText(int.Parse(Utils.SafeToString(data.Get("pointsStars"))));

            OnTouchDownAction = delegate(SGEvent eventDown)
            {
                if(!gameLoadButtonClickMonitor)
                {
                    gameLoadButtonClickMonitor=true;
                    SoundPool.PlaySound("GUI_Metal",SoundPool.SoundType.GUI);
                    ScreenControllerGUI.loadGameSlot=gameSlot;
                    loadGameGUI();
                    sgController.lockGUI();
                }
            };
        }
        else
        {
            // Empty slot: the button stays visible but every child under 0_image_Block is hidden,
            // then only the new-game label is shown.
            Show();
			HideChildren();

            newGame.Show();
            newGame.SetText(Lang.getText("INITCONTROLLER_NEWGAME_LABEL"));

            OnTouchDownAction = delegate(SGEvent eventDown)
            {
                if(!gameLoadButtonClickMonitor)
                {
                    gameLoadButtonClickMonitor=true;
                    SoundPool.PlaySound("GUI_Metal",SoundPool.SoundType.GUI);
                    // Same flow as a filled slot, but the slot goes to newGameSlot instead of
                    // loadGameSlot.
                    ScreenControllerGUI.newGameSlot=gameSlot;
                    loadGameGUI();
                    sgController.lockGUI();
                }
            };
            data=null;

        }
       
    }

    public void loadGameGUI()
    {
        PlayerPrefs.SetInt(" UPDATE_MAP",1);
        ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.MAINMENU);
    }

	void HideChildren()
	{
		SGObject[] childrens=FindChild("0_image_Block").FindChildrens<SGObject>(false);
		foreach(SGObject child in childrens)
		{
			child.Hide();
		}
	}
}
