/*
 * Drives one can: it shows one of two shape children, reacts to collisions, and runs the candy
 * growth, dance, turn-around and idle giggle effects. Collisions with the ground destroy the can
 * and update the game counters, while a hit from a "Bubble" freezes the turn-around sequence for
 * good. The isLookingToBlackboard, hasBeenHit and dead flags gate the rotation tweens, and
 * _giggleIE, _factorGiggle and _nextGiggle guard the giggle. Init must run first to reset these
 * flags and count the can. The turn-around loops through tween callbacks: lookToBlackboard, then
 * finishLookToBlackboard, and later showExclamation, lookToClass, finishLookToClass and back to
 * lookToBlackboard.
 */
using UnityEngine;
using System;
using System.Collections;

public class canScriptCS : MonoBehaviour
{
    public GameObject Square;
    public GameObject Triangle;
    public AnimationCurve GiggleCurve;
    public PhysicMaterial ice, wood;
    
    private EnumBoxType _type = EnumBoxType.SQUARE;
    /// <summary>
    /// Setting the type activates only the child that matches it and deactivates the other. A null
    /// child is skipped.
    /// </summary>
    public EnumBoxType type {
        get {
            return _type;
        }
        [ExecuteInEditMode] set {
            _type = value;
            if (Square != null)
                Square.SetActive(_type == EnumBoxType.SQUARE);
            if (Triangle != null)
                Triangle.SetActive(_type == EnumBoxType.TRIANGLE);
        }
    }
    
    private Rigidbody _rb = null;
    /// <summary>
    /// Caches the Rigidbody on first use. The `this == null` check uses Unity's overloaded
    /// equality, so a destroyed can yields null rather than a stale component.
    /// </summary>
    private Rigidbody rb {
        get {
            if (this == null)
                return null;
            if (gameObject == null)
                return null;
            if(_rb == null)
                _rb = GetComponent<Rigidbody>();
            return _rb;
        }
    }

    private Vector3 previous_pos;
    private bool _moving = false;
    /// <summary>
    /// To know if the can is moving (velocity not at zero)
    /// </summary>
    public bool moving {
        // Reading this property has a side effect: it assigns through the setter, so the stop
        // sound and start position logic run on every read. It returns false for a dead can or one
        // with no body.
        get {
            if (dead)
                return false;
            if (rb == null || this == null)
                return false;
            moving = rb.velocity != Vector3.zero;
            return _moving;
        }
        set { 
            bool previous = _moving;
            _moving = value;
            // Example: if the can starts moving at (0,0,0) and stops at (6,0,0), the distance is
            // 6, which is over 5. If its x angle is then between 88 and 92 degrees, HEYHEY plays.
            float distance_within_squares = Mathf.Abs(Vector3.Distance(previous_pos, transform.localPosition));
            bool looking_in_front_of_class = transform.eulerAngles.x > 88f && transform.eulerAngles.x < 92f;
            if (previous && !_moving && distance_within_squares > 5f && looking_in_front_of_class) {
                SoundManager.Instance.playSound(SoundType.HEYHEY);
            }
            else if (!previous && _moving) {
                previous_pos = transform.localPosition;
            }
        }
    }

    private bool _canGiggle = false;
    /// <summary>
    /// Giggling needs the flag set and the can still. Reading it triggers the moving getter and its
    /// side effects.
    /// </summary>
    private bool canGiggle {
        get {
            return _canGiggle && !moving;
        }
        set {
            _canGiggle = value;
        }
    }

    /// <summary>
    /// To init the starting parameter of the can
    /// </summary>
    public void Init()
    {
        // The total count is incremented on every call, so calling Init twice counts the can
        // twice.
        if (ManagerGame.Instance != null) ManagerGame.Instance.totalCanCount++;
        
        isLookingToBlackboard = false;
        hasBeenHit = false;
        dead = false;
        canGiggle = false;
        _giggleIE = null;
        _factorGiggle = 0f;
        // The delay is a random value between a lower bound drawn from 15 to 25 and an upper bound
        // drawn from 25 to 50. For example, bounds of 20 and 40 give a delay of 20 to 40 seconds
        // of unpaused time.
        _nextGiggle = UnityEngine.Random.Range(UnityEngine.Random.Range(15f, 25f), UnityEngine.Random.Range(25f, 50f));
    }

    /// <summary>
    /// On collision, call the right function
    /// </summary>
    /// <param name="c"></param>
    void OnCollisionEnter(Collision c)
    {
        // Any contact cancels a running giggle. _factorGiggle is not reset here, so the giggle can
        // restart on the next eligible frame.
        if (_giggleIE != null) {
            StopCoroutine(_giggleIE);
            _giggleIE = null;
        }
        rb.constraints = RigidbodyConstraints.None;
        
        // The square shape uses a BoxCollider and the triangle a MeshCollider. Ice is restored
        // here in case a stopped giggle left wood in place.
        if (Square.activeSelf) {
            GetComponentInChildren<BoxCollider>().material = ice;
        }
        else {
            GetComponentInChildren<MeshCollider>().material = ice;
        }
        
        // With no game manager, the ground destroys the can. A "Square" contact within 1.5 units
        // destroys the can, or its whole parent when that parent is a Pyramid; this path needs a
        // parent.
        if (ManagerGame.Instance == null)
        {
            if (c.gameObject.name.Contains("Sol"))
            {
                Destroy(gameObject);
            }
            else if (c.gameObject.name.Contains("Square"))
            {
                if (Vector3.Distance(c.transform.position, transform.position) > 1.5f)
                    return;
                if (transform.parent.name.Contains("Pyramid"))
                    Destroy(transform.parent.gameObject);
                else
                    Destroy(gameObject);
            }
            return ;
        }

        // The dead flag stops double counting when several ground contacts arrive before the
        // deferred Destroy takes effect. The code after Destroy still runs in this frame.
        if (c.gameObject.name.Contains("Sol") && !dead)
        {
            dead = true;
            ManagerGame.Instance.particlePoof.transform.localPosition = gameObject.transform.localPosition;
            ManagerGame.Instance.particlePoof.gameObject.SetActive(true);
            ManagerGame.Instance.killCanCount += 1;
            SoundManager.Instance.playSound(SoundType.INGAME_DISAPPEARING_SQUARE);
            Destroy(gameObject);
            ManagerVars.Instance.killSquare();
        }
        else if (c.gameObject.name.Contains("Bubble"))
        {
            // Once hasBeenHit is set, lookToClass, lookToBlackboard and finishLookToBlackboard all
            // return early, which ends the turn-around loop.
            hasBeenHit = true;
            isLookingToBlackboard = true;
            GetComponent<TweenRotation>().enabled = false;
        }
    }

    public bool alreadyEat = false;
    public bool dead = false;

    /// <summary>
    /// alreadyEat limits each can to one candy. This counts it once and adds a single finish
    /// handler.
    /// </summary>
    public void eatCandy()
    {
        if (alreadyEat)
            return;
        alreadyEat = true;
        ManagerVars.Instance.candies_eaten.val++;
        StartCoroutine(eat());
    }

    /// <summary>
    /// After one second, frees the body and tweens the scale from 1 to 2. When the tween ends, it
    /// flattens the box collider's x size to 0, nudges the can, and calls resetCollider after one
    /// second to restore (2,4,2).
    /// </summary>
    IEnumerator eat()
    {
        yield return new WaitForSeconds(1);
        gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        TweenScale tween = GetComponent<TweenScale>();
        tween.from = Vector3.one;
        tween.to = new Vector3(2, 2, 2);
        tween.ResetToBeginning();
        tween.AddOnFinished(delegate() { 
            if (gameObject.GetComponentInChildren<BoxCollider>())
            {
                gameObject.GetComponentInChildren<BoxCollider>().size = new Vector3(0,4, 2);
            }
            gameObject.GetComponent<Rigidbody>().AddForce(0.1f, 0, 0.1f, ForceMode.Impulse);
            Invoke("resetCollider", 1);  
        });
        tween.enabled = true;
    }

    void resetCollider()
    {
        if (gameObject.GetComponentInChildren<BoxCollider>())
        {
            gameObject.GetComponentInChildren<BoxCollider>().size = new Vector3(2, 4, 2);
        }
    }

    /// <summary>
    /// To show the exclamation mark
    /// </summary>
    public void showExclamation()
    {
        // The turn to the class only happens if the can already faces the blackboard and has not
        // been hit.
        SoundManager.Instance.playSound(SoundType.INGAME_WARNING_SQUARE);
        exclamation.SetActive(true);
        lookToClass(1f);
    }
    /// <summary>
    /// To hide the exclamation mark
    /// </summary>
    public void hideExclamation()
    {
        exclamation.SetActive(false);
    }
    public bool isLookingToBlackboard = false;

    public bool hasBeenHit = false;
    
    public GameObject exclamation;

    public Animation animSquare;
    public Animation animTriangle;

    /// <summary>
    /// Make the can looking to class
    /// </summary>
    public void lookToClass(float delay)
    {
        if (!isLookingToBlackboard)
            return;
        if (hasBeenHit)
            return;

        SoundManager.Instance.playSound(SoundType.INGAME_SQUARE_LOOK);

        // Turns y from 270 to 90 over half a second after the delay, then calls finishLookToClass
        // by name.
        TweenRotation tweenRot = GetComponent<TweenRotation>();
        tweenRot.from.y = 270;
        tweenRot.to.y = 90;
        tweenRot.ResetToBeginning();
        tweenRot.delay = delay;
        tweenRot.duration = 0.5f;
        tweenRot.callWhenFinished = "finishLookToClass";
        tweenRot.enabled = true;
    }
    /// <summary>
    /// Make the can looking to blackboard
    /// </summary>
    public void lookToBlackboard(float delay)
    {
        if (isLookingToBlackboard || hasBeenHit) 
            return;

        hideExclamation();

        TweenRotation tweenRot = GetComponent<TweenRotation>();
        tweenRot.from.y = 90;
        tweenRot.to.y = 270;
        tweenRot.ResetToBeginning();
        tweenRot.delay = delay;
        tweenRot.duration = 0.5f;
        tweenRot.callWhenFinished = "finishLookToBlackboard";
        // The receiver is set to this object so the named callback finishLookToBlackboard reaches
        // this script.
        tweenRot.eventReceiver = gameObject;
        tweenRot.enabled = true;
    }
    /// <summary>
    /// Call when animation is over (to blackboard)
    /// </summary>
    void finishLookToBlackboard()
    {
        if (hasBeenHit)
            return;
        // The flag is set only after the turn ends, so lookToClass returns early while the can is
        // mid-turn. This also starts the knockdown timer writing.
        isLookingToBlackboard = true;
        ManagerGame.Instance.timerKnockdown.startWrite();
    }
    /// <summary>
    /// Call when animation is over (to class)
    /// </summary>
    void finishLookToClass()
    {
        // Talks, clears the flag so lookToBlackboard is not blocked, then turns back after a 2
        // second delay, which closes the loop.
        ManagerGame.Instance.squareTalk();
        isLookingToBlackboard = false;
        lookToBlackboard(2);
    }

    /// <summary>
    /// _factorGiggle accumulates eligible time until it reaches the _nextGiggle threshold.
    /// </summary>
    float _nextGiggle = 0;
    float _factorGiggle = 0;

    /// <summary>
    /// A non-null value means a giggle is running. The same handle is used by StopCoroutine in
    /// OnCollisionEnter.
    /// </summary>
    private IEnumerator _giggleIE = null;

    /// <summary>
    /// Make the squirm grow
    /// </summary>
    IEnumerator growCandy()
    {
        // Ten steps of ×1.05 spaced 0.1 s apart give about ×1.63 in scale, and then the body is
        // freed.
        for (int i = 0; i < 10; i++)
        {
            transform.localScale *= 1.05f;
            yield return new WaitForSeconds(0.1f);
        }
        GetComponent<Collider>().GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
    }
    /// <summary>
    /// Make the square dance
    /// </summary>
    public void dance()
    {
        // Counts the dance, frees the body after one second through noConstraints, and plays the
        // animation of the active shape.
        ManagerVars.Instance.squares_danced.val++;
        StartCoroutine(noConstraints());
        if(Square.gameObject.activeSelf)
        {
            animSquare.Play();
        }
        else
        {
            animTriangle.Play();
        }
    }
    /// <summary>
    /// Self-explanatory
    /// </summary>
    IEnumerator noConstraints()
    {
        yield return new WaitForSeconds(1);
        GetComponent<Collider>().GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
    }
    /// <summary>
    /// Interpolate & launched to anim giggle
    /// </summary>
    private void Update()
    {
        // The timer advances only when the manager exists, the game is not paused and the can may
        // giggle.
        if (ManagerGame.Instance == null || ManagerGame.Instance.isPaused || !canGiggle)
            return ;

        _factorGiggle += Time.deltaTime;
        if (_factorGiggle >= _nextGiggle && _giggleIE == null && canGiggle)
        {
            _giggleIE = Giggle();
            StartCoroutine(_giggleIE);
        }
    }
    /// <summary>
    /// Self-explanatory (animation curve evaluation)
    /// </summary>
    private IEnumerator Giggle()
    {
        // The collider uses wood during the swing and goes back to ice afterwards. The body is
        // woken and a new random delay is drawn.
        float t = 0;
        
        if (Square.activeSelf) {
            GetComponentInChildren<BoxCollider>().material = wood;
        }
        else {
            GetComponentInChildren<MeshCollider>().material = wood;
        }

        Vector3 ro = transform.localEulerAngles;
        float base_y = ro.y;
        while (t < 1f)
        {
            // t grows by 0.5 per second, so the swing lasts about 2 seconds. A curve value of 0.5
            // adds 5 degrees to the base y rotation.
            t += Time.deltaTime * 0.5f;
            float _e = GiggleCurve.Evaluate(t);
            ro.y = base_y + _e * 10f;
            transform.localEulerAngles = ro;
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.5f);
        rb.constraints = RigidbodyConstraints.None;
        if (Square.activeSelf) {
            GetComponentInChildren<BoxCollider>().material = ice;
        }
        else {
            GetComponentInChildren<MeshCollider>().material = ice;
        }
        rb.WakeUp();
        _giggleIE = null;
        _factorGiggle = 0f;
        _nextGiggle = UnityEngine.Random.Range(UnityEngine.Random.Range(15f, 25f), UnityEngine.Random.Range(25f, 50f));
    }

    /// <summary>
    /// Casts rays up and down from a grid of x and z offsets running from -1 to just under 1 in
    /// steps of 0.2. RaycastAll without a distance is unbounded, so the length of the direction
    /// vector does not limit the rays. The result is true if any hit belongs to another can,
    /// meaning one that is neither this object nor its shape children.
    /// </summary>
    bool GotSquareAbove() {
        bool result = false;
        RaycastHit[] hits;
        Color rayColor = Color.white;
        for (float x = -1; x < 1; x += 0.2f)
        {
            for (float z = -1; z < 1; z += 0.2f)
            {
                Vector3 origin = transform.localPosition;
                origin.x += x;
                origin.z += z;
                hits = Physics.RaycastAll(origin, Vector3.up * 5);
                foreach (RaycastHit hit in hits) {
                    canScriptCS can = hit.collider.GetComponent<canScriptCS>();
                    canScriptCS parentCan = hit.collider.GetComponentInParent<canScriptCS>();
                    bool have_can_script = (can != null && can.gameObject != gameObject && can.gameObject != Square && can.gameObject != Triangle);
                    bool have_parent_can_script = (parentCan != null && parentCan.gameObject != gameObject && parentCan.gameObject != Square && parentCan.gameObject != Triangle);
                    if ((have_can_script || have_parent_can_script))
                    {
                        result = true;
                    }
                }
            }
        }

        for (float x = -1; x < 1; x += 0.2f)
        {
            for (float z = -1; z < 1; z += 0.2f)
            {
                Vector3 origin = transform.localPosition;
                origin.x += x;
                origin.z += z;
                hits = Physics.RaycastAll(origin, Vector3.down * 5);
                foreach (RaycastHit hit in hits) {
                    canScriptCS can = hit.collider.GetComponent<canScriptCS>();
                    canScriptCS parentCan = hit.collider.GetComponentInParent<canScriptCS>();
                    bool have_can_script = (can != null && can.gameObject != gameObject && can.gameObject != Square && can.gameObject != Triangle);
                    bool have_parent_can_script = (parentCan != null && parentCan.gameObject != gameObject && parentCan.gameObject != Square && parentCan.gameObject != Triangle);
                    if ((have_can_script || have_parent_can_script))
                    {
                        result = true;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Giggling is allowed only when the rays find no other can, either above or below.
    /// </summary>
    void ResetCheckGiggle() {
        canGiggle = !GotSquareAbove();
    }
}
