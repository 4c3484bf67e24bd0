// Stand-in for Unity's Camera (UnityEngine): main, allCameras and a pinhole perspective from the transform and the screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f; // vertical, degrees

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled)
                        list.Add(c);
                return list.ToArray();
            }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (2f * position.x / Math.Max(1, Screen.width) - 1f) * TanHalf * Aspect;
            float y = (2f * position.y / Math.Max(1, Screen.height) - 1f) * TanHalf;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }

        // z is the distance along the camera's forward axis (negative behind it).
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
            float x = (p.x / (z * TanHalf * Aspect) + 1f) * 0.5f * Screen.width;
            float y = (p.y / (z * TanHalf) + 1f) * 0.5f * Screen.height;
            return new Vector3(x, y, p.z);
        }
    }
}
