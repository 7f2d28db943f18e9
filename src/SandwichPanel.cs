/*
 * Shows an array of text lines in a box that slides in, advances one line per click on the panel
 * with a fade-out and fade-in of the label, and slides back out after the last line or when the
 * close button is pressed. Init must run first, because it finds the child box, label, button and
 * the four animations that every other method uses. The isMoving flag is shared by all paths:
 * ShowPanel and HidePanel set it, and the slide-in end and animHidden clear it. While it is set,
 * clicks and new ShowPanel calls are ignored.
 */
using System;
using UnityEngine;

public class SandwichPanel : SGButton
{
    private string textLines;
    /// <summary>
    /// Index into text of the line now on the label; ShowPanel resets it to 0 and each accepted
    /// panel click adds one.
    /// </summary>
    private int actualLine;
    private SGLabel contentLabel;
    private SGButton closeButton;
    private SGMoveAnimation moveIn;
    private SGMoveAnimation moveOut;
    private SGFadeAnimation fadeIn;
    private SGFadeAnimation fadeOut;
    private SGImage boxSandwich;
    private string[] text;
    /// <summary>
    /// Starts as an empty delegate so HidePanel can call it with no null check when no callback was
    /// set.
    /// </summary>
    private Action onInitHideAction = delegate
    {   };
    /// <summary>
    /// ShowPanel overwrites this with its endAction on every show, which may be null, so animHidden
    /// checks it before calling.
    /// </summary>
    private Action onEndOfHideAction = delegate
    {   };
    /// <summary>
    /// True during slide-in and slide-out only; the label fades do not set it, so clicks during a
    /// fade still advance.
    /// </summary>
    private bool isMoving;

	public override void Init ()
	{
		// The setup is skipped once properties.initialized is set, so repeated Init calls do not
		// rewire the callbacks.
		if (!properties.initialized)
		{
			this.boxSandwich = FindChild<SGImage>("0_box_Sandwich");
			this.contentLabel = this.boxSandwich.FindChild<SGLabel>("0_label_Text");
			this.closeButton = this.boxSandwich.FindChild<SGButton>("1_button_Close");
			this.closeButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp)
			{
				SoundPool.PlaySound("GUI_Back", SoundPool.SoundType.GUI);
				// The back sound plays even while the box is sliding, but the hide only starts
				// when no slide is running.
				if (!this.isMoving)
				{
					this.HidePanel();
				}
			};
			this.moveIn = (SGMoveAnimation)SGAnimation.GetAnimation(this.boxSandwich.gameObject, "movein");
			this.moveIn.endAnimationAction = delegate
			{
				// Ending the slide-in is what re-enables clicks on the panel and the close button.
				this.isMoving = false;
			};
			this.moveOut = (SGMoveAnimation)SGAnimation.GetAnimation(this.boxSandwich.gameObject, "moveout");
			this.moveOut.endAnimationAction = delegate
			{
				this.animHidden();
			};
			this.fadeIn = (SGFadeAnimation)SGAnimation.GetAnimation(this.contentLabel.gameObject, "showF");
			this.fadeIn.endAnimationAction = delegate
			{
			};
			this.fadeOut = (SGFadeAnimation)SGAnimation.GetAnimation(this.contentLabel.gameObject, "hideF");
			this.fadeOut.endAnimationAction = delegate
			{
				// Swaps the text only while it is hidden after the fade-out, then fades the new
				// line in; the guard protects the index.
				if (this.actualLine < this.text.Length)
				{
					this.contentLabel.SetText(this.text[this.actualLine]);
					this.fadeIn.PrepareAnimation();
					this.fadeIn.PlayAnimation();
				}
			};
			base.Init();
			// With three lines, clicks move actualLine 0→1 and 1→2, each fading to the next line;
			// the third click makes it 3, equal to Length, so the panel slides out instead.
			OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp)
			{
				if (!this.isMoving)
				{
					SoundPool.PlaySound("GUI_Hoja", SoundPool.SoundType.GUI);
					this.actualLine++;
					if (this.actualLine < this.text.Length)
					{
						this.fadeOut.PrepareAnimation();
						this.fadeOut.PlayAnimation();
					}
					else
					{
						this.HidePanel();
					}
				}
			};
			// The panel stays unshowable until ShowPanel sets canShow again.
			this.properties.canShow = false;
		}
	}

    /// <summary>
    /// Clears the busy flag so the next click or ShowPanel is accepted even if an animation's end
    /// callback has not fired.
    /// </summary>
    public void ForceAnimation()
    {
        isMoving = false;
    }

    private void Awake()
    {
        useGUILayout = false;
        DontDestroyOnLoad(this);
    }

    public void SetOnInitHideAction(Action onInitHideAction)
    {
        this.onInitHideAction = onInitHideAction;
    }

    public void SetOnEndHideAction(Action onEndHideAction)
    {
        onEndOfHideAction = onEndHideAction;
    }

    /// <summary>
    /// One duration serves both slides. The box is placed at outPosition, where it rests while
    /// shown; moveIn runs from inPosition to outPosition and moveOut runs the reverse path.
    /// </summary>
    public void ShowPanel(Action onEndHideAction, string[] newText, Vector2 inPosition, Vector2 outPosition, float inTime)
	{
		boxSandwich.SetPosition(outPosition);
		moveIn.initPosition.Set(inPosition.x, inPosition.y);
		moveIn.endPosition.Set(outPosition.x, outPosition.y);
		moveOut.initPosition.Set(outPosition.x, outPosition.y);
		moveOut.endPosition.Set(inPosition.x, inPosition.y);
		moveIn.InitValuesActivated();
		moveOut.InitValuesActivated();
		moveOut.totalTime = (moveIn.totalTime = inTime);
		ShowPanel(onEndHideAction, newText);
	}

    /// <summary>
    /// Same as the single-duration overload, but the slide-in and slide-out get separate durations.
    /// </summary>
    public void ShowPanel(Action onEndHideAction, string[] newText, Vector2 initPosition, Vector2 endPosition, float moveInTime, float moveOutTime)
    {
        boxSandwich.SetPosition(endPosition);
        
		moveIn.initPosition.Set(initPosition.x, initPosition.y);
		moveIn.endPosition.Set(endPosition.x, endPosition.y);

		moveOut.initPosition.Set(endPosition.x, endPosition.y);
		moveOut.endPosition.Set(initPosition.x, initPosition.y);

        moveIn.InitValuesActivated();
        moveOut.InitValuesActivated();

        moveOut.totalTime = moveOutTime;
        moveIn.totalTime = moveInTime;

        
        ShowPanel(onEndHideAction, newText);
    }

    /// <summary>
    /// newText needs at least one element, since text[0] goes straight onto the label. The call is
    /// dropped entirely, end callback included, while a slide is running.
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
            contentLabel.SetText(text[0]);
            
            // Show comes before the slide-in starts so the box is visible while it moves.
            Show();
            moveIn.PrepareAnimation();
            moveIn.PlayAnimation();
        }
    }

    public void HidePanel()
    {
        // This sets the flag without checking it; the callers check it first.
        isMoving = true;
        // The hide callback runs before the slide-out starts, not after.
        onInitHideAction();
        moveOut.PrepareAnimation();
        moveOut.PlayAnimation();
    }

    /// <summary>
    /// Runs when moveOut ends. isMoving is cleared before the end callback, so that callback can
    /// call ShowPanel again without being ignored.
    /// </summary>
    private void animHidden()
    {
        Hide();
        properties.canShow = false;
        isMoving = false;
        if (onEndOfHideAction != null)
        {
            onEndOfHideAction();
        }
    }
}
