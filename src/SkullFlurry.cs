/*
 * Wraps analytics event logging for battles, levels, menus, the market and in-app purchases in
 * static methods that all check the shared flurry field first. StartSession takes the analytics
 * object and EndSession lets it go, so Log calls outside a session send nothing.
 */
using UnityEngine;

public static class SkullFlurry
{
    static FlurryAnalytics flurry;

    public static void StartSession()
    {
        flurry = FlurryAnalytics.Instance;
    }

    public static void LogGoToBattle()
    {
        if (flurry != null)
        {
            flurry.LogEvent("GoToBattle");
        }
    }

    /// <summary>
    /// The level goes into the event name, so LogPlayLevel("Forest", "Hard") logs "Play_Forest"
    /// with the parameter "Difficult:Hard".
    /// </summary>
    public static void LogPlayLevel(string levelName, string difficult)
    {
        if (flurry != null)
        {
            string[] val = new string[1] { "Difficult:"+difficult };
            flurry.LogEvent("Play_"+levelName, val, false);
        }
    }

    public static void LogPlayedLevel(string levelName, string difficult, bool victory)
    {
        if (flurry != null)
        {
            string[] val = new string[5];
            if (victory)
                val[0]="Result:Victory";
            else
                val[0] = "Result:GameOver";

            // Rounds to two decimals: an accuracy of 0.8567 becomes 85.67, which rounds to 86 and
            // divides back to 0.86.
            val[1] = "Accuracy:" + Mathf.Round(Arrow.GetAccuracyArcher()*100f)/100f;
            float skullShots = SkullShotCounter.GetTotalSkullShot() / Arrow.GetTotalArrowThrowed();
            val[2] = "SkullShots:" + Mathf.Round(skullShots * 100f) / 100f;
            val[3] = "TotalPotions:" + PotionCounter.GetGeneralPotionsCounter();
            val[4] = "UseSkillBracer:" + BracerSkillButton.usedNumber;
            // Level and difficulty both go into the event name, such as Played_Forest_Hard, with
            // the five values above as parameters.
            flurry.LogEvent("Played_" + levelName+"_"+ difficult, val, false);
        }
    }

    public static void LogEnterTo(string state)
    {
        if (flurry != null)
        {
            flurry.LogEvent("EnterTo_"+state);
        }
    }

    public static void LogEnterMarketTo(string state)
    {
        if (flurry != null)
        {
            flurry.LogEvent("EnterMarketTo_" + state);
        }
    }

    public static void LogBuyItem(string itemName, string result)
    {
        if (flurry != null)
        {
            string[] val = new string[2] { "Item:" + itemName, "Result:"+result };
            // The event name is fixed, so the item and the result are sent only as parameters.
            flurry.LogEvent("BuyItem_", val, false);
        }
    }

    public static void LogInAppPurchaseStartBuy(string id)
    {
        if (flurry != null)
        {
            string[] val = new string[1] { "ID:" + id };
            flurry.LogEvent("IAP_Start", val, false);
        }
    }

    public static void LogInAppPurchaseCancelBuy(string id)
    {
        if (flurry != null)
        {
            string[] val = new string[1] { "ID:" + id };
            flurry.LogEvent("IAP_Cancel", val, false);
        }
    }

    public static void LogInAppPurchaseSuccessBuy(string id)
    {
        if (flurry != null)
        {
            string[] val = new string[1] { "ID:" + id };
            flurry.LogEvent("IAP_Success", val, false);
        }
    }

    //Finish the game
    public static void EndSession()
    {
        flurry = null;
    }
}
