/*
 * Options panel for music volume, effects volume and vibration, plus buttons that depend on the
 * mode. Configure sets the mode, the controller that the quit, restart or credits buttons call,
 * and the actions run on show and after hiding. Init wires the controls and animations once.
 * ShowPanel raises OnPauseRaiseEvent (which starts with an empty handler, so raising it needs no
 * subscribers), runs initAction and loads saved values from PlayerPrefs. It then fades the shadow
 * in, and the box slides in after that. HidePanel plays the slide-out and fade-out together, and
 * animHidden hides the panel only once both have ended, then runs hideAction.
 */
using UnityEngine;
 
public class OptionsPanel : SGButton
{
	// Mode
	public const int GAMEMODE = 0;
	/// <summary>
	/// In GAMEMODE, ShowPanel shows resume, quit and restart; in MENUMODE it shows back and credits
	/// instead.
	/// </summary>
	public const int MENUMODE = 1;
	/// <summary>
	/// Unity does not serialize this field, so its value comes only from Configure.
	/// </summary>
	[System.NonSerialized]
	public int actualMode;

	private GameGUI gameGUIController;
	private PlayerControllerGUI playerControllerGUI;

    /// <summary>
    /// The gap, in GUI units, kept between the slider knob and each end of its track.
    /// </summary>
    private readonly int SLIDER_MARGIN = 10;

	// Event raising on show panel
	public static event System.Action OnPauseRaiseEvent = () => { };
	
    public SGLabel musicVolumeLabel;
    public SGButton musicVolumeButton;
    public SGImage musicVolumeSlider;

	public SGLabel effectsVolumeLabel;
	public SGButton effectsVolumeButton;
	public SGImage effectsVolumeSlider;

	public SGLabel vibrationLabel;
	public SGButton vibrationButtonYes;
	public SGButton vibrationButtonNo;

	public SGButton backButton;
	public SGImage shadowImage;
	public SGButton resumeButton;
	public SGButton quitButton;
	public SGButton restartButton;
	public SGButton creditsButton;

    // Animations related
    private SGFadeAnimation fadeIn;
    private SGFadeAnimation fadeOut;
    private SGMoveAnimation moveIn;
    private SGMoveAnimation moveOut;
	private bool isHiding = false;
	/// <summary>
	/// Counts the hide animations still running. HidePanel sets it to 2 and animHidden decrements
	/// it.
	/// </summary>
	private int hideMonitor;
    
	private System.Action initAction = () => {};
	private System.Action hideAction = () => {};
	
    private void Awake() {
		useGUILayout = false;
	}
	
    public override void Init()
    {
        if (!this.properties.initialized)
        {
            // Labels
			musicVolumeLabel.SetText(Lang.getText("OPTIONS_VOLUMEN_MUSIC"));
            musicVolumeButton.OnTouchDownAction = (downEvent) => 
            {
                // Centres the knob on the touch point, measured from the track's left edge, and
                // clamps it to the range SLIDER_MARGIN to trackWidth - knobWidth - SLIDER_MARGIN.
                this.musicVolumeSlider.SetPosition((int)Mathf.Clamp(downEvent.position.x - this.musicVolumeButton.guiAbsolutePosition.x - this.musicVolumeSlider.guiSize.x / 2,
                                                                    SLIDER_MARGIN,
                                                                    this.musicVolumeButton.guiSize.x - this.musicVolumeSlider.guiSize.x - SLIDER_MARGIN), 
                                                    (int)this.musicVolumeSlider.guiPosition.y).
                                                    UpdateSGObject();
                // Maps the knob position to the range 0 to 1. With a 300-wide track and a 40-wide
                // knob, x runs from 10 to 250 and the divisor is 300 - 2*(10+20) = 240. A touch at
                // 150 puts the knob at 130, giving (130-10)/240 = 0.5.
                SetMusicVolume((this.musicVolumeSlider.guiPosition.x - SLIDER_MARGIN) / (this.musicVolumeButton.guiSize.x - 2 * (SLIDER_MARGIN + this.musicVolumeSlider.guiSize.x / 2)));
            };
            
            // Dragging repeats the touch-down computation so the knob follows the finger.
            musicVolumeButton.OnTouchMoveAction = (downEvent) => 
            {
                this.musicVolumeSlider.SetPosition((int)Mathf.Clamp(downEvent.position.x - this.musicVolumeButton.guiAbsolutePosition.x - musicVolumeSlider.guiSize.x / 2,
                                                                    SLIDER_MARGIN,
                                                                    this.musicVolumeButton.guiSize.x - this.musicVolumeSlider.guiSize.x - SLIDER_MARGIN), 
                                                    (int)this.musicVolumeSlider.guiPosition.y).
                                                    UpdateSGObject();
                SetMusicVolume((this.musicVolumeSlider.guiPosition.x - SLIDER_MARGIN) / (this.musicVolumeButton.guiSize.x - 2 * (SLIDER_MARGIN + this.musicVolumeSlider.guiSize.x / 2)));
            };
            
            musicVolumeButton.OnTouchUpAction = (upEvent) => {

            };
			
			effectsVolumeLabel.SetText(Lang.getText("OPTIONS_VOLUMEN_EFFECTS"));
            // Uses the same mapping as the music slider but writes the effects volume.
            effectsVolumeButton.OnTouchDownAction = (downEvent) => 
            {
                this.effectsVolumeSlider.SetPosition((int)Mathf.Clamp(downEvent.position.x - this.effectsVolumeButton.guiAbsolutePosition.x - this.effectsVolumeSlider.guiSize.x / 2,
                                                                    SLIDER_MARGIN,
                                                                    this.effectsVolumeButton.guiSize.x - this.effectsVolumeSlider.guiSize.x - SLIDER_MARGIN), 
                                                    (int)this.effectsVolumeSlider.guiPosition.y).
                                                    UpdateSGObject();
                SetEffectsVolume((this.effectsVolumeSlider.guiPosition.x - SLIDER_MARGIN) / (this.effectsVolumeButton.guiSize.x - 2 * (SLIDER_MARGIN + this.effectsVolumeSlider.guiSize.x / 2)));
            };
            
            effectsVolumeButton.OnTouchMoveAction = (downEvent) => 
            {
                this.effectsVolumeSlider.SetPosition((int)Mathf.Clamp(downEvent.position.x - this.effectsVolumeButton.guiAbsolutePosition.x - effectsVolumeSlider.guiSize.x / 2,
                                                                    SLIDER_MARGIN,
                                                                    this.effectsVolumeButton.guiSize.x - this.effectsVolumeSlider.guiSize.x - SLIDER_MARGIN), 
                                                    (int)this.effectsVolumeSlider.guiPosition.y).
                                                    UpdateSGObject();
                SetEffectsVolume((this.effectsVolumeSlider.guiPosition.x - SLIDER_MARGIN) / (this.effectsVolumeButton.guiSize.x - 2 * (SLIDER_MARGIN + this.effectsVolumeSlider.guiSize.x / 2)));
            };
            
            effectsVolumeButton.OnTouchUpAction = (upEvent) => {

            };

			vibrationLabel.SetText(Lang.getText("OPTIONS_VIBRATION"));

			vibrationButtonYes.OnClickAction = (eventDown, eventUp) => {
                SoundPool.PlaySound("GUI_Opciones", SoundPool.SoundType.GUI);
				// The two vibration buttons act as a pair: selecting one deselects the other
				// before the setting is saved.
				if(vibrationButtonNo.selected)
				{
					vibrationButtonNo.SetSelected(false);
				}	
				vibrationButtonYes.SetSelected(true);
				SetVibration(true);
			};
			vibrationButtonNo.OnClickAction = (eventDown, eventUp) => {
                SoundPool.PlaySound("GUI_Opciones", SoundPool.SoundType.GUI);
				if(vibrationButtonYes.selected)
				{
					vibrationButtonYes.SetSelected(false);
				}
				vibrationButtonNo.SetSelected(true);
				SetVibration(false);
			};

			// Slide animations
            moveIn = (SGMoveAnimation) SGAnimation.GetAnimation(FindChild<SGImage>("0_box_Options").gameObject, "movein");
            moveIn.endAnimationAction = () => {
			};
           
            moveOut = (SGMoveAnimation) SGAnimation.GetAnimation(FindChild<SGImage>("0_box_Options").gameObject, "moveout");
            // moveOut and fadeOut both end in animHidden, which waits for the second of the two to
            // finish.
            moveOut.endAnimationAction = () => {               
                animHidden();
            };
			
			//fade
			fadeIn = (SGFadeAnimation) SGAnimation.GetAnimation(shadowImage.gameObject, "fadein");
			// Chains the show animations so the box slides in only after the shadow fade-in ends.
			fadeIn.endAnimationAction = () => {
				moveIn.PlayAnimation();
			};
			fadeOut = (SGFadeAnimation) SGAnimation.GetAnimation(shadowImage.gameObject, "fadeout");
			fadeOut.endAnimationAction = () => {
				animHidden();
			};
			
			if(!Device.IsIPhone || Device.IsIPodTouch) // The vibration is only for phones
			{
				vibrationLabel.Hide();
				vibrationLabel.properties.canShow = false;
				vibrationButtonNo.Hide();
				vibrationButtonNo.properties.canShow = false;
				vibrationButtonYes.Hide();
				vibrationButtonYes.properties.canShow = false;
			}
		
			base.Init();
			
			resumeButton.OnClickAction = (eventDown, eventUp) => {
                SoundPool.PlaySound("GUI_Opciones", SoundPool.SoundType.GUI);
				// isHiding stops a second hide from starting while one is running. Only ShowPanel
				// resets it.
				if(!isHiding)
				{
					HidePanel();
				}
			};
			
			quitButton.OnClickAction = (eventDown, eventUp) => {
                SoundPool.PlaySound("GUI_Opciones", SoundPool.SoundType.GUI);
				// Uses the GameGUI passed to Configure in GAMEMODE, the only mode in which
				// ShowPanel shows this button.
				gameGUIController.NotifyQuitGame();
			};
			
			restartButton.OnClickAction = (eventDown, eventUp) => {
                SoundPool.PlaySound("GUI_Opciones", SoundPool.SoundType.GUI);
				gameGUIController.NotifyResetGame();
			};
			
			creditsButton.OnClickAction = (eventDown, eventUp) => {
                SoundPool.PlaySound("GUI_Opciones", SoundPool.SoundType.GUI);
                SkullFlurry.LogEnterTo("Credits"); 
                // playerControllerGUI comes from Configure in MENUMODE, the mode in which the
                // credits button is shown.
                playerControllerGUI.ShowCreditsPanel();
			};
			
			backButton.OnClickAction = (eventDown, eventUp) => {
				// Clearing hideAction makes closing with back skip the after-hide action; resume
				// keeps it.
				hideAction = null;
                SoundPool.PlaySound("GUI_Back", SoundPool.SoundType.GUI);
				if(!isHiding)
				{
					HidePanel();
				}
			};

            // The panel stays unshowable until ShowPanel sets canShow.
            properties.canShow = false;
        }
    }
	
	/// <summary>
	/// A null gui or a null action keeps the previously set value. A gui of the wrong type for the
	/// mode makes the cast throw. A mode other than GAMEMODE or MENUMODE is stored without setting
	/// any controller.
	/// </summary>
	public void Configure(int mode, object gui, System.Action initAct, System.Action endAct) {
		actualMode = mode;		
		if(actualMode == GAMEMODE) 
		{
			if(gui != null)
			{
				gameGUIController = (GameGUI) gui;
			}

		} 
		else if(actualMode == MENUMODE) 
		{
			if(gui != null)
			{
				playerControllerGUI = (PlayerControllerGUI) gui;
			}
		}
		
		if(initAct != null) 
		{
			initAction = initAct;
		}
		
		if(endAct != null) 
		{
			hideAction = endAct;
		}		
    }
    
	private void LoadActualValues()
	{	
        // Reverses the slider mapping: x = SLIDER_MARGIN + volume * usable width. The default 0.5
        // on a 300-wide track with a 40-wide knob gives 10 + 0.5*240 = 130.
        musicVolumeSlider.SetPosition((int)(SLIDER_MARGIN + PlayerPrefs.GetFloat("MusicVolume", 0.5f) * (musicVolumeButton.guiSize.x - 2 * (SLIDER_MARGIN + musicVolumeSlider.guiSize.x / 2))), 
                                      (int)musicVolumeSlider.guiPosition.y).UpdateSGObject();
        effectsVolumeSlider.SetPosition((int)(SLIDER_MARGIN + PlayerPrefs.GetFloat("EffectsVolume", 0.5f) * (effectsVolumeButton.guiSize.x - 2 * (SLIDER_MARGIN + effectsVolumeSlider.guiSize.x / 2))), 
                                      (int)effectsVolumeSlider.guiPosition.y).UpdateSGObject();
		// A missing key reads as 0, which selects No. The selection goes through the buttons'
		// OnClick with null events rather than setting the flag directly.
		if(PlayerPrefs.GetInt("Vibration") == 1)// True
		{
			vibrationButtonYes.OnClick(null,null);
		}
		else // False
		{
			vibrationButtonNo.OnClick(null,null);
		}
	}

	private void SetVibration(bool vib)
	{
		if(vib)
		{
			PlayerPrefs.SetInt("Vibration", 1);
		}
		else
		{
			PlayerPrefs.SetInt("Vibration", 0);
		}
	}

	private void SetMusicVolume(float volume)
	{
		// Writes the value and calls SoundPool.UpdateVolume only when the value has changed. A
		// missing key reads as 0.
		if(PlayerPrefs.GetFloat("MusicVolume") != volume)
		{
            PlayerPrefs.SetFloat("MusicVolume", volume);
            SoundPool.UpdateVolume();
		}
	}

	private void SetEffectsVolume(float volume)
	{
		if(PlayerPrefs.GetFloat("EffectsVolume") != volume)
		{
            PlayerPrefs.SetFloat("EffectsVolume", volume);
            SoundPool.UpdateVolume();
		}
	}

    public void ShowPanel()
    {
		// Call raising event on showing panel
		OnPauseRaiseEvent();

		// Initialize
		initAction();

        properties.canShow = true;
		isHiding = false;

        this.Show();
        
		this.LoadActualValues();
		
		// Depending on mode, show one set of elements or other
		switch(actualMode) {
			// Each button's canShow flag is set together with its Show or Hide. A mode other than
			// these two leaves all five buttons as they were.
			case GAMEMODE:
				backButton.properties.canShow = false;
				backButton.Hide();
				creditsButton.properties.canShow = false;
				creditsButton.Hide();
				
				resumeButton.properties.canShow = true;
				resumeButton.Show();
				quitButton.properties.canShow = true;
				quitButton.Show();
				restartButton.properties.canShow = true;
				restartButton.Show();
				break;
			case MENUMODE:
				backButton.properties.canShow = true;
				backButton.Show();
				creditsButton.properties.canShow = true;
				creditsButton.Show();
                
				resumeButton.properties.canShow = false;
				resumeButton.Hide();
				quitButton.properties.canShow = false;
				quitButton.Hide();
				restartButton.properties.canShow = false;
				restartButton.Hide();
				break;
		}
		// End depending on mode
		
        fadeIn.PrepareAnimation();
        moveIn.PrepareAnimation();
        
        // Both animations were prepared, but only fadeIn starts here; fadeIn's end action starts
        // moveIn.
        fadeIn.PlayAnimation();  
    }

    public void HidePanel()
    {
		isHiding = true;
		// Both hide animations end in animHidden, so the panel hides when this count reaches 0.
		hideMonitor = 2;
        moveOut.PrepareAnimation();
        fadeOut.PrepareAnimation();
        
        moveOut.PlayAnimation();  
        fadeOut.PlayAnimation();  
    }
    
	private void animHidden(){
		hideMonitor--;
		// Only the second completion hides the panel, blocks showing and runs hideAction if it is
		// set.
		if(hideMonitor == 0)
		{
		   this.Hide();
		   properties.canShow = false;
		
		   // HIDE DATA
		   if(hideAction != null) 
		   {
			   hideAction();
		   }
		}
	}
}
