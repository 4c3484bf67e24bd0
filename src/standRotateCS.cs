/*
 * Component whose Start and Update are both empty, so it has no behavior.
 */
using UnityEngine;

public class standRotateCS : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	}
}
