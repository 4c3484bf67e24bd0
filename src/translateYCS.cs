using UnityEngine;

/// <summary>
/// Just translate Y transform and destroy de said object
/// </summary>
public class translateYCS : MonoBehaviour {
    private Transform trans;
    private float startTime;

    void Start () {
        trans = transform;
        startTime = Time.timeSinceLevelLoad;
    }

    void Update () {
        // The object waits half a second after level time starts counting, then moves down 0.2
        // units per frame.
        if (Time.timeSinceLevelLoad - startTime > 0.5) {
            trans.Translate (0, -0.2f, 0);
        }

    }

    void OnBecameInvisible () {
        // Removed two seconds after no camera sees it any more.
        Destroy (gameObject, 2f);
    }
}
