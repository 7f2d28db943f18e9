/*
 * Builds and drives the tutorial's on-screen helpers: a message panel, a sandwich panel, two
 * pointing arrows and a narrator. All of them are held in static fields and parented under the
 * scene's SGController. Init must run first, because every other method reads controller and the
 * cached objects. CreateNarrator must then run before the narrator methods do anything. Show
 * methods take data objects holding start and end transforms and timings, run optional callbacks
 * and start the panel or arrow animations. Hide methods fade the arrows out or drop them at once,
 * detaching them from the controller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class TutorialGUIFactory
{
    public static readonly string narratorPrefabPath = "Prefabs/Tutorial/Narrator";
    public static readonly string messagePanelPath = "Prefabs/GUI/basic/Message/MessagePanel";
    public static readonly string sandwichPanelPath = "Prefabs/GUI/basic/Sandwich/SandwichPanel";
    public static readonly string tutorialArrowPath = "Prefabs/GUI/basic/TutorialArrow";

    /// <summary>
    /// Arrow names are this prefix plus their list index, so ShowTutorialArrow finding by name and
    /// the hide methods indexing by id reach the same arrow.
    /// </summary>
    private static readonly string tutorialArrowBaseName = "TutorialArrow_Tutorial";

    private static TutorialNarratorController narratorController;
    private static GameObject narratorInstantiated = null;
    private static float zNearToCam = 0;

    private static MessagePanel messagePanel = null;
    private static SandwichPanel sandwichPanel = null;
    private static List<TutorialArrow> arrowsList = new List<TutorialArrow>();
    private static SGController controller = null;

    private static GameObject narratorPrefab = null;

    #region Initializers

    /// <summary>
    /// The early return means setup runs only until a call finds an SGController; after that Init
    /// does nothing until DestroyTutorialArrow. The message panel is created inactive and is
    /// switched on only by ShowMessagePanelTutorial.
    /// </summary>
    public static void Init()
    {
        if (controller != null)
            return;

        // If no SGController is in the scene this stays null, nothing is set up, and the next
        // call to Init repeats the whole setup.
        controller = UnityEngine.Object.FindObjectOfType(typeof(SGController)) as SGController;
        if (controller == null)
            return;

        if (sandwichPanel == null)
        {
            sandwichPanel = SGUtils.CreateSGObject<SandwichPanel>("SandwichPanel_Tutorial", sandwichPanelPath);
        }

        if (messagePanel == null)
        {
            messagePanel = SGUtils.CreateSGObject<MessagePanel>("MessagePanel_Tutorial", messagePanelPath);
            InitPropertiesMessage();
            messagePanel.gameObject.SetActive(false);
        }

        // Only a detached arrow outlives its scene: one left up under the old controller went with
        // it, and a new one takes its place.
        for (int i = 0; i < arrowsList.Count; i++)
        {
            if (arrowsList[i] == null)
                arrowsList[i] = SGUtils.CreateSGObject<TutorialArrow>(tutorialArrowBaseName + i, tutorialArrowPath);
        }

        if (arrowsList.Count == 0)
        {
            CreateArrows();
        }

        if (narratorPrefab == null)
        {
            narratorPrefab = Resources.Load(narratorPrefabPath) as GameObject;
        }
    }

    /// <summary>
    /// Exactly two arrows are made, named with suffixes 0 and 1, so GUIArrowData.id must be 0 or 1.
    /// </summary>
    private static void CreateArrows()
    {
        TutorialArrow arrow1 = SGUtils.CreateSGObject<TutorialArrow>(tutorialArrowBaseName + "0", tutorialArrowPath);
        arrowsList.Add(arrow1);
        TutorialArrow arrow2 = SGUtils.CreateSGObject<TutorialArrow>(tutorialArrowBaseName + "1", tutorialArrowPath);
        arrowsList.Add(arrow2);
    }

    /// <summary>
    /// Needs Init to have set controller and narratorPrefab. The narrator is instantiated only once
    /// and left inactive. Later calls only recompute zNearToCam, which the existing narrator does
    /// not pick up.
    /// </summary>
    public static void CreateNarrator()
    {
        zNearToCam =  Utils.FindZNearestToCam(controller.transform);
        if (narratorInstantiated == null)
        {
            narratorInstantiated = UnityEngine.Object.Instantiate(narratorPrefab) as GameObject;
            narratorInstantiated.SetActive(false);
            narratorInstantiated.transform.parent = controller.transform;
            narratorController = narratorInstantiated.GetComponent<TutorialNarratorController>();
            Vector3 position = narratorController.transform.position;
            // Replaces z with the value Utils.FindZNearestToCam returned for the controller.
            position.z = zNearToCam;
            narratorController.transform.position = position;
        }
    }

    /// <summary>
    /// Unity compares a destroyed object as equal to null, so once the destroy takes effect
    /// ShowNarrator and HideNarrator return early and CreateNarrator builds a new narrator.
    /// </summary>
    public static void DestroyNarrator()
    {
        if (narratorInstantiated != null)
        {
            UnityEngine.Object.Destroy(narratorInstantiated);
        }
    }

    public static void DestroyTutorialArrow()
    {
        for (int i = 0; i < arrowsList.Count; i++)
        {
            if (arrowsList[i] != null)
            {
                UnityEngine.Object.Destroy(arrowsList[i].gameObject);
                arrowsList[i] = null;
            }
        }
        // An empty list and no controller let the next Init create fresh arrows.
        arrowsList.Clear();
        controller = null;
    }

    public static void DisableInteractionInMessage()
    {
        if (messagePanel != null)
            messagePanel.DisableInteraction();
    }

    public static void EnableInteractionInMessage()
    {
        if (messagePanel != null)
            messagePanel.EnableInteraction();
    }

    /// <summary>
    /// msgData.sandwich chooses which panel is shown. The three callbacks are passed on unchanged.
    /// </summary>
    public static void ShowMessage(GUIMessageData msgData, Action startAction = null, Action initOfHideAction = null, Action endOfHideAction = null)
    {
        if (msgData.sandwich)
        {
            ShowSandwichPanelTutorial(msgData, startAction, initOfHideAction, endOfHideAction);
        }
        else
        {
            ShowMessagePanelTutorial(msgData, startAction, initOfHideAction, endOfHideAction);
        }
    }

    public static void HideMessage()
    {
        if (messagePanel != null)
        {
            messagePanel.HidePanel();
        }
    }
    
    #endregion

    #region Animation Coroutines && Panels

    /// <summary>
    /// The layer and priority are set before Init, so Init runs with layersOnParent 30 and priority
    /// 60 under the controller.
    /// </summary>
    public static void InitPropertiesMessage()
    {
        messagePanel.transform.parent = controller.transform;
        messagePanel.properties.layersOnParent = 30;
        messagePanel.properties.priority = 60;
        messagePanel.Init();
    }

    public static void ShowMessagePanelTutorial(GUIMessageData msgData, Action startAction = null, Action initOfHideAction = null, Action endOfHideAction = null)
    {
        messagePanel.gameObject.SetActive(true);

        Action hideAction = delegate
        {
            messagePanel.gameObject.SetActive(false);
            if (endOfHideAction != null)
                endOfHideAction();
        };

        // Wrapping the optional callback gives the panel a non-null delegate even when the caller
        // passed none.
        Action initOfHideActionMethod = delegate
        {
            if(initOfHideAction != null)
                initOfHideAction();
        };

        // startAction runs before the panel starts showing.
        if (startAction != null)
            startAction();

        messagePanel.SetOnInitHideAction(initOfHideActionMethod);

        // An empty forceText means the localized lines for textKey are shown. Any other value is
        // shown as a single line, so forceText "Go!" becomes the array { "Go!" }.
        if (Utils.SafeCompare(msgData.forceText, string.Empty))
        {
            messagePanel.ShowPanel(
                hideAction,
                Lang.getTextArray(msgData.textKey),
                msgData.initPos.position,
                msgData.endPos.position,
                msgData.moveInTime,
                msgData.moveOutTime
            );
        }else
        {
            messagePanel.ShowPanel(
                hideAction,
                new string[]{msgData.forceText},
                msgData.initPos.position,
                msgData.endPos.position,
                msgData.moveInTime,
                msgData.moveOutTime
            );
        }
    }

    /// <summary>
    /// Recreates the sandwich panel if it is missing and reparents it on every call. Its layer and
    /// priority both become controller.layers - 3, so a controller with 40 layers gives 37.
    /// </summary>
    private static void ShowSandwichPanelTutorial(GUIMessageData msgData, Action startAction = null, Action initOfHideAction = null, Action endOfHideAction = null)
    {
        if (sandwichPanel == null)
        {
            sandwichPanel = SGUtils.CreateSGObject<SandwichPanel>("SandwichPanel_Tutorial", sandwichPanelPath);
        }
        sandwichPanel.gameObject.SetActive(true);
        sandwichPanel.transform.parent = controller.transform;

        sandwichPanel.properties.layersOnParent = controller.layers - 3;
        sandwichPanel.Init();
        sandwichPanel.properties.priority = controller.layers - 3;

        Action hideAction = delegate
        {
            sandwichPanel.gameObject.SetActive(false);
            if (endOfHideAction != null)
                endOfHideAction();
        };

        Action initOfHideActionMethod = delegate
        {
            if (initOfHideAction != null)
                initOfHideAction();
        };

        if (startAction != null)
            startAction();

        sandwichPanel.SetOnInitHideAction(initOfHideActionMethod);

        sandwichPanel.ForceAnimation();
        sandwichPanel.ShowPanel(
            hideAction,
            Lang.getTextArray(msgData.textKey),
            msgData.initPos.position,
            msgData.endPos.position,
            msgData.moveInTime,
            msgData.moveOutTime
        );
    }

    /// <summary>
    /// arrowData.id must be 0 or 1: for any other id Find returns null and the GetComponent call
    /// throws. After delayTime, the fade goes from 0 to 1 over fadeTime. The loop animation moves
    /// the arrow between initPos and endPos over loopTime.
    /// </summary>
    public static TutorialArrow ShowTutorialArrow(GUIArrowData arrowData)
    {
        string arrowFinalId = tutorialArrowBaseName + arrowData.id;
        TutorialArrow arrowOfTutorial = arrowsList.Find(delegate (TutorialArrow obj)
        {
            return obj.name == arrowFinalId;
        });
        SGLoopMoveAnimation loopAnim = arrowOfTutorial.GetComponent<SGLoopMoveAnimation>();
        SGFadeAnimation fadeAnim = arrowOfTutorial.GetComponent<SGFadeAnimation>();

        arrowOfTutorial.transform.parent = controller.transform;
        arrowOfTutorial.SetPosition(arrowData.initPos.position);
        // Two below controller.layers, which is one above the sandwich panel's layers - 3. With 40
        // layers that gives 38 against 37.
        arrowOfTutorial.properties.layersOnParent = controller.layers - 2;
        arrowOfTutorial.properties.priority = controller.layers - 2;
        arrowOfTutorial.ShowArrowTutorial(arrowData.direction);

        // Clears the Hide callback that HideTutorialArrow may have set, so the end of this fade-in
        // does not hide the arrow.
        fadeAnim.endAnimationAction = null;

        fadeAnim.ForcePlay();
        fadeAnim.SetAnimation(
            "tutorialArrowFadeAnimation",
            arrowData.delayTime,
            arrowData.fadeTime,
            0,
            1f,
            SGEquations.Ease.EaseInOutQuart
        );
        fadeAnim.PrepareAnimation();
        fadeAnim.PlayAnimation();

        loopAnim.ease = SGEquations.Ease.EaseInOutCubic;
        loopAnim.easeOut = SGEquations.Ease.EaseInOutCubic;
        loopAnim.SetAnimation(
            "tutorialArrowLoopAnimation",
            arrowData.delayTime,
            arrowData.loopTime,
            arrowData.initPos.position,
            arrowData.endPos.position
        );
        loopAnim.PrepareAnimation();
        loopAnim.PlayAnimation();
        return arrowOfTutorial;
    }

    /// <summary>
    /// Indexes by id, which matches the names set in CreateArrows; an id outside 0 to 1 throws. The
    /// arrow is always detached first. Only an active arrow fades from 1 to 0 and then calls Hide;
    /// an inactive one is just detached.
    /// </summary>
    public static void HideTutorialArrow(GUIArrowData arrowData)
    {
        TutorialArrow arrowOfTutorial = arrowsList[arrowData.id];
        if (arrowOfTutorial != null)
        {
            SGFadeAnimation fadeAnim = arrowOfTutorial.GetComponent<SGFadeAnimation>();
            arrowOfTutorial.transform.parent = null;

            if (arrowOfTutorial.gameObject.activeInHierarchy)
            {
                fadeAnim.endAnimationAction = arrowOfTutorial.Hide;

                fadeAnim.SetAnimation(
                    "tutorialArrowFadeAnimation",
                    arrowData.delayTime,
                    arrowData.fadeTime,
                    1f,
                    0,
                    SGEquations.Ease.EaseInOutQuart
                );

                fadeAnim.PrepareAnimation();
                fadeAnim.PlayAnimation();
            }
        }
    }

    /// <summary>
    /// Same lookup as HideTutorialArrow, but the arrow is hidden at once without a fade.
    /// </summary>
    public static void HideInmediateTutorialArrow(GUIArrowData arrowData)
    {
        TutorialArrow arrowOfTutorial = arrowsList[arrowData.id];
        if (arrowOfTutorial != null)
        {
            arrowOfTutorial.transform.parent = null;
            arrowOfTutorial.Hide();
        }

    }

    /// <summary>
    /// Does nothing until CreateNarrator has made the narrator.
    /// </summary>
    public static void ShowNarrator(GUINarratorData narratorData)
    {
        if (narratorInstantiated == null) return;
        narratorController.Show(narratorData);
    }

    public static void HideNarrator()
    {
        if (narratorInstantiated == null) return;
        narratorController.Hide();
    }

    #endregion
}
