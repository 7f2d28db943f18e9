using UnityEngine;
using System.Collections;

/// <summary>
/// The in-app store of skull coin packs. Opening it refreshes the packs' coin amounts from the
/// coins web service (CoinWSManager), then raises OnSuccesfulInit or OnFailedInit; a pack bought
/// and paid for credits its coins to the game and is saved.
/// </summary>
public class SkullStore : MonoBehaviour
{
	public static event System.Action OnSuccesfulInit = () => { };
	public static event System.Action OnFailedInit = () => { };
	public static event System.Action OnSuccesfulPackBuy = () => { };

	private static SkullStore mInstance;

	public static SkullStore Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new GameObject("SkullStore").AddComponent<SkullStore>();
				DontDestroyOnLoad(mInstance);
			}
			return mInstance;
		}
	}

	public SkullBankAssets SkullBankAssets = new SkullBankAssets();

	public void StoreOpening()
	{
		StartCoroutine(OpenStore());
	}

	IEnumerator OpenStore()
	{
		// On a failed request CoinWSManager keeps the amounts it had.
		yield return StartCoroutine(CoinWSManager.RequestCoinsCoroutine());

		if (Billing.Open())
			OnSuccesfulInit();
		else
			OnFailedInit();
	}

	public void StoreClosing()
	{
		Billing.Close();
	}

	/// <summary>
	/// Only a paid purchase adds the pack's coins; a cancelled or unpaid one changes nothing.
	/// </summary>
	public void BuyPack(int index)
	{
		SkullCoinPack pack = SkullBankAssets.GetSkullCoinPack(index);
		SkullFlurry.LogInAppPurchaseStartBuy(pack.product.id);

		if (Billing.Purchase(pack.product.id))
		{
			GameController.GetInstance().addMoney(pack.coins);
			GameController.GetInstance().CallPersist();
			SkullFlurry.LogInAppPurchaseSuccessBuy(pack.product.id);
			OnSuccesfulPackBuy();
		}
		else
		{
			SkullFlurry.LogInAppPurchaseCancelBuy(pack.product.id);
		}
	}
}

/// <summary>
/// The six coin packs of the bank: the store's product for each and the coins it gives.
/// </summary>
public class SkullBankAssets
{
	public static readonly string PACK_ID_BASE = "skull_coins_pack_";

	public SkullCoinPack GetSkullCoinPack(int index)
	{
		SkullCoinPack pack = new SkullCoinPack();
		pack.coins = CoinWSManager.GetCoinsAmountArray()[index];
		pack.product = Billing.GetProduct(PACK_ID_BASE + index);
		return pack;
	}
}

public class SkullCoinPack
{
	public int coins;
	public Billing.Product product;
}
