// Stand-in for the Unity engine: navigation, audio, animation, rendering and UI, kept as plain state.
using System.Linq;

namespace UnityEngine
{
    // Walks its object straight toward the destination at speed, only while it stands over the walkable
    // ground: the solid colliders without a rigidbody that the vehicles stand on. Off it, as on a spot off
    // the NavMesh, it does not move.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, angularSpeed = 120f;
        bool hasPath, stopped;
        Vector3 target, lastMove;

        public Vector3 destination { get { return target; } }
        public Vector3 velocity { get { return lastMove; } }
        public float remainingDistance { get { if (!hasPath) return 0f; Vector3 d = target - transform.position; d.y = 0f; return d.magnitude; } }
        /// <summary>
        /// Always returns true here, unlike Unity, which returns false when the destination cannot
        /// be requested.
        /// </summary>
        public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; return true; }
        public void Stop() { stopped = true; }
        public void Resume() { stopped = false; }

        internal static void StepAll(float dt)
        {
            Bounds[] ground = null;
            foreach (NavMeshAgent a in Object.FindObjectsOfType<NavMeshAgent>())
            {
                a.lastMove = Vector3.zero;
                // An agent that is disabled, stopped or without a path, or a step with no elapsed
                // time, keeps its zero velocity for this step.
                if (!a.enabled || a.stopped || !a.hasPath || dt <= 0f) continue;
                if (ground == null) ground = Physics.Ground(Physics.Live());
                Vector3 p = a.transform.position;
                // Stands on ground only when inside a collider's x-z footprint with that
                // collider's top no more than 0.1 above the agent's feet.
                if (!ground.Any(b => p.x >= b.min.x && p.x <= b.max.x && p.z >= b.min.z && p.z <= b.max.z && b.max.y <= p.y + 0.1f)) continue;
                Vector3 d = a.target - a.transform.position;
                d.y = 0f;
                float step = Mathf.Min(a.speed * dt, d.magnitude);
                if (step <= 1e-5f) continue;
                a.transform.position += d.normalized * step;
                a.transform.rotation = Quaternion.RotateTowards(a.transform.rotation, Quaternion.LookRotation(d), a.angularSpeed * dt);
                a.lastMove = d.normalized * (step / dt);
            }
        }
    }

    public struct NavMeshHit { public Vector3 position; }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        // The ground is one flat walkable plane: the point itself, put on the ground, is the answer.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // maxDistance and areaMask are ignored and the answer is always true, unlike Unity,
            // which returns false when no NavMesh point lies within maxDistance.
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0f, sourcePosition.z) };
            return true;
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float volume = 1f, spatialBlend;
        /// <summary>
        /// Play and PlayOneShot make no sound in this stub, unlike Unity's AudioSource.
        /// </summary>
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class Animator : Behaviour
    {
        public string playing;
        /// <summary>
        /// SetBool stores nothing in this stub, unlike Unity's Animator, which sets the parameter.
        /// </summary>
        public void SetBool(string name, bool value) { }
        public void PlayInFixedTime(string stateName) { playing = stateName; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        // A perspective ray through the screen point: the vertical field of view spans the screen height.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float half = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * half * aspect, (position.y / Screen.height * 2f - 1f) * half, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Sprite : Object { public Sprite(string name) { this.name = name; } }

    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Bounds bounds;
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) return;
            Vector3 lo = vertices.Aggregate(Vector3.Min), hi = vertices.Aggregate(Vector3.Max);
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    public class MeshFilter : Component { public Mesh sharedMesh; }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }

    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1f;
        [SerializeField] float m_Value;
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class Image : Behaviour { public Sprite sprite; }
    public class Outline : Behaviour { }
}
