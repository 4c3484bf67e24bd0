using UnityEngine;

/// <summary>
/// Empty MonoBehaviour; Start and Update do nothing, so attaching it has no effect.
/// </summary>
public class ManagerLevels : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
