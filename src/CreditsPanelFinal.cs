/*
 * Runs a rolling credits screen. ShowPanel runs the init callback, resets the scroll, shows the
 * panel and 3D box, fades in and loops the credits music. Update scrolls the block upward until it
 * has left the panel, then calls HidePanel. HidePanel fades the credits and then the panel, and
 * finally runs the end callback. Init must run before ShowPanel.
 */
using UnityEngine;

public class CreditsPanelFinal : SGButton
{
	private SGFadeAnimation fadeIn;
	private SGFadeAnimation fadeOut;
	private SGFadeAnimation fadeCredits;
	private System.Action initAction = () => { };
	private System.Action endAction = () => { };
	public SGButton backButton;

	public SGScroll creditsBlock;
	private float actualPos;
	public float speed = 30f;
	private GameObject boxElement3D;
	private float initYPosition;
	private bool hidingPanel = false;
	private bool endRoulette = false;
	private bool firstShow = false;


	private string musicCredits = "Credits";

	private void Awake()
	{
		useGUILayout = false;
	}

	public override void Init()
	{
		if (!properties.initialized) {
			boxElement3D = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GUI/3DGUI/3DCredits"));
			
			//Inicialización de las animaciones
			fadeIn = (SGFadeAnimation)SGAnimation.GetAnimation(gameObject, "fadein");
			fadeOut = (SGFadeAnimation)SGAnimation.GetAnimation(gameObject, "fadeout");
			fadeCredits = (SGFadeAnimation)SGAnimation.GetAnimation(creditsBlock.gameObject, "fadeout");


			base.Init();
			properties.canShow = false;
			backButton.OnClickAction = delegate(SGEvent mouseDown, SGEvent mouseUp) {
				HidePanel();
			};
			// Credits start at a y equal to the panel's height, just below its bottom edge, and
			// ShowPanel resets them there each time.
			initYPosition = guiSize.y;
		}
	}

	void Update()
	{
		
		if (firstShow)
		{
			// The block moves up speed pixels per second until it is more than its own height
			// above the top. For example, a 2000-high block in a 768-high panel moving at 30 takes
			// about 92 s. endRoulette makes that end trigger HidePanel only once.
			if (actualPos < -creditsBlock.guiSize.y && !endRoulette)
			{
				endRoulette = true;
				HidePanel();
			}
			else
			{
				actualPos = creditsBlock.guiPosition.y - speed * Time.deltaTime;
				creditsBlock.guiPosition.y = actualPos;
				creditsBlock.UpdateSGObject();
			}
		}
	}

	public void Configure(System.Action initAct, System.Action endAct)
	{	
		initAction = initAct;
		endAction = endAct;
	}

	public void ShowPanel()
	{
		if (initAction != null){
			initAction();
		}

		hidingPanel = false;
		endRoulette = false;
		actualPos = initYPosition;
		creditsBlock.guiPosition.y = initYPosition;
		creditsBlock.UpdateSGObject();
		boxElement3D.SetActive(true);
		this.properties.canShow = true;
		Show();
		firstShow=true;
		creditsBlock.UpdateScrollList();

		fadeIn.PrepareAnimation();
		fadeIn.PlayAnimation();
		SoundPool.PlaySound(musicCredits,SoundPool.SoundType.LOOP);
	}

	public void HidePanel()
	{
		// hidingPanel stops a back click and the scroll end from starting the fade chain twice.
		// The music switches at once, not after the fades.
		if (!hidingPanel)
		{
			fadeCredits.endAnimationAction = () => {
				fadeCredits.gameObject.SetActive(false);
				fadeOut.endAnimationAction = () => {
					if(endAction != null){
						endAction();
					}
					Hide();
				};
				fadeOut.PlayAnimation();

			};
			
			
			fadeCredits.PlayAnimation();
			SoundPool.StopOneSound(0.2f,musicCredits);
			ScreenControllerGUI.GetInstance().PlayCurrentMusic();
			hidingPanel = true;
		}
	}
}
