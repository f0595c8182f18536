// Stands in for Unity's physics: box colliders, raycasts, and rigid bodies that fall, turn, land
// on solid boxes and touch triggers.
using System;
using System.Linq;

namespace UnityEngine {
    public enum ForceMode { Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionY = 4, FreezeRotation = 112 }

    public struct RaycastHit {
        public Collider collider { get; internal set; }
    }

    public abstract class Collider : Component {
        public bool isTrigger;
        internal abstract bool Cast(Vector3 origin, Vector3 direction, out float distance);
        internal abstract void Bounds(out Vector3 min, out Vector3 max);

        internal bool Overlaps(Collider other) {
            Bounds(out Vector3 a, out Vector3 b);
            other.Bounds(out Vector3 c, out Vector3 d);
            return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>Slab test in the box's own space; a ray that starts inside does not hit.</summary>
        internal override bool Cast(Vector3 origin, Vector3 direction, out float distance) {
            Vector3 o = transform.InverseTransformPoint(origin);
            Vector3 d = transform.InverseTransformPoint(origin + direction) - o;
            o -= center;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            float near = 0, far = float.MaxValue;
            distance = 0;
            if(Enumerable.Range(0, 3).All(i => MathF.Abs(os[i]) <= hs[i])) {
                return false;
            }
            for(int i = 0; i < 3; i++) {
                if(MathF.Abs(ds[i]) < 1e-9f) {
                    if(MathF.Abs(os[i]) > hs[i]) {
                        return false;
                    }
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                near = MathF.Max(near, MathF.Min(t1, t2));
                far = MathF.Min(far, MathF.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }

        internal override void Bounds(out Vector3 min, out Vector3 max) {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for(int i = 0; i < 8; i++) {
                Vector3 corner = new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f);
                System.Numerics.Vector3 p = transform.TransformPoint(center + Transform.Scale(size, corner));
                min = System.Numerics.Vector3.Min(min, p);
                max = System.Numerics.Vector3.Max(max, p);
            }
        }
    }

    public static class Physics {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) =>
            Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity);

        /// <summary>The nearest collider of an active object along the ray within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
            hitInfo = default;
            float best = maxDistance;
            foreach(Collider c in Object.FindObjectsOfType<Collider>()) {
                if(c.Cast(origin, direction.normalized, out float d) && d <= best) {
                    best = d;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        Vector3 angularVelocity;
        readonly System.Collections.Generic.HashSet<Collider> touching = new System.Collections.Generic.HashSet<Collider>();

        /// <summary>
        /// The mode is ignored and the torque goes straight into angular velocity, with no inertia.
        /// Unity's Impulse scales the change by the body's inertia.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += torque;

        /// <summary>One physics step: gravity, motion and turning, landing on solid boxes, and
        /// OnTriggerEnter to both sides when a trigger is first touched.</summary>
        internal void Step(float dt) {
            if(useGravity) {
                velocity += Physics.gravity * dt;
            }
            Vector3 move = velocity * dt;
            if((constraints & RigidbodyConstraints.FreezePositionY) != 0) {
                move.y = 0;
            }
            transform.position += move;
            if((constraints & RigidbodyConstraints.FreezeRotation) == 0) {
                float degrees = MathF.Sqrt(angularVelocity.sqrMagnitude) * dt * 180 / MathF.PI;
                transform.rotation = Quaternion.AngleAxis(degrees, angularVelocity) * transform.rotation;
            }
            foreach(Collider mine in gameObject.components.OfType<Collider>().ToArray()) {
                foreach(Collider other in Object.FindObjectsOfType<Collider>().Where(c => !c.transform.IsChildOf(transform))) {
                    bool overlaps = mine.Overlaps(other);
                    // A solid overlap is settled only by lifting this body onto the other box's
                    // top and ending downward speed, even for a side contact; Unity pushes bodies
                    // apart along the contact.
                    if(overlaps && !other.isTrigger) {
                        mine.Bounds(out Vector3 low, out _);
                        other.Bounds(out _, out Vector3 top);
                        transform.position += new Vector3(0, top.y - low.y, 0);
                        velocity.y = MathF.Max(velocity.y, 0);
                    }
                    else if(overlaps && touching.Add(other)) {
                        Tell(gameObject, other);
                        Tell(other.gameObject, mine);
                    }
                    else if(!overlaps) {
                        touching.Remove(other);
                    }
                }
            }
        }

        static void Tell(GameObject target, Collider other) {
            foreach(MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToArray()) {
                script.Call("OnTriggerEnter", other);
            }
        }
    }
}
