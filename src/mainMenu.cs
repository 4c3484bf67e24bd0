/*
 * Runs the main menu. Clicks are raycast up to 1000 units and matched by collider name to load
 * level selection, move this object between its start and credits positions, or open a link.
 * Holding Escape quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class mainMenu : MonoBehaviour {

	public Vector3 originalLocation;
	public Vector3 creditslocation = new Vector3(30.5f,1f,-10f);
	public RaycastHit hit;
	public string url ="https://hitwebcounter.com/counter/counter.php?page=4836901&style=0018&nbdigits=5&type=page&initCount=0";
	public string moreUrl;
	public string reviewUrl;
	
	void Starts () {
		originalLocation = transform.position;
       	
	}
	
	
	/// <summary>
	/// Start records the return position, then waits for the web request to url to finish; only
	/// after that, and only off Android, is reviewUrl replaced.
	/// </summary>
	IEnumerator Start () {
		originalLocation = transform.position;
        WWW www = new WWW(url);
             
       yield return www;         
		if(Application.platform!=RuntimePlatform.Android){
			 reviewUrl = "https://play.google.com/store/apps/developer?id=LanneNor";
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	if(Input.GetKeyDown(KeyCode.Mouse0))
    {
        control(Input.mousePosition);
    }
    
	if(Input.GetKey(KeyCode.Escape)){
      
		Application.Quit();
	}
	}
	
	void control(Vector3 screenPosition)
    {
       Ray ray = Camera.main.ScreenPointToRay(screenPosition);
       if (Physics.Raycast(ray, out hit, 1000f))
       {
   	       if( hit.collider.name.Contains("play")){
				SceneManager.LoadScene("levelSelection"); 
		   }else if(hit.collider.name.Contains("credits")) {
                    transform.position = creditslocation;
			}else if(hit.collider.name.Contains("backCredits")) {
			    transform.position = originalLocation;
			}else if(hit.collider.name.Contains("review")) {
				Application.OpenURL(reviewUrl);
			}
			else if(hit.collider.name.Contains("more")) {
				Application.OpenURL(moreUrl);
			}
       }
    }
}
