using UnityEngine;

public class bullet : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Moves one unit along local X every frame, so speed depends on frame rate.
		transform.Translate(1f,0,0);
	}
}
