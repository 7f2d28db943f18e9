/*
 * Keeps the character model's and the bow's legacy Animation clips in step with the state of the
 * sibling CharacterIAController. Update polls that state each frame, and changeState picks clips
 * from the pair (last handled state, current state). One-shot clips run through a coroutine that
 * waits for the model to stop playing and then runs a callback, which often writes a new
 * character.state and so sets off the next transition on a later frame. Mid-clip work goes through
 * setAction, which hands a callback to the model's AnimationEventController, while
 * initEventAnimation fixes the clip times at which events fire. setBowAnimation must run before
 * any transition that touches the bow.
 */
using UnityEngine;
using System.Collections;

public class CharacterAnimationController : MonoBehaviour
{
	protected CharacterIAController character;

	protected AnimationEventController animationEventController;

	/// <summary>
	/// Last state that changeState handled. It changes only inside a matched branch, so the next
	/// frame's comparison is against it.
	/// </summary>
	protected CharacterIAController.CHARACTER_STATE previousState;

	protected Animation animationCharacter;

	protected bool waitAnimation;

	protected int directionAnimation;

	protected System.Action action;

	protected Animation animationBow;

	protected string bowName;

	protected bool forceLoad;

	// Use this for initialization
	void Awake()
	{
		useGUILayout = false;
	}

	void Start ()
	{
		// Needs a child named "Model" that holds both an Animation and an
		// AnimationEventController. initEventAnimation runs only after both are found, because it
		// reads them.
		animationCharacter = transform.FindChild("Model").animation;
		animationEventController = transform.FindChild("Model").GetComponent<AnimationEventController>();
		character = GetComponent<CharacterIAController> ();

		initEventAnimation();
		animationCharacter.CrossFade ("Iddle_Character_v06",0.2f);
	}

	void OnDestroy()
	{
		animationCharacter = null;
		animationBow = null;
		animationEventController = null;
		character = null;
		action = null;
	}
	
	// Update is called once per frame
	void  Update () 
	{
		// An unhandled (previousState, state) pair leaves previousState as it was, so changeState
		// is called again every frame until the state reaches a pair it handles.
		if (character.state != previousState) 
		{
			changeState();
		}
	}

	public void applyForceLoad()
	{
		forceLoad = true;
	}

	/// <summary>
	/// Does nothing here. Because it is virtual, a subclass can give it a body.
	/// </summary>
	public virtual void onceAnimation()
	{
	}

	/// <summary>
	/// Sets the clip's speed, then switches to it with no fade. It yields at least one frame, then
	/// keeps yielding while the model's Animation reports anything playing. The callback runs only
	/// once nothing is playing, so it fires after the clip ends.
	/// </summary>
	private IEnumerator launchAnimation(string anim, System.Action a,float speed=1)
	{
		animationCharacter[anim].speed = speed;
		animationCharacter.CrossFade(anim, 0);
		do
		{
			yield return null;
		}
		while (animationCharacter.isPlaying);
		a();
	}

	/// <summary>
	/// Stores the bow's Animation and its name suffix, and puts the four bow clips ("Disparo_",
	/// "Tensado_", "Reposo_", "Apuntar_" plus name) on layer 1. Until this runs, animationBow is
	/// null and every branch of changeState that uses it would throw.
	/// </summary>
	public void setBowAnimation(Animation a, string name)
	{
		bowName = name;
		animationBow = a;
		animationBow ["Disparo_" + bowName].layer = 1;
		animationBow ["Tensado_" + bowName].layer = 1;
		animationBow ["Reposo_" + bowName].layer = 1;
		animationBow ["Apuntar_" + bowName].layer = 1;
	}

	/// <summary>
	/// Passes a in, or null to clear it. The event controller receives the action and holds it for
	/// the animation events placed by initEventAnimation.
	/// </summary>
	public void setAction(System.Action a)
	{
		action = a;
		animationEventController.setAction (action);
	}

	/// <summary>
	/// Adds an event named "executeAction" to four model clips. Each time is in clip seconds, so it
	/// depends on the clip's speed: the potion-drinking event at 2.1 s, played at speed 2, fires
	/// after about 1.05 real seconds. Events are added to the clips themselves, and each call adds
	/// one more. Without an AnimationEventController, no events are added.
	/// </summary>
	public virtual void initEventAnimation()
	{
		if ( animationEventController != null)
		{
			AnimationEvent eventAnimationLoad = new AnimationEvent();
			eventAnimationLoad.time = 0.3f;
			eventAnimationLoad.functionName  = "executeAction";
			animationCharacter["Recarga_Character_v08"].clip.AddEvent(eventAnimationLoad); 

			AnimationEvent eventAnimationDrinkPotion = new AnimationEvent();
			eventAnimationDrinkPotion.time = 2.1f;
			eventAnimationDrinkPotion.functionName  = "executeAction";
			animationCharacter["Pocima_Vida_03"].clip.AddEvent(eventAnimationDrinkPotion); 

			AnimationEvent eventAnimationThrowPotion = new AnimationEvent();
			eventAnimationThrowPotion.time = 0.4f;
			eventAnimationThrowPotion.functionName  = "executeAction";
			animationCharacter["Pocion_Lanzamiento_Character_02"].clip.AddEvent(eventAnimationThrowPotion); 

			AnimationEvent eventAnimationKeepPotion = new AnimationEvent();
			eventAnimationKeepPotion.time = 0.4f;
			eventAnimationKeepPotion.functionName  = "executeAction";
			animationCharacter["Guardo_Pocion_Character_02"].clip.AddEvent(eventAnimationKeepPotion); 
		}
	}

	/// <summary>
	/// Matches on previousState first and then on the new state. Each matched case plays its clips
	/// and records the new state, and cases that launch a coroutine finish by changing
	/// character.state from the callback.
	/// </summary>
	public virtual void changeState()
	{
		if (previousState == CharacterIAController.CHARACTER_STATE.IDLE) 
		{
			if (character.state == CharacterIAController.CHARACTER_STATE.READY) 
			{
				animationBow.Stop ();
				animationBow.Play("Apuntar_" + bowName);
				animationCharacter.CrossFade ("Iddle_Apuntando_Character_v01",0.2f);
				previousState = character.state;
			}
			else if(character.state == CharacterIAController.CHARACTER_STATE.LOAD)
			{
				// createArrow stays set as the action while the reload clip plays, and the
				// completion callback clears it with setAction(null).
				setAction(character.createArrow);
				animationBow.CrossFade("Apuntar_" + bowName,0);
				animationCharacter["Recarga_Character_v08"].speed = 2;
				StartCoroutine(launchAnimation("Recarga_Character_v08",() => {
					setAction(null);
					character.ReloadArrowFinish();
				},1));
				previousState = character.state;
			}
			else if(character.state == CharacterIAController.CHARACTER_STATE.KEEP_BOW)
			{
				// Picks the potion to create from the current potion's type. The callback then
				// moves the state to DRINK_HEALTH_POTION or TAKE_POTION, and the KEEP_BOW branch
				// below picks that up.
				if(character.GetCurrentPotion().type == Potion.TYPE.HEALTH)
				{
					StartCoroutine(launchAnimation("Guardo_Arco_Wait",() => {
						character.CreatePotionHealth();
						character.state =  CharacterIAController.CHARACTER_STATE.DRINK_HEALTH_POTION;
					},1));
				}
				else
				{
					StartCoroutine(launchAnimation("Guardo_Arco_Wait",() => {
						character.CreatePotionDamage();
						character.state =  CharacterIAController.CHARACTER_STATE.TAKE_POTION;
					},1));
				}
				// Saved right away as KEEP_BOW, while the coroutine is still running. Later, when
				// its callback sets DRINK_HEALTH_POTION or TAKE_POTION, Update sees the difference
				// and the KEEP_BOW branch handles it.
				previousState = character.state;
			}
		}
		else if(previousState == CharacterIAController.CHARACTER_STATE.KEEP_BOW)
		{
			if(character.state == CharacterIAController.CHARACTER_STATE.DRINK_HEALTH_POTION)
			{
				// DestroyPotion is routed to the event placed at 2.1 s in "Pocima_Vida_03". When
				// the clip ends, the state moves to LOAD, which starts the reload transition.
				setAction(character.DestroyPotion);
				StartCoroutine(launchAnimation("Pocima_Vida_03",() => {
					character.DesactiveReloadedFinish();
					character.state = CharacterIAController.CHARACTER_STATE.LOAD;
					}, 2));
				previousState = character.state;
			}
			else if(character.state == CharacterIAController.CHARACTER_STATE.TAKE_POTION)
			{
				StartCoroutine(launchAnimation("Pocion_Sacar_Character_02",() => {
					character.state = CharacterIAController.CHARACTER_STATE.IDLE_POTION;
				},2));
				previousState = character.state;
			}
		}
		else if(previousState == CharacterIAController.CHARACTER_STATE.IDLE_POTION)
		{
			if(character.state == CharacterIAController.CHARACTER_STATE.THROW_POTION)
			{
				// The potion is destroyed through the throw clip's event at 0.4 s, and
				// DestroyPotion is called again in the callback once the clip ends.
				setAction(character.DestroyPotion);
				StartCoroutine(launchAnimation("Pocion_Lanzamiento_Character_02",() => {
					character.state = CharacterIAController.CHARACTER_STATE.KEEP_POTION;
					character.DestroyPotion();
				},2));
				previousState = character.state;
			}
			else if(character.state == CharacterIAController.CHARACTER_STATE.KEEP_BOW)
			{
				if(character.GetCurrentPotion().type == Potion.TYPE.HEALTH)
				{
					StartCoroutine(launchAnimation("Guarda_Arco_Ready_v01",() => {
						character.CreatePotionHealth();
						character.state =  CharacterIAController.CHARACTER_STATE.DRINK_HEALTH_POTION;
					},1));
				}
				else
				{
					StartCoroutine(launchAnimation("Guarda_Arco_Ready_v01",() => {
						character.CreatePotionDamage();
						character.state =  CharacterIAController.CHARACTER_STATE.TAKE_POTION;
					},1));
				}
				previousState = character.state;
			}
			else if(character.state == CharacterIAController.CHARACTER_STATE.LOAD)
			{
				setAction(character.createArrow);
				animationBow.CrossFade("Apuntar_" + bowName,0);
				animationCharacter["Recarga_Character_v08"].speed = 2;
				StartCoroutine(launchAnimation("Recarga_Character_v08",() => {
					character.ReloadArrowFinish();
					setAction(null);
				},1));
				previousState = character.state;
			}
		}
		else if(previousState == CharacterIAController.CHARACTER_STATE.THROW_POTION)
		{
			if(character.state == CharacterIAController.CHARACTER_STATE.KEEP_POTION)
			{
				// DestroyPotion runs from the event at 0.4 s in "Guardo_Pocion_Character_02". When
				// the clip ends, the state moves to LOAD.
				setAction(character.DestroyPotion);
				StartCoroutine(launchAnimation("Guardo_Pocion_Character_02",() => {
					character.DesactiveReloadedFinish();
					character.state = CharacterIAController.CHARACTER_STATE.LOAD;
				},1));
				previousState = character.state;
			}
		}
		else if(previousState == CharacterIAController.CHARACTER_STATE.KEEP_POTION)
		{
			if(character.state == CharacterIAController.CHARACTER_STATE.LOAD)
			{
				setAction(character.createArrow);
				animationBow.CrossFade("Apuntar_" + bowName,0);
				animationCharacter["Recarga_Character_v08"].speed = 2;
				StartCoroutine(launchAnimation("Recarga_Character_v08",() => {
					 setAction(null);
					character.ReloadArrowFinish();
				},1));
				previousState = character.state;
			}
		}
		else if(previousState == CharacterIAController.CHARACTER_STATE.TAKE_POTION)
		{
			// Switches to the potion idle loop without a coroutine, because nothing waits for it
			// to end.
			if(character.state == CharacterIAController.CHARACTER_STATE.IDLE_POTION)
			{
				animationCharacter.CrossFade ("Pocion_Idle_Character_02",0.2f);
				previousState = character.state;
			}
		}
		else if(previousState == CharacterIAController.CHARACTER_STATE.DRINK_HEALTH_POTION)
		{
			if(character.state == CharacterIAController.CHARACTER_STATE.LOAD)
			{
				setAction(character.createArrow);
				animationBow.CrossFade("Apuntar_" + bowName,0);
				animationCharacter["Recarga_Character_v08"].speed = 2;
				StartCoroutine(launchAnimation("Recarga_Character_v08",() => {
					setAction(null);
					character.ReloadArrowFinish();
				},1));
				previousState = character.state;
			}
		}
		else if (previousState == CharacterIAController.CHARACTER_STATE.READY) 
		{
			if (character.state == CharacterIAController.CHARACTER_STATE.IDLE) 
			{
				animationCharacter.CrossFade ("Iddle_Character_v06",0.2f);
				previousState = character.state;
				animationBow.CrossFade("Reposo_" + bowName,0);
			}
			else if (character.state == CharacterIAController.CHARACTER_STATE.TENSE_WITHOUT_THROW) 
			{
				// The bow's performanceTimeTense multiplies the speed of both the character and
				// bow tensing clips, so they stay in step. A value of 2 plays both twice as fast.
				animationCharacter["Tensando_Character_v04"].speed = character.bow.GetComponent<Bow>().performanceTimeTense;
				animationCharacter.CrossFade ("Tensando_Character_v04",0.2f);
				animationBow["Tensado_" + bowName].speed = character.bow.GetComponent<Bow>().performanceTimeTense;
				animationBow.CrossFade("Tensado_" + bowName,0);
				previousState = character.state;
			} 
			else if(character.state == CharacterIAController.CHARACTER_STATE.LOAD)
			{
				setAction(character.createArrow);
				animationBow.CrossFade("Apuntar_" + bowName,0);
				animationCharacter["Recarga_Character_v08"].speed = 2;
				StartCoroutine(launchAnimation("Recarga_Character_v08",() => {
					setAction(null);
					character.ReloadArrowFinish();
				}, 1));
				previousState = character.state;
			}
			else if(character.state == CharacterIAController.CHARACTER_STATE.KEEP_BOW)
			{
				if(character.GetCurrentPotion().type == Potion.TYPE.HEALTH)
				{
					StartCoroutine(launchAnimation("Guarda_Arco_Ready_v01",() => {
						character.CreatePotionHealth();
						character.state =  CharacterIAController.CHARACTER_STATE.DRINK_HEALTH_POTION;
					},1));
				}
				else
				{
					StartCoroutine(launchAnimation("Guarda_Arco_Ready_v01",() => {
						character.CreatePotionDamage();
						character.state =  CharacterIAController.CHARACTER_STATE.TAKE_POTION;
					},1));
				}
				previousState = character.state;
			}
		}
		else if (previousState == CharacterIAController.CHARACTER_STATE.TENSE_WITHOUT_THROW) 
		{
			if (character.state == CharacterIAController.CHARACTER_STATE.READY) 
			{
				animationCharacter.CrossFade ("Iddle_Apuntando_Character_v01",0.2f);
				previousState = character.state;
				animationBow.CrossFade("Apuntar_" + bowName,0);
			}
			else if (character.state == CharacterIAController.CHARACTER_STATE.TENSE_WITH_THROW) 
			{
				// Only records the state. The tensing clips that are already playing carry on
				// unchanged.
				previousState = character.state;	
			}
		} 
		else if (previousState == CharacterIAController.CHARACTER_STATE.TENSE_WITH_THROW) 
		{
			if (character.state == CharacterIAController.CHARACTER_STATE.IDLE_TENSE) 
			{	
				animationCharacter.CrossFade ("Tensado_Iddle_Character_v08",0.2f);
				previousState = character.state;
			} 
			else if (character.state == CharacterIAController.CHARACTER_STATE.THROW) 
			{
				animationBow.CrossFade("Disparo_" + bowName,0);
				// The model's release clip ends, then the callback sets LOAD, and the THROW branch
				// below starts the reload.
				StartCoroutine(launchAnimation("Disparo_Character_v04",() => {
					character.state = CharacterIAController.CHARACTER_STATE.LOAD;
				}, 1));
				previousState = character.state;
			}
			else if (character.state == CharacterIAController.CHARACTER_STATE.PUT_DOWN_ARROW) 
			{
				animationCharacter.CrossFade ("Iddle_Apuntando_Character_v01",0.2f);
				previousState = character.state;
				animationBow.CrossFade("Apuntar_" + bowName,0);
			}

		}
		else if (previousState == CharacterIAController.CHARACTER_STATE.IDLE_TENSE) 
		{
			if (character.state == CharacterIAController.CHARACTER_STATE.THROW) 
			{
				animationBow.CrossFade("Disparo_" + bowName,0);
				StartCoroutine(launchAnimation("Disparo_Character_v04",() => {
					character.state = CharacterIAController.CHARACTER_STATE.LOAD;
				}, 1));
				previousState = character.state;
			}
			else if (character.state == CharacterIAController.CHARACTER_STATE.PUT_DOWN_ARROW) 
			{
				animationCharacter.CrossFade ("Iddle_Apuntando_Character_v01",0.2f);
				previousState = character.state;
				animationBow.CrossFade("Apuntar_" + bowName,0);
			}
		} 
		else if (previousState == CharacterIAController.CHARACTER_STATE.PUT_DOWN_ARROW) 
		{
			// Any state that follows PUT_DOWN_ARROW is accepted without changing the clips.
			previousState = character.state;
		}
		else if (previousState == CharacterIAController.CHARACTER_STATE.THROW) 
		{
			setAction(character.createArrow);
			if (character.state == CharacterIAController.CHARACTER_STATE.LOAD) 
			{
				animationBow.CrossFade("Apuntar_" + bowName,0);
				animationCharacter["Recarga_Character_v08"].speed = 2;
				StartCoroutine(launchAnimation("Recarga_Character_v08",() => {
					setAction(null);
					character.ReloadArrowFinish();
				}, 1));
				previousState = character.state;
			} 
		}
		else if (previousState == CharacterIAController.CHARACTER_STATE.LOAD) 
		{
			// Coming from LOAD, the model switches to the aiming or tensing clips without a
			// coroutine.
			if (character.state == CharacterIAController.CHARACTER_STATE.READY) 
			{
				animationCharacter.CrossFade ("Iddle_Apuntando_Character_v01",0.2f);
				previousState = character.state;
			} 
			else if (character.state == CharacterIAController.CHARACTER_STATE.TENSE_WITHOUT_THROW) 
			{
				animationCharacter["Tensando_Character_v04"].speed = character.bow.GetComponent<Bow>().performanceTimeTense;
				animationCharacter.CrossFade ("Tensando_Character_v04",0.2f);
				animationBow["Tensado_" + bowName].speed = character.bow.GetComponent<Bow>().performanceTimeTense; 
				animationBow.CrossFade("Tensado_" + bowName,0);
				previousState = character.state;
			}
		}
	}

	public virtual void stopState()
	{
		// Stops only the model's clips, so the bow's Animation keeps whatever it is playing.
		animationCharacter.Stop ();
	}
}
