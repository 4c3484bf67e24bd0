using UnityEngine;

/// <summary>
/// Has no behaviour; only the public Start can be called from elsewhere.
/// </summary>
public class moveTowardsToposition : MonoBehaviour {

	// Use this for initialization
	public void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		
	}
}
