/*
 * Drives the rate-this-app prompt: on enable it fills the label from the translation table with
 * the app name put in for the placeholder, and reports whether the prompt appeared on the menu
 * scene or in game. The button handlers call PluginUtils. Close hides the prompt and re-enables
 * the colliders held by the current scene's manager; in game it also calls showPub and
 * ClickPauseContinue.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Ask4RateScript : MonoBehaviour {

	public UILabel AskText;
	bool clicked_yes;

	public enum enumAskButton { Yes, No, NeverAgain, Close, None };

	void OnEnable() {
		AskText.text = TextManager.translate["res_ask4rate"].Replace(" % 1S", TextManager.translate["app_name"]);
		AskText.text = TextManager.translate["res_ask4rate"].Replace("%1s", TextManager.translate["app_name"]);
		StartCoroutine(WaitForText());
		if(SceneManager.GetActiveScene().name == "SceneMenu"){
			CommonAnalytics.ShowAsk4RateHome();
		}else{
			CommonAnalytics.ShowAsk4RateIngame();
		}
	}

	/// <summary>
	/// Half a second later it repeats the %1s substitution on whatever text the label then holds.
	/// </summary>
	IEnumerator WaitForText(){
		yield return new WaitForSeconds(0.5f);
		AskText.text = AskText.text.Replace("%1s", TextManager.translate["app_name"]);
	}

	public void YesClicked() {
		clicked_yes = true;
		PluginUtils.shared.Ask4RateYes();
	}

	public void NeverAgainClicked() {
		ManagerVars.Instance.showAsk4Rate.val = false;
		PluginUtils.shared.Ask4RateNo();
		Close();
	}

	public void Close() {
		gameObject.SetActive(false);
		if(!clicked_yes) { PluginScript.Instance.track("Ask4Rate/Close"); SoundManager.Instance.playSound(SoundType.MENU_CLICK, 0.2f); }
		if(SceneManager.GetActiveScene().name == "SceneMenu") {
			foreach(Collider col in ManagerMenu.Instance.toDisable_Gameservices) {
				col.enabled = true;
			}
		}else{
			PluginScript.Instance.showPub(1, 0, 0);
			foreach(Collider col in ManagerGame.Instance.ask4rateDisabled) {
				col.enabled = true;
			}
			ManagerGame.Instance.ClickPauseContinue();
		}
	}

	/// <summary>
	/// Once Yes was clicked, the app pausing clears the show flag for good and closes the prompt.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if(clicked_yes) {
			ManagerVars.Instance.showAsk4Rate.val = false;
			Close();
		}
	}
}
