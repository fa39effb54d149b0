// Stand-in for the Unity engine: plain physics. Rigidbodies move each fixed step under gravity, drag
// and forces; colliders are world-space boxes; a new overlap raises OnTriggerEnter or OnCollisionEnter
// (and solid bodies are pushed apart); raycasts hit the nearest box.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Contains(Vector3 p) { Vector3 a = min, b = max; return p.x >= a.x && p.y >= a.y && p.z >= a.z && p.x <= b.x && p.y <= b.y && p.z <= b.z; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
        public bool useGravity = true, isKinematic, freezeRotation;
        public RigidbodyInterpolation interpolation;

        /// <summary>
        /// The velocity changes at once here, whereas Unity gathers added forces and applies them
        /// during the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Scaled(force, mode); }
        public void AddRelativeForce(float x, float y, float z, ForceMode mode) { AddForce(transform.rotation * new Vector3(x, y, z), mode); }
        /// <summary>
        /// The torque changes angular velocity the way a force changes velocity, through mass
        /// alone, whereas Unity divides torque by the body's inertia tensor.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += Scaled(transform.rotation * torque, mode);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
        // Full force at the centre, falling linearly to none at the radius; the direction is taken from
        // a point upwardsModifier below the explosion.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 centre = transform.position;
            float distance = (centre - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            Vector3 dir = (centre - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
            if (dir == Vector3.zero) dir = Vector3.up;
            AddForce(dir * (explosionRadius > 0f ? explosionForce * (1f - distance / explosionRadius) : explosionForce), mode);
        }

        Vector3 Scaled(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return Vector3.zero;
            switch (mode)
            {
                case ForceMode.Force: return f / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / mass;
                default: return f;
            }
        }

        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            transform.position += velocity * dt;
            if (freezeRotation) return;
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            float w = angularVelocity.magnitude;
            if (w > 1e-4f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }
        // The world-space box around the rotated local box.
        public Bounds bounds
        {
            get
            {
                Bounds b = LocalBox;
                Vector3 e = b.extents, lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(b.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
                    lo = Vector3.Min(lo, p); hi = Vector3.Max(hi, p);
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override Bounds LocalBox { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); } }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = new Vector3(0f, 1f, 0f);
        public float radius = 0.5f, height = 2f;
        /// <summary>
        /// The controller is treated as a box here, two radii wide and as tall as height, not the
        /// capsule Unity uses; with the defaults it spans local y 0 to 2.
        /// </summary>
        internal override Bounds LocalBox { get { return new Bounds(center, new Vector3(radius * 2f, height, radius * 2f)); } }
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    // Wheels make no contacts here; the vehicle stand-in drives the body.
    public class WheelCollider : Collider
    {
        public float steerAngle, radius = 0.4f;
        public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { stiffness = 1f };
    }

    public struct ContactPoint { public Vector3 point; }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        internal static List<Collider> Live()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject g in Engine.SceneObjects())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is Collider && !(c is WheelCollider) && ((Collider)c).enabled) list.Add((Collider)c);
            return list;
        }

        internal static void Step(float dt)
        {
            List<Collider> cs = Live();
            // The bottom of each moving solid collider before the step, for Land.
            Dictionary<Collider, float> bottoms = cs.Where(c => !c.isTrigger && c.attachedRigidbody != null && !c.attachedRigidbody.isKinematic).ToDictionary(c => c, c => c.bounds.min.y);
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) rb.Integrate(dt);
            Rigidbody[] rbs = cs.Select(c => c.attachedRigidbody).ToArray();
            Bounds[] bs = cs.Select(c => c.bounds).ToArray();
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Collider a = cs[i], b = cs[j];
                    if (rbs[i] == rbs[j] && (rbs[i] != null || a.transform.root == b.transform.root)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool bodyA = rbs[i] != null || a is CharacterController, bodyB = rbs[j] != null || b is CharacterController;
                    bool dynA = rbs[i] != null && !rbs[i].isKinematic, dynB = rbs[j] != null && !rbs[j].isKinematic;
                    if (trigger ? !(bodyA || bodyB) : !(dynA || dynB)) continue;
                    Vector3 overlap = Vector3.Min(bs[i].max, bs[j].max) - Vector3.Max(bs[i].min, bs[j].min);
                    if (overlap.x < -0.01f || overlap.y < -0.01f || overlap.z < -0.01f) continue;
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
                    now.Add(pair);
                    if (!trigger && overlap.x > 0f && overlap.y > 0f && overlap.z > 0f)
                        Separate(bs[i], bs[j], overlap, dynA ? rbs[i] : null, dynB ? rbs[j] : null);
                    // Only the Enter messages are raised. Unlike Unity, a pair that stays in
                    // contact gets no Stay message, and a pair that comes apart gets no Exit
                    // message.
                    if (touching.Contains(pair)) continue;
                    // The one contact point is the centre of the overlap box, where Unity reports
                    // the contact points found on the colliders' shapes.
                    Vector3 point = (Vector3.Max(bs[i].min, bs[j].min) + Vector3.Min(bs[i].max, bs[j].max)) * 0.5f;
                    string message = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
                    Notify(a, trigger ? (object)b : new Collision { collider = b, contacts = new[] { new ContactPoint { point = point } } }, message);
                    Notify(b, trigger ? (object)a : new Collision { collider = a, contacts = new[] { new ContactPoint { point = point } } }, message);
                }
            touching = now;
            Land(cs, bottoms);
        }

        // A moving collider that was on or above a solid box without a rigidbody (the floor) before the
        // step and sank into or through it, however hard it was pushed, comes out on its top.
        static void Land(List<Collider> cs, Dictionary<Collider, float> bottoms)
        {
            Bounds[] ground = Ground(cs);
            foreach (KeyValuePair<Collider, float> moving in bottoms)
                foreach (Bounds top in ground)
                {
                    Bounds b = moving.Key.bounds;
                    if (moving.Value < top.max.y - 0.05f || b.min.y >= top.max.y) continue;
                    if (b.max.x <= top.min.x || b.min.x >= top.max.x || b.max.z <= top.min.z || b.min.z >= top.max.z) continue;
                    Rigidbody rb = moving.Key.attachedRigidbody;
                    rb.transform.position += Vector3.up * (top.max.y - b.min.y);
                    if (rb.velocity.y < 0f) rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
                }
        }

        // The ground: the solid colliders without a rigidbody, which the vehicles stand on.
        internal static Bounds[] Ground(IEnumerable<Collider> cs)
        {
            return cs.Where(c => !c.isTrigger && c.attachedRigidbody == null).Select(c => c.bounds).ToArray();
        }

        static void Notify(Collider c, object arg, string message)
        {
            if (c.destroyed) return;
            c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // Pushes the moving bodies apart along the axis of least overlap and stops their approach.
        static void Separate(Bounds a, Bounds b, Vector3 overlap, Rigidbody ra, Rigidbody rb)
        {
            int axis = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
            Vector3 n = Vector3.zero;
            n[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
            float shareA = ra == null ? 0f : (rb == null ? 1f : rb.mass / (ra.mass + rb.mass));
            if (ra != null) ra.transform.position += n * overlap[axis] * shareA;
            if (rb != null) rb.transform.position -= n * overlap[axis] * (1f - shareA);
            if (ra != null && rb != null)
            {
                float va = Vector3.Dot(ra.velocity, n), vb = Vector3.Dot(rb.velocity, n);
                if (va - vb >= 0f) return;
                float common = (va * ra.mass + vb * rb.mass) / (ra.mass + rb.mass);
                ra.velocity += n * (common - va);
                rb.velocity += n * (common - vb);
            }
            else if (ra != null && Vector3.Dot(ra.velocity, n) < 0f) ra.velocity -= n * Vector3.Dot(ra.velocity, n);
            else if (rb != null && Vector3.Dot(rb.velocity, n) > 0f) rb.velocity -= n * Vector3.Dot(rb.velocity, n);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers); }
        // The nearest box that the ray enters within maxDistance; boxes around the origin are not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (Collider c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                if (b.Contains(ray.origin)) continue;
                float tmin = 0f, tmax = maxDistance;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    float o = ray.origin[k], d = ray.direction[k];
                    if (Mathf.Abs(d) < 1e-8f) { miss = o < b.min[k] || o > b.max[k]; continue; }
                    float t1 = (b.min[k] - o) / d, t2 = (b.max[k] - o) / d;
                    tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                    tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
                    miss = tmin > tmax;
                }
                if (!miss && tmin < hitInfo.distance) hitInfo = new RaycastHit { collider = c, distance = tmin, point = ray.GetPoint(tmin) };
            }
            return hitInfo.collider != null;
        }
    }
}
