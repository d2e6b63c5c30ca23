/*
 * Starts a store purchase for a coin pack. When it is paid, it posts the pack to the server with
 * the user's token, then reads the returned coin total into Globals and the top bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Mivarel
{
    /// <summary>
    /// Buys a coin pack from the store, then has the server add the coins.
    /// </summary>
    public class FkPurchaseManager : MonoBehaviour
    {
        public void BuyRequiredPack(int _pack)
        {
            // The product id is built from the pack number, for example pack 2 gives "coins_2".
            // Only a paid result reaches the server.
            BillingStore.Purchase("coins_" + _pack, paid =>
            {
                if (paid)
                    StartCoroutine(SendPurchase(_pack));
                else
                    FKManager.Instance.ShowErrorPopup("The purchase was not completed.");
            });
        }

        IEnumerator SendPurchase(int _pack)
        {
            // On success the loading screen is hidden through the REMOVE_LOADING_SCREEN event.
            // ShowErrorPopup also hides it first.
            FKManager.Instance.ShowLoadingScreen();
            WWWForm form = new WWWForm();
            form.AddField("pack", _pack);

            var headers = new Dictionary<string, string>();
            headers.Add(Constants.TOKEN_AUTHTOKEN, Globals.userIDToken);
            headers.Add(Constants.TOKEN_ACCEPT, Constants.TOKEN_ACCEPT_VALUE);

            WWW www = new WWW(Constants.URL_InAppPurchase, form.data, headers);
            yield return www;
            // A transport error is checked first. Next, any body containing the error marker signs
            // the user out and quits. Only then is the body parsed.
            if (!string.IsNullOrEmpty(www.error))
            {
                FKManager.Instance.ShowErrorPopup(Constants.ERROR_SOMETINGWRONG);
            }
            else if (www.text.Contains(Constants.RESPONSE_ERROR))
            {
                FKManager.Instance.BacktoNativeSignOut();
            }
            else
            {
                Globals.userCoinDetail = (UserCoinDetailsInApp)XMLUtility.ObjectFromXML(www.text, typeof(UserCoinDetailsInApp));
                // A null parse result or any code other than 200 shows the error.
                if (Globals.userCoinDetail != null && Globals.userCoinDetail.responseCode == 200)
                {
                    Messenger.Broadcast(Events.REMOVE_LOADING_SCREEN);
                    // The coin count is replaced by the server's total, not increased by the pack.
                    Globals.coin_Count = Globals.userCoinDetail.userCoins.coin;
                    FkHomeUI._instance.UpdateTopValueText();
                }
                else
                    FKManager.Instance.ShowErrorPopup(Constants.ERROR_SOMETINGWRONG);
            }
        }
    }
}
