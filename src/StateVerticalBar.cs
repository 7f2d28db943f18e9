/*
 * A vertical fill bar: a child image placed inside the nine-patch inner area whose height scales
 * with actualState over maxState. Start sizes the bar to the full inner area and sets the state to
 * maxState. Each later set of actualState resizes the bar, or hides it when the state is 0 or
 * below.
 */
using UnityEngine;

public class StateVerticalBar : SGImage
{
    public int maxState;
    private int state;
    private SGImage statusBar;
    private int xWidth;

    public int actualState
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
            UpdateState(value);
        }
    }

	private void Awake ()
	{
		useGUILayout = false;
	}

    private void Start()
	{
        statusBar = FindChild<SGImage>("0_bar_statusBar");
		statusBar.SetPosition(Mathf.FloorToInt(ninePatch.x1 - 1f), Mathf.FloorToInt(ninePatch.y1 - 1f));
		statusBar.SetSize(Mathf.FloorToInt(guiSize.x - (ninePatch.x1 + ninePatch.x2) + 2f), Mathf.FloorToInt(guiSize.y - (ninePatch.y1 + ninePatch.y2) + 2f));
		actualState = maxState;
    }

    private void UpdateState(int state)
    {
        if (properties.initialized)
        {
            if (state > 0)
            {
                // The y offset grows by the unfilled share while the bottom stays put. Example:
                // guiSize.y 100, y1 = y2 = 10, state 1 of 4: height 82 × 0.25 = 20.5, y = 10 + 81
                // − 81 × 0.25 = 70.75, bottom 91.25, close to the full bar's 9 + 82 = 91.
                statusBar.SetPosition(new Vector2(ninePatch.x1 - 1f, ninePatch.y1 + (guiSize.y - (ninePatch.y1 + ninePatch.y2) + 1f) - (guiSize.y - (ninePatch.y1 + ninePatch.y2) + 1f) * ((float)state / (float)maxState))).SetSize(new Vector2(guiSize.x - (ninePatch.x1 + ninePatch.x2) + 2f, (guiSize.y - (ninePatch.y1 + ninePatch.y2) + 2f) * ((float)state / (float)maxState))).UpdateSGObject();
                statusBar.Show();
            }
            else
            {
                statusBar.Hide();
            }
        }
    }
}
