/*
 * Shrinks the button to 0.9 scale while pressed and restores it on release, and ignores presses
 * while CameraEffect is playing.
 */
using UnityEngine;

public class ButtonAnim : MonoBehaviour {

	public TweenScale[] tw_scales;
	public bool PlaySound= false;
    // Use this for initialization
    void Start () {

        // Overwrites any inspector array with just this object's own TweenScale.
        tw_scales = new TweenScale[1] ;
        tw_scales[0]=GetComponent<TweenScale>();

        foreach(TweenScale tw in tw_scales)
        {
            tw.duration = .2f;      
            tw.to = new Vector3(0.9f,0.9f,0.9f);
        }
    }
	

    void OnPress(bool isPressed)
    {
        if (CameraEffect.Playing) return;

        if (isPressed) {
			foreach(TweenScale tw in tw_scales) tw.PlayForward();
		} else {
		 foreach(TweenScale tw in tw_scales) tw.PlayReverse();;
		}
    }
}
