/*
 * Moves the shop camera along zoomPoints with a PathMover and announces which shop it stops at.
 * Init registers as a path listener, counts the shops under shopsRoot and places the mover at
 * point 0. GoToShop sends the mover from wherever it is to the target shop's point. When a path
 * end is reached, the neighbour indexes are refreshed and SetShopEvent carries the current shop
 * index.
 */
using UnityEngine;

public class ShoppingMoveController : MonoBehaviour, IPathListener {
	
	/// <summary>
	/// Starting with an empty handler lets the event be raised with no subscribers and without a
	/// null check.
	/// </summary>
	public static event System.Action<int> SetShopEvent = delegate (int a){return;};
		
	public Transform shopsRoot; //base for a list of all shops GameObject managed

	public PathMover pathMover;
	public PathPoints zoomPoints;

	public string slideSoundName = "GUI_Slide_Tiendas";
	
	private int previousShop;
	private int currentShop;
	
	private int initShopIndex;
	private int endShopIndex;
	
	private int shopsNumber;
	private int maxShopsIndex;
	
	private int leftShop;
	private int rightShop;

	private float direction;
	
	private PathPoints currentPoints;
	
	void Awake () {
		useGUILayout = false;
	}
	
	public void Init() {
		PathMover.AddListener(this);

		shopsNumber	= shopsRoot.childCount;
		maxShopsIndex	= shopsNumber - 1;

		initShopIndex = 0;
		endShopIndex  = 1;

		leftShop	= 0;
		previousShop	= 0;
		currentShop	= 0;
		rightShop	= 1;
		direction	= 0;
		
		currentPoints	= this.zoomPoints;
		pathMover.SetInitPos(this.currentPoints.GetPosition(0));
	}
	
	public void End() {
		PathMover.RemoveListener(this);
	}
	
	public void InitPath() {}
	
	public void EndLeftPathReached() {
		this.UpdateShopIndexes();
		SetShopEvent(currentShop);
	}
	
	public void EndRightPathReached() {
		this.UpdateShopIndexes();
		SetShopEvent(currentShop);
	}
	
	public void GoToShop(int shopIndex) {	
		this.currentShop= shopIndex;
		this.initShopIndex = currentShop;
		// The target shop index also picks the zoom point, so shop 2 is sent to zoomPoints
		// position 2.
		this.endShopIndex = shopIndex;
					
		this.InitWayCurrentPosToShop();
		this.previousShop= currentShop;
	}
	
	private void SetDirection(float impulse) {	
		if(LeftCond(impulse)) { 
			this.Left();
		} else if(RightCond(impulse)) {
			this.Right();
		}
	}
	
	private void Left() {
		this.initShopIndex 	= leftShop;
		this.endShopIndex 	= previousShop;
		this.direction		= -1;	
	}
	
	private void Right() {			
		this.initShopIndex 	= previousShop;
		this.endShopIndex	= rightShop;		
		this.direction = 1;	
	}
	
	private void NoMove() {
		this.direction = 0;
	}
	
	private void InitWayShopToShop() {
		this.pathMover.SetPathPoints(this.currentPoints.GetPosition(this.initShopIndex), this.currentPoints.GetPosition(this.endShopIndex));
		this.pathMover.SetDirection(this.direction);
		this.pathMover.StartPath();
	}

	
	private void InitWayCurrentPosToShop() {
		this.pathMover.SetDestination(this.currentPoints.GetPosition(this.endShopIndex));
		this.pathMover.SetDirection(1.0f);
		this.pathMover.StartPath();
	}

	private void UpdateShopIndexes()
	{
		// Neighbours are clamped at the ends: with four shops (max index 3) and the camera at shop
		// 3, leftShop becomes 2 and rightShop keeps its old value.
		if (this.currentShop > 0)
			this.leftShop = currentShop-1;

		if (this.currentShop < this.maxShopsIndex)
			this.rightShop = currentShop+1;
	}
	
	private bool LeftCond(float impulse) {
		// A positive impulse counts as left and a negative one as right, while zero selects
		// neither.
		return impulse > 0;
	}
	
	private bool RightCond(float impulse) {
		return impulse < 0;
	}
}
