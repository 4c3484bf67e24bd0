/*
 * Handles the in-game pause menu by matching raycast clicks against collider names: pause spawns
 * pausePrefab, hides pauseUIObject and freezes time 0.6 s later, while resume, home and restart
 * set timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class pauseControl : MonoBehaviour {
	
	RaycastHit hit;
	public GameObject pausePrefab;
	GameObject currentPausePrefab;
	private bool canPaused = true;
	public GameObject gameLostPrefab;
	public Renderer pauseUIObject;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Mouse0))
    	{
        control(Input.mousePosition);
	    }
	}
	
	void latePause(){
        Time.timeScale = 0;
	    }
	
	void control(Vector3 screenPosition)
    {
       Ray ray = Camera.main.ScreenPointToRay(screenPosition);
       if (Physics.Raycast(ray, out hit, 1000f))
       {
   	       // canPaused stays false until resume, so repeated pause clicks spawn only one menu.
   	       if( hit.collider.name.Contains("pause") && canPaused == true){
   	       	currentPausePrefab = Instantiate(pausePrefab);
   	       	canPaused = false;
   	       	pauseUIObject.enabled = false;
   	       	Invoke("latePause",  0.6f);
		   }else if(hit.collider.name.Contains("home")){
				// timeScale carries across scene loads, so it is reset to 1 before leaving;
				// otherwise the next scene would start frozen.
				Time.timeScale = 1;
				SceneManager.LoadScene("menu");
				
		   }else if(hit.collider.name.Contains("resume")){
				Time.timeScale = 1;
				pauseUIObject.enabled = true;
				canPaused = true;
				// A latePause still pending must not freeze time after the resume.
				CancelInvoke("latePause");
				Destroy(currentPausePrefab);
		   }else if(hit.collider.name.Contains("restart")){
				Time.timeScale = 1;
				
				SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		   }
       }
    }
}
