/*
 * Single loading overlay that covers a scene change. ShowScreen stores the actions and options,
 * picks an image and tip, then fades in. When the show fade ends, LoadingCoroutinne waits out any
 * earlier load, runs loadingAction and pads to a minimum time. It then either calls endAction at
 * once or plays the hide fade, whose start hides the panel and unloads assets and whose end runs
 * endAction and hides the screen. Statics keep the last image and tip IDs and a saved image so a
 * following screen can reuse them.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : SGButton
{
    public string[] images;
    public string []tips;
	public SGImage frontImage;
	public SGImage loadingBox;
	public SGImage tipsHolder;
	public SGLabel tipsLabel;
	
	SGAnimation showFadeAnim;
	SGAnimation hideFadeAnim;
	
	float mintimerTime=0.3f;
	float timer=0f;
	float previousLoadingActionTime;

    string loadingImagesPath="Textures/GUI/Loading/images/";
	
	System.Action loadingAction;
	System.Action endAction;
	
	static int lastSelectedImageID;
    static int lastSelectedTextID=0;

	bool showTip=false;
    bool changeImageAndTip=false;
	bool endAtLoading=false;

    int initRange=0;
    int endRange=0;

    static LoadingScreen instance;

    Texture2D loadingImage;

    static bool saveImageForCheatChange=false;
    static Texture2D savedLoadingImage;
    protected override void OnDestroy()
{
    
}
    
    protected void OnDisable() {

    
}
    public void DestroyLoadingImage()
{
    savedLoadingImage=null;
    loadingImage=null;
}
    
    /// <summary>
    /// Creates the screen from its prefab on first use and initialises it; later calls return the
    /// same object.
    /// </summary>
    public static LoadingScreen GetInstance()
	{
		if(instance==null)
		{
			instance=SGUtils.CreateSGObject<LoadingScreen>("LoadingImage","Prefabs/GUI/scenes/LoadingScreen");
			instance.Init();
		}

		return instance;
	}


	public override void Init()
	{
		SGController controller=sgController;
        gameObject.transform.parent=controller.transform;
        properties.layersOnParent=controller.layers-4;


		hideFadeAnim=SGAnimation.GetAnimation(gameObject, "hideF");
		hideFadeAnim.initAnimationAction=()=>{
			HideLoadingImagePanel();
		};

		hideFadeAnim.endAnimationAction=()=>{
            if(endAction!=null)
            {
                endAction();
            }
            Hide();
		};

		showFadeAnim=SGAnimation.GetAnimation(gameObject, "showF");
		showFadeAnim.endAnimationAction=()=>{
			StartCoroutine(LoadingCoroutinne());
		};

		base.Init();
	}
	
	public void ShowBasicTransitionScreen(System.Action loadingAction,System.Action endAction)
	{
		ShowScreen(loadingAction,endAction,false,true,false,0,0,false);
	}

    /// <summary>
    /// Keeps this screen's image in savedLoadingImage so the next screen can show the same picture.
    /// </summary>
    public void ShowChangeLevelScreen(System.Action loadingAction,System.Action endAction,int initRange, int endRange)
    {
        saveImageForCheatChange=true;
		ShowScreen(loadingAction,endAction,true,true,true,initRange,endRange,false);
    }

/// <summary>
/// Skips the fade-in, reuses the previous image and tip, and can first wait
/// previousLoadingActionTime seconds before loading.
/// </summary>
public void ShowChangeLevelScreenNotInitFading(System.Action loadingAction,System.Action endAction,int initRange, int endRange, float previousLoadingActionTime=0)
{
	this.previousLoadingActionTime=previousLoadingActionTime;
    saveImageForCheatChange=false;
	ShowScreen(loadingAction,endAction,true,false,false,initRange,endRange,true);
}
	
	public void ShowScreen(System.Action loadingAction,System.Action endAction,bool showTip, bool changeImageAndTip,
        bool endAtLoading,int initRange, int endRange,bool forceNotInitFaded)
	{
		
		if(!properties.initialized)
			Init();
		
		Show();
		
		this.showTip=showTip;
        this.changeImageAndTip=changeImageAndTip;
		this.endAtLoading=endAtLoading;

        this.initRange=initRange;
        this.endRange=endRange;

		this.endAction=endAction;
		this.loadingAction=loadingAction;

        // A saved image is consumed here: it becomes the current image and the static is cleared.
        if(savedLoadingImage!=null)
        {
            loadingImage=savedLoadingImage;
            savedLoadingImage=null;
        }

		ChargeLoadingGraphics();
		ChargeLoadingTip();
		
		if(forceNotInitFaded)
		{
			// Starts loading right away instead of waiting for the show fade to finish.
			showFadeAnim.AnimationAction(1f);
			StartCoroutine(LoadingCoroutinne());
		}
		else
		{
			showFadeAnim.PrepareAnimation();
			showFadeAnim.PlayAnimation();
		}
	}

    void ChargeLoadingGraphics()
    {
        if(changeImageAndTip)
        {
		    // Unity's integer Random.Range excludes its upper bound, so any entry of images can be
		    // picked.
		    lastSelectedImageID=Random.Range(0,images.Length); 
            loadingImage=Resources.Load(loadingImagesPath+images[lastSelectedImageID]) as Texture2D;

            if(saveImageForCheatChange)
            {
                savedLoadingImage=loadingImage;
            }
        }

        frontImage.SetImageTexture(loadingImage);
    }

	void ChargeLoadingTip()
	{
		if(showTip)
		{
			tipsHolder.properties.canShow=true;
            if(changeImageAndTip)
            {
			    // The tip index falls from initRange to endRange - 1; for 2 and 5 that is 2, 3 or
			    // 4. Without a change the previous tip is shown again.
			    lastSelectedTextID=Random.Range(initRange,endRange); 
            }
            tipsLabel.SetText(Lang.getText(tips[lastSelectedTextID]));
		}
		else
		{
			tipsHolder.Hide();
			tipsHolder.properties.canShow=false;
		}

        loadingBox.properties.canShow=true;
        loadingBox.Show();
	}

	void HideLoadingImagePanel()
	{
		tipsHolder.Hide();
		tipsHolder.properties.canShow=false;

		loadingBox.Hide();
		loadingBox.properties.canShow=false;

        UnloadAssets();
	}
	
	System.Collections.IEnumerator LoadingCoroutinne()
    {
        yield return StartCoroutine(SGTime.WaitForSeconds(0.1f));

        // The start time is taken before the previous-load wait, so that wait also counts toward
        // the minimum display time.
        timer=SGTime.time;

        //wait for previous load
		float timerPrevious=0f;
		while(timerPrevious<previousLoadingActionTime)
		{
			timerPrevious+=SGTime.deltaTime;
			yield return null;
		}

		previousLoadingActionTime=0f;

        if(loadingAction!=null)
        {
            loadingAction();
        }

        // timer becomes the seconds spent so far; if loading took 0.1 s, the loop below adds
        // frames until about 0.3 s have passed.
        timer=SGTime.time-timer;

        while(timer<mintimerTime)
        {
            timer+=SGTime.deltaTime;
            yield return null;
        }

		// endAtLoading leaves the overlay up: the hide fade, the panel hiding and UnloadAssets do
		// not run.
		if(endAtLoading)
		{
			if(endAction!=null)
            {
                endAction();
            }
		}
		else
		{
			hideFadeAnim.PrepareAnimation();
			hideFadeAnim.PlayAnimation();
		}
	}

    public override void UnloadAssets()
    {
        // When no image is being kept, the saved one is released as well.
        if(!saveImageForCheatChange)
        {
            SGMaterials.RemoveMaterial(savedLoadingImage,true);
            savedLoadingImage=null;
        }

        // A kept image is skipped here so the next ShowScreen can still use it.
        if(loadingImage!=savedLoadingImage)
        {
            SGMaterials.RemoveMaterial(loadingImage,true);
        }
        loadingImage=null;
    }


    /// <summary>
    /// The input handlers are empty, so taps on the overlay do nothing.
    /// </summary>
    public override void OnClick(SGEvent downEvent, SGEvent upEvent)
    {

    }

    public override bool OnDrag(SGEvent downEvent, SGEvent upEvent)
    {
        return false;
    }

    public override void OnTouchDown(SGEvent downEvent)
    {

    }

    public override void OnTouchUp(SGEvent upEvent)
    {

    }
}
