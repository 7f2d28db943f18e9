/*
 * Builds a radial menu from this object's child buttons, spacing them evenly on a circle around
 * its centre. Each button gets four named animations: on show it moves from the outer radius to
 * the inner one and fades in, and on hide it reverses both. ShowMenu and HideMenu prepare and play
 * those animations by name. A click on the menu itself hides the menu and passes the click on to
 * the object hit below the menu's priority.
 */
using UnityEngine;
using System.Collections;

public class ObjectMenuContext : SGButton
{
    public int initGrade;
    public int internRadio;
    public int externRadio;

    public float showDelayTime;
    public float showTotalTime;

    public float hideDelayTime;
    public float hideTotalTime;

    public SGEquations.Ease showEase;
    public SGEquations.Ease hideEase;

    [System.NonSerialized]
    public bool show;

    SGObject[] buttonsList;

    bool isHiding = true;

    void Awake()
    {
        useGUILayout = false;
    }

    public override void Init()
    {
        base.Init();
        buttonsList = FindChildrens(true);

        SetButtonsPositions();
    }

    void Update()
    {
        if (isHiding && buttonsList != null)
        {
           
        }
    }

    void SetButtonsPositions()
    {
        // Angle step between buttons. Example: 4 buttons give 90, so with initGrade 45 they sit at
        // 45, 135, 225 and 315. With no children the loop body never runs.
        float degree = 360.0f / buttonsList.Length;

        for (int i = 0; i < buttonsList.Length; i++)
        {
            // The start point uses externRadio and the target uses internRadio. Both are offset by
            // half this object's guiSize, so the circle is centred on it.
            Vector2 pos = new Vector2(
                   Utils.Cos(i * degree + initGrade) * externRadio,
                   Utils.Sin(i * degree + initGrade) * externRadio
                   ) + (guiSize / 2);

            Vector2 posTarget = new Vector2(
                    Utils.Cos(i * degree + initGrade) * internRadio,
                    Utils.Sin(i * degree + initGrade) * internRadio
                    ) + (guiSize / 2);
            

            // Buttons sit one priority below the menu, which is the level OnClick searches below.
            buttonsList[i].properties.priority = properties.priority - 1;

            // Subtracting half the button size centres the button on the computed point.
            buttonsList[i].SetPosition(pos - (buttonsList[i].guiSize / 2));

            // Reuses the button's animation components when present, since ShowMenu calls this each
            // time; lookups go by name.
            SGMoveAnimation moveInAnim = SGAnimation.GetAnimation(buttonsList[i].gameObject, "initMove") as SGMoveAnimation;
            if (moveInAnim == null)
                moveInAnim = buttonsList[i].gameObject.AddComponent<SGMoveAnimation>();
            // The show move runs outer to inner; the hide move below runs inner to outer.
            moveInAnim.SetAnimation("initMove", showDelayTime, showTotalTime, pos - (buttonsList[i].guiSize / 2), posTarget - (buttonsList[i].guiSize / 2), showEase);

            SGMoveAnimation moveOutAnim = SGAnimation.GetAnimation(buttonsList[i].gameObject, "endMove") as SGMoveAnimation;
            if (moveOutAnim == null)
                moveOutAnim = buttonsList[i].gameObject.AddComponent<SGMoveAnimation>();
            moveOutAnim.SetAnimation("endMove", hideDelayTime, hideTotalTime, posTarget - (buttonsList[i].guiSize / 2), pos - (buttonsList[i].guiSize / 2), hideEase);

            SGFadeAnimation fadeInAnim = SGAnimation.GetAnimation(buttonsList[i].gameObject, "initFade") as SGFadeAnimation;
            if (fadeInAnim == null)
                fadeInAnim = buttonsList[i].gameObject.AddComponent<SGFadeAnimation>();
            fadeInAnim.SetAnimation("initFade", showDelayTime, showTotalTime, 0, 1, showEase);
            SGFadeAnimation fadeOutAnim = SGAnimation.GetAnimation(buttonsList[i].gameObject, "endFade") as SGFadeAnimation;
            if (fadeOutAnim == null)
                fadeOutAnim = buttonsList[i].gameObject.AddComponent<SGFadeAnimation>();
            fadeOutAnim.SetAnimation("endFade", hideDelayTime, hideTotalTime, 1, 0, hideEase);

            buttonsList[i].UpdateSGObject();
            // Buttons start hidden until ShowMenu plays their show animations.
            buttonsList[i].Hide();
        }

    }

    /// <summary>
    /// Reads the children again and rebuilds positions and animations, so changes to the fields or
    /// the children apply on every show. foreach casts each child to SGButton, so every child must
    /// be one.
    /// </summary>
    public void ShowMenu()
    {
        buttonsList = FindChildrens(true);

        SetButtonsPositions();

        foreach (SGButton b in buttonsList)
        {
            (SGAnimation.GetAnimation(b.gameObject, "initFade") as SGFadeAnimation).PrepareAnimation();
            (SGAnimation.GetAnimation(b.gameObject, "initMove") as SGMoveAnimation).PrepareAnimation();

            b.Show();

            (SGAnimation.GetAnimation(b.gameObject, "initFade") as SGFadeAnimation).PlayAnimation();
            (SGAnimation.GetAnimation(b.gameObject, "initMove") as SGMoveAnimation).PlayAnimation();
        }
    }

    /// <summary>
    /// Uses the button list from the last Init or ShowMenu call. Show is called so the buttons stay
    /// visible while they fade out and move back.
    /// </summary>
    public void HideMenu()
    {
        foreach (SGButton b in buttonsList)
        {
            (SGAnimation.GetAnimation(b.gameObject, "endFade") as SGFadeAnimation).PrepareAnimation();
            (SGAnimation.GetAnimation(b.gameObject, "endMove") as SGMoveAnimation).PrepareAnimation();

            b.Show();

            (SGAnimation.GetAnimation(b.gameObject, "endFade") as SGFadeAnimation).PlayAnimation();
            (SGAnimation.GetAnimation(b.gameObject, "endMove") as SGMoveAnimation).PlayAnimation();
        }
    }

    /// <summary>
    /// Looks up the next object hit below this menu's priority, forwards the click to it through a
    /// coroutine, and always closes the menu.
    /// </summary>
    public override void OnClick(SGEvent downEvent, SGEvent upEvent)
    {
        var obj = sgController.GetNextHitObject(properties.priority);
        if (obj != null)
            StartCoroutine(SimulateClick(obj, downEvent, upEvent));

        HideMenu();
    }

    /// <summary>
    /// Sends touch-down at once, yields once, then sends touch-up and click with the original
    /// events.
    /// </summary>
    public IEnumerator SimulateClick(SGObject obj, SGEvent downEvent, SGEvent upEvent)
    {
        obj.OnTouchDown(downEvent);
        yield return new WaitForSeconds(0);
        obj.OnTouchUp(upEvent);
        obj.OnClick(downEvent, upEvent);
    }
}
