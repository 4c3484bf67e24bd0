/*
 * Each frame sets a uniform scale of size, rotates by size degrees on each axis, and grows size by
 * 0.3. The object destroys itself once size exceeds 10; from 0, that takes 34 frames.
 */
using UnityEngine;

public class increaseSizeCS : MonoBehaviour {

    public Transform trans;
    public float size;

    void Start () {
        trans = transform;
    }

    void Update () {
        trans.localScale = new Vector3 (size, size, size);
        trans.Rotate (size, size, size);
        size += 0.3f;
        if (size > 10) {
            Destroy (gameObject);
        }
    }

}
