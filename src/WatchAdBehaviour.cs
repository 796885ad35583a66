/*
 * Wraps rewarded-ad viewing. OpenConfirmationPopup shows a confirmation popup with a coin amount.
 * WatchAd(int) plays an ad and grants that many coins on success, and the parameterless overload
 * reads the amount from config. Both entry points first fire onWatchAdImmediate once and then
 * clear it. Results go to the given handler, or to the public callback when none is given. The UI
 * is blocked while the ad plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class WatchAdBehaviour : MonoBehaviour
{
    public System.Action<bool> callback;   
    public System.Action onWatchAdImmediate;

    public bool isInteractable = true;
    
    public void OpenConfirmationPopup(int coinAmountForPopup=-1)
    {
        if (!isInteractable)
            return;

        if(onWatchAdImmediate != null)
        {
            onWatchAdImmediate();
            onWatchAdImmediate = null;
        }
        GameObject popup =  Singleton<PopupManager>.Instance.GetPopup("PopupConfirmAdWatch");
        if (popup != null)
        {
            PopupConfirmAdWatchController popupController = popup.GetComponent<PopupConfirmAdWatchController>();
            if(popupController != null){
                // -1 is the default for "no amount given", so the popup falls back to
                // AdCoinsManager's flying-ad coin value.
                if (coinAmountForPopup == -1)
                {
                    popupController.Init(Singleton<AdCoinsManager>.Instance.GetCoinsForFlyingAd());
                }
                else
                {
                    popupController.Init(coinAmountForPopup);
                }
                popupController.ToggleVisibility();
            }
        }
    }

    public void WatchAd (int coinsAmount)
    {
        if(onWatchAdImmediate != null)
        {
            onWatchAdImmediate();
            onWatchAdImmediate = null;
        }
        // Coins are granted before callback runs; this lambda is never null, so the overload below
        // passes results to it rather than to callback directly.
        WatchAd((bool success) => {
            if (success)
            {
                Singleton<PlayerManager>.Instance.GiveCoins(coinsAmount);
            }
			if (callback != null) {
				callback (success);
			}
        });
    }

    public void WatchAd()
    {
        // The config value is parsed as an int, so a missing or non-numeric entry throws before
        // any ad is requested.
        WatchAd(int.Parse(Config.Create(DAO.SearchInsideCategoryByField("Parameters", "Config", "key", "coins_per_ad")).value));
    }

	public void WatchAd(System.Action<bool> onWatchingAdHandler){
		// When ads are not ready, failure is reported at once and the UI is never blocked.
		if (!Singleton<AdManager>.Instance.IsReady()) {
			if (onWatchingAdHandler != null) {
				onWatchingAdHandler (false);
			} else if (callback != null) {
				callback (false);
			}
			return;
		}
		// This first ToggleBlockUI blocks the UI; the matching second call runs inside the
		// completion handler after the result is delivered.
		Util.ToggleBlockUI ();
		Singleton<AdManager>.Instance.RewardWithAd (delegate(bool result) {
			if (onWatchingAdHandler != null) {
				onWatchingAdHandler (result);
			} else if (callback != null) {
				callback (result);
			}
			Util.ToggleBlockUI ();
		});
	}
}
