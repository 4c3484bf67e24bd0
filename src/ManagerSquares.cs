/*
 * Exposes the inspector-assigned square GameObject arrays through a static Instance set in Awake.
 */
using UnityEngine;

public class ManagerSquares : MonoBehaviour
{
	static ManagerSquares instance = null;

	public GameObject[] main, misc, triangle;
	public GameObject square;

	public static ManagerSquares Instance {
		get {
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
	}
}
