/*
 * Plays one clip on this object's AudioSource a set number of times, then removes itself from
 * SoundManager, is handed to Spawner.Destroy, and sends the callback message to target.
 */
using UnityEngine;

public class Audio3DSound : MonoBehaviour {

	
	public bool isPlaying ;
	public GameObject target ;
	public string callback;
	public int nbTimes; // 1-:infinit
	
	// Use this for initialization
	void Start () {
	}
	
	public void playSound(AudioClip clip, GameObject ta, string call) {
		playSound(clip, 1, ta, call);
	}
	
	public void playSound(AudioClip clip, int nb, GameObject ta, string call) {
		nbTimes = nb;
		target = ta;
		callback = call;
		GetComponent<AudioSource>().clip = clip;
		// A count of 0 loops the clip on the source itself, so the source keeps playing and the
		// countdown in Update never starts.
		GetComponent<AudioSource>().loop = (nb == 0);
		GetComponent<AudioSource>().Play();
		
		isPlaying = true;
	}
	
	public void stop() {
		GetComponent<AudioSource>().Stop();
		isPlaying = false;
	}
	
	/// <summary>
	/// Clearing isPlaying keeps Update from treating the paused source as finished.
	/// </summary>
	public void pause() {
		GetComponent<AudioSource>().Pause();
		isPlaying = false;
	}

	public void resume() {
		GetComponent<AudioSource>().Play();
		isPlaying = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isPlaying && !GetComponent<AudioSource>().isPlaying) {

			// Example: nb 3 drops to 2 and then 1, replaying each time, and reaches 0 when the
			// third play ends; a negative count never reaches 0 and replays forever.
			if(nbTimes>0) {
				nbTimes--;
			}
			
			if(nbTimes == 0) {
				SoundManager.Instance.remove3DSound(this);
                 Spawner.Destroy(gameObject);
				if(target!=null && !string.IsNullOrEmpty(callback)) {
					target.SendMessage(callback,SendMessageOptions.DontRequireReceiver);
				}
			}else{
				Debug.Log("PLAY");
				GetComponent<AudioSource>().Play();
			}
			
		}
	}
}
