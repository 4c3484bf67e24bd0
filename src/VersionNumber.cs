using UnityEngine;

public class VersionNumber : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Shows the build version on a UILabel that must be on the same object.
		GetComponent<UILabel>().text = Application.version;
	}
}
