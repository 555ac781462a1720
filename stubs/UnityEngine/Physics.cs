// Stand-in for the game engine's (UnityEngine's) physics: plain bodies that move by their
// velocities (no gravity, no collision response), joints that hold them together, hinge motors that turn wheels and carry the
// body they join along the ground, box-shaped overlap contacts with their messages, ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32 }

    public class Rigidbody : Component
    {
        Vector3 linear, angular;
        internal bool sleeping;
        public float mass = 1;
        public bool isKinematic;
        public Vector3 centerOfMass;
        public RigidbodyConstraints constraints;

        public Vector3 velocity { get => linear; set { linear = value; if (value != Vector3.zero) sleeping = false; } }
        public Vector3 angularVelocity { get => angular; set { angular = value; if (value != Vector3.zero) sleeping = false; } }

        public void Sleep()
        {
            sleeping = true;
            linear = angular = Vector3.zero;
        }

        public void WakeUp() => sleeping = false;
        public bool IsSleeping() => sleeping;

        Vector3 Change(Vector3 f, ForceMode mode) =>
            mode == ForceMode.Force ? f * Time.deltaTime / mass
            : mode == ForceMode.Acceleration ? f * Time.deltaTime
            : mode == ForceMode.Impulse ? f / mass : f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            linear += Change(force, mode);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);
        /// <summary>
        /// The position is ignored, so no torque is added, whereas Unity also turns the body about
        /// its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            angular += Change(transform.rotation * torque, mode);
        }

        // Away from the centre, weaker with distance, nothing past the radius.
        public void AddExplosionForce(float force, Vector3 position, float radius)
        {
            Vector3 away = transform.position - position;
            float distance = away.magnitude;
            if (distance > radius) return;
            AddForce((distance > 0 ? away / distance : Vector3.up) * force * (1 - distance / radius));
        }

        /// <summary>
        /// The position is set at once, whereas Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal abstract Vector3 Center { get; }
        internal abstract Vector3 HalfSize { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center => transform.TransformPoint(center);
        /// <summary>
        /// The box stays aligned to the world axes whatever the object's rotation, whereas Unity's
        /// box turns with its transform.
        /// </summary>
        internal override Vector3 HalfSize
        {
            get { Vector3 s = Vector3.Scale(size, transform.lossyScale) / 2; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 Center => transform.TransformPoint(center);
        /// <summary>
        /// The sphere counts as a cube of side twice its radius, and its radius is not scaled by
        /// the transform, unlike Unity.
        /// </summary>
        internal override Vector3 HalfSize => Vector3.one * radius;
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; internal set; }
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>
        /// A name that is not yet known is added and its new index returned, whereas Unity returns
        /// -1 for a layer that is not defined.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }
    }

    public struct JointSpring
    {
        public float spring, damper, targetPosition;
    }

    public struct JointLimits
    {
        public float min, max;
    }

    public struct JointMotor
    {
        public float targetVelocity, force;
    }

    [RequireComponent(typeof(Rigidbody))]
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        /// <summary>
        /// Step never reads breakForce, so joints never break here, unlike Unity.
        /// </summary>
        public float breakForce = Mathf.Infinity;
    }

    public class FixedJoint : Joint { }

    public class HingeJoint : Joint
    {
        JointMotor jointMotor;
        public Vector3 axis = Vector3.right;
        /// <summary>
        /// Step reads only the motor, so spring and limits have no effect here, unlike Unity.
        /// </summary>
        public JointSpring spring;
        public bool useSpring;
        public JointLimits limits;
        public bool useLimits;
        public bool useMotor;

        // Setting the motor wakes the body, as a force would.
        public JointMotor motor { get => jointMotor; set { jointMotor = value; rigidbody.WakeUp(); } }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<Collider, Vector3> lastCenter = new Dictionary<Collider, Vector3>();

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
            lastCenter.Clear();
        }

        public static void IgnoreCollision(Collider a, Collider b)
        {
            ignored.Add((a, b));
            ignored.Add((b, a));
        }

        static bool Moves(Rigidbody b) => !b.sleeping && !b.isKinematic;

        internal static void Step(float dt)
        {
            Rigidbody[] bodies = Engine.Live(typeof(Rigidbody)).Cast<Rigidbody>().ToArray();
            var carried = new Dictionary<Rigidbody, List<Vector3>>();
            foreach (Rigidbody b in bodies.Where(Moves))
            {
                HingeJoint hinge = b.hingeJoint;
                if (hinge == null || !hinge.useMotor) continue;
                // The hinge's motor turns its body toward the target speed, as fast as its force allows.
                Vector3 axis = b.transform.TransformDirection(hinge.axis).normalized;
                float spin = Vector3.Dot(b.angularVelocity, axis), target = hinge.motor.targetVelocity * Mathf.Deg2Rad;
                float reach = hinge.motor.force / b.mass * dt;
                float next = Math.Abs(target - spin) <= reach ? target : spin + Math.Sign(target - spin) * reach;
                b.angularVelocity += (next - spin) * axis;
                // A motored wheel carries the body it is joined to at its rim speed.
                var wheel = b.GetComponent<SphereCollider>();
                if (wheel != null && hinge.connectedBody != null)
                {
                    if (!carried.ContainsKey(hinge.connectedBody)) carried[hinge.connectedBody] = new List<Vector3>();
                    carried[hinge.connectedBody].Add(Vector3.Cross(axis, Vector3.up) * next * wheel.radius);
                }
            }
            foreach (var kv in carried)
                kv.Key.velocity = kv.Value.Aggregate(Vector3.zero, (s, v) => s + v) / kv.Value.Count;
            foreach (Rigidbody b in bodies.Where(Moves))
            {
                Vector3 v = b.velocity, w = b.angularVelocity;
                if ((b.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                if ((b.constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
                if ((b.constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
                b.velocity = v;
                b.angularVelocity = w;
                // A joint holds its body to the body it joins: only a hinge lets it turn.
                Joint joint = b.gameObject.components.OfType<Joint>().FirstOrDefault(j => j.connectedBody != null);
                if (joint == null) b.transform.position += v * dt;
                if (w.magnitude > 0 && (joint == null || joint is HingeJoint)) b.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * b.transform.rotation;
            }
            Contacts(dt);
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.Center - b.Center, h = a.HalfSize + b.HalfSize;
            return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z;
        }

        static bool Joined(Rigidbody a, Rigidbody b) =>
            a.gameObject.components.OfType<Joint>().Any(j => j.connectedBody == b) || b.gameObject.components.OfType<Joint>().Any(j => j.connectedBody == a);

        // Colliders of active objects that begin to overlap get their enter message, then stay
        // messages each frame while they overlap; triggers get OnTriggerEnter only.
        static void Contacts(float dt)
        {
            Collider[] colliders = Engine.Live(typeof(Collider)).Cast<Collider>().ToArray();
            var velocity = new Dictionary<Collider, Vector3>();
            foreach (Collider c in colliders)
            {
                Vector3 center = c.Center;
                velocity[c] = lastCenter.TryGetValue(c, out Vector3 last) ? (center - last) / dt : Vector3.zero;
                lastCenter[c] = center;
            }
            var now = new HashSet<(Collider, Collider)>();
            var messages = new List<(Collider, string, object)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb || ignored.Contains((a, b)) || !Overlap(a, b)) continue;
                    if (ra != null && rb != null && Joined(ra, rb)) continue;
                    now.Add((a, b));
                    bool enter = !touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (!enter) continue;
                        messages.Add((a, "OnTriggerEnter", b));
                        messages.Add((b, "OnTriggerEnter", a));
                        continue;
                    }
                    string message = enter ? "OnCollisionEnter" : "OnCollisionStay";
                    messages.Add((a, message, new Collision { relativeVelocity = velocity[a] - velocity[b], gameObject = b.gameObject }));
                    messages.Add((b, message, new Collision { relativeVelocity = velocity[b] - velocity[a], gameObject = a.gameObject }));
                }
            // No OnCollisionExit or OnTriggerExit is sent when a pair stops overlapping, unlike
            // Unity.
            touching = now;
            foreach (var (c, message, arg) in messages)
            {
                if (c.destroyed || !c.gameObject.activeInHierarchy) continue;
                Engine.Broadcast(c.gameObject, message, arg);
                Rigidbody body = c.attachedRigidbody;
                if (body != null && body.gameObject != c.gameObject) Engine.Broadcast(body.gameObject, message, arg);
            }
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Engine.Live(typeof(Collider)).Cast<Collider>().Where(c =>
            {
                Vector3 d = c.Center - position, h = c.HalfSize;
                var nearest = new Vector3(Math.Max(Math.Abs(d.x) - h.x, 0), Math.Max(Math.Abs(d.y) - h.y, 0), Math.Max(Math.Abs(d.z) - h.z, 0));
                return nearest.magnitude <= radius;
            }).ToArray();

        /// <summary>
        /// A ray that starts inside a box hits it at distance 0, whereas Unity skips colliders that
        /// contain the ray's origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = Mathf.Infinity };
            foreach (Collider c in Engine.Live(typeof(Collider)).Cast<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                float near = 0, far = Mathf.Infinity;
                Vector3 center = c.Center, half = c.HalfSize;
                for (int k = 0; k < 3 && near <= far; k++)
                {
                    float o = ray.origin[k] - center[k], d = ray.direction[k];
                    if (Math.Abs(d) < 1e-9f)
                    {
                        if (Math.Abs(o) > half[k]) near = Mathf.Infinity;
                        continue;
                    }
                    float t1 = (-half[k] - o) / d, t2 = (half[k] - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near <= maxDistance && near < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = near };
            }
            return hitInfo.collider != null;
        }
    }
}
