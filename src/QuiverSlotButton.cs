/*
 * Slot button whose click only plays its touch particle effect, when one is assigned, instead of
 * the inherited click handling.
 */
using UnityEngine;

public class QuiverSlotButton : GameSlotButton
{

    public ParticleSystem quiverSlotTouchEffect;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        quiverSlotTouchEffect = null;
    }

    public override void OnClick(SGEvent downEvent, SGEvent upEvent)
    {
        if (quiverSlotTouchEffect != null) quiverSlotTouchEffect.Play();
    }


}
