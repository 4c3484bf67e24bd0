using UnityEngine;

/// <summary>
/// Test component update purpose
/// </summary>
public class testenable : MonoBehaviour {

	/// <summary>
	/// Logs each enable and disable with the object name.
	/// </summary>
	void OnEnable ()
	{
		Debug.Log("===" + name + " has been enabled ===");
	}

	void OnDisable ()
	{
		Debug.Log("===" + name + " has been disabled ===");
	}
}
