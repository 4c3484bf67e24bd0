/*
 * Holds the position, rotation and scale values as nine public floats. Its Start and Update are
 * empty.
 */
using UnityEngine;

public class levelCan : MonoBehaviour
{
    //Position
    public float px;
    public float py;
    public float pz;
    //Rotation
    public float rx;
    public float ry;
    public float rz;
    //Scale
    public float sx;
    public float sy;
    public float sz;

    void Start () {
        
    }
    
    void Update () {
        
    }
}
