// Stand-in for FingerGestures' event data (FingerEvent, FingerDownEvent, FingerUpEvent, SwipeGesture): what the host's touch sends as OnFingerDown / OnFingerUp / OnSwipe messages.
using UnityEngine;

public class FingerEvent
{
    public Vector2 Position; // screen position of the finger
}

public class FingerDownEvent : FingerEvent { }

public class FingerUpEvent : FingerEvent { }

public class SwipeGesture
{
    public Vector2 StartPosition;
    public Vector2 Position;
    public Vector2 Move; // Position - StartPosition
}
