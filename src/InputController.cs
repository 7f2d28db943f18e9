/*
 * Turns touches into game actions while the game runs and has not ended. Update passes each touch
 * from the SGController to CaptureTouchEvents. For the first finger, a timer kept across frames
 * decides whether a press is a tap on an object or a hold. Holds and releases drive the character
 * through mouseDown, mousePos and mouseUp, while taps call touched() on a component of the hit
 * object. detectTapTime and detectUp carry state from press to release, and the action methods
 * read the raycast hits and the matched object from fields that the capture step fills first.
 */
using UnityEngine;

public class InputController : MonoBehaviour {
	
	/// <summary>
	/// A successful touchObjectWithTag or touchObjectWithLayer call sets this, and the clickIn
	/// methods read it. A failed lookup leaves the old value, so a click call must directly follow
	/// a successful match.
	/// </summary>
	GameObject touchedObject;
	GameObject character;
	CharacterIAController characterIA;
	StageInfo stageInfo;
	
	SGController guiController;

	GameGUI gameGUIController;

	// Double click time between
	bool detectUp = true;
	/// <summary>
	/// Seconds a first-finger press must last before it counts as a hold; TimedEvents compares
	/// strictly, so reaching exactly this value is not enough.
	/// </summary>
	public float tapTime = 0.2f;
	float currentTapTime = 0f;
	
	/// <summary>
	/// True while a first-finger press is still unclassified; a release clears it as a tap, and
	/// TimedEvents clears it as a hold.
	/// </summary>
	bool detectTapTime = false;

	Ray touchRay;
	/// <summary>
	/// Refilled for every touch before the action methods run, and they all read it from here.
	/// </summary>
	RaycastHit[] touchHits;
	
	void Awake() {
		useGUILayout = false;
	}
	
	// Use this for initialization
	void Start () {
		
		// Start needs objects named "StageInfo" and "Character" and an SGController carrying a
		// GameGUI in the scene.
		stageInfo = GameObject.Find("StageInfo").GetComponent<StageInfo>();
		character = GameObject.Find("Character");
		characterIA = character.GetComponent<CharacterIAController>();
		guiController = (SGController) FindObjectOfType(typeof(SGController));
		gameGUIController = guiController.gameObject.GetComponent<GameGUI> ();
	}
	
	// Update is called once per frame
	void Update () {
		// A zero timeScale (paused) or an ended stage stops all input handling.
		if (Time.timeScale > 0f && !stageInfo.IsEndGame ()) {
			detectUserInput();
		}
	}

	void detectUserInput()
	{	
		// Touches are skipped only when the GUI is in use and GetPointerInUse() reports zero.
		if (guiController.usingGUI &&
		    guiController.GetPointerInUse() == 0) {
			return;
		}
			
		foreach (Touch touch in guiController.touches) {
			CaptureTouchEvents(touch);
		}
	}
	
	#region Capture Events
	
	void CaptureMouseEvents() {
		Vector3 pos = guiController.mousePosition;
		touchRay = Camera.main.ScreenPointToRay(pos);
		touchHits = Physics.RaycastAll(touchRay);
		
		if(guiController.mouseDown){
			gameGUIController.NotifyBaseMenuClosed ();
			PrimaryActions(pos);
		}
		else if(guiController.mouseUp){
			guiController.NoUsePointerOne();
			StrategicActions();
		}

		TimedEvents (pos, guiController.mouseMove);
	}
	
	
	void CaptureTouchEvents(Touch touch) {
		Vector3 touchPos = touch.position;
		touchRay = Camera.main.ScreenPointToRay(touchPos);
		touchHits = Physics.RaycastAll(touchRay);
		
		// Only finger 0 goes through the tap or hold timer; any other finger acts once, on its
		// Began phase.
		if(touch.fingerId == 0){
			if(touch.phase == TouchPhase.Began){
				gameGUIController.NotifyBaseMenuClosed ();
				PrimaryActions(touchPos);
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
				guiController.NoUsePointerOne();
				StrategicActions();
			}

			// This also runs on the Began and Ended frames, so the Began frame's deltaTime already
			// counts toward tapTime.
			TimedEvents (touchPos, touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary);
		} 
		else {
			if(touch.phase == TouchPhase.Began){
				SecondaryActions();
			}
		}
	}
	#endregion
	
	public void BlockGUIActions(Vector3 touchPos){
		touchRay = Camera.main.ScreenPointToRay(touchPos);
		touchHits = Physics.RaycastAll(touchRay);
		// Overwrites touchHits with a fresh raycast from the given position, so stale hits from
		// the last touch are not used.
		if(touchObjectWithTag(touchHits,"drop")){
			clickInDrop();
		}
	}

	# region Actions
	
	// Si estaba preparado para disparar, mantendra la posicion
	void PrimaryActions(Vector3 touchPos){
		// The checks run in priority order: throwables first, then, in potion mode, potion
		// terrain, drops, and base or strategic objects.
		if(touchObjectWithTag(touchHits,"throwableObject")){
			clickInThrowable();
			// With detectUp false, the coming release only re-arms the flag instead of calling
			// inputUp.
			detectUp = false;
		}
		else if(characterIA.InPotionMode){		

			if(touchObjectWithLayer(touchHits,"PotionTerrain")){
				// Potion terrain starts aiming at once, without waiting for tapTime.
				inputDown(touchPos);
			}
			else if(touchObjectWithTag(touchHits,"drop")){
				clickInDrop();
			}
			else if(touchObjectWithTag(touchHits,"baseElement") || touchObjectWithLayer(touchHits,"Strategic")){
				// Drag de nuevo la posicion de la camara y necesito volver a detectar.
				detectTapTime = true;
			}
		}
		else{
			// Outside potion mode every press starts the timer, whatever was hit.
			detectTapTime = true;
		}
	}
	
	void SecondaryActions(){
		if(touchObjectWithTag(touchHits,"throwableObject")){
			clickInThrowable();
		}
		else if(touchObjectWithTag(touchHits,"drop")){
			clickInDrop();
		}
		else if(touchObjectWithTag(touchHits,"baseElement")){
			clickInBase();
		}
		else if(touchObjectWithLayer(touchHits,"Strategic")){
			clickInStrategic();
		}
	}
	
	void StrategicActions(){
		// A release while the timer still runs is a tap, and taps act on drops, base elements or
		// strategic objects before falling back to inputUp.
		if(detectTapTime){
			currentTapTime = 0;
			detectTapTime = false;
			detectUp = true;

			// En las tap tenemos el drop y las seleccionables
			if(touchObjectWithTag(touchHits,"drop")){
				clickInDrop();
			}
			else if(touchObjectWithTag(touchHits,"baseElement")){
				clickInBase();
				// detectUp stays false, so inputPress and inputUp are suppressed until a later
				// hold or release sets it back to true.
				detectUp = false;
			}
			else if(touchObjectWithLayer(touchHits,"Strategic")){
				clickInStrategic();
				detectUp = false;
			}
			else{
				inputUp();
			}
		}
		else if(detectUp){
			// A release after a hold ends the character action that inputDown began.
			inputUp();
		}
		else{
			detectUp = true;
		}
	}
	
	void TimedEvents (Vector3 touchPos, bool holdingArrow) {
		if(detectTapTime){
			guiController.UsePointerOne();
			currentTapTime += Time.deltaTime;
			// With deltaTime 0.03, six frames give 0.18, still a possible tap, and the seventh
			// gives 0.21, which exceeds 0.2 and turns the press into a hold.
			if(tapTime < currentTapTime){
				currentTapTime = 0;
				detectTapTime = false;
				detectUp = true;
				// Aqui prepara el tema de la apuntada, tendria que avisarle a la camara y lo necesario
				inputDown(touchPos);
			}
		}
		else if(holdingArrow && detectUp ){
			inputPress(touchPos);
		}
	}
	
	void clickInThrowable(){
		touchedObject.GetComponent<ThrowableObject>().touched();
	}
	
	void clickInBase(){
		touchedObject.GetComponent<BaseElement>().touched();
	}
	
	void clickInStrategic(){
		touchedObject.GetComponent<StrategicObject>().touched();
	}
	
	void clickInDrop(){
		touchedObject.GetComponent<DropClick>().touched();
	}
	
	
	void inputUp(){
		characterIA.mouseUp();
	}
	
	void inputDown(Vector3 v){
		characterIA.mouseDown(v);
	}
	
	void inputPress(Vector3 v){
		characterIA.mousePos(v);
	}
	
	#endregion
	
	#region Touch things
	bool touchObjectWithLayer(RaycastHit[] hits, string layer){
		bool found = false;
		// Returns the first match in the order RaycastAll returns, which is not sorted by
		// distance. An unknown layer name gives NameToLayer -1 and never matches.
		foreach (var hit in hits) {
			if(found) break;
			if(hit.collider.gameObject.layer == LayerMask.NameToLayer(layer)){
				found = true;
				touchedObject = hit.collider.gameObject;
			}
		}
		return found;
    }
	
	bool touchObjectWithTag(RaycastHit[] hits, string tag){
		bool found = false;
		foreach (var hit in hits) {
			if(found) break;
			if(hit.collider.tag == tag){
				found = true;
				touchedObject = hit.collider.gameObject;
			}
		}
		return found;
	}
	#endregion
}
