/*
 * Drives the shop narrator's Animation clips and mouth. A one-time intro breathes and talks for
 * two seconds. When talking stops, a self-rescheduling Invoke loop plays a random gesture every
 * timeBetweenRandomAnimation seconds until talking starts again. Init caches the components and
 * must run before any clip call, so the public entry points check startFlag first.
 */
using UnityEngine;

public class AnimationNarratorController : MonoBehaviour 
{
	private Animation 				animationNarrator;
	private MouthController 		mouthController;
	private bool 					talkFlag 						= false;
	private bool 					initFlag 						= false;
	private bool					startFlag						= false;

	public float 					timeBetweenRandomAnimation 		= 6.0f; 

	private void Awake()
	{
		useGUILayout = false;
	}

	void Start () 
	{
		if (!startFlag)
		{
			Init();
		}
	}

	private void Init()
	{
		animationNarrator 						= this.GetComponent<Animation>();
		mouthController 						= this.GetComponent<MouthController>();

		// Talking sits on the highest layer so it overrides the gestures, which in turn override
		// the base breathing loop on layer 1.
		animationNarrator["Atencion_ShopNarrator"].layer 		= 2;
		animationNarrator["Hablar_ShopNarrator"].layer 			= 3;
		animationNarrator["Iddle_Pipa_ShopNarrator"].layer 		= 2;
		animationNarrator["Iddle_Respirar_ShopNarrator"].layer 	= 1;

		startFlag = true;
	}
	
	public void PlayIddleInit()
	{
		if (!initFlag)
		{
			if (!startFlag)
			{
				Init();
			}
			
			animationNarrator.CrossFade("Iddle_Respirar_ShopNarrator");
			this.PlayTalkFor(2.0f);
			initFlag = true;
		}
	}

	public void PlayTalkFor(float t)
	{
		if (!startFlag)
		{
			Init();
		}

		this.PlayTalk();
		Invoke("StopTalk", t);
	}

	public void PlayTalk()
	{
		if (!startFlag)
		{
			Init();
		}

		animationNarrator.CrossFade("Hablar_ShopNarrator", 0.2f);
		mouthController.PlayMouth();
		talkFlag = true;
	}

	public void StopTalk()
	{
		animationNarrator.Stop("Hablar_ShopNarrator");
		mouthController.StopMouth();
		talkFlag = false;
		CancelInvoke("PlayRoutine");
		Invoke("PlayRoutine", timeBetweenRandomAnimation);
	}

	public void PlayRandomAnimation()
	{
		// Range yields 0 to 9, so 6 to 9 (four in ten) picks attention and 0 to 5 picks the pipe.
		int animnumber = Random.Range(0, 10);

		if (animnumber > 5) 
		{
			animationNarrator.CrossFade("Atencion_ShopNarrator", 0.2f);
		}
		else 
		{
			animationNarrator.CrossFade("Iddle_Pipa_ShopNarrator", 0.2f);
		}
	}

	public void PlayRoutine()
	{
		// Setting talkFlag ends this loop at its next tick, and StopTalk starts it again.
		if(!talkFlag)
		{
			PlayRandomAnimation();
			Invoke("PlayRoutine", timeBetweenRandomAnimation);
		}
	}
	
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.T))
		{
			CancelInvoke("PlayRoutine");
			PlayRoutine ();
		}
	}
}
