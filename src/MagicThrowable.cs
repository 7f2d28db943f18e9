/*
 * Projectile that drifts toward the character on a wobbling circle and, once touched, hides its
 * model and plays a block effect. SetDamage rearms it at a position. Each Update while it is
 * untouched moves the centre initPos toward the character and places the object on a unit circle
 * around that centre, driven by Time.time. The phase and direction of that circle are chosen at
 * random in Start. touched flags the hit, stops fxSystem and deactivates the object after 0.4
 * seconds.
 */
using UnityEngine;

public class MagicThrowable : ThrowableObject 
{
	float				angleOffset;		
	protected Transform 			thisTransform;
	public	  ParticleSystem	fxSystem;
	
	public		ParticleSystem	blockEffect;
	bool			blockEffectPlayed	= false;
	
	public		float	speedRotation	= 0.25f;
	public		float	amplitudeRotation= 0.5f;
	float 		angleDirection = 1;
	
	void Awake()
	{
		useGUILayout = false;
	}
	
	protected override void Start ()
	{		
		base.Start();
		angleOffset	= Random.Range (0,180);
		// Random.Range with ints excludes the max, so 0 to 9; 0 to 4 give -1, which makes both
		// directions equally likely.
		int numberR = Random.Range(0,10);
		if (numberR<5)
			angleDirection = -1;
		else
			angleDirection = 1;
		thisTransform = transform;
	}
	
	// Update is called once per frame
	protected override void Update () 
	{		
		if (!touchThrowable)
			MoveThrowable();
		else
		{
			// The flag makes the hide-and-play step happen once per touch.
			if (!blockEffectPlayed)
			{
				model.SetActive(false);
				blockEffectPlayed = true;
				blockEffect.Play();
			}
		}
	}
	public override void MoveThrowable ()
	{
		// The direction is measured from the circle centre, not from the object's current
		// position.
		Vector3 direction = (tCharacter.position-initPos).normalized;

		rotateObject (direction);
		translateObject(direction);
				
		Vector3 posFinal		 = Vector3.zero;
				
        // The angular speed is pi times speedRotation times amplitudeRotation; with the defaults
        // that is about 0.39 rad/s, or one turn every 16 seconds at radius 1. angleDirection
        // mirrors x and so reverses the turn.
        posFinal.x = initPos.x - Mathf.Cos (Time.time * Mathf.PI * speedRotation * amplitudeRotation + angleOffset)* angleDirection;
        posFinal.y = initPos.y + Mathf.Sin (Time.time * Mathf.PI * speedRotation * amplitudeRotation + angleOffset);
		posFinal.z = initPos.z;
		
		transform.position 		= posFinal;
	}
	
	
	public override void SetDamage(int d,Vector3 pos)
	{

		damage                  = d;
		
		touchThrowable 			= false;
		
		if (indicator!=null)
			indicator.SetActive(true);
		if (!rigidbody.isKinematic)
			rigidbody.velocity 	= Vector3.zero;
		rigidbody.isKinematic 	= true;
		collider.enabled 		= true;	
		
		transform.position 		= pos;
		
		initPos 				= pos;
		
		if ( indicator != null && indicator.GetComponent<IndicatorAnimation>() != null)
			indicator.GetComponent<IndicatorAnimation>().Reset();
		else if ( indicator != null )
			indicator.SetActive(true);
		// Cleared so that the next touch hides the model and plays the block effect again.
		blockEffectPlayed		= false;
		if (model != null)
		{
			model.particleSystem.Clear();
			model.SetActive(true);
		}
		
		this.PlayThrowObjectAudio();
	}

	public override void translateObject(Vector3 v)
	{
		// Only the centre moves; MoveThrowable then sets the real position around it.
		initPos = initPos + Time.deltaTime * speedMove * v;
	}
	
	public override void touched()
	{
		//if is touched the magic then disable the object
		touchThrowable 	= true;
	
		if (fxSystem != null)
		{
			fxSystem.Stop();
		}
		
		PlayAvoidThrowableObjectAudio();		
		
		StartCoroutine( DesactiveThis(0.4f));
	}
	
	
}
