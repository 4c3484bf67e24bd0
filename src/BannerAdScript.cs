/*
 * Slides the banner in with its TweenPosition whenever it is enabled; PlayReverse slides it back
 * and deactivates it when that tween ends.
 */
using UnityEngine;

public class BannerAdScript : MonoBehaviour 
{
    TweenPosition _tp;
    TweenPosition tp
    {
        get
        {
            if (_tp == null) _tp = GetComponent<TweenPosition>();
            return _tp;
        }
    }
    void OnEnable()
    {
        // Clearing first keeps the deactivate callback from an earlier PlayReverse from firing
        // when the forward play finishes.
        tp.onFinished.Clear();
        tp.PlayForward();
    }

    public void PlayReverse()
    {
        tp.AddOnFinished(() => { gameObject.SetActive(false); } );
        tp.PlayReverse();
    }
}
