// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenRotation, TweenAlpha), run on unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float duration = 1f;
    public float delay = 0f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public GameObject eventReceiver;
    public string callWhenFinished;

    float mFactor;
    bool mForward = true;
    float mWaited; // time spent waiting for `delay` since enabled or reset

    public void AddOnFinished(EventDelegate.Callback call) { onFinished.Add(new EventDelegate(call)); }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        mForward = forward;
        enabled = true;
    }

    // Back to the start of the current direction, value applied; the delay starts over.
    public void ResetToBeginning()
    {
        mWaited = 0f;
        mFactor = mForward ? 0f : 1f;
        OnUpdate(mFactor);
    }

    protected virtual void OnEnable()
    {
        mWaited = 0f;
    }

    protected virtual void Update()
    {
        float dt = Time.unscaledDeltaTime;
        if (mWaited < delay)
        {
            mWaited += dt;
            if (mWaited < delay) return;
            dt = mWaited - delay;
        }
        float step = duration > 0f ? dt / duration : 1f;
        // The factor moves linearly with time in this stub, whereas NGUI's UITweener first passes
        // it through its method and animationCurve, so tweens set to ease or follow a curve run at
        // an even pace here.
        mFactor += mForward ? step : -step;

        if (style == Style.Loop)
        {
            mFactor -= (float)Math.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mForward = false; }
            else if (mFactor < 0f) { mFactor = -mFactor; mForward = true; }
            mFactor = Math.Clamp(mFactor, 0f, 1f);
        }
        else if (mForward ? mFactor >= 1f : mFactor <= 0f)
        {
            mFactor = mForward ? 1f : 0f;
            OnUpdate(mFactor);
            enabled = false;
            EventDelegate.Execute(onFinished);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
            return;
        }
        OnUpdate(mFactor);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    protected override void OnUpdate(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    protected override void OnUpdate(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

// from/to are euler angles.
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;
    protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, f)); }
}

// Sets the alpha of the UIPanel on its object, else of its widget.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float f)
    {
        float a = Mathf.Lerp(from, to, f);
        UIPanel p = GetComponent<UIPanel>();
        if (p != null) { p.alpha = a; return; }
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = a;
    }
}
