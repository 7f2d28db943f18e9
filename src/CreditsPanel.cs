/*
 * Runs the credits screen. Init clones a 3D credits prefab and looks up three fade animations.
 * ShowPanel resets the credits block, fades the panel in and loops the credits music, and Update
 * then scrolls the block each frame. HidePanel fades the block, then the panel, then runs the
 * configured end action and hides. Configure sets the actions that ShowPanel runs first and
 * HidePanel runs last.
 */
using System;
using UnityEngine;

public class CreditsPanel : SGButton
{
    private SGFadeAnimation fadeIn;
    private SGFadeAnimation fadeOut;
    private SGFadeAnimation fadeCredits;
    public SGButton backButton;
    public SGObject creditsBlock;
	/// <summary>
	/// Counts seconds once the block has scrolled past its own height; when it exceeds
	/// endCreditsMaxTime (3), the block restarts.
	/// </summary>
	private float endCreditsTimer = 0f;
	private float endCreditsMaxTime = 3f;
	private float actualPos;
	private string musicCredits = "Credits";
	private GameObject boxElement3D;
	private float initYPosition;

	public float speed = 30f;
	
	private void Awake()
	{
        useGUILayout = false;
	}

	public override void Init()
	{
		if (!properties.initialized)
		{
			boxElement3D = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("Prefabs/GUI/3DGUI/3DCredits"));
			fadeIn = (SGFadeAnimation)SGAnimation.GetAnimation(this.gameObject,"fadein");
            fadeOut = (SGFadeAnimation)SGAnimation.GetAnimation(this.gameObject,"fadeout");
            fadeCredits = (SGFadeAnimation)SGAnimation.GetAnimation(creditsBlock.gameObject, "fadeout");
			base.Init();
			properties.canShow = false;
			backButton.OnClickAction = (mouseDown, mouseUp) => 
            { 
				HidePanel();
            };
            // Start position for the block, taken from this panel's height, the same value Update
            // uses when it restarts the block.
            initYPosition = guiSize.y;
		}
	}
	
	/// <summary>
	/// Example: with speed 30 at 50 frames per second, y drops by 0.6 each frame. Once y is below
	/// minus the block's height, the block pauses for three seconds and then jumps back to the
	/// panel's height.
	/// </summary>
	private void Update()
	{
		if (actualPos < -creditsBlock.guiSize.y)
		{
			endCreditsTimer += Time.deltaTime;
			
			if (endCreditsTimer > endCreditsMaxTime)
			{
				actualPos = guiSize.y;
				creditsBlock.guiPosition.y = actualPos;
				creditsBlock.UpdateSGObject();
				endCreditsTimer = 0f;
			}
		}
		else
		{
			actualPos = creditsBlock.guiPosition.y - speed * Time.deltaTime;
			creditsBlock.guiPosition.y = actualPos;
			creditsBlock.UpdateSGObject();
		}
	}

    /// <summary>
    /// The no-op defaults let ShowPanel and HidePanel run before Configure; the null checks cover
    /// null actions passed to Configure.
    /// </summary>
    System.Action initAction = () => { };
    System.Action endAction = () => { };


    public void Configure(System.Action initAct, System.Action endAct)
    {
        initAction = initAct;
        endAction = endAct;
    }

	public void ShowPanel()
	{
        if (initAction != null)
        {
            initAction();
        }
        // Clearing the flag lets the next HidePanel run again.
        hidingPanel = false;
        creditsBlock.guiPosition.y = initYPosition;
        creditsBlock.UpdateSGObject();
        boxElement3D.SetActive(true);
        properties.canShow = true;
        Show();
        fadeIn.PrepareAnimation();
        fadeIn.PlayAnimation();
        SoundPool.PlaySound(musicCredits, SoundPool.SoundType.LOOP);
	}

    bool hidingPanel = false;
	public void HidePanel()
	{
        // Clicks during a hide are ignored until ShowPanel clears the flag. The credits music
        // stops and the current music resumes straight away, while the fades still run.
        if (!hidingPanel)
        {
            fadeCredits.endAnimationAction = () =>
            {
                    // The credits block is deactivated after it fades, and the Show call in
                    // ShowPanel sets it active again.
                    fadeCredits.gameObject.SetActive(false);
                fadeOut.endAnimationAction = () =>
                    {
                        if (endAction != null)
                        {
                            endAction();
                        }
                        Hide();
                        properties.canShow = false;
                    };
                fadeOut.PlayAnimation();
            };
            fadeCredits.PlayAnimation();
            SoundPool.StopOneSound(0.2f, musicCredits);
            ScreenControllerGUI.GetInstance().PlayCurrentMusic();
            hidingPanel = true;
        }
	}
}
