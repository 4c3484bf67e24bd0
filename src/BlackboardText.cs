/*
 * Acts as the round timer by filling a blackboard writing effect over 30 seconds, driving the
 * material's _CutoffX from 0 to 1. A tick-tock sound plays after 20 s and a ring after 27 s. When
 * time runs out, the current ball is destroyed and game over is shown.
 */
using UnityEngine;
using System.Collections;

public class BlackboardText : MonoBehaviour{
	
	private bool isWriting;
	private float fill;	
	private float myAnimationDuration = 30f;
	float t;
	private bool playedDring;
	private bool playedTicTac;
	
	void Start()
	{
		this.resetWrite();
	}
	
	public void resetWrite()
	{
		this.isWriting = false;
		this.t = 0;
		this.fill = 0;
		this.gameObject.GetComponent<Renderer>().material.SetFloat("_CutoffX", this.fill);
		
	}
	
	public void startWrite()
	{

		if(this.isWriting)
		{
			return ;
		}
		this.playedDring = false;
		this.playedTicTac = false;
		this.isWriting = true;
		      
		StartCoroutine("Fill");
		
	}
	public void pauseWrite()
	{		
		// Stops the fill but keeps t, so startWrite resumes from the same point; only resetWrite
		// starts over.
		base.StopCoroutine("Fill");
		this.isWriting = false;
	}


	public void kill()
	{
		this.gameObject.SetActive(false);
	}
	
	IEnumerator Fill()
	{
		// A paused game also ends this loop and clears isWriting, so startWrite must be called
		// again to continue. For example, at t = 15 the fill is 0.5.
		while(t <= myAnimationDuration && isWriting && !ManagerGame.Instance.isPaused)
		{
            this.fill = Mathf.Lerp(0f, 1f, t / myAnimationDuration);
			t += Time.deltaTime;
			this.gameObject.GetComponent<Renderer>().material.SetFloat("_CutoffX", this.fill);
			if(t > 20 && !playedTicTac){
				playedTicTac = true;
				SoundManager.Instance.playSound(SoundType.TICTAC);
			}	
			if(t > 27 && !playedDring){
				playedDring = true;
				SoundManager.Instance.playSound(SoundType.DRING);
			}			
			                         
			yield return null;
		}
        isWriting = false;
        if (t >= myAnimationDuration)
        {
            t = 0;
            Destroy(ManagerGame.Instance.currentBall);
            ManagerGame.Instance.showGameOver();
        }
	}
}
