using UnityEngine;

public class ButtonColor : MonoBehaviour {

    public Color color;
    public UISprite background;

	// Use this for initialization
	void Start () {
        // Applied once at start; later changes to color are not shown.
        background.color = color;
    }
}
