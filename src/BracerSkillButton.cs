/*
 * Drives the skill button for the character's bracer. It shows a fill bar while the skill
 * recharges, enables the button with particles once it is full, and plays a reminder effect while
 * it stays unused. Init finds the controller on the object named "Character" and, if the bracer
 * has a skill, wires the touch to use it. After that, Update polls the reload fraction each frame.
 */
using UnityEngine;

public class BracerSkillButton : SGButton {

	public ParticleSystem skillFullParticles;
	public ParticleSystem skillRecordatoryParticles;
	
	private SGImage backgroundBarImage;
	private SGImage loadBarImage;
	private SGImage logoImage;
	private CharacterIAController controller;
	private LevelController stageController;
	private bool hasSpecialAtack;
	private float level;
	private float startTime=0;

	public float timeForRepeatParticles=10;


	private string skillClickSound = "GUI_Skill";
	
	void Awake(){
		useGUILayout = false;
	}
	
	/// <summary>
	/// This static counter is incremented on each touch and reset to 0 on every Init call.
	/// </summary>
	public static int usedNumber = 0;
	public override void Init() {
		if (!properties.initialized) {
			
			backgroundBarImage = FindChild<SGImage>("1_image_Background");
			loadBarImage = FindChild<SGImage>("0_image_LoadBar");
			
			GameObject characterObject = GameObject.Find("Character");
			
			if(characterObject != null)
			{
				controller = characterObject.GetComponent<CharacterIAController>();
				hasSpecialAtack = controller.IsBracerWithSkill();
			}
			// Without a controller, nothing is wired, and Update stays idle because
			// hasSpecialAtack remains false.
			if(controller != null)
			{
				
				if(!hasSpecialAtack)
				{
					Hide();
				}
				else 
				{
					PlayParticlesSkillFull();
					
					SetDisabled(false);
					Show();
					OnTouchDownAction = delegate(SGEvent eventDown) {
						controller.NotifySkillUsed();
						SkillArrowHelp.DisabledSkillButton();
						usedNumber++;
						AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_GODSFURY");
						SoundPool.PlaySound(this.skillClickSound,SoundPool.SoundType.NO_REPEAT);
						this.startTime=0;
					};
					backgroundBarImage.SetImageTexture(controller.bracer.gameObject.GetComponent<ObjectGuiInfo>().gameIcon);
					backgroundBarImage.UpdateSGObject();
				}
			}
			base.Init();
		}
		usedNumber = 0;
	}
	
	void Update() {
		if(hasSpecialAtack)
		{
			level = controller.GetPercReloadSkill();
			if(level >= 1)
			{
				// A startTime of 0 means the reminder timer is stopped. With the default of 10 s,
				// a skill that fills at t=20 starts the timer; at t=30.01 the reminder plays and
				// the timer restarts on the next frame.
				if(Utils.Approximately(startTime,0))
				{
					startTime=Time.time;
				}

				float timeNow = Time.time-startTime;
				if(timeForRepeatParticles<timeNow)
				{
					startTime = 0;
					PlayParticlesRecordatorySkill();
				}

				SkillActivated();
			}
			else
			{
				LoadingSkill();
			}
		}
	}
	
	private void LoadingSkill()
	{
		if(!this.properties.disabled)
		{
			SetDisabled(true);
			UpdateSGObject();
		}
		
		loadBarImage.Show();
		
		// The bar rises by level times the background height. A background at y 600 that is 100
		// high, with level 0.25, puts the bar at 575.
		loadBarImage.SetPosition((int)backgroundBarImage.guiPosition.x, (int)(-level*backgroundBarImage.guiSize.y + backgroundBarImage.guiPosition.y));
		loadBarImage.UpdateSGObject();
	}
	
	private void SkillActivated()
	{
		SkillArrowHelp.EnabledSkillButton();
		// This runs every full frame, but the particles and re-enabling happen only on the change
		// from disabled.
		if(this.properties.disabled)
		{
			PlayParticlesSkillFull();

			SetDisabled(false);
			UpdateSGObject();
		}
	}

	private void PlayParticlesSkillFull()
	{
		if(skillFullParticles!=null)
		{
			skillFullParticles.Play();
		}
	}

	private void PlayParticlesRecordatorySkill()
	{
		if(skillRecordatoryParticles!=null)
		{
			skillRecordatoryParticles.Play();
		}
	}

}
