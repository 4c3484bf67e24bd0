/*
 * Loads the scene at build index levelId after loadtime seconds, or sooner when the mouse is
 * clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class titleScreen : MonoBehaviour {
	
	public float loadtime = 9;
	public int levelId =1;
	// Use this for initialization
	void Start () {
	
		Invoke("loadLevel", loadtime);
	}
	
	void loadLevel(){
		SceneManager.LoadScene(levelId);
	}
	
	void Update () {
	
		if(Input.GetKeyDown(KeyCode.Mouse0))
    	{
			SceneManager.LoadScene(levelId);
	    }
		
		
	}
}
