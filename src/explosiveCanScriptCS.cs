/*
 * Applies the explosion material at start. On each collision with an object whose name contains
 * "Ball", it spawns the force object and the effect at its own position and rotation.
 */
using UnityEngine;

public class explosiveCanScriptCS : MonoBehaviour {

    public Material explosionMaterial;
    public GameObject forceObject;
    public GameObject explosionEffect;

    void Start () {
        GetComponent<Renderer> ().material = explosionMaterial;
    }

    void OnCollisionEnter (Collision c) {
        if (c.gameObject.name.Contains ("Ball")) {
            Instantiate (forceObject, transform.position, transform.rotation);
            Instantiate (explosionEffect, transform.position, transform.rotation);
        }
    }
}
