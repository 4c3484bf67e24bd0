/*
 * Handles one throwable ball from aiming to removal. A finger-down on a BubbleBlast collider arms
 * aiming and turns on the preview line. While the finger is held, the ShootPreview post-render
 * callback recomputes the throw from the pointer drag and redraws a predicted arc. A swipe that
 * arrives before SetLaunch disarms calls launchBall, which applies the impulse and asks
 * ManagerGame for the next ball. After that, collisions act by ball type and record each distinct
 * Square hit in colliding. Floor hits, gum release and stand hits start killMe, which submits an
 * achievement from that count one second later and destroys the ball.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ball : MonoBehaviour
{
    // Specification 
	public EnumBallType type = EnumBallType.TYPE_NORMAL;
	/// <summary>
	/// Spawned at the ball's position when a bomb ball explodes.
	/// </summary>
	public GameObject forceObject;
	public GameObject explosionEffect;
	/// <summary>
	/// switchType activates exactly one of these five child visuals to match the type.
	/// </summary>
	public GameObject normal;
	public GameObject bomb;
	public GameObject disco;
	public GameObject candy;
	public GameObject chewing;
	//Launch vars
	private Vector2 vStart;
	/// <summary>
	/// Screen point where the finger lifted; launchBall measures the throw as vEnd minus vStart.
	/// </summary>
	private Vector2 vEnd;
	private float timeEnd;
	private float timeStart;
	/// <summary>
	/// Set once launchBall succeeds, and blocks any further launch of the same ball.
	/// </summary>
	private bool toKill=false;
    //Material
    public GameObject ball;
    //Kill vars
    private bool sticked = false;

    private bool _launched = false;
    /// <summary>
    /// Setting false freezes every rigidbody axis so the ball waits in place; setting true releases
    /// it to physics.
    /// </summary>
    public bool launched
    {
        get
        {
            return _launched;
        }

        set
        {
            _launched = value;
            rigid.constraints = value ? RigidbodyConstraints.None: RigidbodyConstraints.FreezeAll;
        }
    }

    /// <summary>
    /// Distinct Square objects this ball has hit; killMe turns the count into an achievement.
    /// </summary>
    private List<GameObject> colliding;

    private Rigidbody _rigid;
    /// <summary>
    /// Looked up once and cached, so the launched setter can use it from Start onward.
    /// </summary>
    private Rigidbody rigid
    {
        get
        {
            if (_rigid == null)
            {
                _rigid=GetComponent<Rigidbody>();
            }
            return _rigid;
        }
    }


    /// <summary>
    /// Achievement identifiers that killMe hands to PluginScript.submitAchievement.
    /// </summary>
    [achievment]
    public string bomb2square;
    [achievment]
    public string bomb3square;
    [achievment]
    public string gum2square;
    [achievment]
    public string gum3square;
    [achievment]
    public string sniper;

    /// <summary>
    /// Makes this ball's trajectory preview the single ShootPreview callback, replacing whatever
    /// was set before.
    /// </summary>
    void OnEnable()
    {
        ShootPreview.instance.callback = OnPostRenderCalback;
    }

    void OnDisable()
    {
        // Unhooks only while the callback is still this ball's, so a ball enabled later keeps its
        // own preview.
        if (ShootPreview.instance.callback == OnPostRenderCalback)
            ShootPreview.instance.callback = null;
    }

    // Use this for initialization
    void Start ()
	{
        // Returns the ball to a normal, unlaunched state; launched = false keeps the rigidbody
        // frozen until launchBall.
        colliding = new List<GameObject>();
        sticked = false;
		toKill = false;
		// Because type is forced back to normal here, a switchType call made before Start runs
		// loses its type but keeps its visuals.
		type = EnumBallType.TYPE_NORMAL;
		GetComponent<Rigidbody> ().mass = 1.3f;
		transform.rotation = Quaternion.Euler (0, 0, 0);
		launched = false;
	}

	/// <summary>
	/// Resets mass to 1.3 and shows only the matching child; a type outside the five cases changes
	/// type and mass but leaves the visuals unchanged.
	/// </summary>
	public void switchType (EnumBallType _type)
	{
		type = _type;
		GetComponent<Rigidbody> ().mass = 1.3f;
		switch (type) {
		case EnumBallType.TYPE_BOMB:
			normal.gameObject.SetActive (false);
			disco.gameObject.SetActive (false);
			candy.gameObject.SetActive (false);
			chewing.gameObject.SetActive (false);
			bomb.gameObject.SetActive (true);


			break;
		case EnumBallType.TYPE_CANDY:
			normal.gameObject.SetActive (false);
			disco.gameObject.SetActive (false);
			candy.gameObject.SetActive (true);
			chewing.gameObject.SetActive (false);
			bomb.gameObject.SetActive (false);

			break;
		case EnumBallType.TYPE_CHEWINGGUM:
			normal.gameObject.SetActive (false);
			disco.gameObject.SetActive (false);
			candy.gameObject.SetActive (false);
			chewing.gameObject.SetActive (true);
			bomb.gameObject.SetActive (false);

			break;
		case EnumBallType.TYPE_DISCO:
			normal.gameObject.SetActive (false);
			disco.gameObject.SetActive (true);
			candy.gameObject.SetActive (false);
			chewing.gameObject.SetActive (false);
			bomb.gameObject.SetActive (false);

			break;
		case EnumBallType.TYPE_NORMAL:
			normal.gameObject.SetActive (true);
			disco.gameObject.SetActive (false);
			candy.gameObject.SetActive (false);
			chewing.gameObject.SetActive (false);
			bomb.gameObject.SetActive (false);

			break;

		}
	}

	void OnCollisionEnter (Collision collision)
	{
		// Both cascades below match substrings of the hit object's name, so any name containing
		// Sol counts as floor and any name containing Square counts as a target.
		string name = collision.gameObject.name;

		// A bomb explodes on anything except the floor or a ball stand. It removes itself, spawns
		// forceObject, moves the shared boom particle to the first contact point and pushes the
		// hit body outward. Destroy takes effect later in the frame, so transform is still
		// readable afterwards.
		if (GetComponent<Ball> ().type.Equals (EnumBallType.TYPE_BOMB) && !name.Contains("Sol") && !name.Contains("ballStand")) {
            
			Destroy (gameObject);
			Instantiate (forceObject, transform.position, transform.rotation);
            
            ManagerGame.Instance.particleBoom.gameObject.transform.localPosition = collision.contacts[0].point;
            ManagerGame.Instance.particleBoom.gameObject.SetActive(true);
            SoundManager.Instance.playSound(SoundType.INGAME_CHOC_BOMB);
            if (collision.rigidbody != null)
                collision.rigidbody.AddExplosionForce (30f, transform.position, 1000);
		} else if (GetComponent<Ball> ().type.Equals (EnumBallType.TYPE_CHEWINGGUM) && !name.Contains("Sol")) {
			// Until stopStick runs two seconds later, each non-floor contact welds the ball to the
			// hit body with a FixedJoint; a body without a rigidbody leaves connectedBody null,
			// which Unity treats as the fixed world.
			if (!sticked) {
				FixedJoint fx;
				fx = gameObject.AddComponent<FixedJoint> ();
				fx.connectedBody = collision.rigidbody;
				Invoke ("stopStick",2f);
				SoundManager.Instance.playSound (SoundType.INGAME_CHOC_CHEWING_GUM);
                if (!colliding.Contains(collision.gameObject) && name.Contains("Square"))
                {
                    colliding.Add(collision.gameObject);
                }
			}
		} else if (GetComponent<Ball> ().type.Equals (EnumBallType.TYPE_DISCO) && name.Contains ("Square") && !name.Contains("Sol")) {
			// Freezes the hit square in place and makes its canScriptCS dance. The ball destroys
			// itself without going through killMe, so no achievement is checked.
			collision.gameObject.GetComponent<Collider> ().GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezePosition;
			Destroy (gameObject);
			collision.gameObject.GetComponent<canScriptCS>().dance ();
			SoundManager.Instance.playSound (SoundType.INGAME_CHOC_DISCO, 0.15f);
            if (!colliding.Contains(collision.gameObject))
            {
                colliding.Add(collision.gameObject);
            }
        }
		else if (GetComponent<Ball> ().type.Equals (EnumBallType.TYPE_CANDY) && name.Contains ("Square") && !name.Contains("Sol")) {
			// Same pattern as disco, calling eatCandy instead of dance.
			collision.gameObject.GetComponent<Collider> ().GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezePosition;
			Destroy (gameObject);
			collision.gameObject.GetComponent<canScriptCS>().eatCandy ();
			SoundManager.Instance.playSound (SoundType.INGAME_CHOC_CANDY);
            if (!colliding.Contains(collision.gameObject))
            {
                colliding.Add(collision.gameObject);
            }
        }
		else if (name.Contains ("Square")) {
			// Integer Random.Range excludes the upper bound, so sound is 0, 1 or 2 and each case
			// can be reached.
			int sound = Random.Range (0, 3);
			switch (sound) {
			case 0:
				SoundManager.Instance.playSound (SoundType.INGAME_CHOC_NORMAL);
				break;
			case 1:
				SoundManager.Instance.playSound (SoundType.INGAME_CHOC_NORMAL_2);
				break;
			case 2:
				SoundManager.Instance.playSound (SoundType.INGAME_CHOC_NORMAL_3);
				break;
			}
            if (!colliding.Contains(collision.gameObject))
            {
                colliding.Add(collision.gameObject);
            }
        }

		// Landing on the floor starts the one-second removal for every kind, the bomb included, as
		// it does not blow up on the floor.
		if (name.Contains ("Sol")) {
            // Besides the delayed removal, the floor hit plays the ball's own AudioSource.
            StartCoroutine(killMe());
			GetComponent<AudioSource> ().Play ();
		} else if (collision.gameObject.tag.Equals ("book")) {
			SoundManager.Instance.playSound (SoundType.BOOK, 0.15f);
		} else if (collision.gameObject.tag.Equals ("bois")) {
			SoundManager.Instance.playSound (SoundType.WOOD, 0.15f);
		} else if (collision.gameObject.tag.Equals ("garbage")) {
			SoundManager.Instance.playSound (SoundType.GARBAGE, 0.15f);
		} else if (collision.gameObject.tag.Equals ("blackboard")) {
			SoundManager.Instance.playSound (SoundType.BLACKBOARD_CHOC, 0.15f);
		} else if (!name.Contains ("Stand") && !name.Contains("bonus")) {

            // Any other object that is neither a stand nor a bonus shows the shared hit particle
            // at the first contact point and calls tryLookToClass.
            ManagerGame.Instance.particleHit.gameObject.transform.localPosition = collision.contacts[0].point;
            ManagerGame.Instance.particleHit.gameObject.SetActive(true);
            ManagerGame.Instance.tryLookToClass ();
			
            SoundManager.Instance.playSound (SoundType.WOOD, 0.15f);

		} else if (launched) {
            StartCoroutine(killMe());
        }
    }

    /// <summary>
    /// sticked blocks new joints from now on, the first FixedJoint found is removed and removal
    /// begins.
    /// </summary>
    void stopStick()
    {
		sticked = true;
		Destroy (gameObject.GetComponent<FixedJoint> ());
		StartCoroutine (killMe ());
	}

	public void OnFingerDown (FingerDownEvent gesture)
	{
		// Claims the empty current-ball slot before any of the early returns below.
		if (ManagerGame.Instance.currentBall == null) {
			ManagerGame.Instance.currentBall = this.gameObject;
		}
		if (ManagerGame.Instance.isPaused || launched) {
			return;
		}

        if (ManagerGame.Instance.timerKnockdown.over)
            return;

        RaycastHit[] hits;

        // The press counts only if some collider under the finger, seen through the main camera,
        // has BubbleBlast in its name.
        hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(gesture.Position));

        bool clickOnBuble = false;

        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.name.Contains("BubbleBlast"))
                clickOnBuble = true;
        }
        if (clickOnBuble == false)
            return;

        // Tutorial gate: on levels 1 to 4, while the hand tutorial is shown, only the ball type
        // being taught (gum, disco, candy, bomb) can be aimed. launchBall repeats the same check.
        switch (ManagerVars.Instance.currentLevel) {
			case 2:
				if (type != EnumBallType.TYPE_DISCO && ManagerGame.Instance.handTuto.activeSelf) {
					return;
				}				
			break;
			case 1:	
				if (type != EnumBallType.TYPE_CHEWINGGUM && ManagerGame.Instance.handTuto.activeSelf) {
					return;
				}				
			break;
			case 4:			
				if (type != EnumBallType.TYPE_BOMB && ManagerGame.Instance.handTuto.activeSelf) {
					return;
				}				
			break;
			case 3:				
				if (type != EnumBallType.TYPE_CANDY && ManagerGame.Instance.handTuto.activeSelf) {
                    return;
				}				
			break;
        }

		// A second raycast through Camera.allCameras[1], which needs at least two cameras, cancels
		// aiming over any Click button whose type name contains neither BUY nor INAPP.
		RaycastHit[] hitsUI = Physics.RaycastAll(Camera.allCameras[1].ScreenPointToRay(Input.mousePosition));
		foreach (RaycastHit hitUI in hitsUI) {
			Click button = hitUI.collider.gameObject.GetComponent<Click>();
			if (button != null) {
				if (!button.type.ToString().Contains("BUY") && !button.type.ToString().Contains("INAPP"))
				return;
			}
		}

        // Arms the launch, records the current ball's screen position as the drag origin and shows
        // the line; CheckPos lets SetForce compute the force on each preview call.
        launch_preparation = true;
		vStart = Camera.main.WorldToScreenPoint(ManagerGame.Instance.currentBall.transform.localPosition);
        
        timeStart = Time.deltaTime;
		line.enabled=true;

        CheckPos = true;
    }

	/// <summary>
	/// True from a valid finger-down until a swipe consumes it or SetLaunch clears it.
	/// </summary>
	public bool launch_preparation=false;

	public void OnFingerUp(FingerUpEvent gesture)
	{
		// Hides the preview and leaves 0.15 s after release in which a swipe can still launch
		// before SetLaunch disarms.
		vEnd=gesture.Position;
		timeEnd = Time.deltaTime;
        line.enabled = false;
        CheckPos = false;
        Invoke("SetLaunch", 0.15f);
    }

	public void SetLaunch()
	{
        launch_preparation = false;
    }

	public void OnSwipe(SwipeGesture gesture)
	{
        // Launches at most once per arming, however many swipe events arrive.
        if (!launch_preparation ) return;
        launch_preparation = false;
            launchBall();
    }

    /// <summary>
    /// Same math as launchBall, but it uses the live pointer instead of vEnd and a fixed timeE of
    /// 0. With CheckPos off it zeroes t_force, so the previewed arc gets no throw speed.
    /// </summary>
    void SetForce()
    {
        if (!CheckPos)
        {
            t_force = 0f;
            return;
        }

        #region forces
        float dx = Input.mousePosition.x - vStart.x;
        float dy = Input.mousePosition.y - vStart.y;
        float distance = Mathf.Sqrt(dx * dx + dy * dy);
        
        float timeE = 0;
        // Drags of one pixel or less keep the previous ZZ, YY, XX and t_force.
        if (distance > 1)
        {
            // Strength is drag length divided by two thirds of the screen height. With a height of
            // 1080 the divisor is 720, so a 360 px drag gives 0.5 and a force of 12.5. A drag of
            // 720 px or more caps at 25, and anything under 144 px is raised to 5.
            float powerFactor = distance / (Screen.height / 1.5f);

            //rotation Y
            float angleYZ = Mathf.Atan2(dy, dx) - Mathf.PI / 2;

            //Rotation z
            float angleZ = Mathf.Lerp(-90, -45, timeE);

            //Force 
            t_force = Mathf.Max( Mathf.Min(powerFactor * 25,25), 5);

            // Subtracting π/2 makes a straight-up drag give ZZ = 0 and a drag to the right give ZZ
            // = -1, so sideways drag steers along z.
            ZZ = Mathf.Max(Mathf.Min(Mathf.Sin(angleYZ), 1), -1);
            YY = Mathf.Max(Mathf.Min(Mathf.Sin(angleZ), 2), -2);
            // Min with 1 followed by Max with 1 pins XX to exactly 1, so the previewed speed along
            // x equals t_force.
            XX = Mathf.Max(Mathf.Min(Mathf.Cos(angleZ), 1),1);
        }
        #endregion
    }
    
    /// <summary>
    /// X, Y, Z and force hold the values actually launched; XX, YY, ZZ and t_force hold the
    /// preview's copy written by SetForce.
    /// </summary>
    float force;
    float Z;
    float Y;
    float X;
    float t_force;
    float ZZ;
    float YY;
    float XX;
    LineRenderer _lr;
    /// <summary>
    /// Found by name on first use, so the scene must contain an object named LineRenderer.
    /// </summary>
    LineRenderer line
    {
        get
        {
            if (_lr == null)
            {
                _lr =GameObject.Find("LineRenderer").GetComponent<LineRenderer>();
            }
            return _lr;
        }
    }
    bool CheckPos = false;

    void OnPostRenderCalback(Material mat)
    {
        if (mat == null) return;

        SetForce();

        int lineNum = 3000;

        int totalsegment = lineNum / 100;

        // lineNum 3000 stepped by 30 gives 100 iterations, and so 101 points spaced 0.03 s apart,
        // starting from the fixed point (0, 1.5, 0).
        float timeStep = totalsegment / 1000.0f;

        Vector3 force_grav = Physics.gravity;

        Vector3 currentPos = new Vector3(0,1.5f ,0);
        Vector3 currentVel = new Vector3(XX * t_force,-YY * t_force,ZZ * t_force);

        List<Vector3> vecList = new List<Vector3>();
        vecList.Add(currentPos);
        for (int i = 0; i < lineNum; i += totalsegment)
        {
            // Explicit Euler step: the new position uses the velocity from before this step's
            // gravity is added.
            Vector3 temp = currentPos + currentVel * timeStep;

            // The preview scales gravity by 1.7.
            currentVel += force_grav * timeStep * 1.7f;
            currentPos = temp;
            vecList.Add(temp);
        }
      
        line.SetVertexCount(vecList.Count);
        for (int i = 0; i < vecList.Count; ++i)
        {
            line.SetPosition(i, vecList[i]);
        }

    }



    /// <summary>
    /// Turns the recorded drag into one impulse, spends a ball and spawns the next one; it does
    /// nothing while paused, after a previous launch, when the tutorial blocks this type, or for a
    /// drag of one pixel or less.
    /// </summary>
    public void launchBall ()
	{
        // toKill makes this one-shot, so later swipes on a launched ball do nothing.
        if (toKill || ManagerGame.Instance.isPaused)
            return;
		
        switch (ManagerVars.Instance.currentLevel) {
			case 1:
				if (type != EnumBallType.TYPE_CHEWINGGUM && ManagerGame.Instance.handTuto.activeSelf) {
                    return;
				}				
			break;
			case 2:	
				if (type != EnumBallType.TYPE_DISCO && ManagerGame.Instance.handTuto.activeSelf) {
					return;
				}				
			break;
			case 3:			
				if (type != EnumBallType.TYPE_CANDY && ManagerGame.Instance.handTuto.activeSelf) {
					return;
				}				
			break;
			case 4:				
				if (type != EnumBallType.TYPE_BOMB && ManagerGame.Instance.handTuto.activeSelf) {
                    return;
				}				
			break;
		}

        #region forces
        // Same formulas as SetForce, applied to the recorded finger-down and finger-up points.
        float dx = vEnd.x - vStart.x;
        float dy = vEnd.y - vStart.y;
        float distance = Mathf.Sqrt(dx * dx + dy * dy);
       
        float timeE = timeEnd - timeStart;
        if (distance > 1)
        {
            SoundManager.Instance.playSound(SoundType.INGAME_LAUNCH_1);
            float powerFactor = distance / (Screen.height/1.5f);
            //rotation Y
            float angleYZ = Mathf.Atan2(dy, dx) - Mathf.PI / 2;
            //Rotation z
            float angleZ = Mathf.Lerp(-90, -45, timeE);

            //Force 
            force =Mathf.Max( Mathf.Min(powerFactor * 25, 25) ,5);
            Z = Mathf.Max(Mathf.Min(Mathf.Sin(angleYZ), 1),-1);
            Y = Mathf.Max(Mathf.Min(Mathf.Sin(angleZ), 2),-2);
            X = Mathf.Max(Mathf.Min(Mathf.Cos(angleZ),1), 1);

            // Unfreezes the body through the launched setter, enables gravity, then applies the
            // whole throw as a single impulse.
            launched = true;
            transform.GetComponent<Rigidbody>().useGravity = true;
            transform.GetComponent<Rigidbody>().AddForce(X * force, -Y * force, Z * force, ForceMode.Impulse);

            // oldBall keeps a handle to this ball in flight while createNewBall fills the current
            // slot; killMe clears whichever reference still points here.
            ManagerGame.Instance.ballCount--;
			ManagerGame.Instance.hideTuto();
			ManagerGame.Instance.updateLabelsUI ();

			ManagerGame.Instance.oldBall = gameObject;
			ManagerGame.Instance.createNewBall ();
				
            toKill = true;
            // When SoonOver is five or less, the camera zooms to follow the shot.
            if (ManagerGame.Instance != null)
                if (ManagerGame.Instance.timerKnockdown != null)
                    if (ManagerGame.Instance.timerKnockdown.SoonOver <= 5)
                        CameraEffect.PlayZoom(gameObject.transform);
        }
        #endregion
    }

    /// <summary>
    /// After 0.3 s, if isLookingToClass is true, it knocks the ball with a random impulse whose
    /// integer components run from -10 to 9, then plays the fail sound.
    /// </summary>
    IEnumerator randomForce()
	{
		yield return new WaitForSeconds(0.3f);
		if(ManagerGame.Instance.isLookingToClass()){
		Vector3 torque;

			torque.x = Random.Range(-10,10);		
			torque.y = Random.Range(-10,10);
			torque.z = Random.Range(-10,10);
			gameObject.GetComponent<Rigidbody>().AddForce (torque, ForceMode.Impulse);
			SoundManager.Instance.playSound(SoundType.INGAME_LAUNCH_FAIL);
		}
	}

    IEnumerator killMe()
    {
        // Ends any camera zoom before the one-second wait.
        if (CameraEffect.Playing) CameraEffect.StopEffect();

        yield return new WaitForSeconds(1);
        // launched = false freezes the rigidbody so the ball rests while the poof plays at its
        // position.
        launched = false;
        //play particle
        ManagerGame.Instance.particlePoof.gameObject.transform.localPosition = gameObject.transform.localPosition;
        ManagerGame.Instance.particlePoof.gameObject.SetActive(true);
        // Two distinct squares hit gives bomb2square or gum2square, or sniper for a normal ball;
        // three gives bomb3square or gum3square; any other count gives nothing.
        if (colliding.Count==2)
        {
            if (type == EnumBallType.TYPE_BOMB)
            {
                PluginScript.Instance.submitAchievement(bomb2square);
            }
            else if (type == EnumBallType.TYPE_CHEWINGGUM)
            {
                PluginScript.Instance.submitAchievement(gum2square);
            }
            else if (type == EnumBallType.TYPE_NORMAL)
            {
                PluginScript.Instance.submitAchievement(sniper);
            }
        }
        else if (colliding.Count==3)
        {
            if (type == EnumBallType.TYPE_BOMB)
            {
                PluginScript.Instance.submitAchievement(bomb3square);
            }
            else if (type == EnumBallType.TYPE_CHEWINGGUM)
            {
                PluginScript.Instance.submitAchievement(gum3square);
            }
        }

        // Clears whichever ManagerGame reference points at this ball so it does not hold a
        // destroyed object.
        if (ManagerGame.Instance.currentBall == gameObject) {
			ManagerGame.Instance.currentBall=null;
		}
		else if (ManagerGame.Instance.oldBall == gameObject) {
			ManagerGame.Instance.oldBall=null;
		}
		Destroy (gameObject);
	}
}
