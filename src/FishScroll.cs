using UnityEngine;

/// <summary>
/// The popup message of a scene; its object must be active at load so Awake registers it.
/// </summary>
public class FishScroll : MonoBehaviour
{
    static FishScroll instance;

    public UILabel label;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shows the text and replays the slide-in from the start.
    /// </summary>
    public static void Popup(string text)
    {
        instance.label.text = text;
        instance.gameObject.SetActive(true);
        TweenPosition t = instance.GetComponent<TweenPosition>();
        t.ResetToBeginning();
        t.PlayForward();
    }
}
