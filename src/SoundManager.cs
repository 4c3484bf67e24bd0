/*
 * Keeps one persistent audio manager with two music sources in listAudio, where index 0 is the
 * current track and index 1 the incoming one during a crossfade, plus a one-shot effect source and
 * spawned Audio3DSound objects tracked in list3DAudio. Clips come from listSound, indexed by the
 * SoundType value. Play calls return early when ManagerVars turns sound or music off or noSound is
 * set. Music fades set a flag plus timeCur and timeFade, and FixedUpdate advances them; all fades
 * share that one clock, so starting a fade restarts the timing of any fade still running.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	// Variables
	private static SoundManager instance;
	
	
	// Others

	public List<AudioClip> listSound;

    public bool noSound = false;
	
	public AudioSource[] listAudio = new AudioSource[2];
	public AudioSource effect;

	public List<Audio3DSound> list3DAudio = new List<Audio3DSound>();
	
	public GameObject pf3DAudio;
	
	private bool fade2Music = false;
	private bool fadeStop = false;
	private bool fadePlay = false;
	private bool fadePause = false;
	private float timeCur;
	private float timeFade;
	
	
	private int nbTimesSound;

	public static SoundManager Instance
	{
		get { return instance; }
	}
	
	// Constructor
	private SoundManager(){}

	// Functions
	void Awake()
	{
		//test if an instance already exist or if it is the current instance
		if (instance != null && instance != this)
		{
			// A second copy deletes itself, so Instance keeps pointing at the first copy, which
			// survives scene loads.
			Destroy(this);
			Destroy(gameObject);
		}
		else
		{
			//avoid the object to be destroy between scenes
			instance = this;
			DontDestroyOnLoad(instance);
			AudioSource[] childs = GetComponentsInChildren<AudioSource>(false);

			// Needs at least three active child AudioSources, taken in the order
			// GetComponentsInChildren returns them: the first two become the music slots and the
			// third the effect source.
			listAudio[0] = childs[0];
			listAudio[1] = childs[1];
            effect = childs[2];
		}
	}
	// Use this for initialization
	void Start() {
        Spawner.InitPrefab(pf3DAudio);
	}
	
	public bool isPlaying() {
		if (!ManagerVars.Instance.sound.val || noSound) {
			return false;
		}
		
		return effect.isPlaying;
	}
	
	public Audio3DSound play3DSound(SoundType clip, int nb) {
		return play3DSound(clip, nb, Vector3.zero, null, null);
	}
	
	public Audio3DSound play3DSound(SoundType clip) {
		return play3DSound(clip, 1, Vector3.zero, null, null);
	}
	
	public Audio3DSound play3DSound(SoundType clip, int nb, GameObject target, string callback) {
		return play3DSound(clip, nb, Vector3.zero, target, callback);
	}
	
	public Audio3DSound play3DSound(SoundType clip, GameObject target, string callback) {
		return play3DSound(clip, 1, Vector3.zero, target, callback);
	}
	
	
	
	/// <summary>
	/// Returns null when sound is off, so callers must check the result; otherwise the spawned
	/// object stays in list3DAudio until it finishes or is stopped.
	/// </summary>
	public Audio3DSound play3DSound(SoundType clip, int nb, Vector3 pos, GameObject target, string callback) {
		if (!ManagerVars.Instance.sound.val || noSound) {
			return null;
		}
		
		Audio3DSound newSound = Spawner.Instantiate(pf3DAudio, pos).GetComponent<Audio3DSound>();
		newSound.playSound(listSound[(int)clip], nb, target, callback);
		list3DAudio.Add(newSound);
		
		return newSound;
	}
	
	/// <summary>
	/// These calls act only on sounds still listed; a finished sound has removed itself, so they
	/// return null or false for it.
	/// </summary>
	public void stop3DSound(Audio3DSound sound) {
		if(list3DAudio.Contains(sound)) {
			sound.stop();
			remove3DSound(sound);
		}
	}
	
	public Audio3DSound pause3DSound(Audio3DSound sound) {
		if(list3DAudio.Contains(sound)) {
			sound.pause();
			return sound;
		}
		
		return null;
	}
	
	public Audio3DSound resume3DSound(Audio3DSound sound) {
		if(list3DAudio.Contains(sound)) {
			sound.resume();
			return sound;
		}
		
		return null;
	}
	
	public bool isPlaying3DSound(Audio3DSound sound) {
		if(list3DAudio.Contains(sound)) {
			return sound.isPlaying;
		}
		
		return false;
	}

	public void remove3DSound(Audio3DSound audio3D) {
		list3DAudio.Remove(audio3D);
	}
	
	public void playSound(SoundType clip, float volume) {
		if (!ManagerVars.Instance.sound.val || noSound) {
			return;
		}
		
		// Looking for an available place
		for (int i = 2; i < listAudio.Length; i++) {
			AudioSource audio = listAudio[i];
			if (audio != null && !audio.isPlaying) {
				audio.clip = listSound[(int)clip];
				audio.loop = false;
				audio.volume = volume;
				audio.Play();
				return;
			}
		}
	}
	
	public void playSound(SoundType clip) {
        playSound(clip, 0.25f);
	}
	
	public void playMusic(SoundType clip, float volume = 1, float fade = 0) {
		if (!ManagerVars.Instance.music.val || noSound) {
			return;
		}
		
		// An immediate start clears every pending fade and stops the second source, so an
		// unfinished crossfade cannot later swap the old track back in.
		if (fade == 0) {
			
			listAudio[0].volume = volume;
			listAudio[0].clip = listSound[(int)clip];
			listAudio[0].Play();
			
			fadePlay = false;
			fadeStop = false;
			fadePause = false;
			fade2Music = false;
			listAudio[1].Stop();
			listAudio[0].loop = true;
		} else {
			// The fade-in starts the track at volume 0 and lets FixedUpdate raise it to 1 over
			// fade seconds; the volume argument is not used on this path.
			timeCur = 0;
			timeFade = fade;
			fadePlay =true;
			
			listAudio[0].volume = 0;
			listAudio[0].clip = listSound[(int)clip];
			listAudio[0].Play();
			listAudio[0].loop = true;
		}
	}

	/// <summary>
	/// With fade 0, timeFade is 0, so on the first FixedUpdate step timeCur already exceeds it and
	/// the swap happens at once.
	/// </summary>
	public void playFade2Music(SoundType clip, float fade = 0) {
		timeCur = 0;
		timeFade = fade;
		fade2Music = true;
		
		listAudio[1].volume = 0;
		listAudio[1].clip = listSound[(int)clip];
		listAudio[1].Play();
	}
	
	public void stopMusic(float fade = 0) {
		
		if (fade > 0) {
			timeCur = 0;
			fadeStop =true;
			timeFade = fade;
		} else {
			if (listAudio[0].clip != null) {
				listAudio[0].Stop();
			}
		}
	}

	public void pauseMusic(float fade = 0) {
		if (!ManagerVars.Instance.music.val || noSound) {
			return;
		}
		
		if (listAudio[0].clip != null) {
			
			if (fade == 0) {
				listAudio[0].Pause();
				fadePause = false;
			} else {
				timeCur = 0;
				timeFade = fade;
				fadePause =true;
			}
		}
	}
	
	public void resumeMusic(float fade = 0) {
		if (!ManagerVars.Instance.music.val || noSound) {
			return;
		}
		
		if (listAudio[0].clip != null) {
			// Clearing fadePause stops a fade-out that is still running from pausing the track
			// after it resumes.
			fadePause = false;
			
			if (fade == 0) {
				listAudio[0].volume = 1;
				listAudio[0].Play();
			} else {
				timeCur = 0;
				timeFade = fade;
				fadePlay =true;
				
				listAudio[0].volume = 0;
				listAudio[0].Play();
			}
		}
	}
	
	public void FixedUpdate() {
		float fade;
		if (fade2Music) {
			timeCur += Time.fixedDeltaTime;
			if (timeCur > timeFade) {
				fade = 1;
			} else {
				// Example: timeFade 2 and timeCur 0.5 give fade 0.25, so the old track plays at
				// 0.75 and the new one at 0.25.
				fade = timeCur / timeFade;
			}
			
			listAudio[0].volume = 1 - fade;
			listAudio[1].volume = fade;
			
			// When the crossfade ends the slots swap, so the new track sits at index 0, where
			// every other music method looks.
			if (fade == 1)
			{
				listAudio[0].Stop();
				AudioSource audioSourceSwap = listAudio[0];
				listAudio[0] =listAudio[1];
				listAudio[1] = audioSourceSwap;
				fade2Music = false;
			}
		}
		
		if (fadeStop) {
			timeCur += Time.fixedDeltaTime;
			if (timeCur > timeFade) {
				fade = 0;
			} else {
				// Subtracts this step's share from the current volume, so a full volume reaches 0 at
				// timeFade.
				fade = listAudio[0].volume - Time.fixedDeltaTime / timeFade;
			}
			
			listAudio[0].volume = fade;

			if (fade == 0) {
				listAudio[0].Stop();
				fadeStop = false;
			}
		}
		
		if (fadePause) {
			timeCur += Time.fixedDeltaTime;
			if (timeCur > timeFade) {
				fade = 0;
			} else {
				// This fade-out always runs down from 1 on the clock, whatever the volume was
				// before.
				fade = 1 - timeCur / timeFade;
			}
			
			listAudio[0].volume = fade;
			
			if (fade == 0) {
				listAudio[0].Pause();
				fadePause = false;
			}
		}
		
		if (fadePlay) {
			timeCur += Time.fixedDeltaTime;
			if (timeCur > timeFade) {
				fade = 1;
			} else {
				fade = timeCur / timeFade;
			}
			
			listAudio[0].volume = fade;
			
			if (fade == 1) {
				fadePlay = false;
			}
		}
		
		// Replays effect while nbTimesSound counts down: each time it stops, the count drops by
		// one, and it plays again only if the count is still above zero.
		if (!effect.isPlaying && nbTimesSound > 0) {
			nbTimesSound--;
			if (nbTimesSound > 0) {
				effect.Play();
			}
		}
	}
}
