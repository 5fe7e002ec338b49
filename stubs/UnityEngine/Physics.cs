// Stand-in for the Unity engine: plain box physics. Bodies fall, stand on solid boxes, are stopped by their sides,
// and are told when they enter a trigger box or leave a box that they stood on; rays find the nearest box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's four force modes exist here; Acceleration and VelocityChange are
    /// missing.
    /// </summary>
    public enum ForceMode
    {
        Force,
        Impulse
    }

    public class Collider : Component
    {
        public bool isTrigger;

        internal virtual void Bounds(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box stays aligned with the world axes and ignores the transform's rotation, unlike
        /// Unity, where a box collider turns with its object.
        /// </summary>
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 mid = transform.position + Vector3.Scale(center, scale);
            Vector3 half = Vector3.Scale(size, scale) / 2;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            min = mid - half;
            max = mid + half;
        }
    }

    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public bool useGravity = true;
        Vector3 force, impulse;
        HashSet<Collider> triggers = new HashSet<Collider>();
        HashSet<Collider> ground = new HashSet<Collider>();

        public void AddForce(Vector3 value)
        {
            AddForce(value, ForceMode.Force);
        }

        public void AddForce(Vector3 value, ForceMode mode)
        {
            if (mode == ForceMode.Impulse)
            {
                impulse = impulse + value;
            }
            else
            {
                force = force + value;
            }
        }

        internal override void AfterClone()
        {
            triggers = new HashSet<Collider>();
            ground = new HashSet<Collider>();
        }

        internal void Step(float dt, List<Collider> solids, List<Collider> triggerBoxes)
        {
            velocity = velocity + (force * dt + impulse) / mass + (useGravity ? Physics.gravity * dt : Vector3.zero);
            velocity = velocity * Math.Max(0, 1 - drag * dt);
            force = impulse = Vector3.zero;
            Collider body = GetComponent<Collider>();
            HashSet<Collider> stoodOn = new HashSet<Collider>();
            for (int axis = 0; axis < 3; axis++)
            {
                int a = axis == 0 ? 1 : axis == 1 ? 0 : 2;
                transform.position = With(transform.position, a, Get(transform.position, a) + Get(velocity, a) * dt);
                if (body == null)
                {
                    continue;
                }
                foreach (Collider solid in solids)
                {
                    body.Bounds(out Vector3 min, out Vector3 max);
                    solid.Bounds(out Vector3 sMin, out Vector3 sMax);
                    if (!Physics.Overlap(min, max, sMin, sMax, 0.0001f))
                    {
                        continue;
                    }
                    float up = Get(sMax, a) - Get(min, a), down = Get(sMin, a) - Get(max, a);
                    float push = up < -down ? up : down;
                    transform.position = With(transform.position, a, Get(transform.position, a) + push);
                    velocity = With(velocity, a, 0);
                    if (a == 1 && push > 0)
                    {
                        stoodOn.Add(solid);
                    }
                }
            }
            if (body == null)
            {
                return;
            }
            body.Bounds(out Vector3 bMin, out Vector3 bMax);
            foreach (Collider trigger in triggerBoxes)
            {
                trigger.Bounds(out Vector3 tMin, out Vector3 tMax);
                bool inside = Physics.Overlap(bMin, bMax, tMin, tMax, 0);
                if (inside && triggers.Add(trigger))
                {
                    gameObject.Tell("OnTriggerEnter", trigger);
                }
                else if (!inside)
                {
                    // Leaving a trigger only drops it from the set and sends no OnTriggerExit,
                    // unlike Unity, which sends one.
                    triggers.Remove(trigger);
                }
            }
            // Ground boxes get only OnCollisionExit, never OnCollisionEnter or OnCollisionStay as
            // in Unity.
            foreach (Collider left in ground.Where(c => !stoodOn.Contains(c)).ToList())
            {
                gameObject.Tell("OnCollisionExit", new Collision(left));
            }
            ground = stoodOn;
        }

        internal static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        static Vector3 With(Vector3 v, int axis, float value)
        {
            return new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, axis == 2 ? value : v.z);
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Gravity is fixed here and cannot be set, unlike Unity's Physics.gravity, which is a
        /// public settable property.
        /// </summary>
        internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which stops collisions between the two layers.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            direction = direction / direction.magnitude;
            foreach (Collider collider in Colliders())
            {
                collider.Bounds(out Vector3 min, out Vector3 max);
                if (Overlap(origin, origin, min, max, -0.00001f))
                {
                    continue;
                }
                float near = 0, far = maxDistance;
                for (int a = 0; a < 3 && near <= far; a++)
                {
                    float o = Rigidbody.Get(origin, a), d = Rigidbody.Get(direction, a);
                    float lo = Rigidbody.Get(min, a), hi = Rigidbody.Get(max, a);
                    if (Math.Abs(d) < 1e-8f)
                    {
                        if (o < lo || o > hi)
                        {
                            far = -1;
                        }
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { point = origin + direction * near, distance = near, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }

        internal static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, float depth)
        {
            return aMax.x - bMin.x > depth && bMax.x - aMin.x > depth
                && aMax.y - bMin.y > depth && bMax.y - aMin.y > depth
                && aMax.z - bMin.z > depth && bMax.z - aMin.z > depth;
        }

        internal static List<Collider> Colliders()
        {
            return UnityEngine.Object.FindObjectsOfType<Collider>().ToList();
        }

        internal static void Step(float dt)
        {
            List<Collider> colliders = Colliders();
            // A collider with a Rigidbody is never a solid, so moving bodies pass through each
            // other, unlike Unity, where they collide.
            List<Collider> solids = colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody>() == null).ToList();
            List<Collider> triggerBoxes = colliders.Where(c => c.isTrigger).ToList();
            foreach (Rigidbody body in UnityEngine.Object.FindObjectsOfType<Rigidbody>())
            {
                body.Step(dt, solids, triggerBoxes);
            }
        }
    }
}
