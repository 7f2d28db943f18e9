/*
 * Runs the coin bank overlay. ShowPanel fades in a shadow, then slides the bank box in, fills six
 * coin-pack buttons from the store and keeps the money label current while the panel is open.
 * HidePanel plays the slide-out and the fade-out together, and the panel hides and runs the
 * caller's callback only after both have ended.
 */
using System;
using UnityEngine;

public class BankPanel : SGButton {
	public SGObject buttonsBox;
	public SGButton backButton;
	public SGLabel moneyLabel;
	
	public SGImage shadowImage;
	SGFadeAnimation fadeIn;
	SGFadeAnimation fadeOut;
	SGMoveAnimation moveIn;
	SGMoveAnimation moveOut;
	
	bool isHiding;
	/// <summary>
	/// Set to 2 by HidePanel; each exit animation's end callback counts it down.
	/// </summary>
	int hideMonitor;
	/// <summary>
	/// Replaced by ShowPanel with the caller's callback, which may be null.
	/// </summary>
	System.Action hideAction = () => {
	
	};
	
	void Awake(){
		useGUILayout = false;
	}
	
	public override void Init ()
	{
		if(!properties.initialized){
			
			moveIn = (SGMoveAnimation)SGAnimation.GetAnimation(FindChild<SGImage>("0_box_Bank").gameObject,"movein");
			moveOut = (SGMoveAnimation)SGAnimation.GetAnimation(FindChild<SGImage>("0_box_Bank").gameObject,"moveout");
			moveOut.endAnimationAction = delegate {
				animHidden();
			};
			
			fadeIn = (SGFadeAnimation)SGAnimation.GetAnimation(shadowImage.gameObject,"fadein");
			fadeIn.endAnimationAction= delegate {
				moveIn.PlayAnimation();
			};
			
			fadeOut = (SGFadeAnimation)SGAnimation.GetAnimation(shadowImage.gameObject,"fadeout");
			fadeOut.endAnimationAction = delegate {
				animHidden();
			};
			
			base.Init ();
			
			backButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
				SoundPool.PlaySound("GUI_Back", SoundPool.SoundType.GUI);
				// isHiding stops a second hide and StoreClosing call while the exit animations
				// run.
				if(!isHiding){
					HidePanel();
					
					SkullStore.Instance.StoreClosing();
				}
			};
			
			properties.canShow = false;
		}
	}
	
		
	public void ShowPanel (System.Action endAction, Vector2 backPosition)
	{
		hideAction = endAction;
		properties.canShow = true;
		isHiding = false;
		UpdateMoney();
		backButton.SetPosition(backPosition);
		backButton.UpdateSGObject();

		Show();
		fadeIn.PrepareAnimation();
		moveIn.PrepareAnimation();
	
		fadeIn.PlayAnimation();
		
		InitPrizes();
		
		// Paired with the removal in HidePanel, so purchases update the label only while the panel
		// is open.
		SkullStore.OnSuccesfulPackBuy += UpdateMoney;
	}
	
	public void HidePanel ()
	{
		isHiding = true;
		hideMonitor = 2;
		
		moveOut.PrepareAnimation();
		
		fadeOut.PrepareAnimation();
		
		moveOut.PlayAnimation();
		fadeOut.PlayAnimation();
		
		SkullStore.OnSuccesfulPackBuy -= UpdateMoney;
	}
	
	void animHidden(){
		hideMonitor--;
		if(hideMonitor == 0){
			Hide();
			if(hideAction!=null)
				hideAction();
			properties.canShow = false;
		}
	}
	
	void UpdateMoney(){
		moneyLabel.SetText(GameController.GetInstance().getMoney());
		moneyLabel.UpdateSGObject();
	}
	
	void InitPrizes(){
		for(int i=0;i<6;i++){
			SkullCoinPack pack = SkullStore.Instance.SkullBankAssets.GetSkullCoinPack(i);
			
			SGButton buttonSlot = buttonsBox.FindChild<SGButton>(i+"_button_CoinBag");
			buttonSlot.FindChild<SGLabel>("0_label_Price").SetText(pack.product.price);
			buttonSlot.FindChild<SGLabel>("1_label_Coins").SetText(pack.coins);
			
			// A per-iteration copy, so each button buys its own pack.
			int auxId = i; 
			buttonSlot.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
				SkullStore.Instance.BuyPack(auxId);
			};
		}
	}
}
