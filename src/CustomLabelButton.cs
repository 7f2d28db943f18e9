/*
 * Recolours a child text label while the button is held: Init caches the label the first time,
 * touch down applies the pressed colour and touch up restores the normal one.
 */
using UnityEngine;

public class CustomLabelButton : SGButton
{
    public Color fontColorNormal;
    public Color fontColorPressed;

    SGLabel label;

    void Awake()
    {
        useGUILayout=false;
    }

    public override void Init()
    {
        if(!properties.initialized)
        {
            label=FindChild<SGLabel>("0_label_Text");
        }

        base.Init();
    }

    public override void OnTouchDown(SGEvent inputEvent)
    {
        base.OnTouchDown(inputEvent);

        // Skipped when the button is disabled or the label has no renderer, so the colour then
        // stays as it was.
        if(!properties.disabled && label.gameObject.renderer!=null)
        {
            label.SetColor(fontColorPressed);
        }
    }

    public override void OnTouchUp(SGEvent inputEvent)
    {
        base.OnTouchUp(inputEvent);

        if(!properties.disabled && label.gameObject.renderer!=null)
        {
            label.SetColor(fontColorNormal);
        }
    }
}
