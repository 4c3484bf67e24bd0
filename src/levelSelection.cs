/*
 * Loads one of two gameplay scenes: off Android at once in Start, and on Android when a click's
 * ray hits a collider whose name contains can or target.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class levelSelection : MonoBehaviour {
	
	public RaycastHit hit;
	bool onlyOnce;
	
	void Start () {
	    if(Application.platform!=RuntimePlatform.Android){
		    onlyOnce = true;
		    transform.Translate(30f,0,0);
		    SceneManager.LoadScene("cansGamePLay");
	    }
	}
	
	// Update is called once per frame
	void Update () {
		
		// Clicks in the first 0.2 s after the scene loads are ignored, and onlyOnce prevents a
		// second load once one has started.
		if(Input.GetKeyDown(KeyCode.Mouse0) && Time.timeSinceLevelLoad>0.2f)
    	{
	        control(Input.mousePosition);
	    }
		
	}
	
	void control(Vector3 screenPosition)
    {
       Ray ray = Camera.main.ScreenPointToRay(screenPosition);
       if (Physics.Raycast(ray, out hit, 500f))
       {
   	       if( hit.collider.name.Contains("can") && onlyOnce==false){
			onlyOnce = true;
			transform.Translate(30f,0,0);
			SceneManager.LoadScene("cansGamePLay");
		}else if( hit.collider.name.Contains("target") && onlyOnce==false){
			onlyOnce = true;
			transform.Translate(30f,0,0);
			SceneManager.LoadScene("targetsGamePLay");
		}
       }
    }
	
}
