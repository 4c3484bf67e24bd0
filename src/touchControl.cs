/*
 * Holds a static instance set in Awake, plus ball helpers that read or change ManagerGame.Instance
 * state and draw a guide line.
 */
using UnityEngine;

public class touchControl : MonoBehaviour {
    
    public Rigidbody ball;
    public GameObject ball2;
    public Animation ballAnimation;
    
    public float speedX = 10f;
    public float speedY = 1.5f;
    
    private Vector3 touchStart;
    private Vector3 touchEnd;
    
    private GameObject lineRenderer;
    
    public Ball oldBall;
    
    private static touchControl instance;
    private int lastScore;
    
    public static touchControl Instance
	{
		get { return instance; }
	}

    void Awake(){
            instance = this;
    }
    // Use this for initialization
    void Start () {
    
    }
    
    
    void randomForce(){
    	if(!ManagerGame.Instance.isLookingToClass()){
			return;
		}
		
		Vector3 pos;
		// The int overload of Random.Range excludes its maximum, so each axis gets a whole number
		// from -10 to 9 before the impulse is applied to oldBall.
		pos.x = Random.Range(-10,10);
		pos.y = Random.Range(-10,10);
		pos.z = Random.Range(-10,10);

		oldBall.GetComponent<Rigidbody>().AddForce(pos,ForceMode.Impulse);
       
    }
    
    void increaseBonouseBall(){
        // A count of 0 stays at 0; any other count gains one.
        if(ManagerGame.Instance.ballCount !=0){
            ManagerGame.Instance.ballCount++;
        }
    }
    
     void CreateLine(Vector3 p1, Vector3 p2) {
		// The earlier line object is destroyed and a new two-point line, 0.001 wide, is drawn from
		// p1 to p2.
		Destroy(lineRenderer);
        lineRenderer = new GameObject();
        lineRenderer.name = "LineRenderer";
        LineRenderer lr = (LineRenderer)lineRenderer.AddComponent(typeof(LineRenderer));
        lr.SetVertexCount(2);
        lr.SetWidth(0.001f, 0.001f);
        lr.SetPosition(0, p1);
        lr.SetPosition(1, p2);
   }
}
