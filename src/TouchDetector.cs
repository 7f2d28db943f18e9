using UnityEngine;
using System.Collections.Generic;

public struct SwipeData
{
	private ESwipeState state;
	private Vector2 position;
	private Vector2 deltaPosition;
	/// <summary>
	/// Each axis is the frame delta divided by the max pixels per frame, clamped.
	/// </summary>
	private Vector2 impulse; //-1..1 in x and y
	
	public SwipeData ( ESwipeState state, Vector2 position, Vector2 deltaPosition, Vector2 impulse)	
	{
		this.state = state;
		this.position = position;
		this.deltaPosition = deltaPosition;
		this.impulse = impulse;
	}

	public ESwipeState State
	{ 
		get{ return state; }
	}
	
	public Vector2 Position
	{
		get{ return position; }
	}
	
	public Vector2 DeltaPosition
	{
		get{ return deltaPosition; }
	}
	
	public Vector2 Impulse
	{
		get{ return impulse; }
	}
	
	public void SetData( ESwipeState state, Vector2 position, Vector2 deltaPosition, Vector2 impulse)
	{
		this.state = state;
		this.position = position;
		this.deltaPosition = deltaPosition;
		this.impulse = impulse;
	}
}

public class TouchDetector : MonoBehaviour 
{
	/// <summary>
	/// Global switch: while it is true, Update ignores all input for every instance.
	/// </summary>
	public static bool disable = false;
	
	private ESwipeState state; //estado de movimiento del dedo/raton
	private Vector2 currentPos; //posicion actual del raton
	private Vector2 prevPos; //posicion previa del raton (para calcular el movimiento en cada frame)
	private Vector2 deltaPos; //deltaPos = currentPos - prevPos
	
	public float maxXPixelsInFrame = 50; //los pixeles maximos que se considera que se puede mover el dedo en el eje x de la pantalla, este valor es utilizado para dar un impulso de -1..1 modelando el gesto del jugador
	public float maxYPixelsInFrame = 50;  //los pixeles maximos que se considera que se puede mover el dedo en el eje y de la pantalla, este valor es utilizado para dar un impulso de -1..1 modelando el gesto del jugador
	private Vector2 impulse; //vector2( -1..1, -1..1 ), este vector depende de max(X | Y)PixelsInFrame
	//(-1,1)    (0,1)    (1,1)
	//(-1,0)    (0,0)    (1,0)
	//(-1,-1)    (0,-1)    (1,-1)
	
	private SwipeData swipe; //datos del swipe
	private float elapsedTime; //contador de tiempo (para saber si es un tap o un swipe)
	public float minTimeForSwipe = 0.5f; //tiempo minimo para determinar que lo que esta realizando el jugador es un swipe y no un tap

  	/// <summary>
  	/// Static lists shared by all instances; listeners must remove themselves, or they stay
  	/// referenced after they are destroyed.
  	/// </summary>
  	private static List<ITouchListener> touchListeners = new List<ITouchListener>();
	private static List<ISwipeListener> swipeListeners = new List<ISwipeListener>();
	
	public static void AddSwipeListener(ISwipeListener listener)
	{
		swipeListeners.Add(listener);
	}
	
	public static void RemoveSwipeListener (ISwipeListener listener)
	{
		swipeListeners.Remove(listener);
	}	
	
	public static void AddTouchListener(ITouchListener listener)
	{
		touchListeners.Add(listener);
	}

	public static void RemoveTouchListener (ITouchListener listener)
	{
		touchListeners.Remove(listener);
	}	
	
	/// <summary>
	/// Listeners must not add or remove themselves during a callback, because changing the list
	/// inside the foreach throws.
	/// </summary>
	private static void EmitSwipeData(SwipeData swipe)
	{
		foreach(ISwipeListener listener in swipeListeners)
		{
			listener.Swipe(swipe);	
		}
	}
	
	private static void EmitFirstSwipe(SwipeData swipe)
	{
		foreach(ISwipeListener listener in swipeListeners)
		{
			listener.FirstSwipe(swipe);	
		}
	}

	private static void EmitLastSwipe(SwipeData swipe)
	{
		foreach(ISwipeListener listener in swipeListeners)
		{
			listener.LastSwipe(swipe);	
		}
	}	
	
	private static void EmitTouchDown()
	{
		foreach(ITouchListener listener in touchListeners)
		{
			listener.TouchDown();
		}
	}
	
	private static void EmitTouchUp()
	{
		foreach(ITouchListener listener in touchListeners)
		{
			listener.TouchUp();
		}
	}	
	
	void Awake()
	{
		useGUILayout = false;
	}
	
	public void Start()
	{
  		state = ESwipeState.END;
		currentPos = prevPos = deltaPos = impulse = Vector3.zero;
 	}

	// Update is called once per frame
	private void Update() 
	{
		// A GUI in use swallows input; the state is left untouched, so a press started before this
		// point can still finish later.
		if(SGObject.sgController.usingGUI){
			return;
		}
		
		if(disable){
			return;
		}

		// A new press is accepted only from BEGIN or END, so a press during SWIPING does not
		// restart the gesture.
		if ( Input.GetMouseButtonDown(0) && ( state == ESwipeState.BEGIN || state == ESwipeState.END ) ) //puntera toca la pantalla
		{				
			elapsedTime = 0;
			state = ESwipeState.BEGIN;
			currentPos = Input.mousePosition;
			prevPos = currentPos;
			deltaPos = Vector3.zero;
			EmitTouchDown();
		}
		else if ( Input.GetMouseButton(0) ) //puntera se mueve por la pantalla
		{ 
			if ( state == ESwipeState.BEGIN ) //es el primer movimiento de la puntera?
			{
				elapsedTime += Time.deltaTime; //cuanto tiempo he estado tocando la pantalla?
				// The swipe decision waits until minTimeForSwipe has passed. The movement measured
				// is the total since the press, because prevPos was not updated while waiting.
				if ( minTimeForSwipe < elapsedTime ) //si lo sobrepase, veo si me muevo
				{
					elapsedTime = 0;
					CalculateSwipeData(); //calculo el movimiento
 					// Holding still past the threshold stays in BEGIN and the timer restarts;
 					// release then counts as a tap.
 					if ( deltaPos.sqrMagnitude > 0 ) //si me movi, estoy haciendo un swipe
					{
						state = ESwipeState.SWIPING;
						EmitFirstSwipe(swipe);
					}
				}
			}
			else if ( state == ESwipeState.SWIPING ) //el este caso me estoy moviendo por la pantalla continuamente
			{
				CalculateSwipeData();
				EmitSwipeData(swipe);
			}
		}
		else if ( Input.GetMouseButtonUp(0) ) //puntera se levanto de la pantalla
		{
			if ( state == ESwipeState.SWIPING ) //estaba haciendo un swipe?
			{
				CalculateSwipeData();
				EmitLastSwipe(swipe);	
			}
			else if ( state == ESwipeState.BEGIN ) //o la puntera se movio en muy pocos pixeles?
			{
				EmitTouchUp();
			}
			// Always returns to END on release so the next press is accepted.
			state = ESwipeState.END;			
		}
 	}

	private void CalculateSwipeData()
	{
		currentPos = Input.mousePosition;
		deltaPos = currentPos - prevPos; //calculo la distancia de movimiento en pixeles que se movio la puntera
		prevPos = currentPos;
		// Example: with max 50, a 120 px move on x gives 2.4, clamped to 1; a -25 px move gives
		// -0.5.
		impulse = new Vector2( Mathf.Clamp(deltaPos.x/maxXPixelsInFrame, -1, 1), Mathf.Clamp(deltaPos.y/maxYPixelsInFrame, -1, 1) );
		swipe.SetData(state, currentPos, deltaPos, impulse);
	}	
}
