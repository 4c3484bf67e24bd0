/*
 * Shows a pickup at a random spot with a random kind (time, coin or extra). When anything enters
 * its trigger, it hands that kind to ManagerGame and hides itself.
 */
using UnityEngine;

public class Bonus : MonoBehaviour 
{
	public EnumBonusType type;
	public Texture time;
	public Texture coin;
	public Texture extra;
	private bool visible;

	public void display()
	{
		// visible blocks a second display while one is shown, so the current kind and position are
		// kept.
		if (visible) {
			return;
		}
		gameObject.SetActive (true);
		GetComponent<TweenScale>().ResetToBeginning ();
		GetComponent<TweenScale> ().enabled = true;
		// Integer ranges exclude the upper bound: x is 22 or 23, y is 8 or 9, and z runs from -7
		// to 6.
		transform.localPosition = new Vector3(Random.Range(22,24),Random.Range(8,10),Random.Range(-7,7));
		visible = true;
		int sort = Random.Range (0, 3);
		switch (sort) {
		case 0:
			gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", time);
			type= EnumBonusType.TYPE_TIME;
			break;
		case 1:
			gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", coin);
			type = EnumBonusType.TYPE_COIN;
			break;
		case 2:
			gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", extra);
			type = EnumBonusType.TYPE_EXTRA;
			break;
		}
	}

	public void hide()
	{
		gameObject.SetActive (false);
		visible = false;
		ManagerGame.Instance.ResetBonus();
	}
	
	/// <summary>
	/// Any collider entering counts as collection; it also unlocks achievement 3 and resets the
	/// bonus in ManagerGame.
	/// </summary>
	void OnTriggerEnter( Collider collision){
		SoundManager.Instance.playSound (SoundType.INGAME_CHOC_BONUS);
		visible = false;
		gameObject.SetActive (false);
		ManagerGame.Instance.playBonus (type);
		ManagerAchievements.Instance.unlockAchivements (3);
		ManagerGame.Instance.ResetBonus();
	}

}
