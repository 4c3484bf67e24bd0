/*
 * Shrinks a ball as its x position increases and records that a collision happened.
 */
using UnityEngine;

public class ballSizeDecreaseCS : MonoBehaviour {
	public Transform ballTransform;
	public float originalScaleX;
	public float scaleRate = 8f;
	public float scale;
	public float rotationSpeed = 3;
	public bool isCollided;
	public float gameSlowDownSpeed = 1;
	
	// Use this for initialization
	void  Start (){
		ballTransform = this.transform;
		ballTransform.rotation = Quaternion.Euler(Random.Range(10, 360),Random.Range(10, 360),Random.Range(10, 360));
		originalScaleX = ballTransform.localScale.x;
		rotationSpeed = 3;
	}
	
	// Update is called once per frame
	void  Update (){
		// Scale drops by one unit per 8 units of x, so an original scale of 1 at x=4 gives 0.5.
		// From x=23 on, the last applied scale is kept.
		scale = originalScaleX - ballTransform.position.x / scaleRate;
		if(ballTransform.position.x < 23){
			ballTransform.localScale = new Vector3(scale, scale, scale);
		}
	}
	
	void  OnCollisionEnter (){
		// Set on any collision and never cleared here.
		isCollided = true;
	}}
