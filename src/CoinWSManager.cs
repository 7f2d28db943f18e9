/*
 * Keeps six coin amounts that start from built-in values and can be refreshed from a web service,
 * with each fetched value cached in PlayerPrefs under an indexed key. Callers start
 * RequestCoinsCoroutine, then read the shared array once OnRequestSuccess or OnRequestFail fires.
 */
using UnityEngine;
using System.Collections;

public static class CoinWSManager
{
    public static readonly string VALUES_URL = "http://coins.example/webservice.php";
    public static readonly string COIN_VALUE_ID_BASE = "COINS_AMOUNT_";

    public static System.Action OnRequestSuccess = () => { };
    public static System.Action<string> OnRequestFail = (a) => { };

    /// <summary>
    /// This array is changed in place, and both getters return this same instance, so callers see
    /// later updates.
    /// </summary>
    static int[] coinAmountsArray = new int[] { 1000, 2250, 3750, 6500, 30000, 50000 };

    static string COIN_FROM_WS_KEY = "CoinsFromWS";

    public static int[] GetCoinsAmountArray()
    {
        return coinAmountsArray;
    }

    /// <summary>
    /// Keys that were never set read as 0, so before any successful fetch all six amounts become 0.
    /// </summary>
    public static int[] GetDefaultCoinsAmountArray()
    {
        for (int i = 0; i < coinAmountsArray.Length; i++) {
            coinAmountsArray[i] = PlayerPrefs.GetInt(COIN_VALUE_ID_BASE + i);
        }

        return coinAmountsArray;
    }

    public static IEnumerator RequestCoinsCoroutine()
    {
        // url
        WWW www = new WWW(VALUES_URL);

        // wait for completion
        yield return www;

        // if no error
        if (www.error == null) {
            Hashtable dataTable = JSONParser.JSON.JsonDecode(www.text) as Hashtable;

            // A response without a "coins" list reports "Invalid response" and leaves the array
            // unchanged.
            ArrayList coinArrayData = dataTable != null ? dataTable["coins"] as ArrayList : null;
            if (coinArrayData == null) {
                OnRequestFail("Invalid response");
                yield break;
            }

            // Entries beyond six are ignored, and a shorter list updates only the leading slots.
            for (int i = 0; i < coinArrayData.Count && i < coinAmountsArray.Length; i++) {

                int coinAmount = int.Parse(coinArrayData[i].ToString());
                PlayerPrefs.SetInt(COIN_VALUE_ID_BASE + i, coinAmount);

                // update actual coin array
                coinAmountsArray[i] = coinAmount;
            }

            // mark as successful
            PlayerPrefs.SetInt(COIN_FROM_WS_KEY, 1);

            OnRequestSuccess();
        } 
        else {

            // if WS fails, lets see if we previously got data from it
            if (PlayerPrefs.GetInt(COIN_FROM_WS_KEY) == 1) {
                // Cached values are restored only after an earlier fetch succeeded; otherwise the
                // current values stay.
                for (int i = 0; i < coinAmountsArray.Length; i++) {
                    coinAmountsArray[i] = PlayerPrefs.GetInt(COIN_VALUE_ID_BASE + i);
                }
            }
                
            OnRequestFail(www.error);
        }
    }
}
