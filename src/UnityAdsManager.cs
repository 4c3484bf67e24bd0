/*
 * Shows rewarded video ads through Unity Ads and grants a reward based on what was requested.
 * AskVideo stores the request kind in asked on the singleton and starts the video. When the ad
 * finishes, continueAds dispatches on asked to a handler for each reward kind. The shop rewards
 * add an item, refresh the shop and show a popup, while Continue resumes the game. A result that
 * is finished, skipped or failed is each tracked under its own event path.
 */
using UnityEngine;
using UnityEngine.Advertisements;


public class UnityAdsManager : MonoBehaviour {

	public enum askFor {
		Bomb,
		Gum,
		Candy,
		Disco,
		Continue
	}

	private static UnityAdsManager _I;
	/// <summary>
	/// A single stored request; calling AskVideo again before the callback arrives overwrites it,
	/// and the earlier result is then handled as the newer kind.
	/// </summary>
	private askFor asked;

	private int watched_count = 0;
	/// <summary>
	/// LimitIsReached reports true once watched_count reaches this value.
	/// </summary>
	private int max_count = 100;

	public static UnityAdsManager I {
		get {
			if (_I == null) {
				// Finds an existing component in the scene rather than creating one.
				// DontDestroyOnLoad is applied only when the object is at the root, because Unity
				// keeps only root objects across loads.
				_I = GameObject.FindObjectOfType<UnityAdsManager>();
				if (!_I.transform.parent) DontDestroyOnLoad(_I);
			}
			return _I;
		}
	}

	void Start () {
		initUnityAds(false);
	}

	
	public void initUnityAds(bool test)
	{
		// Initialization is skipped on platforms where ads are unsupported; Start passes false,
		// which turns test mode off.
		if (! Advertisement.isSupported) return;
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", test);
	}
	
	public bool isUnityAdsReady()
	{
		return Advertisement.IsReady();
	}
	
	public void ShowAds()
	{
		var options = new ShowOptions { 
			resultCallback = continueAds
		};
		// The ad service reports the outcome to continueAds through resultCallback.
		Advertisement.Show("rewardedVideoZone", options);
	}

	public bool LimitIsReached() {
		return watched_count >= max_count;
	}

	public void CancelAds() {
		ManagerGame.Instance.closeUnityAds();
	}

	public static void AskVideo(askFor ask) {
		I.asked = ask;
		I.ShowAds();
	}

	public void continueAds(ShowResult result) {
		// Reads the kind stored by the last AskVideo on this instance.
		switch(_I.asked) {
		case askFor.Bomb:
			continueBomb(result);
			break;
		case askFor.Gum:
			continueGum(result);
			break;
		case askFor.Candy:
			continueCandy(result);
			break;
		case askFor.Disco:
			continueDisco(result);
			break;
		case askFor.Continue:
			continueContinue(result);
			break;
		}
	}

	public void continueBomb(ShowResult result)
	{
		switch (result) {
		// Only a video watched to the end grants the item; skipped and failed results are only
		// tracked.
		case ShowResult.Finished: 
			PluginScript.Instance.track("Video/Shop/Bomb/Ok");
			ManagerVars.Instance.addBomb();
			ManagerMenu.Instance.updateItemsShop();
			FishScroll.Popup(TextManager.translate["res_bonusAdded"]);
			break;
		case ShowResult.Skipped:
			PluginScript.Instance.track("Video/Shop/Bomb/Skipped");
			break;
		case ShowResult.Failed:
			PluginScript.Instance.track("Video/Shop/Bomb/Failed");
			break;
		}
	}

	public void continueGum(ShowResult result)
	{
		switch (result) {
		case ShowResult.Finished: 
			PluginScript.Instance.track("Video/Shop/Gum/Ok");
			ManagerVars.Instance.addChewingGum();
			ManagerMenu.Instance.updateItemsShop();
			FishScroll.Popup(TextManager.translate["res_bonusAdded"]);
			break;
		case ShowResult.Skipped:
			PluginScript.Instance.track("Video/Shop/Gum/Skipped");
			break;
		case ShowResult.Failed:
			PluginScript.Instance.track("Video/Shop/Gum/Failed");
			break;
		}
	}

	public void continueCandy(ShowResult result)
	{
		switch (result) {
		case ShowResult.Finished: 
			PluginScript.Instance.track("Video/Shop/Candy/Ok");
			ManagerVars.Instance.addCandy();
			ManagerMenu.Instance.updateItemsShop();
			FishScroll.Popup(TextManager.translate["res_bonusAdded"]);
			break;
		case ShowResult.Skipped:
			PluginScript.Instance.track("Video/Shop/Candy/Skipped");
			break;
		case ShowResult.Failed:
			PluginScript.Instance.track("Video/Shop/Candy/Failed");
			break;
		}
	}

	public void continueDisco(ShowResult result)
	{
		switch (result) {
		case ShowResult.Finished: 
			PluginScript.Instance.track("Video/Shop/Disco/Ok");
			ManagerVars.Instance.addDisco();
			ManagerMenu.Instance.updateItemsShop();
			FishScroll.Popup(TextManager.translate["res_bonusAdded"]);
			break;
		case ShowResult.Skipped:
			PluginScript.Instance.track("Video/Shop/Disco/Skipped");
			break;
		case ShowResult.Failed:
			PluginScript.Instance.track("Video/Shop/Disco/Failed");
			break;
		}
	}

	public void continueContinue(ShowResult result)
	{
		// Converted to 1-based numbers; pack 2 and level 11 produce "Video/Game/0003-0012/Ok".
		int p = ManagerVars.Instance.currentPack + 1;
		int l = ManagerVars.Instance.currentLevel + 1;
		switch (result) {
		case ShowResult.Finished: 
			PluginScript.Instance.track("Video/Game/"+p.ToString("0000")+"-"+l.ToString("0000")+"/Ok");
			// The game resumes only after the full video; a skipped or failed video leaves it
			// stopped.
			ManagerGame.Instance.ContinueUnityAds();
			break;
		case ShowResult.Skipped:
			PluginScript.Instance.track("Video/Game/"+p.ToString("0000")+"-"+l.ToString("0000")+"/Skipped");
			break;
		case ShowResult.Failed:
			PluginScript.Instance.track("Video/Game/"+p.ToString("0000")+"-"+l.ToString("0000")+"/Failed");
			break;
		}
	}
}
