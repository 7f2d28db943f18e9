/*
 * Slides a message box in, shows an array of text lines one at a time, then slides the box out.
 * ShowPanel stores the lines, resets the line index, shows the panel and plays the slide-in; the
 * slide-in's end clears isMoving. Each click on the panel moves to the next line through a
 * fade-out, whose end callback swaps the text and fades it back in. After the last line, or on the
 * close button, HidePanel runs the pre-hide callback and slides out; animHidden then hides the
 * panel and runs the end callback given to ShowPanel. Init must run before any ShowPanel or
 * HidePanel call, because the animation fields are only filled there.
 */
using UnityEngine;
using System;

public class MessagePanel : SGButton
{
    string textLines;
    /// <summary>
    /// Index into text of the line on screen. ShowPanel resets it to 0, and each accepted click
    /// raises it by one; it equals text.Length once the last line has been passed.
    /// </summary>
    int actualLine;

    SGLabel tapToContinueLabel;
    SGLabel contentLabel;
    SGButton closeButton;
    SGImage boxMessage;

    SGMoveAnimation moveIn;
    SGMoveAnimation moveOut;
    SGFadeAnimation fadeIn;
    SGFadeAnimation fadeOut;

    /// <summary>
    /// Both callbacks start as empty delegates, so HidePanel and animHidden can invoke them before
    /// any setter has run.
    /// </summary>
    Action onInitHideAction = delegate { };
    /// <summary>
    /// Each ShowPanel call overwrites this with its endAction, so a value set through
    /// SetOnEndHideAction only lasts until the next ShowPanel.
    /// </summary>
    Action onEndOfHideAction = delegate { };

    string[] text;

    /// <summary>
    /// True from ShowPanel until the slide-in ends, and from HidePanel until the slide-out ends.
    /// While it is set, panel clicks, the close button and new ShowPanel calls are ignored.
    /// </summary>
    bool isMoving;

    void Awake()
    {
        useGUILayout = false;
        // Keeps the panel object alive across Unity scene loads.
        DontDestroyOnLoad(this);
    }

    public override void Init()
    {
        // The lookups and animation wiring only run while properties.initialized is false.
        if (!properties.initialized)
        {
            boxMessage = FindChild<SGImage>("0_box_Message");

            contentLabel = boxMessage.FindChild<SGLabel>("0_label_Text");

            closeButton = boxMessage.FindChild<SGButton>("1_button_Close");

            tapToContinueLabel = boxMessage.FindChild<SGObject>("2_box_MessageDecorator").FindChild<SGLabel>("0_label_Continue");

            // Hides the panel at once and skips any remaining lines, but only when no slide is
            // running.
            closeButton.OnClickAction = (eventDown, eventUp) =>
            {
                if (!isMoving)
                {
                    SoundPool.PlaySound("GUI_Back", SoundPool.SoundType.GUI);
                    HidePanel();
                }
            };

            moveIn = SGAnimation.GetAnimation(boxMessage.gameObject, "movein") as SGMoveAnimation;
            moveIn.endAnimationAction = () =>
            {
                isMoving = false;
            };
            moveOut = SGAnimation.GetAnimation(boxMessage.gameObject, "moveout") as SGMoveAnimation;
            moveOut.endAnimationAction = () =>
            {
                animHidden();
            };

            fadeIn = SGAnimation.GetAnimation(contentLabel.gameObject, "showF") as SGFadeAnimation;
            fadeIn.endAnimationAction = () =>
            {
            };
            fadeOut = SGAnimation.GetAnimation(contentLabel.gameObject, "hideF") as SGFadeAnimation;
            // ExitFromMessage has already advanced actualLine, so this shows the new line and
            // fades it in. The bounds check keeps the index inside the array.
            fadeOut.endAnimationAction = () =>
            {
                if (actualLine >= text.Length)
                    return;
                contentLabel.SetText(text[actualLine]);
                fadeIn.PrepareAnimation();
                fadeIn.PlayAnimation();
            };

            base.Init();

            // The panel itself is the click target, so a tap anywhere on it advances the text.
            OnClickAction = ExitFromMessage;
            
            // Keeps the panel hidden until ShowPanel sets canShow back to true.
            properties.canShow = false;
        }
    }

    void ExitFromMessage(SGEvent eventDown, SGEvent eventUp)
    {
        if (!isMoving)
        {
            SoundPool.PlaySound("GUI_Hoja", SoundPool.SoundType.GUI);
            actualLine++;
            if (actualLine < text.Length)
            {
                fadeOut.PrepareAnimation();
                fadeOut.PlayAnimation();
            }
            else
            {
                HidePanel();
            }
        }
    }

    /// <summary>
    /// Hides the hint label and the close button and sets canShow false so they stay hidden. It
    /// also replaces the click handler with a no-op, so lines can no longer be advanced.
    /// EnableInteraction undoes each step, setting canShow before Show.
    /// </summary>
    public void DisableInteraction()
    {
        tapToContinueLabel.Hide();
        tapToContinueLabel.properties.canShow = false;
        closeButton.Hide();
        closeButton.properties.canShow = false;
        OnClickAction = delegate { };
    }

    public void EnableInteraction()
    {
        tapToContinueLabel.properties.canShow = true;
        tapToContinueLabel.Show();
        closeButton.properties.canShow = true;
        closeButton.Show();
        OnClickAction = ExitFromMessage;
    }

    public void SetOnInitHideAction(Action onInitHideAction)
    {
        this.onInitHideAction = onInitHideAction;
    }

    public void SetOnEndHideAction(Action onEndHideAction)
    {
        this.onEndOfHideAction = onEndHideAction;
    }

    /// <summary>
    /// The box is placed at outPosition. The slide-in runs from inPosition to outPosition, and the
    /// slide-out runs the same path in reverse, both over time. isMoving is cleared so the inner
    /// ShowPanel is not skipped because of an earlier slide.
    /// </summary>
    public void ShowPanel(Action endAction, string[] newText, Vector2 inPosition, Vector2 outPosition, float time)
    {
        boxMessage.SetPosition(outPosition);
        moveIn.initPosition.Set(inPosition.x, inPosition.y);
        moveIn.endPosition.Set(outPosition.x, outPosition.y);
        moveOut.initPosition.Set(outPosition.x, outPosition.y);
        moveOut.endPosition.Set(inPosition.x, inPosition.y);
        moveIn.InitValuesActivated();
        moveOut.InitValuesActivated();
        moveOut.totalTime = moveIn.totalTime = time;
        isMoving = false;
        ShowPanel(endAction, newText);
    }

    /// <summary>
    /// Same setup as the overload above, but the slide-in and slide-out each get their own
    /// duration.
    /// </summary>
    public void ShowPanel(Action endAction, string[] newText, Vector2 inPosition, Vector2 outPosition, float moveInTime, float moveOutTime)
    {
        boxMessage.SetPosition(outPosition);
        moveIn.initPosition.Set(inPosition.x, inPosition.y);
        moveIn.endPosition.Set(outPosition.x, outPosition.y);
        moveOut.initPosition.Set(outPosition.x, outPosition.y);
        moveOut.endPosition.Set(inPosition.x, inPosition.y);
        moveIn.InitValuesActivated();
        moveOut.InitValuesActivated();
        moveOut.totalTime = moveOutTime;
        moveIn.totalTime = moveInTime;
        isMoving = false;
        ShowPanel(endAction, newText);
    }


    /// <summary>
    /// Ignored while a slide is running. text[0] is read directly, so newText must hold at least
    /// one line.
    /// </summary>
    public void ShowPanel(Action endAction, string[] newText)
    {
        if (!isMoving)
        {
            isMoving = true;
            onEndOfHideAction = endAction;
            properties.canShow = true;
            actualLine = 0;
            text = newText;
            Show();
            contentLabel.SetText(text[0]);
            moveIn.PrepareAnimation();
            moveIn.PlayAnimation();
        }
    }

    /// <summary>
    /// Does not check isMoving itself; its callers here check it before calling. onInitHideAction
    /// runs before the slide-out starts.
    /// </summary>
    public void HidePanel()
    {
        isMoving = true;
        onInitHideAction();
        moveOut.PrepareAnimation();
        moveOut.PlayAnimation();
    }

    /// <summary>
    /// canShow and isMoving are cleared before the callback runs, so a ShowPanel called from that
    /// callback is not skipped or undone here.
    /// </summary>
    void animHidden()
    {
        Hide();
        properties.canShow = false;
        isMoving = false;
        if (onEndOfHideAction != null)
            onEndOfHideAction();
    }
}
