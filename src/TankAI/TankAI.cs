using UnityEngine;

namespace TankAI
{
    /// <summary>
    /// Base of the AI personalities: finds enemies, checks sight, aims and fires through TankShooting
    /// and moves through the NavMeshAgent. While the tank is dead or not active (crushed or parked), it
    /// neither turns its turret, fires nor resumes its agent.
    /// </summary>
    public abstract class TankAI : MonoBehaviour
    {
        public string tankName;
        public Vector3 target;
        public Vector3 moveTo;
        public static readonly Vector3 noTarget = new Vector3(0f, -10000f, 0f);
        public float wanderRange = 15f;

        protected TankShooting shooting;
        protected NavMeshAgent agent;
        VoxelDamageManager damage;

        protected abstract void SetName();
        public abstract TankConfig tankConfig { get; }

        void Start()
        {
            SetName();
            shooting = GetComponent<TankShooting>();
            shooting.Reset(tankConfig);
            agent = GetComponent<NavMeshAgent>();
            damage = GetComponent<VoxelDamageManager>();
        }

        bool acting
        {
            get { return damage.isActive && !damage.isDead; }
        }

        /// <summary>
        /// The player's vehicle and the other active AI tanks count, unless their damage manager is dead.
        /// </summary>
        protected Vector3 GetNearestEnemy()
        {
            Vector3 nearest = noTarget;
            float best = float.MaxValue;
            GameObject player = GameManager.I.playerObject;
            if (player != null && !player.GetComponent<VoxelDamageManager>().isDead)
            {
                nearest = player.transform.position;
                best = (nearest - transform.position).sqrMagnitude;
            }
            if (TankArenaManager.Instance != null)
            {
                foreach (Transform t in TankArenaManager.Instance.activeAiTransforms)
                {
                    VoxelDamageManager vdm = t.GetComponent<VoxelDamageManager>();
                    float d = (t.position - transform.position).sqrMagnitude;
                    if (t != transform && vdm.isActive && !vdm.isDead && d < best)
                    {
                        best = d;
                        nearest = t.position;
                    }
                }
            }
            return nearest;
        }

        /// <summary>
        /// True when a ray from the turret meets nothing, or first meets the collider around pos.
        /// </summary>
        protected bool LOS(Vector3 pos)
        {
            Vector3 from = shooting.turret.position;
            float distance = (pos - from).magnitude;
            RaycastHit hit;
            if (!Physics.Raycast(from, pos - from, out hit, distance))
            {
                return true;
            }
            return hit.collider.bounds.Contains(pos);
        }

        protected void Shoot(Vector3 pos)
        {
            if (!acting)
            {
                return;
            }
            float angle = shooting.TurretAngle(pos);
            shooting.Turn(angle);
            if (Mathf.Abs(angle) < 5f)
            {
                shooting.Fire(pos);
            }
        }

        protected bool SetDestination(Vector3 pos)
        {
            return agent.SetDestination(pos);
        }

        protected void Stop()
        {
            agent.Stop();
        }

        protected void Resume()
        {
            if (acting)
            {
                agent.Resume();
            }
        }

        protected float remainingDistance
        {
            get { return agent.remainingDistance; }
        }

        protected float velocitySqr
        {
            get { return agent.velocity.sqrMagnitude; }
        }

        protected bool RandomMove(out Vector3 pos)
        {
            Vector3 random = transform.position + Random.insideUnitSphere * wanderRange;
            NavMeshHit hit;
            bool found = NavMesh.SamplePosition(random, out hit, wanderRange, NavMesh.AllAreas);
            pos = hit.position;
            return found;
        }
    }
}
