/*
 * Controls a player archer: each frame it updates stamina status, eases an on-screen pointer,
 * moves the held bow model toward it, then advances a state machine that takes a touch from
 * drawing through holding and releasing an arrow, or hands over to potion use. Input arrives
 * through mouseDown, mousePos and mouseUp, which set touchedScreen, offsetPointer and the throw
 * targets that Update and OnGUI read later. Flags such as forceLoad, selectPotionHealth,
 * selectPotionMagic, throwPotionFlag, putDownArrowFlag and reloadedFinish are set by public
 * methods and consumed by evaluateState. initWeapons must run before the bow can move or shoot,
 * because it captures the model pose, picks the bow and creates the first arrow. OnGUI draws the
 * peephole and stores its rectangle, which mouseUp then uses to aim.
 */
using UnityEngine;

public class CharacterIAController : MonoBehaviour {

    [System.Serializable]
    public class MoveDelimeter
    {
        public float limitTranslateX = 0.0f;
        public float limitRotateX = 0.0f;
        public float limitTranslateY = 0.0f;
        public float limitRotateY = 0.0f;

        /// <summary>
        /// Starting localPosition and localEulerAngles of the model; they stay at the zero vector
        /// until initWeapons sets them.
        /// </summary>
        private Vector3 initPosition;
        private Vector3 initRotation;

        public void setInitPosition(Vector3 v)
        {
            initPosition = v;
        }

        public Vector3 getInitPosition()
        {
            return initPosition;
        }

        public void setInitRotation(Vector3 v)
        {
            initRotation = v;
        }

        public Vector3 getInitRotation()
        {
            return initRotation;
        }
    }

    [SerializeField]
    public MoveDelimeter moveBowDelimeter;

    /// <summary>
    /// IDLE has the same value as WAIT, so the two names compare equal. evaluateState has no branch
    /// that leaves THROW, KEEP_BOW, TAKE_POTION, DRINK_HEALTH_POTION, THROW_POTION, KEEP_POTION or
    /// TAKE_BOW, so those states end only when other code writes the public state field.
    /// </summary>
    public enum CHARACTER_STATE
    {
        WAIT,
        READY,
        LOAD,
        TENSE_WITH_THROW,
        TENSE_WITHOUT_THROW,
        IDLE_TENSE,
        PUT_DOWN_ARROW,
        IDLE_RETURN,
        THROW,
        DEAD,
        KEEP_BOW,
        TAKE_POTION,
        IDLE_POTION,
        THROW_POTION,
        KEEP_POTION, 
        DRINK_HEALTH_POTION,
        TAKE_BOW,
        IDLE = WAIT
    }

    public CHARACTER_STATE state;

    /// <summary>
    /// Set to healthMax in Start. It is lowered by applyDamageToCharacter and StoleSouls and raised
    /// by AddHealth up to healthMax.
    /// </summary>
    public float health;
    public float healthMax = 100;
    public float armor;
    
    //Time to activate the threw of arrow
    private float limitTenseTime = 0.1f;
    /// <summary>
    /// Seconds for a full draw. initWeapons and setBowEditorTool each divide it by the bow's
    /// performanceTimeTense, e.g. 1.0 with a factor of 2 gives 0.5 s. limitTenseTime then sets the
    /// first phase to 0.05 s.
    /// </summary>
    public float timeTense;  //Time for shooting 

    //Flags
    private float currentTenseTime;
    
    /// <summary>
    /// Draw fraction currentTenseTime / timeTense, stored only when getForceThrowArrow is called.
    /// </summary>
    private float offsetThrowArrow;

    /// <summary>
    /// True from a mouseDown outside potion aiming until the next mouseUp.
    /// </summary>
    private bool touchedScreen;
    /// <summary>
    /// Recomputed every frame in pointingToScene. It is true in potion mode or when the current
    /// arrow can be thrown with the available stamina.
    /// </summary>
    private bool staminaON;

    /// <summary>
    /// Set when mouseDown's raycast finds a potion target; cleared once a damage potion is spawned.
    /// </summary>
    private bool throwPotionFlag;
    /// <summary>
    /// Set by ClickInPotion for a health potion and consumed once in the DRINK_HEALTH_POTION state.
    /// </summary>
    private bool drinkPotionFlag;

    /// <summary>
    /// Seconds spent in READY with stamina before the state drops back to WAIT.
    /// </summary>
    public float timeToWait;
    private float currentWaitTime;
    /// <summary>
    /// Enforces 0.2 s in READY before a held touch starts a new draw.
    /// </summary>
    private float currentToTenseTime; //-- Just to not have a bug entering stamina area

    /// <summary>
    /// Prefab used for new arrows; instantArrow is the live instance held on the bow.
    /// </summary>
    public GameObject arrow;
	public GameObject instantArrow;
	public GameObject bow;
    public GameObject bracer;
    public GameObject bracerInstance;

    /// <summary>
    /// Rate factor, not a duration: the lerp fraction is deltaTime times this value, so larger
    /// values return the pointer faster.
    /// </summary>
    public float returnInitPosTime = 1.0f;

    /// <summary>
    /// Fraction of the screen width that maps to one full unit of horizontal pointer travel in
    /// mousePos. percHeight does the same vertically.
    /// </summary>
    public float percWidth = 0.5f;
    public float percHeight = 0.5f;

    /// <summary>
    /// Bottom fraction of the screen that isPutDownZone treats as the zone for lowering the arrow.
    /// </summary>
    public float percPutDownArrow = 0.2f;

    private bool putDownArrowFlag;

    /// <summary>
    /// Starts true. A throw or an arrow swap clears it, and ReloadArrowFinish sets it again; the
    /// LOAD state waits on it.
    /// </summary>
    private bool reloadedFinish = true;

    /// <summary>
    /// Pointer in screen fractions with y measured from the top, as GUI rectangles are. mousePos
    /// keeps x within -0.1..1.1 and y within -0.2..1.2.
    /// </summary>
    private Vector2 offsetPointer = new Vector2(0.5f, 0.5f);

    /// <summary>
    /// Screen x from which horizontal drag is measured. It slides whenever the drag passes ±0.6 so
    /// that reversing moves the pointer at once.
    /// </summary>
    private float initMouseXPos;

    public GameObject model; 

    public Transform modelTransform;

    /// <summary>
    /// Indices into soundController's clip groups for the draw, hold and hit sounds.
    /// </summary>
    public int bowInitHoldBagIndex = 3;
    public int bowHoldArrowBagIndex;
    public int characterHitBagIndex = 1;

    /// <summary>
    /// World aim point computed in mouseUp and returned by getDirectionThrowArrow.
    /// </summary>
    private Vector3 positionThrowArrow = Vector3.zero;

    public GameObject instantArrowParent;

    /*
        Potions variables
    */
    private bool forceLoad = false;
    /// <summary>
    /// Potion prefab last chosen in ClickInPotion. Damage potions are matched by name to children
    /// of potionsDamageParent.
    /// </summary>
    public GameObject currentPotion;
    public GameObject instantPotion;
    /// <summary>
    /// Hit on the PotionTerrain layer that lies nearest the model, chosen in mouseDown.
    /// </summary>
    private Vector3 pointToThrowPotion = Vector3.zero;
    /// <summary>
    /// Set by ClickInPotion. WAIT, READY or IDLE_POTION turns it into a KEEP_BOW transition and
    /// clears it; selectPotionMagic works the same way.
    /// </summary>
    private bool selectPotionHealth = false;
    private bool selectPotionMagic = false;

    /*
        END Potions variables
    */

    //-- To attach the weapons
    public Transform bracerLeftParent;     
    /// <summary>
    /// Child of bracerLeftParent named bracer.name + "_IZQ"; the right side uses "_DER".
    /// </summary>
    private GameObject currentBracerLeft;
    public Transform bracerRightParent;
    private GameObject currentBracerRight;
    public Transform bowParent;
    private GameObject currentBow;

    //-- Potions
    public Transform potionHealthParent;
    public Transform potionHealthStoppleParent;

    public Transform potionsDamageParent;

    /// <summary>
    /// KEEP_BOW counts as potion mode, so stamina is forced on and changeArrow leaves the arrow
    /// alone while the bow is being put away. DRINK_HEALTH_POTION and KEEP_POTION do not count.
    /// </summary>
    public bool InPotionMode {
        get { 
            return state == CHARACTER_STATE.IDLE_POTION ||
                state == CHARACTER_STATE.TAKE_POTION ||
                state == CHARACTER_STATE.KEEP_BOW ||
                state == CHARACTER_STATE.THROW_POTION;
        }
    }

    /// <summary>
    /// While this is true, mousePos ignores drags, so the pointer stays put during potion aiming.
    /// </summary>
    public bool InIdlePotion {
        get { 
            return state == CHARACTER_STATE.IDLE_POTION ||
            state == CHARACTER_STATE.TAKE_POTION;
        }
    }

    public bool IsDead {
        get
        {
            return state == CHARACTER_STATE.DEAD;
        }
    }

    //-- Extra consumables
    private CameraFX cameraFX;

    /// <summary>
    /// Told about damage, healing and potion use so it can update its display.
    /// </summary>
    public GameGUI gameGUI;

    public SoundController soundController;

    /// <summary>
    /// Once FinishGame sets this, OnGUI stops drawing the pointer.
    /// </summary>
    private bool finishLevel;

    //-- Pointer
    public Texture pointerTexture;
    /// <summary>
    /// Drawn in READY or WAIT when the screen is touched without enough stamina.
    /// </summary>
    public Texture pointerTextureOFF;

    /// <summary>
    /// Arrow component of the current instance, set by createArrow. It stays set after a throw, so
    /// stamina checks keep reading the last arrow.
    /// </summary>
    Arrow arrowScript;

    /// <summary>
    /// Cached by the first GetStaminaLogic call.
    /// </summary>
    StaminaLogic staminaLogic;

    Transform tCharacterPos;

	/// <summary>
	/// Uses the stored character health as healthMax when it is positive, registers with
	/// LevelController before calling SetUpCharacter, then places the character for the device.
	/// </summary>
	void Awake() 
	{   
        soundController = GetComponent<SoundController>();
        
        int characterHealth = GameController.GetInstance().GetHealthCharacter();
        if (characterHealth > 0) healthMax = characterHealth;

        LevelController l = LevelController.GetInstance();
        l.Character = this;

        //Globals: GUI_Character & SetUp Pointers
        l.SetUpCharacter();

        // The character is moved to the iPadPos or iPhonePos child of the CharacterPos object.
        tCharacterPos = GameObject.Find("CharacterPos").transform;
        if (tCharacterPos != null)
        {
            //Native instance
            if (Device.IsIPad)
            {
                transform.position = tCharacterPos.FindChild("iPadPos").position;
            }
            else
            {
                transform.position = tCharacterPos.FindChild("iPhonePos").position;
            }    
        }
        

    }

	// Use this for initialization
	void Start () 
	{
        // Runs after Awake, so health starts at any healthMax that Awake overrode.
        health = healthMax;

        // Used by applyDamageToCharacter and StoleSouls to shake the camera.
        cameraFX = transform.FindChild("MainCamera").GetComponent<CameraFX>();

	}

    /// <summary>
    /// Records the model's local pose, keeps the bow child named like the bow prefab and hides the
    /// others, creates the first arrow, hides all held potions, and picks the bracer children. It
    /// then scales timeTense and spawns the bracer prefab. Each call divides timeTense again.
    /// </summary>
    public void initWeapons()
    {
        model = transform.FindChild("Model").gameObject;
        modelTransform = model.transform;
        moveBowDelimeter.setInitPosition(modelTransform.localPosition);
        moveBowDelimeter.setInitRotation(modelTransform.localEulerAngles);

        /* Bow - Select from childs */
        currentBow = null;
        // If several children match, the last one wins. If none match, currentBow stays null and
        // no bow animation is set. The matched child is not activated here.
        foreach (Transform child in bowParent.transform)
        {
            if (Utils.SafeCompare(child.name, bow.name))
            {
                currentBow = child.gameObject;

            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
        if (currentBow != null) GetComponent<CharacterAnimationController>().setBowAnimation(currentBow.animation, bow.name);
        /* END Bow */
        createArrow();

        //-- Potions
        potionHealthParent.gameObject.SetActive(false);
        // Both health-potion pieces and every damage potion start hidden; CreatePotionHealth and
        // CreatePotionDamage show them.
        potionHealthStoppleParent.gameObject.SetActive(false);

        foreach (Transform child in potionsDamageParent.transform)
        {
            child.gameObject.SetActive(false);
        }

        /* Bracers - Select from childs */

        foreach (Transform child in bracerLeftParent.transform)
        {
            if (Utils.SafeCompare(child.name, bracer.name + "_IZQ"))
            {
                currentBracerLeft = child.gameObject;
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
                
        foreach (Transform child in bracerRightParent.transform) {
            if (Utils.SafeCompare(child.name, bracer.name + "_DER"))
            {
                currentBracerRight = child.gameObject;
            }
            else
            {
                child.gameObject.SetActive(false);
            }		
	    }

        // A performanceTimeTense above 1 shortens the draw.
        timeTense = timeTense / bow.GetComponent<Bow>().performanceTimeTense;

		// The bracer instance is spawned 5 units below the character, out of view. It exists to
		// hold Bracer and Skill state, and its Bracer gets the bow's recharge bonus.
		Vector3 hidden = transform.position - Vector3.up * 5.0f;
        GameObject instanceWeaponHidden = (GameObject)Instantiate(bracer, hidden, Quaternion.identity);

        bracerInstance = instanceWeaponHidden;
        bracerInstance.GetComponent<Bracer>().SetImproveByBow(bow.GetComponent<Bow>().bonusBow.bonusRechargeSkill);

        /* END Bracers */
    }

    /// <summary>
    /// Drops references to scene objects and components when this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        currentPotion = null;
        currentBracerLeft = null;
        currentBracerRight = null;
        currentBow = null;
        instantArrowParent = null;
        instantArrow = null;
        bracerInstance = null;
        instantPotion = null;
        model = null;
        modelTransform = null;
        cameraFX = null;
        gameGUI = null;
        soundController = null;
    }

    /// <summary>
    /// Applies the bow through changeBow, then shows the matching child and hides the rest.
    /// currentBow keeps its old value if no child matches. timeTense is divided again, adding to
    /// earlier divisions.
    /// </summary>
    public void setBowEditorTool(GameObject bow)
    {
        changeBow(bow);
        foreach (Transform child in bowParent.transform)
        {
            if (Utils.SafeCompare(child.name, bow.name))
            {
                currentBow = child.gameObject;
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
        currentBow.SetActive(true);

        GetComponent<CharacterAnimationController>().setBowAnimation(currentBow.animation, bow.name);
        timeTense = timeTense / bow.GetComponent<Bow>().performanceTimeTense;
    }

    /// <summary>
    /// Same selection as in initWeapons, but it also activates both matching children and spawns a
    /// fresh hidden bracer instance. The previous instance is not referenced afterward.
    /// </summary>
    public void setBracerEditorTool(GameObject bracer)
    {
        changeBracer(bracer); 
        foreach (Transform child in bracerLeftParent.transform)
        {
            if (Utils.SafeCompare(child.name, bracer.name + "_IZQ"))
            {
                currentBracerLeft = child.gameObject;
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        foreach (Transform child in bracerRightParent.transform)
        {
            if (Utils.SafeCompare(child.name, bracer.name + "_DER"))
            {
                currentBracerRight = child.gameObject;
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        currentBracerLeft.SetActive(true);
        currentBracerRight.SetActive(true);

        //-- Create FX skill 

        Vector3 hidden = transform.position - Vector3.up * 5.0f;
        GameObject instanceWeaponHidden = (GameObject)Instantiate(bracer, hidden, Quaternion.identity);

        bracerInstance = instanceWeaponHidden;
    }

    // Update is called once per frame
    void Update() 
    {      
        // Stamina is updated before the state step, so transitions see this frame's staminaON.
        pointingToScene();

        evaluateState();
    }

    /// <summary>
    /// The pant sound starts when staminaON turns false and stops when it turns true again. The
    /// pointer is then eased and mapped to the bow offset.
    /// </summary>
    void pointingToScene()
    {
        if (InPotionMode) {
            if (!staminaON) {
                StopPantSound();
            }
            staminaON = true;
        }
        else {
            if (arrowScript != null && arrowScript.CanThrowByStamina()) {

                if (!staminaON) {
                    StopPantSound();
                }

                staminaON = true;
            }
            else {
                if (staminaON) {
                    PlayPantSound();
                }
                
                staminaON = false;            
            }    
        }
        

        // When not drawing, the pointer eases back toward (0.55, 0.5).
        if (state != CHARACTER_STATE.IDLE_TENSE && state != CHARACTER_STATE.TENSE_WITHOUT_THROW && state != CHARACTER_STATE.TENSE_WITH_THROW)
            offsetPointer = Vector2.Lerp(offsetPointer, new Vector2(0.55f, 0.5f), Time.deltaTime * returnInitPosTime);

        // Maps pointer x around a 0.5 centre to -1..1 and flips y, e.g. (0.55, 0.5) becomes (0.1,
        // 0.5).
        Vector2 newOffset = new Vector2(-(1-(offsetPointer.x * 2)), 1-offsetPointer.y);                       
       
        pointingBow(newOffset);
        
    }

    /// <summary>
    /// Called with a Vector2, which converts with z = 0.
    /// </summary>
    void pointingBow(Vector3 offset)
    {

        if (model != null)
        {

            float extraY = 0.0f;
            if (staminaON)
            {
                // With stamina the dip grows as offset.y falls: y = 1 gives 0 and y = 0 gives 1.
                // Without stamina extraY bobs between 1.0 and 1.5, so the bow sags and sways.
                extraY = 1.0f - Mathf.Cos(Mathf.PI * 0.5f * (1.0f - offset.y)); 
            }
            else
            {
                extraY = (1.0f - Mathf.Sin(Mathf.PI * 0.5f + Time.time * 3.5f)) * 0.25f + 1.0f;
            }

            // Target height is init + limitTranslateY * (offset.y - 0.5) - 0.2 * extraY, so
            // offset.y = 0.5 with no dip leaves y at its initial value.
            Vector3 newPosition = new Vector3(
				moveBowDelimeter.getInitPosition().x + moveBowDelimeter.limitTranslateX * offset.x,
				moveBowDelimeter.getInitPosition().y + moveBowDelimeter.limitTranslateY * offset.y - moveBowDelimeter.limitTranslateY*0.5f - extraY*0.2f,
				moveBowDelimeter.getInitPosition().z);

            // Beyond 0.25 units the model lerps at deltaTime*10; closer, it uses deltaTime*50, so
            // small corrections settle quickly.
            float dist = Vector3.Distance(modelTransform.localPosition, newPosition);
            if (dist > 0.25f)
            {
                modelTransform.localPosition = Vector3.Lerp(modelTransform.localPosition, newPosition, (Time.deltaTime * 10.0f));
            }
            else
            {
                modelTransform.localPosition = Vector3.Lerp(modelTransform.localPosition, newPosition, (Time.deltaTime * 50.0f));
            }
            float extraRotateX = 0.0f;

			// Pitch comes from offset.y centred on 0.5 and yaw from offset.x. Rotation is set
			// directly without smoothing.
			Vector3 newRotation = new Vector3( moveBowDelimeter.getInitRotation().x + moveBowDelimeter.limitRotateX * offset.y - moveBowDelimeter.limitRotateX*0.5f + extraRotateX, 
			                                  moveBowDelimeter.getInitRotation().y + moveBowDelimeter.limitRotateY * offset.x, 
			                                  moveBowDelimeter.getInitRotation().z);

			modelTransform.localEulerAngles = newRotation;
        }
    }

    /// <summary>
    /// Makes at most one transition per frame. Branch order sets precedence, e.g. in WAIT a touch
    /// with stamina wins over forceLoad and potion selection.
    /// </summary>
    void evaluateState() 
    {
        if (state == CHARACTER_STATE.WAIT)
        {
            if (touchedScreen && staminaON)
            {
                state = CHARACTER_STATE.READY;
                currentToTenseTime = 0.0f;
            }
            else if (forceLoad)
            {
                state = CHARACTER_STATE.LOAD;
                forceLoad = false;
            }
            else if (selectPotionHealth) {
                state = CHARACTER_STATE.KEEP_BOW;
                selectPotionHealth = false;
            }
            else if (selectPotionMagic) {
                state = CHARACTER_STATE.KEEP_BOW;
                selectPotionMagic = false;
            }
        }
        else if (state == CHARACTER_STATE.READY)
        {
            //Idle3 -> Idle2
            if (staminaON) {
                // Both timers advance only while stamina is available.
                currentWaitTime += Time.deltaTime;
                currentToTenseTime += Time.deltaTime;
            }            

            // Timeout is checked before the touch, so it wins whenever currentWaitTime has passed
            // timeToWait.
            if (currentWaitTime > timeToWait)
            {
                state = CHARACTER_STATE.WAIT;
                currentWaitTime = 0.0f;
            }
            //Idle2 -> Tense
            else if (touchedScreen && currentToTenseTime > 0.2f && staminaON)
            {
                state = CHARACTER_STATE.TENSE_WITHOUT_THROW;
                playTenseSound();
                currentTenseTime = 0.0f;
                currentWaitTime = 0.0f;
                currentToTenseTime = 0.0f;
            }
            else if (forceLoad)
            {
                currentWaitTime = 0.0f;
                state = CHARACTER_STATE.LOAD;
                forceLoad = false;
            }
            else if (selectPotionHealth) {
                state = CHARACTER_STATE.KEEP_BOW;
                selectPotionHealth = false;
            }
            else if (selectPotionMagic) {
                state = CHARACTER_STATE.KEEP_BOW;
                selectPotionMagic = false;
            }
            

        }
        else if (state == CHARACTER_STATE.TENSE_WITHOUT_THROW) {

            // A put-down request overrides drawing in all three draw states.
            if (putDownArrowFlag) {
                state = CHARACTER_STATE.PUT_DOWN_ARROW;

            }
            else if (touchedScreen)
            {
                // First phase lasts timeTense * limitTenseTime, e.g. 0.05 s for a 0.5 s draw.
                // Releasing during it returns to READY without a throw.
                if (currentTenseTime < timeTense * limitTenseTime)
                {

                    currentTenseTime += Time.deltaTime;

                }
                else if (currentTenseTime > timeTense * limitTenseTime)
                {

                    currentTenseTime += Time.deltaTime;

                    state = CHARACTER_STATE.TENSE_WITH_THROW;
                }
            }
            //Tense -> Idle2
            else
            {
                // OUT OF TENSE now
                currentTenseTime = 0.0f;
                state = CHARACTER_STATE.READY;

                stopTenseSound();
            }

        }
        else if (state == CHARACTER_STATE.TENSE_WITH_THROW)
        {
            if (putDownArrowFlag) {
                state = CHARACTER_STATE.PUT_DOWN_ARROW;
            }      
            else if (touchedScreen) {               

                // Second phase runs to the full timeTense, then clamps currentTenseTime to it,
                // moves to IDLE_TENSE and plays the hold sound.
                if (currentTenseTime < timeTense)
                {
                    currentTenseTime += Time.deltaTime;
                }
                else if (currentTenseTime >= timeTense)
                {
                    currentTenseTime = timeTense;
                    state = CHARACTER_STATE.IDLE_TENSE;

                    soundController.PlayGroupRandom(bowHoldArrowBagIndex);
                }
            }
            else if (!touchedScreen)
            {
                // Releasing during the second phase throws even if the draw is not full.
                state = CHARACTER_STATE.THROW;
            }
        }
        else if (state == CHARACTER_STATE.IDLE_TENSE) 
        {
            if (putDownArrowFlag) {                
                state = CHARACTER_STATE.PUT_DOWN_ARROW;

                soundController.Stop(bowHoldArrowBagIndex);
            }
            else if (!touchedScreen)
            {
                state = CHARACTER_STATE.THROW;

                soundController.Stop(bowHoldArrowBagIndex);
            }
        }
        else if (state == CHARACTER_STATE.PUT_DOWN_ARROW)
        {
            // PUT_DOWN_ARROW lasts a single frame: it clears the draw and the request, then
            // returns to READY.
            currentTenseTime = 0.0f;
            putDownArrowFlag = false;
            state = CHARACTER_STATE.READY;
        }
        else if (state == CHARACTER_STATE.THROW)
        {
            // State is not changed here. Once throwArrow has released the instance, later frames
            // in THROW only repeat the sound stop and the resets.
            stopTenseSound();

            throwArrow();
            currentTenseTime = 0.0f;            

            DesactiveReloadedFinish();      
        }
        else if (state == CHARACTER_STATE.LOAD)
        {
            // Stays in LOAD until ReloadArrowFinish is called, then resumes drawing if the touch
            // is still held.
            if (reloadedFinish) 
            {
                if (touchedScreen && staminaON)
                {
                    state = CHARACTER_STATE.TENSE_WITHOUT_THROW;
                    playTenseSound();
                    currentTenseTime = 0.0f;
                }
                else
                {
                    state = CHARACTER_STATE.READY;
                }
            }
        }
        else if (state == CHARACTER_STATE.DEAD)
        {
            // Calls LosedLevel on every frame spent in DEAD.
            LevelController.GetInstance().LosedLevel();
        }
        else if (state == CHARACTER_STATE.DRINK_HEALTH_POTION) {
            // drinkPotionFlag makes this run once per drink: it removes one potion from the stock,
            // persists, notifies the GUI and removes the held arrow.
            if (drinkPotionFlag) {

                GameController.GetInstance().removePotions(currentPotion.GetComponent<Potion>().type, 1);
                GameController.GetInstance().CallPersist();

                gameGUI.NotifyUsedPotion();

                if (instantArrow != null)
                {
                    Destroy(instantArrow);
                }

                drinkPotionFlag = false;
            }

        }
        else if (state == CHARACTER_STATE.TAKE_POTION) {
            
            if (instantArrow != null)
            {
                Destroy(instantArrow);
            }

        }
        else if (state == CHARACTER_STATE.IDLE_POTION) {
            // forceLoad comes from changeArrow; the held potion is put away without launching and
            // the new arrow is loaded.
            if (forceLoad) {
                DesactiveReloadedFinish();
                DestroyPotion2(false);
                state = CHARACTER_STATE.LOAD;
                forceLoad = false;
                throwPotionFlag = false;
            }
            else if (throwPotionFlag) {
                // The potion is taken from the stock as the throw starts. Spawning happens later
                // in DestroyPotion or DestroyPotion2, which clear throwPotionFlag.
                state = CHARACTER_STATE.THROW_POTION;
                GameController.GetInstance().removePotions(currentPotion.GetComponent<Potion>().type, 1);
                GameController.GetInstance().CallPersist();

                gameGUI.NotifyUsedPotion();
            }
            else if (selectPotionHealth)
            {
                state = CHARACTER_STATE.KEEP_BOW;
                selectPotionHealth = false;
            }
            else if (selectPotionMagic)
            {
                state = CHARACTER_STATE.KEEP_BOW;
                selectPotionMagic = false;
            }
        }
    }

    public bool IsReloadArrowFinished()
    {
        return reloadedFinish;
    }

    /// <summary>
    /// Ends the LOAD wait in evaluateState.
    /// </summary>
    public void ReloadArrowFinish()
    {
        reloadedFinish = true;
    }

    public void DesactiveReloadedFinish()
    {
        reloadedFinish = false;
    }

    public void FinishGame()
    {
        finishLevel = true;
    }

    /// <summary>
    /// Shows the bow again and hides the held potion. For a damage potion whose child is still
    /// active and with a throw pending, it spawns a copy at the child's pose and launches it at
    /// pointToThrowPotion. After the child is hidden, further calls spawn nothing.
    /// </summary>
    public void DestroyPotion()
    {
        if (currentPotion.GetComponent<Potion>().type == Potion.TYPE.HEALTH)
        {
            currentBow.SetActive(true);
            potionHealthParent.gameObject.SetActive(false);
            potionHealthStoppleParent.gameObject.SetActive(false);
        }
        else {
            currentBow.SetActive(true);
            foreach (Transform child in potionsDamageParent.transform)
            {
                if (Utils.SafeCompare(child.name, currentPotion.name))
                {
                    if (child.gameObject.activeSelf)
                    {
                        child.gameObject.SetActive(false);

                        if (throwPotionFlag) {
                            GameObject newPotion = (GameObject)Instantiate(currentPotion, child.position, child.rotation);

                            Potion pScript = newPotion.GetComponent<Potion>();
                            pScript.ThrowPotionTo(pointToThrowPotion);

                            AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_GRENADIER");
                            throwPotionFlag = false;
                        }
                    }
                    
                }
            }
        }
        
    }

    /// <summary>
    /// Same as DestroyPotion, except that throwPotion forces a launch even without a pending throw.
    /// IDLE_POTION passes false to cancel silently.
    /// </summary>
    public void DestroyPotion2(bool throwPotion = true)
    {
        if (currentPotion.GetComponent<Potion>().type == Potion.TYPE.HEALTH)
        {
            currentBow.SetActive(true);
            potionHealthParent.gameObject.SetActive(false);
            potionHealthStoppleParent.gameObject.SetActive(false);
        }
        else {
            currentBow.SetActive(true);
            foreach (Transform child in potionsDamageParent.transform)
            {
                if (Utils.SafeCompare(child.name, currentPotion.name))
                {
                    if (child.gameObject.activeSelf)
                    {
                        child.gameObject.SetActive(false);

                        if (throwPotionFlag || throwPotion)
                        {
                            GameObject newPotion = (GameObject)Instantiate(currentPotion, child.position, child.rotation);

                            Potion pScript = newPotion.GetComponent<Potion>();
                            pScript.ThrowPotionTo(pointToThrowPotion);

                            AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_GRENADIER");
                            throwPotionFlag = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides any potion already held, then records the new one. A health potion also arms the drink
    /// and schedules DrinkStamina 1.25 s later; any other type only requests the bow swap.
    /// </summary>
    public void ClickInPotion(GameObject potion)
    {
        //Eliminar si hay una pocion seleccionada
        if (currentPotion != null)
        {
            if (currentPotion.GetComponent<Potion>().type == Potion.TYPE.HEALTH)
            {
                potionHealthParent.gameObject.SetActive(false);
                potionHealthStoppleParent.gameObject.SetActive(false);
            }
            else
            {
                foreach(Transform child in potionsDamageParent.transform)
                {
                    if (Utils.SafeCompare(child.name, currentPotion.name))
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
        }

        if (potion.GetComponent<Potion>().type == Potion.TYPE.HEALTH)
        {
            currentPotion = potion;
            selectPotionHealth = true;
            drinkPotionFlag = true;

            AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_WELLHYDRATED");

            Invoke("DrinkStamina", 1.25f);
        }
        else
        {            
            currentPotion = potion;
            selectPotionMagic = true;
        }
    }

    /// <summary>
    /// Reads currentPotion when it fires, so choosing another potion within the 1.25 s changes
    /// which timeStaminaUp applies.
    /// </summary>
    void DrinkStamina()
    {
        GetStaminaLogic().ActiveInfinityStamina(currentPotion.GetComponent<Potion>().timeStaminaUp);
    }

    /// <summary>
    /// Hides the bow and shows the health potion and its stopper, resetting the potion's scale to
    /// 1.
    /// </summary>
    public void CreatePotionHealth()
    {
        currentBow.SetActive(false);
        potionHealthParent.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        potionHealthParent.gameObject.SetActive(true);
        potionHealthStoppleParent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows every damage-potion child whose name matches currentPotion.
    /// </summary>
    public void CreatePotionDamage()
    {
        currentBow.SetActive(false);

        foreach(Transform child in potionsDamageParent.transform)
        {
            if (Utils.SafeCompare(child.name, currentPotion.name))
            {
                child.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Does nothing while an arrow is held. Otherwise it parents a new arrow under
    /// instantArrowParent, turned 180 degrees about Y, and refreshes arrowScript.
    /// </summary>
    public void createArrow()
    {
        if (instantArrow == null)
        {
            instantArrow = Instantiate(arrow, instantArrowParent.transform.position, instantArrowParent.transform.rotation) as GameObject;
            instantArrow.transform.Rotate(0, 180, 0);
            instantArrow.transform.parent = instantArrowParent.transform;

            arrowScript = instantArrow.GetComponent<Arrow>();
        }
    }

    /// <summary>
    /// While aiming a potion with no throw pending, a touch raycasts up to 100 units against the
    /// PotionTerrain layer. A miss leaves throwPotionFlag false. Any other touch starts or
    /// continues an arrow draw.
    /// </summary>
    public void mouseDown(Vector3 v)
    {
        if (state == CHARACTER_STATE.IDLE_POTION && throwPotionFlag == false)
        {
            Ray raycastPotion = Camera.main.ScreenPointToRay(v);
			LayerMask mask = 1 << LayerMask.NameToLayer("PotionTerrain");

			RaycastHit[] hits;
			hits = Physics.RaycastAll (raycastPotion, 100.0f, mask);

			float minDist = float.MaxValue;
			for (int i = 0; i < hits.Length; i++) {

				// Chooses the hit nearest the model, not the one nearest the camera.
				float newDist = Vector3.Distance(modelTransform.position, hits[i].point);
				if (newDist < minDist) {
					minDist = newDist;				
					pointToThrowPotion = hits[i].point;
					throwPotionFlag = true;
				}
			}	

            forceLoad = false;
        }
        else {
            touchedScreen = true;

            // Anchor = v.x - percWidth*W*(xPerc - 0.5), so the first drag offset becomes xPerc -
            // 0.5 and the pointer starts at the touch's screen fraction. Example: W 1000,
            // percWidth 0.5, touch at 800 gives anchor 650.
            float xPercPos = v.x / Screen.width;
            float widthScreen = Screen.width * percWidth;
            initMouseXPos = xPercPos * Screen.width - ((widthScreen * xPercPos) - widthScreen / 2.0f);
        }       
    }

    public void mousePos(Vector3 v)
    {
        if (!InIdlePotion)
        {            
            // Drag distance from the anchor in units of W*percWidth, e.g. 150 px over 500 px gives
            // 0.3.
            float newX = Mathf.Sign((v.x - initMouseXPos)) * (Mathf.Abs(v.x - initMouseXPos) / (Screen.width * percWidth));
            float maxrange = 0.6f;
            // At ±0.6 the excess slides the anchor, e.g. 0.7 with 500 px moves it 50 px, and x
            // stays at 0.6.
            if (newX > maxrange)
            {
                float perc = (newX - maxrange) * (Screen.width * percWidth);
                initMouseXPos += perc;

                newX = maxrange;
            }
            else if (newX < -maxrange)
            {
                float perc = ((-maxrange - newX)) * (Screen.width * percWidth);
                initMouseXPos -= perc;
                newX = -maxrange;
            }

            // Touch y counts up from the bottom, so y = 1.2 - v.y/(H*percHeight). With H 600 and
            // percHeight 0.5, a touch at 300 gives 0.2 and at 0 gives 1.2.
            float newY = Mathf.Clamp(1.2f - (v.y / (Screen.height * percHeight)), -0.2f, 1.2f);
                        
            Vector2 newOffset = new Vector2(newX + 0.5f, newY);

            // Smooths pointer motion at a lerp fraction of deltaTime*10.
            offsetPointer = Vector2.Lerp(offsetPointer, newOffset, Time.deltaTime * 10.0f);
        }

    }

    /// <summary>
    /// If the pointer is on screen, it aims through the centre of the last drawn peephole, flipping
    /// GUI y into screen y, at depth 30. Otherwise it requests putting the arrow down. Either way
    /// the touch ends.
    /// </summary>
    public void mouseUp()
    {
        if (PointingInsideScreen()) {

            if (instantArrow != null)
            {
                /* It was dividing with Screen 480 ... to 480, its problematic may be in ipad 3 the resolution change x2 in height and witdh */
                Vector3 pointer = recPointer.center ;
                pointer.y = Screen.height - pointer.y;

                /* Z = 30 is the distance for the raycast*/
                pointer.z = 30.0f;
                /* Calculate the direction to throw an arrow */
                Vector3 objetivo = Camera.main.ScreenToWorldPoint(pointer);

                positionThrowArrow = objetivo;

            }
        }else{
            putDownArrowFlag = true; 
        }

        touchedScreen = false; 
    }

    /// <summary>
    /// x must lie within 0..1 and y must not be negative; y above 1, the bottom edge, still counts
    /// as inside.
    /// </summary>
    bool PointingInsideScreen()
    {
        bool pointOnScreen = true;
        if (offsetPointer.x > 1.0f || offsetPointer.x < 0.0f)
        {
            pointOnScreen = false;
        }
        else if (offsetPointer.y < 0.0f)
        {
            pointOnScreen = false;
        }

        return pointOnScreen;
    }

    /// <summary>
    /// Distance from the bottom is (1 - y)*H. With H 600 and percPutDownArrow 0.2 the limit is 120
    /// px, so y = 0.9 (60 px) is in the zone. It also writes putDownArrowFlag.
    /// </summary>
    bool isPutDownZone()
    {
        float lowLimitVerticalScreen = Screen.height * percPutDownArrow;

        float posY = ((1.0f - offsetPointer.y) * Screen.height);

        if (lowLimitVerticalScreen > posY)
        {
            putDownArrowFlag = true;
        }else
        {
            putDownArrowFlag = false;
        }

        return putDownArrowFlag;
    }

    /// <summary>
    /// The value passed is clip length divided by timeTense, e.g. a 2 s clip with a 0.5 s draw
    /// gives 4.
    /// </summary>
    void playTenseSound()
    {
        if (soundController)
        {
            // The draw sound is stretched to last timeTense. Its length comes from the first clip
            // of the bag played.
            soundController.PlayGroupRandom(bowInitHoldBagIndex, soundController.clipGroup[bowInitHoldBagIndex].clips[0].clip.length / timeTense);
        }
    }

    /// <summary>
    /// Stops both the draw and the hold bags, so either phase can be cut short.
    /// </summary>
    void stopTenseSound()
    {
        if (soundController)
        {
            soundController.StopBag(bowInitHoldBagIndex);
            soundController.StopBag(bowHoldArrowBagIndex);
        }    
    }

    /// <summary>
    /// Which of the two clips (0 or 1) in group 2 is playing, so StopPantSound stops the same one.
    /// </summary>
    int currentPantSound = 0;

    void PlayPantSound() {
        if (soundController) {

            currentPantSound = Random.Range(0, 2);
            soundController.Play(2, currentPantSound);
        }
    }

    void StopPantSound() {
        if (soundController) {
            soundController.Stop(2, currentPantSound);
        }
    }

    /// <summary>
    /// Needs a prefab, an instance, its Arrow script and a Bow component. It adds bow damage,
    /// passes the bow's vertical offsets and launches with this object as shooter. It then
    /// unparents and forgets the instance so createArrow can make a new one; without a Bow the
    /// arrow stays held.
    /// </summary>
    public void throwArrow()
    {
        Bow b = null;

        if (arrow != null && arrowScript != null && instantArrow != null) {
            Damage arrowDamage = arrowScript.damage;

            if (bow != null) {
                b = bow.GetComponent<Bow>();
            }

            if (b != null) { 
                b.addDamage(arrowDamage);
                arrowScript.damage = arrowDamage;

                arrowScript.setOffsetY(b.offsetY_general, b.offsetY_shot);
                arrowScript.throwAction(gameObject);

                instantArrow.transform.parent = null;    
                instantArrow = null;
            }
        }
    }
	
	public Vector3 getDirectionThrowArrow() {
		return positionThrowArrow;
	}
	
	public float getOffsetThrowArrow()
    {
		return offsetThrowArrow;
	}

    /// <summary>
    /// Besides returning the bow's arrow velocity, it stores the draw fraction, e.g. 0.25 s of a
    /// 0.5 s draw gives 0.5.
    /// </summary>
    public float getForceThrowArrow()
    {
        offsetThrowArrow = (currentTenseTime / timeTense);

        return bow.GetComponent<Bow>().velocityArrow;
    }

    /// <summary>
    /// Drawing also refreshes recPointer, which mouseUp reads to aim.
    /// </summary>
    void OnGUI()
    {
        if (!finishLevel)
        {
           

            if (state == CHARACTER_STATE.TENSE_WITH_THROW 
                || state == CHARACTER_STATE.IDLE_TENSE 
                || state == CHARACTER_STATE.TENSE_WITHOUT_THROW)
            {
                DrawPeephole(true);
            }
            else if (state == CHARACTER_STATE.READY || state == CHARACTER_STATE.WAIT)
            {

                if (!staminaON && touchedScreen)
                {
                    DrawPeephole(false);
                }
            }

        }
    }

    Rect recPointer;
    public void DrawPeephole(bool active) {

        // The peephole shrinks from 250 px to 100 px as the draw completes, e.g. 175 px at half
        // draw, and doubles on high-resolution iPads.
        Vector2 textureSize =  new Vector2(250 - 150 * (currentTenseTime / timeTense), 250 - 150 * (currentTenseTime / timeTense));

        if (Device.IsIPadHighResScreen)
        {
            textureSize = textureSize * 2;
        }

        // The bow may modify offsetPointer on every draw, and OnGUI can run more than once a
        // frame.
        offsetPointer = bow.GetComponent<Bow>().bowShowModify.updateBowModify(offsetPointer);


        // Left edge = x*(W + 100) - 100, so x = 0 lies 100 px off screen and x = 0.5 on a 1000 px
        // screen gives 450. The rectangle is centred vertically on y*H, not horizontally.
        float offsetScreenSize = 100.0f;

        if (Device.IsIPadHighResScreen)
            offsetScreenSize = 200.0f;

        /* PARAMS of function is with x=[0..1], so here I go again multiply to the final size */
        recPointer = new Rect(((int)(offsetPointer.x * (Screen.width + offsetScreenSize) - offsetScreenSize)), (int)((offsetPointer.y * Screen.height) - textureSize.y / 2.0f), textureSize.x, textureSize.y);

        if (active)
        {
            GUI.DrawTexture(recPointer, pointerTexture);
        }
        else
        {
            GUI.DrawTexture(recPointer, pointerTextureOFF);
            
        }

    }

    /* Handle the change arrow event */
    public void finishedItem(Item.TYPE t)
    {
        // Falls back to the NORMAL_0 arrow when the exhausted item type matches the current arrow.
        if (arrow.GetComponent<Item>().type == t)
            changeArrow(GameController.GetInstance().GetPrefab(PrefabManager.GameElement.ARROW, Item.TYPE.NORMAL_0));
    }

    public void changeArrow(GameObject newArrowPrefab)
    {
        // In IDLE_POTION the held arrow is removed and forceLoad sends the state to LOAD once the
        // potion is put away.
        if (state == CHARACTER_STATE.IDLE_POTION)
        {
            DestroyImmediate(instantArrow);
            arrow = newArrowPrefab;
            DesactiveReloadedFinish();
            forceLoad = true;
        }
        else if (state == CHARACTER_STATE.THROW)
        {
            // During THROW only the prefab changes; the next arrow made uses it.
            arrow = newArrowPrefab;
        }
        else if (!InPotionMode)
        {
            // Outside potion mode the arrow is replaced at once. If the new one cannot be thrown
            // with current stamina, the draw is lowered and stamina is marked off. Other potion
            // states change nothing.
            DestroyImmediate(instantArrow);
            arrow = newArrowPrefab;
            instantArrow = null;

            createArrow();

            if (!arrowScript.CanThrowByStamina())
            {
                putDownArrowFlag = true;
                staminaON = false;
            }
        }      
    }
    
    
    /// <summary>
    /// Removes the old bracer's effect and applies the new one. A null argument loads a default
    /// bracer from Resources without calling powerUp.
    /// </summary>
    public void changeBracer(GameObject b)
    {
        if (bracer != null)
        {
            bracer.GetComponent<Bracer>().powerDown(this);
        }

        if (b != null)
        {
            b.GetComponent<Bracer>().powerUp(this);
            bracer = b;
        }
        else
        {
            bracer = (GameObject)Resources.Load("Prefabs/Items/Bracers/HardLeatherBracer");
        }

    }
	
	/// <summary>
	/// A null argument loads a default bow from Resources without calling powerUp.
	/// </summary>
	public void changeBow(GameObject b) {

        if (b != null)
        {
            b.GetComponent<Bow>().powerUp(GetStaminaLogic());
            bow = b;

        }
        else
        {
            bow = (GameObject)Resources.Load("Prefabs/Items/Bows/BoneBow");
        }
   	
    }

    /// <summary>
    /// Looks up the StaminaLogic on the Collector object on first use and caches it.
    /// </summary>
    public StaminaLogic GetStaminaLogic()
    {
        if (staminaLogic != null) {
            return staminaLogic;
        }
        else
        {
            GameObject collector = GameObject.Find("Collector");
            staminaLogic = collector.GetComponent<StaminaLogic>();
            return staminaLogic;
        }      
    }

	/// <summary>
	/// Shake, sound and GUI notice happen on every hit. Armor subtracts from each hit, e.g. 10 with
	/// armor 4 costs 6, and 3 with armor 4 costs nothing.
	/// </summary>
	public void applyDamageToCharacter(int n) 
	{
        cameraFX.ShakeCamera();

        PlayCharacterDamageSound();

        if (n - armor > 0)
        {
            health -= n - armor;
        }

		if (health <= 0) {
			state = CHARACTER_STATE.DEAD;
		}

        gameGUI.NotifyDamage();
	}

    /// <summary>
    /// Result is capped at healthMax, e.g. 90 + 20 with max 100 gives 100.
    /// </summary>
    public void AddHealth(int healthAddition)
    {
        health += healthAddition;
        
        if (healthMax < health)
        {
            health = healthMax;
        }

        gameGUI.NotifyHealthAddition();
    }

    /// <summary>
    /// Unlike applyDamageToCharacter, armor is ignored and no hit sound plays.
    /// </summary>
    public void StoleSouls(int n) {

        cameraFX.ShakeCamera();
        health -= n;
        if (health <= 0)
        {
            state = CHARACTER_STATE.DEAD;
        }

        gameGUI.NotifyDamage();
    }

    /*
     *  Retun the number % between 0 and 1
     */

    public float GetFinalHealth()
    {
        // Example: 75 health of 100 gives 0.75.
        return health / healthMax;
    }

    /*
     * 
     * Potions & Skills & Extras
     * 
     */

    public Potion GetCurrentPotion() {
        return currentPotion.GetComponent<Potion>();
    }

    /// <summary>
    /// When the bracer's skill is ready, it also tints each bracerSkillFX system with the Skill's
    /// primary color.
    /// </summary>
    public bool IsBracerWithSkill() {

        bool skill_ok = bracerInstance.GetComponent<Bracer>().hasSkill;

        if (skill_ok)
        {
            for (int i = 0; i < bracerSkillFX.Length; i++)
            {
                bracerSkillFX[i].startColor = bracerInstance.GetComponent<Skill>().primaryColor;
            }
        }

        return skill_ok;
    }

    public float GetPercReloadSkill()
    {
        return bracerInstance.GetComponent<Bracer>().GetPercReloadSkill();
    }

    /// <summary>
    /// Plays every bracer effect, then triggers the skill on the bracer instance.
    /// </summary>
    public void NotifySkillUsed() {        

        for (int i = 0; i < bracerSkillFX.Length; i++)
        {
            bracerSkillFX[i].Play();
        }

        bracerInstance.GetComponent<Bracer>().ActiveSkills();
    }

    /// <summary>
    /// Particle systems tinted by IsBracerWithSkill and played by NotifySkillUsed.
    /// </summary>
    public ParticleSystem[] bracerSkillFX;

    void PlayCharacterDamageSound()
    {
        soundController.PlayGroupRandom(characterHitBagIndex);
    }
}
