/*
 * Makes its child buttons act as one choice. A click on the box takes the child button under the
 * touch from the controller's last raycast and selects it, and UpdateElements marks only that one
 * selected. Clicking the selected button again clears it only when canBeEmpty is set, and
 * SetLocked stops clicks from changing the choice.
 */
using UnityEngine;

public class SGSelectionBox : SGButton
{
    SGButton[] buttonList;
    SGButton selectedButton;
    public bool canBeEmpty = false;
    bool locked = false;

    [System.NonSerialized]
    public System.Action noneSelectedAction = delegate{};

    public override void Init()
    {
        if(!properties.initialized)
        {
            base.Init();
            properties.initialized = true;

            InitializeChildren();

            // Raising its priority by 2 lets the raycast pick the box over lower-priority
            // children, which GetNextHitObject then finds.
            properties.priority += 2;
        }

        UpdateElements();
    }

    public void UpdateElements()
    {
        buttonList = FindChildrens<SGButton>(false);

        foreach(SGButton button in buttonList)
        {
            button.selectable = true;

            if(button == selectedButton)
            {
                button.SetSelected(true);
            }
            else
            {
                button.SetSelected(false);
            }
        }
    }

    public override void OnClick (SGEvent downEvent, SGEvent upEvent) {
        if(!locked)
        {
            // The box's own priority is the ceiling, so the hit just below it is returned.
            SGButton button = (SGButton)sgController.GetNextHitObject(properties.priority);

            if(button != null)
            {
                if(button.selected)
                {
                    if(canBeEmpty)
                    {
                        selectedButton = null;
                    }
                }
                else
                {
                    selectedButton = button;
                }

                UpdateElements();
            }
        }
    }

    public SGButton GetSelectedButton()
    {
        return selectedButton;
    }

    public void SetSelected(SGButton newSelectedButton)
    {
        selectedButton = newSelectedButton;

        UpdateElements();
    }

    public bool IsLocked()
	{
		return locked;
	}

	public void SetLocked(bool locked)
	{
		this.locked = locked;
	}
}
