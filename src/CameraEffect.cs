/*
 * Runs a slow-motion follow shot on the scene camera for a thrown ball. PlayZoom eases the time
 * scale from 2 to 0.5 and the field of view from 60 to 30, while Update keeps the camera pointed
 * at the ball. Once any canScriptCS comes within 4.5 units of the ball, ZoomOut eases time back to
 * 2, the view back to 60 and the camera back to its saved position and rotation. Static members
 * reach one instance that is found lazily, and each effect runs as a coroutine kept in its own
 * field.
 */
using UnityEngine;
using System.Collections;

public class CameraEffect : MonoBehaviour 
{
    static CameraEffect _i;
    static CameraEffect i
    {
        get
        {
            // Found once with FindObjectOfType, so the static calls need a CameraEffect in the
            // scene.
            if (_i == null) _i = FindObjectOfType<CameraEffect>();
            return _i;
        }
        
    }

    Transform _t;
    Transform T
    {
        get {
            if (_t == null) _t =GetComponent<Transform>();
            return _t;
        }
    }

    Camera _c;
    Camera C
    {
        get
        {
            if (_c == null) _c = GetComponent<Camera>();
            return _c;
        }
    }

    public AnimationCurve TimeScaleCurve;

    Vector3 target;
    Vector3 from;
    Vector3 start_rotation;
    float start_zoom;
    float to_zoom;

    float factor_pos;
    float factor_zoom;
    float factor_time;

    canScriptCS[] squares;
    Transform ball;

    public static bool Playing
    {
        get
        {
            if (ManagerGame.Instance == null)return false;
            // True while a zoom, move or rotate coroutine is alive or the time scale differs from
            // 2, the rate ZoomOut ends on; always false without a ManagerGame.
            return i.__zoom != null || i.__move != null || i.__rotate!=null || Time.timeScale!=2;
        }
    }

    public static void PlayZoom(Transform _ball)
    {
        i.squares =FindObjectsOfType<canScriptCS>();
        i.ball = _ball;
        i.Zoom();
    }

    public static void StopEffect()
    {
        i.ZoomOut();
    }

    /// <summary>
    /// Saves the camera's position and rotation for ZoomOut, and takes the ball from
    /// ManagerGame.currentBall, replacing the transform PlayZoom stored.
    /// </summary>
    void Zoom()
    {

        from = C.transform.localPosition;
        start_rotation = C.transform.localEulerAngles;
        ball = ManagerGame.Instance.currentBall.transform;
        squares = FindObjectsOfType<canScriptCS>();
        // Each routine advances its factor by deltaTime × speed, and deltaTime is itself scaled by
        // the time scale these routines change.
        __time = TimeRoutine(1, 2f, 0.5f);
        StartCoroutine(__time);
        __zoom = ZoomRoutine(1, 60,30);
        StartCoroutine(__zoom);

    }

    void ZoomOut()
    {
        if (__zoom != null)
            StopCoroutine(__zoom);
        // The zoom coroutine is stopped either way; the rest is skipped if a zoom-out is already
        // running, the camera already sits at its saved rotation, or the field of view is exactly
        // 60.
        if(zooming_out || C.transform.localEulerAngles== start_rotation || C.fieldOfView==60 )return;
        zooming_out = true;
        ball = null;
        if (__time != null)
            StopCoroutine(__time);
        // Speed 3 returns everything three times faster than the zoom went in.
        __time = TimeRoutine(3, 0.5f, 2);
        StartCoroutine(__time);
        __zoom = ZoomRoutine(3, 30, 60);
        __move = MoveRoutine(3, C.transform.localPosition, from);
        __rotate = RotateRoutine(3, C.transform.localEulerAngles, start_rotation);
        StartCoroutine(__zoom);
        StartCoroutine(__move);
        StartCoroutine(__rotate);
    }

    void Update()
    {
        // Keeps the camera aimed at the ball every frame until ZoomOut clears it.
        if(ball!=null) C.transform.LookAt(ball);

        if (squares == null) return;

        foreach (canScriptCS cube in squares)
        {
            if(cube==null||cube.gameObject==null)continue;
            // A missing or destroyed ball ends the proximity check for this frame.
            if(ball==null||ball.gameObject==null ||ball.transform==null)break;
            if (Mathf.Abs(Vector3.Distance(cube.transform.position, ball.transform.position)) < 4.5f)
            {
                if (__zoom != null)
                    StopCoroutine(__zoom);

                ZoomOut();
                // Clearing squares stops further checks until the next PlayZoom.
                squares = null;

                break;
            }
        }

    }

    IEnumerator TimeRoutine(float _speed, float _from, float _to)
    {
        float _factor = 0;
        while(_factor<1)
        {
            if(ManagerGame.Instance.isPaused) yield return new WaitForEndOfFrame();
            _factor += Time.deltaTime * _speed;
            Time.timeScale = Mathf.Lerp(_from, _to, TimeScaleCurve.Evaluate(_factor));
            yield return new WaitForEndOfFrame();
        }
        // Lands exactly on _to, whatever the curve gives at 1.
        Time.timeScale = _to;
    }
    
    IEnumerator ZoomRoutine(float _speed, float _from, float _to)
    {
        float _factor = 0;
        while (_factor < 1)
        {
            if (ManagerGame.Instance.isPaused) yield return new WaitForEndOfFrame();
            _factor += Time.deltaTime * _speed;
            C.fieldOfView = Mathf.Lerp(_from, _to, TimeScaleCurve.Evaluate(_factor));
            yield return new WaitForEndOfFrame();
        }
        // Clearing the field lets Playing report false once the time scale is back to 2.
        __zoom = null;
    }

    IEnumerator MoveRoutine(float _speed, Vector3 _from, Vector3 _to)
    {
        float _factor = 0;
        while (_factor < 1)
        {
            if (ManagerGame.Instance.isPaused) yield return new WaitForEndOfFrame();
            _factor += Time.deltaTime * _speed;
            C.transform.localPosition = Vector3.Lerp(_from, _to, _factor);
            yield return new WaitForEndOfFrame();
        }
        __move = null;
    }

    IEnumerator RotateRoutine(float _speed, Vector3 _from, Vector3 _to)
    {
        float _factor = 0;
        while (_factor < 1)
        {
            if (ManagerGame.Instance.isPaused) yield return new WaitForEndOfFrame();
            _factor += Time.deltaTime * _speed;
            C.transform.localEulerAngles = Vector3.Lerp(_from, _to, _factor);
            yield return new WaitForEndOfFrame();
        }
        // The rotation finishing ends the zoom-out, so ZoomOut can run again.
        __rotate =null;
        zooming_out = false;
    }

    IEnumerator __time;
    IEnumerator __zoom;
    IEnumerator __move;
    IEnumerator __rotate;

    bool zooming_out;

}
