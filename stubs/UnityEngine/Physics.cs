// Stand-in for Unity's physics types (UnityEngine): Physics, Ray, RaycastHit, Collider, BoxCollider, SphereCollider, MeshCollider, PhysicMaterial, Rigidbody, FixedJoint, Collision, ContactPoint, ForceMode, RigidbodyConstraints. No simulation: raycasts against boxes, bodies drift by their velocity and come to rest.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeAll = 126
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance);
            hit = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance);
        }

        // Every enabled collider on an active object, as an axis-aligned box; a collider that holds
        // the origin is not hit (as in Unity). Nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero)
                return hits.ToArray();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled)
                    continue;
                Vector3 center, half;
                c.GetBox(out center, out half);
                float d;
                if (Slab(ray.origin, ray.direction, center - half, center + half, out d) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float dist)
        {
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            dist = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                        return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                tNear = Math.Max(tNear, Math.Min(t1, t2));
                tFar = Math.Min(tFar, Math.Max(t1, t2));
            }
            if (tNear > tFar || tNear < 0f)
                return false;
            dist = tNear;
            return true;
        }

        internal static Vector3 WorldScale(Transform t)
        {
            Vector3 s = t.lossyScale;
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }

        // Called by the engine after each FixedUpdate round.
        internal static void Step(float dt)
        {
            // Velocity decays to 0.002 of itself per second, so with dt 0.02 each step keeps about
            // 0.88 of it; Unity applies no such damping at zero drag. Neither gravity nor
            // useGravity is used here, unlike Unity.
            float damp = (float)Math.Pow(0.002, dt);
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb.isKinematic || rb.velocity == Vector3.zero)
                    continue;
                rb.velocity = rb.Constrain(rb.velocity);
                rb.transform.position += rb.velocity * dt;
                rb.velocity *= damp;
                if (rb.velocity.magnitude < 0.05f)
                    rb.velocity = Vector3.zero;
            }
        }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) { this.name = name; }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // World-space axis-aligned box: center and half extents.
        internal abstract void GetBox(out Vector3 center, out Vector3 half);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void GetBox(out Vector3 c, out Vector3 half)
        {
            Vector3 s = Physics.WorldScale(transform);
            c = transform.position + Vector3.Scale(center, s);
            half = Vector3.Scale(size, s) * 0.5f;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void GetBox(out Vector3 c, out Vector3 half)
        {
            Vector3 s = Physics.WorldScale(transform);
            c = transform.position + Vector3.Scale(center, s);
            float r = Math.Abs(radius) * Math.Max(s.x, Math.Max(s.y, s.z));
            half = new Vector3(r, r, r);
        }
    }

    public class MeshCollider : Collider
    {
        internal override void GetBox(out Vector3 c, out Vector3 half)
        {
            // The box is the object's own world scale around its position, so the mesh's shape and
            // size play no part, unlike Unity's MeshCollider.
            c = transform.position;
            half = Physics.WorldScale(transform) * 0.5f;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        // Frozen position axes keep no velocity.
        internal Vector3 Constrain(Vector3 v)
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            return v;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float m = mass > 0f ? mass : 1f;
            // Velocity changes at once here, whereas Unity applies an added force only at the next
            // physics step.
            velocity = Constrain(velocity + (mode == ForceMode.Impulse ? force / m : force * (Time.fixedDeltaTime / m)));
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        // An impulse of force / mass away from position, when the body lies within radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f)
        {
            Vector3 away = transform.position - explosionPosition;
            // No falloff with distance and upwardsModifier is ignored here, whereas Unity scales
            // the force down with distance and applies the upwards modifier.
            if (away.magnitude > explosionRadius)
                return;
            Vector3 dir = away == Vector3.zero ? Vector3.up : away.normalized;
            AddForce(dir * explosionForce, ForceMode.Impulse);
        }

        public void WakeUp() { }
    }

    public class FixedJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider { get; private set; }
        public Rigidbody rigidbody { get; private set; }
        // The body's object when the collider has one (as in Unity), else the collider's.
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
        public ContactPoint[] contacts { get; private set; }

        internal Collision(Collider other, Vector3 point)
        {
            collider = other;
            rigidbody = other.attachedRigidbody;
            contacts = new[] { new ContactPoint { point = point } };
        }
    }
}
