/*
 * Shows a tutorial arrow pointing in one of four directions by showing one child arrow image and
 * hiding the other three. Init turns off centring and clears the initialized flag on itself and on
 * every child arrow before base.Init. ShowArrowTutorial calls Init each time, so the images are
 * re-set up on every show.
 */
using UnityEngine;

public class TutorialArrow : SGImage
{
    public enum DIRECTION
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    public SGImage leftArrowImg;
    public SGImage rightArrowImg;
    public SGImage upArrowImg;
    public SGImage downArrowImg;

	private void Awake ()
	{
		useGUILayout = false;
		DontDestroyOnLoad(this);
	}

	public override void Init()
	{
		// Turning off centring and clearing initialized on itself and every child means each
		// base.Init call redoes their setup.
		properties.centerX = false;
		properties.centerY = false;
		properties.initialized = false;

		leftArrowImg.properties.initialized = false;
		rightArrowImg.properties.initialized = false;
		upArrowImg.properties.initialized = false;
		downArrowImg.properties.initialized = false;

		SetCenterPosInactive(leftArrowImg);
		SetCenterPosInactive(rightArrowImg);
		SetCenterPosInactive(upArrowImg);
		SetCenterPosInactive(downArrowImg);

		base.Init();
	}

    public void ShowArrowTutorial(DIRECTION direction)
    {
		Init();
        Show();
        // DOWN, LEFT and RIGHT are matched explicitly; any other value, UP included, falls through
        // to the up arrow.
        if (direction == DIRECTION.DOWN)
        {
            leftArrowImg.Hide();
            rightArrowImg.Hide();
            upArrowImg.Hide();
            downArrowImg.Show();
        }
        else if (direction == DIRECTION.LEFT)
        {
            leftArrowImg.Show();
            rightArrowImg.Hide();
            upArrowImg.Hide();
            downArrowImg.Hide();
        }
        else if (direction == DIRECTION.RIGHT)
        {
            leftArrowImg.Hide();
            rightArrowImg.Show();
            upArrowImg.Hide();
            downArrowImg.Hide();
        }
        else
        {
            leftArrowImg.Hide();
            rightArrowImg.Hide();
            upArrowImg.Show();
            downArrowImg.Hide();
        }
    }

    private void SetCenterPosInactive(SGImage img)
    {
        img.properties.centerX = false;
        img.properties.centerY = false;
    }
}
