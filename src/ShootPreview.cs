/*
 * Keeps the most recently awakened instance in a static field; after its camera renders each
 * frame, any registered callback receives mat.
 */
using UnityEngine;

public class ShootPreview : MonoBehaviour {
	
	public static ShootPreview instance;
	public Material mat;
	public delegate void OnPostRenderCallBack(Material m);
	
	public OnPostRenderCallBack callback;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start()
	{
	}
	
	void OnPostRender()
	{
		if(callback != null){
			callback(mat);
		}
	}
}
