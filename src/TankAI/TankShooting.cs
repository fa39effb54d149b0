using UnityEngine;
using UnityEngine.UI;
using TankAI;
using ICSharpCode.SharpZipLib.Zip.Compression;
using PicaVoxel;

namespace TankAI
{
    /// <summary>
    /// Turns the turret toward a target, solves a ballistic launch angle for a fixed shell speed,
    /// and limits fire rate and ammunition per gun and magazine choice.
    /// </summary>
    public class TankShooting : MonoBehaviour
    {
        public Rigidbody[] m_Shells;                // Prefab Game's object for instantiating when tank fires.                
        public int m_PlayerNumber = 1;              
        [SerializeField] private Transform m_FireTransform;         // A child of the tank where the shells are spawned.
        [SerializeField] private Slider m_AimSlider;                // A child of the tank that displays the current launch force.
        [SerializeField] private AudioSource m_ShootingAudio;       // Shooting audio source.
        [SerializeField] private AudioClip m_ChargingClip;          // Audio that plays when each shot is charging up.
        [SerializeField] private AudioClip m_FireClip;              // Audio that plays when each shot is fired.
        private float m_CurrentLaunchForce = 20f;                     // The launch speed given to the shell.       
        [SerializeField] private float m_ShotDelay = 0.5f;                // The amount of time to wait until for next shooting.
        private Rigidbody m_Shell;                    // A local holder for Prefab Game's object
        private bool m_Reloading = false;

        /// <summary>
        /// These tables are indexed in parallel: gun value selects delay, speed, magazine size and
        /// shell prefab, so every gun table needs the same length as m_Shells.
        /// </summary>
        private readonly float[] shotDelays = { 0.2f, 0.3f, 0.4f, 0.5f };
        private readonly float[] launchForces = { 21f, 24f, 27f, 30f };
        private readonly int[] magazineSizes = { 40, 20, 15, 10 };
        /// <summary>
        /// Magazine factor scales the gun's magazine, e.g. gun 1 with magazine 3 gives (int)(20 *
        /// 1.3) = 26 rounds.
        /// </summary>
        private readonly float[] magazineFactors = { 1f, 1.1f, 1.2f, 1.3f };
        private readonly float[] turretSpeeds = { 1f, 1.1f, 1.2f, 1.3f };
        public Transform turret;
        protected float m_TurnSpeed = 180f;             // How fast the turret turns in degrees per second.
        private RectTransform aimRect;
        int shellIndex;
        float turretSpeed;
        public int roundsLeft;


        private void Awake()
        {
            aimRect = m_AimSlider.GetComponent<RectTransform>();
        }

        private void OnEnable()
        {

        }

        private void Start()
        {
            Reload();
        }

        /// <summary>
        /// Returns the signed yaw in degrees from the turret's forward axis to the target, measured
        /// in turret space; zero means straight ahead and positive means to the turret's right.
        /// </summary>
        public float TurretAngle(Vector3 target)
        {
            Vector3 angles = turret.InverseTransformPoint(target);
            float aimAngle = Mathf.Atan2(angles.x, angles.z) * Mathf.Rad2Deg;
            return aimAngle;
        }
        /// <summary>
        /// Applies the chosen gun, magazine and turret settings; indexes outside the table bounds
        /// throw.
        /// </summary>
        public void Reset(TankConfig tankConfig)
        {

            int gunIndex = tankConfig.gun.value;
            m_Shell = m_Shells[gunIndex];
            // The cast truncates toward zero, so fractional rounds are dropped.
            roundsLeft = (int)(magazineSizes[gunIndex] * magazineFactors[tankConfig.magazine.value]);
            m_ShotDelay = shotDelays[gunIndex];
            m_CurrentLaunchForce = launchForces[gunIndex];
            turretSpeed = turretSpeeds[tankConfig.turret.value];
            // Clears any pending reload lock so a fresh config can fire at once.
            m_Reloading = false;
            turret.rotation = Quaternion.identity;
        }


        /// <summary>
        /// Every call spends one round; once roundsLeft reaches zero no Reloaded callback is
        /// scheduled, so m_Reloading stays true and firing stops until Reset.
        /// </summary>
        private void Reload()
        {
            m_Reloading = true;
            roundsLeft -= 1;
            if (roundsLeft > 0)
            {
                // Invoke looks the method up by name, so renaming Reloaded breaks the reload
                // silently.
                Invoke("Reloaded", m_ShotDelay);
            }
        }
        public void Fire(Vector3 target)
        {
            // fire only once per reloading.
            if (!m_Reloading)
            {
                Reload();
                // The negation turns the upward launch angle into a Unity pitch, since a negative
                // X rotation tilts forward upward. When the target is out of range the solver
                // returns 0, so the barrel fires level.
                float angle = -CalculateProjectileFiringSolution(target, m_FireTransform.position, m_CurrentLaunchForce);
                Vector3 fireAngle = m_FireTransform.localRotation.eulerAngles;
                fireAngle.x = angle;
                m_FireTransform.localRotation = Quaternion.Euler(fireAngle);
                // Create an instance of the shell and store a reference to it's rigidbody.
                Rigidbody shellInstance = Instantiate(m_Shell, m_FireTransform.position, m_FireTransform.rotation) as Rigidbody;
                // Velocity is set directly, so shell mass does not change the muzzle speed.
                shellInstance.velocity = m_CurrentLaunchForce * m_FireTransform.forward;

                // Change the clip to the firing clip and play it.
                m_ShootingAudio.clip = m_FireClip;
                m_ShootingAudio.Play();
            }
        }
        private void Reloaded()
        {
            m_Reloading = false;

        }

        /// <summary>
        /// The input is clamped to -1..1 and scaled to degrees for this frame, e.g. 1 * 180 * 1.2 *
        /// 0.02 s = 4.32 degrees. The aim UI is turned by the same amount so it stays aligned with
        /// the turret.
        /// </summary>
        public  void Turn(float turn)
        {
            turn = Mathf.Clamp(turn, -1f, 1f);
            turn = turn * m_TurnSpeed * turretSpeed * Time.deltaTime;
            Quaternion turnRotation = Quaternion.Euler(0f, turn, 0f);
            turret.rotation *= turnRotation;
            aimRect.rotation *= Quaternion.Euler(0f, 0f, turn);
        }

        float CalculateProjectileFiringSolution(Vector3 targetPos, Vector3 barrelPos, float projectileSpeed)
        {
            // Values:
            //      barrelPos = the current position of the barrel on your tank
            //      target = the position of the target
            //      projectileSpeed = the muzzleVelocity

            // Calculate the height difference 
            // NOTE: this differs from the tutorial and is locked to the y-axis, while the tutorial approximates
            //          height as the distance between the points (which makes this system work when you're on inclines)
            float y = barrelPos.y - targetPos.y;
            // Calculate the distance to the target in the horizontal dimensions
            // This forumula is an approximation - it doesnt deal with the issue of rotation.
            float x = targetPos.x - barrelPos.x;
            float z = targetPos.z - barrelPos.z;
            // Horizontal range only; the height difference is handled separately as y.
            float r = Mathf.Sqrt((x * x) + (z * z));

            //
            // Solve Projectile Motion in 2D
            //
            
            float rSqr = r * r;
            float projectileSpeedSqr = projectileSpeed * projectileSpeed;

            // Gravity
            float g = Physics.gravity.y;
            // g is negative in Unity, so these products carry its sign.
            float gR = g * r;
            float gRSqr = g * rSqr;

            // Launch Angle calculations
            float argumentA = (y * projectileSpeedSqr); //e.g. height * speedSquared
            float argumentB_1 = (projectileSpeedSqr * projectileSpeedSqr); // pow(speedSquared,2)
            float argumentB_2 = (gRSqr + (2 * argumentA));

            // Check launch solution
            float argumentB = argumentB_1 - (g * argumentB_2);
            // A negative discriminant means the target is beyond reach at this speed; 0 is
            // returned instead of a NaN angle.
            if (argumentB < 0)
            {
                return 0f;
            }
            argumentB = Mathf.Sqrt(argumentB);

            // Solution (0) or Solution (1)
            bool highArcSolution = false;
            float solAngle = 0f;

            // We always take the low arc solution, the flatter and faster shot; the high arc
            // reaches the same point only after a much longer flight.
            // -gR is positive, so both give the elevation above the horizontal.
            if (highArcSolution)
            {
                // gR is zero when the target is directly above or below the barrel; the division
                // then yields an infinite argument and Atan returns plus or minus 90 degrees.
                solAngle = Mathf.Atan((projectileSpeedSqr + argumentB) / -gR);
            }
            else
            {
                solAngle = Mathf.Atan((projectileSpeedSqr - argumentB) / -gR);
            }

            // Angle is in radians() so convert to degrees
            solAngle *= Mathf.Rad2Deg;
            
            return solAngle; //for rotate X in unity Euler angle

        }

    }
}
