/*
 * Runs a countdown that fills a UISprite from 0 to 1 and shifts it from green to red over
 * myAnimationDuration seconds, 60 by default. The Fill coroutine advances t each frame while
 * isWriting is set and the game is not paused. startWrite resets the count and starts it,
 * resumeWrite continues from the current t, and pauseWrite lets the loop end. In the last 10
 * seconds a looping tic-tac sound plays. When time runs out, the code waits for the balls and cans
 * to settle, removes the current ball, logs the loss, and hands the game over to LostOrAds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimerKnockdown : MonoBehaviour
{
	private float myAnimationDuration = 60f;
	public UISprite foreground;
	private bool isWriting;
	private float fill;
	private float t;
	private bool playedTicTac;
	protected IEnumerator tic_tac;

	/// <summary>
	/// Both over and SoonOver come from t, and t can run past the duration by up to one frame's
	/// delta, so SoonOver can be slightly negative.
	/// </summary>
	public bool over { get { return t >= myAnimationDuration; }}
	public float SoonOver { get { return myAnimationDuration - t; }}
	
	void Start()
	{
	}


	/// <summary>
	/// Unlike resetTimer, this also clears isWriting, so a running Fill loop stops at its next
	/// check.
	/// </summary>
	public void resetWrite() {
		isWriting = false;
		t = 0;
		fill = 0;
		foreground.GetComponent<UISprite>().fillAmount = fill;
		playedTicTac = false;
		StopTicTac();
	}

	public void resetTimer() {
		t = 0;
		fill = 0;
		foreground.GetComponent<UISprite>().fillAmount = fill;
		playedTicTac = false;
		StopTicTac();
	}

	public void SetTimer() {
		// Leaves 30 seconds on the clock; with a 60 second duration, t is 30 and the fill is 0.5.
		// Mathf.Lerp clamps, so a duration under 30 gives a fill of 0.
		t = myAnimationDuration - 30;
		fill = Mathf.Lerp(0, 1, t / myAnimationDuration);
		foreground.GetComponent<UISprite>().fillAmount = fill;
		playedTicTac = false;
	}

	public void SetTimerLength(float s) {
		// Only the duration changes; the fill is recomputed on the next Fill iteration.
		myAnimationDuration = s;
	}

	public void startWrite() {
		
		// This guard stops a second Fill coroutine from running alongside the first and advancing
		// t twice per frame.
		if(isWriting)
			return;

		resetWrite();
		isWriting = true;

		StartCoroutine(Fill());
	}

	public void resumeWrite() {
		if(isWriting)
			return;

		isWriting = true;
		
		StartCoroutine(Fill());
	}

	public void pauseWrite() {
		isWriting = false;
	}

	public void kill() {
		this.gameObject.SetActive(false);
	}

	public float GetTimer() {
		return myAnimationDuration - t;
	}

	IEnumerator Fill()
	{
		// A pause also ends this loop; isWriting is then cleared at the end, so resumeWrite can
		// start it again.
		while (t <= myAnimationDuration && isWriting && !ManagerGame.Instance.isPaused) {

			fill = Mathf.Lerp(0, 1, t / myAnimationDuration);
			t += Time.deltaTime;

			foreground.GetComponent<UISprite>().fillAmount = fill;
			foreground.GetComponent<UISprite>().color = Color.Lerp(Color.green, Color.red, fill);

			// This fires once per reset; with a 60 second duration it starts when t reaches 50.
			if(myAnimationDuration - t <= 10 && !playedTicTac) {
				playedTicTac = true;
				tic_tac = PlayTicTac();
				StartCoroutine (tic_tac);
			}
			
			// Attente d'une frame
			yield return 0.01f;
		}

		// This is reached only when the loop ended because time ran out, not because of a pause or
		// a stop.
		if(t >= myAnimationDuration) {

			// Attente que la balle se positionne
			while(ManagerGame.Instance.currentBall != null) {
				Ball b = ManagerGame.Instance.currentBall.GetComponent<Ball>();
				Ball ob = null;
				if(ManagerGame.Instance.oldBall != null)
					ob = ManagerGame.Instance.oldBall.GetComponent<Ball>();
				if(ob != null)
					if(ob.launched || ob.launch_preparation) {
						yield return new WaitForEndOfFrame();
						continue;
					}
				if(b != null)
					if(b.launched || b.launch_preparation) {
						yield return new WaitForEndOfFrame();
						continue;
					}
				break;
			}
			// Attente tous les cans moving = false
			List<canScriptCS> cans = new List<canScriptCS>(FindObjectsOfType<canScriptCS>());
			int i = 0;
			// Uses a single snapshot of the cans, and the counter caps the wait at 10000 frames.
			while(cans.FindAll(delegate(canScriptCS _c) {return _c.moving;}).Count > 0 && i < 10000) {
				i++;
				yield return new WaitForEndOfFrame();
			}

			// Attente du reste du craquage
			yield return new WaitForSeconds(0.2f);

			if(tic_tac != null)
				StopCoroutine(tic_tac);

			// On detruit la bille
			Destroy(ManagerGame.Instance.currentBall);

			// Pack and level are zero-based and are logged 1-based with 4 digits; pack 0 and level
			// 4 give "GameOver/Time/0001-0005".
			int p = ManagerVars.Instance.currentPack + 1;
			int l = ManagerVars.Instance.currentLevel + 1;
			PluginScript.Instance.track("GameOver/Time/"+p.ToString("0000")+"-"+l.ToString("0000"));
			
			ManagerGame.Instance.LostOrAds();

			SoundManager.Instance.playSound(SoundType.DRING);
		}

		// Cleared on every exit path, so startWrite and resumeWrite can start Fill again.
		isWriting = false;
	}

	public void StopTicTac() {
		if(tic_tac == null) return;
		StopCoroutine (tic_tac);
		tic_tac = null;
	}

	IEnumerator PlayTicTac() {
		// Alternates the two sounds once per second until StopTicTac, or the end of the countdown,
		// stops the coroutine.
		float speed = 1.0f;
		while(true) {
			SoundManager.Instance.playSound(SoundType.TIC);
			yield return new WaitForSeconds(speed);
			SoundManager.Instance.playSound(SoundType.TAC);
			yield return new WaitForSeconds(speed);
		}
	}
}
