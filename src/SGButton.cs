/*
 * Makes an SGImage respond to touches. Init adds a trigger BoxCollider and a kinematic Rigidbody
 * before the base Init builds the mesh, then fits the collider to that mesh, and UpdateRender
 * refits the collider whenever the image reports a rebuilt clipped mesh. Touch down, touch up,
 * click and drag each swap the renderer's shared material among the normal, pressed, selected and
 * disabled textures fetched from SGMaterials. A touch down that comes too soon after the last
 * accepted one clears canBetouched, which silences the matching up, click and drag. Selectable
 * buttons toggle selected on each click and invoke the selected or unselected callbacks.
 */
using UnityEngine;

public class SGButton : SGImage
{
	[System.NonSerialized]
    public System.Action OnSelectedAction = delegate{};

	[System.NonSerialized]
    public System.Action OnUnSelectedAction = delegate{};

    public Texture2D pressedTexture;
    public Texture2D selectedTexture;
    public Texture2D disabledTexture;

    /// <summary>
    /// Selection has an effect only while selectable is true; selected defaults to true, so a
    /// button made selectable starts with its selected look.
    /// </summary>
    public bool selectable = false;
    public bool selected = true;
    /// <summary>
    /// A touch down is accepted only if it comes more than 0.25 after the last accepted one,
    /// measured in the units of SGEvent.time; with an accepted down at 1.0, a down at 1.2 is
    /// refused and one at 1.3 is accepted.
    /// </summary>
    float minTimeToTouch = 0.25f;
    float lastDownTime = 0.0f;
    /// <summary>
    /// Set by each touch down and read by the following up, click and drag, so one refused down
    /// silences the whole gesture.
    /// </summary>
    bool canBetouched = true;

    public SGButton()
    {
    }

    Bounds bounds;

    void Awake()
    {
        useGUILayout = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        UnloadAssets();
        pressedTexture = null;
        selectedTexture = null;
        disabledTexture = null;
        OnSelectedAction = null;
        OnUnSelectedAction = null;
    }

    public override void Init()
    {
        // The initialized flag makes this block run once, so the collider and rigidbody are never
        // added twice.
        if(!properties.initialized)
        {
            gameObject.AddComponent<BoxCollider>();
            gameObject.GetComponent<BoxCollider>().isTrigger = true;
            
            Rigidbody rb = gameObject.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.useGravity = false;
            
            // The base Init may build the mesh, which ResizeCollider reads next.
            base.Init();
            
            ResizeCollider();
            properties.initialized = true;
            this.enabled = true;
            
            // A disabled button takes the disabled branch first; SetSelected does nothing
            // while disabled, so it runs only for enabled, selectable, selected buttons.
            if(properties.disabled)
                SetDisabled(true);
            else if(selectable && selected)
                SetSelected(selected);
        }
    }

    public override bool UpdateRender()
    {
        // The base returns true only when it rebuilt a clipped mesh, so the collider follows the
        // visible area.
        if(base.UpdateRender())
        {
            ResizeCollider();
            return true;
        }
        return false;
    }

    void ResizeCollider()
    {
        if(collider != null)
        {
            if(GetComponent<MeshFilter>() != null)
            {
                // A zero-size box at the mesh centre grown to encapsulate the mesh bounds gives
                // the mesh's local bounds, so the trigger matches the clipped mesh.
                bounds = new Bounds(GetComponent<MeshFilter>().mesh.bounds.center, Vector3.zero);
                bounds.Encapsulate(GetComponent<MeshFilter>().mesh.bounds);
            }
            else
            {
                // Without a mesh the box comes from guiSize, with the top-left at the origin and y
                // running downward, and both axes scaled by unitaryDistance.x; guiSize (100, 40)
                // at a scale of 0.01 gives centre (0.5, -0.2) and size (1, 0.4).
                bounds = new Bounds((guiSize/2f - Vector2.up*guiSize.y)*unitaryDistance.x ,guiSize*unitaryDistance.x);
            }
            
            (collider as BoxCollider).center = bounds.center;
            (collider as BoxCollider).size = bounds.size;
            (collider as BoxCollider).enabled = true;
        }
    }

    public void SetDisabled(bool setDisabled)
    {
        // Disabling shows disabledTexture; enabling restores the selected or normal look from the
        // current flags without firing the selection callbacks.
        properties.disabled = setDisabled;
        if(properties.disabled)
        {
            if(renderer != null)
                renderer.sharedMaterial = SGMaterials.GetMaterial(disabledTexture, transparent);
        }
        else
        {
            if(selectable && selected)
            {
                if(renderer != null)
                    renderer.sharedMaterial = SGMaterials.GetMaterial(selectedTexture, transparent);
            }
            else
            {
                if(renderer != null)
                    renderer.sharedMaterial = SGMaterials.GetMaterial(imageTexture, transparent);
            }
        }
    }

    public void SetSelected(bool setSelected)
    {
        // Ignored for non-selectable or disabled buttons; the callbacks fire only when a renderer
        // exists.
        if(selectable && !properties.disabled)
        {
            selected = setSelected;
            if(renderer != null)
            {
                if(selected)
                {
                    renderer.sharedMaterial = SGMaterials.GetMaterial(selectedTexture, transparent);
                    OnSelectedAction();
                }
                else
                {
                    renderer.sharedMaterial = SGMaterials.GetMaterial(imageTexture, transparent);
                    OnUnSelectedAction();
                }
            }
        }
    }
    
    public void SetSelectable(bool setSelectable)
    {
        selectable = setSelectable;
        if(selectable && selected)
        {
            if(renderer != null)
                renderer.sharedMaterial = SGMaterials.GetMaterial(selectedTexture, transparent);
        }
        else
        {
            if(renderer != null)
                renderer.sharedMaterial = SGMaterials.GetMaterial(imageTexture, transparent);
        }
    }
    
    public override void OnClick(SGEvent downEvent, SGEvent upEvent)
    {
        if(!properties.disabled && canBetouched)
        {
            if(selectable)
            {
                // The toggle sets the material and fires a callback; the branches below set the
                // material again and clear it when the matching texture is missing.
                SetSelected(!selected);
                
                if(selected)
                {
                    if(renderer != null)
                    {
                        if(selectedTexture != null)
                            renderer.sharedMaterial = SGMaterials.GetMaterial(selectedTexture, transparent);
                        else
                            renderer.sharedMaterial = null;
                    }
                }
                else
                {
                    if(renderer != null)
                    {
                        if(imageTexture != null)
                            renderer.sharedMaterial = SGMaterials.GetMaterial(imageTexture, transparent);
                        else
                            renderer.sharedMaterial = null;
                    }
                }
            }
            else
            {
                if(renderer != null)
                {
                    if(imageTexture != null)
                        renderer.sharedMaterial = SGMaterials.GetMaterial(imageTexture, transparent);
                    else
                        renderer.sharedMaterial = null;
                }
            }
            
            // The base click runs only after the disabled and rapid-tap gates pass and the look
            // has been updated.
            base.OnClick(downEvent, upEvent);
        }
    }

    public override bool OnDrag(SGEvent origEvent, SGEvent actualEvent)
    {
        bool dragged = false;
        
        if(canBetouched)
        {
            dragged = base.OnDrag(origEvent, actualEvent);
            switch(actualEvent.dragState)
            {
            // A drag start shows disabledTexture as the dragging look; a drag end restores the
            // normal image, not the selected one, unless the button is disabled.
            case SGEvent.DRAG_STATE.INIT:
                if(renderer != null)
                    renderer.sharedMaterial = SGMaterials.GetMaterial(disabledTexture, transparent);
                break;
            case SGEvent.DRAG_STATE.MOVE:
                    break;
            case SGEvent.DRAG_STATE.END:
                if(renderer != null && !properties.disabled)
                    renderer.sharedMaterial = SGMaterials.GetMaterial(imageTexture, transparent);
                break;
            default:
                break;
            }
        }
        
        return dragged;
    }
    
    public override void OnTouchDown(SGEvent inputEvent)
    {
        if(inputEvent.time - lastDownTime > minTimeToTouch)
        {
            canBetouched = true;
            lastDownTime = inputEvent.time;
            
            base.OnTouchDown(inputEvent);
            
            if(!properties.disabled && renderer != null)
            {
                if(pressedTexture != null)
                    renderer.sharedMaterial = SGMaterials.GetMaterial(pressedTexture, transparent);
                else
                    renderer.sharedMaterial = null;
            }
        }
        else
        {
            // lastDownTime is left unchanged, so the quarter second is still counted from the last
            // accepted tap.
            canBetouched = false;
        }
    }
    
    public override void OnTouchUp(SGEvent inputEvent)
    {
        if(canBetouched)
        {
            base.OnTouchUp(inputEvent);
            
            if(!properties.disabled && renderer != null)
            {
                //PONEMOS LA IMAGEN QUE SEA O LA SELECCIONADA O LA NORMAL
                if(selected && selectable)
                {
                    if(selectedTexture != null)
                        renderer.sharedMaterial = SGMaterials.GetMaterial(selectedTexture, transparent);
                    else
                        renderer.sharedMaterial = null;
                }
                else
                {
                    if(imageTexture != null)
                        renderer.sharedMaterial = SGMaterials.GetMaterial(imageTexture, transparent);
                    else
                        renderer.sharedMaterial = null;
                }
            }
        }
    }

    public override void UnloadAssets()
    {
        // Runs only for initialized buttons set to unload on destroy; each extra texture's cached
        // material is removed with the same texture and transparent pair it was fetched with.
        if(properties != null && properties.initialized && properties.unloadAssetsOnDestroy)
        {
            base.UnloadAssets();
            
            if(pressedTexture != null)
                SGMaterials.RemoveMaterial(pressedTexture, transparent);
            
            if(selectedTexture != null)
                SGMaterials.RemoveMaterial(selectedTexture, transparent);
            
            if(disabledTexture != null)
                SGMaterials.RemoveMaterial(disabledTexture, transparent);
        }
    }
}
