/*
 * Aims a turret body and its gun at a target and fires at it. Start caches components, reads this
 * tank's role from its root tag and, outside menu scenes, repeats a target search every 2 seconds:
 * player turrets look for the nearest live opponent, AI turrets look for the player. In auto mode
 * Update yaws the turret, pitches the gun toward the target and lets AI turrets fire when their
 * barrel ray hits the player. With no target, Update swings both parts back to their rest
 * rotations. FixedUpdate, Update and the EndFiring coroutine share the isCooling, isFiring and
 * timer flags that pace the shots.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Turret_CS : MonoBehaviour
{

    /// <summary>
    /// Lerp rate per second for look input; with Smooth 10 and a 0.02 s frame, lookAt moves 20% of
    /// the remaining gap toward the input each frame.
    /// </summary>
    private float Smooth = 10f;
    public float LookSensitivity = 2f;
    public float ShootSensitivity = 1f;

    [Header("Manual FPS/3rd Settings")]
    public bool isFps = false;
    public TA_Input tankInput;
    public GameObject mainCam;
    public GameObject uiCam;
    public GameObject uiCanvas;

    [Header("Manual Settings")]
    private bool isManual;
    private bool useRayCastShot;
    [Range(-5, -90)]
    public float minimumY = -60f;
    [Range(30, 90)]
    public float maximumY = 60f;
    public LayerMask layerMask;

    private FP_Input playerInput;
    private float InputX;
    private float InputY;
    private Vector2 lookAt;
    private float sensitivity;
    /// <summary>
    /// Accumulated gun pitch in degrees, kept within [minimumY, maximumY] and applied negated to
    /// the gun's local x angle.
    /// </summary>
    public float rotationY;

    public GameObject crosshair;

    public bool isResetting = false;

    [Header("Auto Settings")]
    public bool isLaser = false;
    public Transform target;
    public Transform gun;
    public float turretDegreesPerSecond = 45f;
    public float gunDegreesPerSecond = 45f;
    public float maxGunAngle = 45f;

    /// <summary>
    /// Cooldown length in seconds; Update counts timer up to this value before clearing isCooling.
    /// </summary>
    public float timerLimit = 1f;
    public float laserShotDuration = 1.5f;
    /// <summary>
    /// Serves both as the length of the barrel raycasts and, squared, as the search radius, since
    /// the searches compare squared distances (40 gives 1600).
    /// </summary>
    public float maxTargetingDistance = 40f;

    private Quaternion qTurret;
    private Quaternion qGun;
    /// <summary>
    /// qGunStart is the reference for the maxGunAngle limit, while the two caches below are the
    /// rest poses the turret returns to without a target.
    /// </summary>
    private Quaternion qGunStart;
    private Quaternion qGunCache;
    private Quaternion qTurretCache;
    private Transform trans;

    private ArenaEndlessManager aem;
    private VoxelArenaManager vam;
    private VoxelDamageManager vdm;
    /// <summary>
    /// Shared by the cooldown count and the no-target branch, which both advance it and clear
    /// isCooling at timerLimit.
    /// </summary>
    public float timer;
    public bool isCooling;
    bool isFiring;
    public bool finishedCooling;

    private PlayerHandler ph;
    private GameObject crossHair;
    public float currentTargetDistance;
    public bool isPlayer = true;
    public bool canSeek = true;
    private GameObject playerObject;

    //Ai only
    private csGun aiGun;
    private csLaserFireController aiLaser;
    private TankShellFire tsf;
    private RaycastHit hit;
    private string hitTag;
    private string isItSpecial;
    /// <summary>
    /// Random offset added to the AI gun's local aim vector, redrawn on every player search.
    /// </summary>
    private Vector3 aiAimOffset;
    private int sceneIndex;

    // Use this for initialization
    void Start()
    {
        timer = 0f;
        isCooling = false;
        trans = this.transform;
        // gun must be assigned before Start runs, because this line and the rest-pose caches read
        // it.
        qGunStart = this.gun.transform.localRotation;
        vdm = trans.root.GetComponent<VoxelDamageManager>();
        if (ph == null)
        {
            ph = trans.root.GetComponent<PlayerHandler>();
        }


        // The root's tag overrides whatever isPlayer was set to in the inspector.
        if (trans.root.tag == "Player")
        {
            isPlayer = true;
        }
        else
        {
            isPlayer = false;
        }

        // The flag is read under the key prefix from PlayersList; only the value "No" changes
        // anything, raising the turn rates below.
        isItSpecial = PlayerPrefs.GetString(PlayersList.Instance.getPrefsPrefix() + "isSpecial");

        Scene currentScene = SceneManager.GetActiveScene();
        // Build indices 0 and 1 count as menus, matching the early return in Update.
        if (currentScene.buildIndex > 1)
        {
            vam = ALRORIOSingleton<SimulatorManager>.I.GetComponent<VoxelArenaManager>();
            playerObject = ALRORIOSingleton<GameManager>.I.playerObject;
            if (!isFps)
            {
                // Among the "Turret" child's children, the one tagged "TurretUpper" supplies the
                // weapon, a csGun or a csLaserFireController depending on isLaser.
                Transform turCache = this.gameObject.transform.FindChild("Turret");
                foreach (Transform child in turCache)
                {
                    ///Standard weapon code///
                    if (!isLaser)
                    {
                        if ((child.tag == "TurretUpper") && (!isLaser))
                        {
                            aiGun = child.gameObject.GetComponent<csGun>();
                        }
                    }
                    else
                    {
                        if ((child.tag == "TurretUpper") && (isLaser))
                        {
                            aiLaser = child.gameObject.GetComponent<csLaserFireController>();
                        }
                    }
                    ///End standard weapon code////
                }

            }

            // The first search runs after 2 s and repeats every 2 s, so a target can be up to 2 s
            // out of date.
            if (isPlayer)
            {
                InvokeRepeating("FindClosestTarget", 2, 2);
            }
            else
            {
                InvokeRepeating("FindPlayerTarget", 2, 2);
            }
        }

        // Rest poses are taken at Start; the no-target branch in Update rotates back toward them.
        qGunCache = this.gun.transform.localRotation;
        qTurretCache = this.trans.localRotation;

        if (isItSpecial == "No")
        {
            // At 270 degrees per second a full turn takes about 1.33 s, against 8 s at the default
            // 45.
            turretDegreesPerSecond = 270f;
            gunDegreesPerSecond = 270f;
        }

        //Tank Specific
        if (TankArenaManager.Instance != null)
        {
            if (isPlayer)
            {
                TankArenaManager.Instance.tankTurret = this;
            }

            // An AI tank receives this turret so its own code can refer to it.
            if (transform.root.GetComponent<SAICSmartAICar>() != null)
            {
                if (transform.root.GetComponent<SAICSmartAICar>().isTank)
                {
                    transform.root.GetComponent<SAICSmartAICar>().SetTankTurret(this);
                }
            }

            if (isManual)
            {
                playerInput.mobileInputs.lookPad = TankArenaManager.Instance.lookPad;
            }
        }

        // Both the FixedUpdate shot and AI firing in a tank arena go through this TankShellFire.
        tsf = gameObject.GetComponent<TankShellFire>();
        sceneIndex = SceneManager.GetActiveScene().buildIndex;
    }

    void FixedUpdate()
    {
        // Casts along the barrel against layerMask every physics step; any hit collider tagged
        // "Chasis" fires a shell while not cooling, for player and AI turrets alike.
        Ray ray = new Ray(this.gun.position, this.gun.transform.forward);

        if (Physics.Raycast(ray, out hit, maxTargetingDistance, layerMask))
        {
            GameObject objCache = hit.collider.gameObject;
            if (objCache.tag == "Chasis" && !isCooling)
            {
                //Shoot The Sucker!
                tsf.FireProjectile();

                // Setting isCooling starts the cooldown that Update counts off before this branch
                // can fire again.
                isCooling = true;
            }
        }
    }

    void Update()
    {
        if (sceneIndex <= 1) return; //cease all operations if on menu.

        if (isManual)
        {
            // Desktop mouse axes are scaled by 10, while mobile input sums the look pad and shot
            // pad values.
            bool isMobile = playerInput.UseMobileInput;
            if (!isMobile)
            {
                InputX = Input.GetAxis("Mouse X") * 10;
                InputY = Input.GetAxis("Mouse Y") * 10;
            }
            else
            {
                InputX = playerInput.LookInput().x + playerInput.ShotInput().x;
                InputY = playerInput.LookInput().y + playerInput.ShotInput().y;
            }

            if (InputX != 0f || InputY != 0f)
            {
                // Aiming slows while shooting: with the defaults the factor is 1/10 instead of
                // 2/10 per unit of lookAt.
                sensitivity = playerInput.Shoot() ? ShootSensitivity : LookSensitivity;
                lookAt.x = Mathf.Lerp(lookAt.x, InputX, Smooth * Time.deltaTime);
                lookAt.y = Mathf.Lerp(lookAt.y, InputY, Smooth * Time.deltaTime);

                Debug.DrawRay(gun.position, gun.transform.forward * maxTargetingDistance);

                // Yaw about the turret's own y axis; lookAt.x of 5 at sensitivity 2 turns it 1
                // degree that frame.
                trans.Rotate(0, (lookAt.x * (sensitivity / 10)), 0);
                rotationY += lookAt.y * (sensitivity / 10);
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                // Pitch is negated because a positive local x angle tips the barrel downward.
                gun.localEulerAngles = new Vector3(-rotationY, gun.localEulerAngles.y, 0);
            }
        }

        if (isCooling)
        {
            timer += Time.deltaTime;
            if (timer >= timerLimit)
            {
                timer = 0f;
                isCooling = false;
            }
        }

        if (!isManual && !isFps)
        {
            if (target)
            {
                // If this tank's damage manager is inactive or dead, an AI turret drops its target
                // and skips the rest of this frame, while a player turret keeps aiming.
                if (!vdm.isActive || vdm.isDead)
                {
                    if (!isPlayer)
                    {
                        target = null;
                        return;
                    }
                }
                Debug.DrawRay(gun.position, gun.transform.forward * maxTargetingDistance);

                // targetHeight is the target's height along the turret's up axis; subtracting it
                // projects the target onto the turret plane so the turret only yaws.
                float targetHeight = Vector3.Dot(trans.up, target.position - trans.position);
                Vector3 flatTarget = target.position - (trans.up * targetHeight);
                // Using the turret's up axis keeps the look rotation level with the turret base.
                qTurret = Quaternion.LookRotation(flatTarget - trans.position, transform.up);

                trans.rotation = Quaternion.RotateTowards(transform.rotation, qTurret, turretDegreesPerSecond * Time.deltaTime);
                // The gun pitch is built in local space from targetHeight and flat distance, so the
                // gun only pitches.
                Vector3 gunAim = new Vector3(0f, targetHeight, (flatTarget - transform.position).magnitude);
                // The AI offset is added to the local aim vector, so it shifts the pitch; the yaw
                // above is unaffected.
                if (!isPlayer) gunAim = gunAim + aiAimOffset;
                qGun = Quaternion.LookRotation(gunAim);
                // The gun moves only while the wanted pitch lies within maxGunAngle of qGunStart;
                // with 45, a target 50 degrees up leaves the gun where it is.
                if (Quaternion.Angle(this.qGunStart, this.qGun) <= this.maxGunAngle)
                {
                    gun.localRotation = Quaternion.RotateTowards(gun.localRotation, qGun, gunDegreesPerSecond * Time.deltaTime);
                }




                // AI firing also needs this tank active and a game in progress.
                if (vdm.isActive && ALRORIOSingleton<GameManager>.I.inGame)
                {
                    if (!isPlayer)
                    {
                        // This ray uses no layer mask; the root tag of the first hit is stored,
                        // and a root not tagged "Player" ends Update for this frame.
                        if (Physics.Raycast(this.gun.transform.position, gun.transform.forward, out hit, maxTargetingDistance))
                        {

                            hitTag = hit.collider.gameObject.transform.root.tag;

                            if (hit.collider.transform.root.tag != "Player")
                            {
                                //CANCEL ALL, ITS NOT A PLAYER!
                                return;
                            }
                        }

                        // When the ray misses, hitTag still holds the root tag from the last hit,
                        // so this test uses that stored value.
                        if (hitTag != "MapFloor")
                        {
                            if (!vdm.isDead && vdm.isActive)
                            {
                                // isFiring blocks new shots while EndFiring runs, for example
                                // while the laser is on; isCooling blocks them during the
                                // cooldown.
                                if (!isCooling && !isFiring)
                                {
                                    if (!isLaser)
                                    {
                                        // FIRE NON LASER SHOT
                                        if (TankArenaManager.Instance != null)
                                        {
                                            // Tank arenas fire a shell through TankShellFire;
                                            // other arenas use the csGun found in Start.
                                            tsf.FireProjectile();
                                        }
                                        else
                                        {
                                            aiGun.WeaponFire();
                                        }


                                    }
                                    else
                                    {
                                        //FIRE LASER SHOT
                                        aiLaser.firing = true;
                                    }

                                    //Start endFiring timer to activate Cooldown timer.
                                    if (this.gameObject.activeInHierarchy)
                                    {
                                        // StartCoroutine cannot run on an inactive object, hence
                                        // the activeInHierarchy check.
                                        StartCoroutine(EndFiring());
                                    }
                                }
                                // While cooling, the timer block above advances and ends the cooldown.
                            }
                        }
                    }
                }
            }
            else
            {
                //Reset the Turret to original transform....
                if (isLaser && !isPlayer)
                {
                    // Turns off an AI laser left firing when its target was lost.
                    aiLaser.firing = false;
                }
                // The cooldown keeps counting here, so a turret without a target still becomes
                // ready to fire.
                timer += Time.deltaTime;
                if (timer >= timerLimit)
                {
                    timer = 0f;
                    isCooling = false;
                }

                // Both parts return to their rest poses at the same rates they use for tracking.
                gun.localRotation = Quaternion.RotateTowards(gun.localRotation, qGunCache, gunDegreesPerSecond * Time.deltaTime);
                trans.localRotation = Quaternion.RotateTowards(transform.localRotation, qTurretCache, turretDegreesPerSecond * Time.deltaTime);

            }
        }
    }

    /// <summary>
    /// Ends a shot: the laser stays on for laserShotDuration, a projectile waits 0.01 s; then
    /// cooldown begins with timer reset. No new shot starts while it runs.
    /// </summary>
    IEnumerator EndFiring()
    {
        isFiring = true;
        if (isLaser)
        {
            yield return new WaitForSeconds(laserShotDuration);
        }
        else
        {
            yield return new WaitForSeconds(0.01f);
        }
        if (isLaser)
        { aiLaser.firing = false; }
        isCooling = true;
        timer = 0f;
        isFiring = false;
    }

    /// <summary>
    /// Returns positive infinity for an empty array or one made only of infinities.
    /// </summary>
    private float MinValue(float[] values)
    {
        float minValue = float.PositiveInfinity;
        for (int i = 0; i < values.Length; i++)
            minValue = Mathf.Min(minValue, values[i]);
        return minValue;
    }

    private void FindPlayerTarget()
    {
        if (playerObject != null)
        {
            // Squared distance is compared with the squared range, so no square root is needed.
            currentTargetDistance = (playerObject.transform.position - this.transform.position).sqrMagnitude;
            if (currentTargetDistance < (this.maxTargetingDistance * this.maxTargetingDistance))
            {
                // Aim spread grows with squared distance: at 30 m, 900/1000/2 gives 0.45; below 20
                // m (400) it is held at 0.2.
                float dist = currentTargetDistance / 1000 / 2;
                if (dist < 0.2f)
                {
                    dist = 0.2f;
                }

                // x can go either side of the player and y only upward, each within dist.
                float xR = UnityEngine.Random.Range(-dist, dist);
                float yR = UnityEngine.Random.Range(0f, dist);
                float zR = UnityEngine.Random.Range(dist, dist);
                aiAimOffset = new Vector3(xR, yR, zR);
                // AI turrets aim at the player's child named "CoM".
                target = (playerObject.transform.FindChild("CoM")).transform;
            }
            else
            {
                target = null;
            }

        }
        else
        {
            target = null;
        }
    }

    private void FindClosestTarget()
    {


        //Check if player current target is outside of seeking range, if yes release and start seeking AI again.
        if (!canSeek)
        {
            // canSeek false means a target is locked; the lock holds while the target stays within
            // range and is released once it leaves, after which seeking resumes and
            // TankLockTarget's toggle is called.
            if (target != null)
            {
                float dist = (target.transform.position - this.transform.position).sqrMagnitude;
                if (dist >= (this.maxTargetingDistance * this.maxTargetingDistance))
                {
                    canSeek = true;
                    TankLockTarget ctl = FindObjectOfType(typeof(TankLockTarget)) as TankLockTarget;
                    ctl.LockToggleOnClick();
                }
                else { return; }
            }
            else { return; }
        }

        // The voxel arena pass runs first and the tank arena pass below runs next, so when both
        // managers exist the tank arena's result is the one kept.
        if (vam)
        {
            if (vam.activeAiTransforms.Length > 0)
            {
                float[] distances = new float[vam.activeAiTransforms.Length];
                int count = 0;
                foreach (Transform opponent in vam.activeAiTransforms)
                {
                    // Dead opponents get infinite distance so MinValue skips them.
                    distances[count] = opponent.GetComponent<VoxelDamageManager>().isDead ? float.PositiveInfinity : (opponent.position - this.transform.position).sqrMagnitude;
                    count++;
                }
                float minDistance = MinValue(distances);
                int nearestIndex = 0;
                int index = 0;
                currentTargetDistance = minDistance;
                foreach (float distance in distances)
                {
                    // Wrecks count as infinitely far, so the nearest live opponent wins (the last one
                    // on a tie); with none alive the distance is infinite and there is no target.
                    if (distance == minDistance)
                    {
                        if (!vam.activeAiTransforms[index].GetComponent<VoxelDamageManager>().isDead)
                        {
                            nearestIndex = index;
                            currentTargetDistance = distance;
                        }
                    }
                    index++;
                }

                if (currentTargetDistance < (this.maxTargetingDistance * this.maxTargetingDistance))
                {
                    // Opponents are aimed at through their child named "COM".
                    target = (vam.activeAiTransforms[nearestIndex].FindChild("COM")).transform;
                }
                else
                {
                    target = null;
                }

            }
            else
            {
                target = null;
            }
        }

        //Check for Tank type arena
        if (TankArenaManager.Instance)
        {
            if (TankArenaManager.Instance.activeAiTransforms.Length > 0)
            {
                float[] distances = new float[TankArenaManager.Instance.activeAiTransforms.Length];
                int count = 0;
                foreach (Transform opponent in TankArenaManager.Instance.activeAiTransforms)
                {
                    distances[count] = opponent.GetComponent<VoxelDamageManager>().isDead ? float.PositiveInfinity : (opponent.position - this.transform.position).sqrMagnitude;
                    count++;
                }
                float minDistance = MinValue(distances);
                int nearestIndex = 0;
                int index = 0;
                currentTargetDistance = minDistance;
                foreach (float distance in distances)
                {
                    if (distance == minDistance)
                    {
                        if (!TankArenaManager.Instance.activeAiTransforms[index].GetComponent<VoxelDamageManager>().isDead)
                        {
                            nearestIndex = index;
                            currentTargetDistance = distance;
                        }
                    }
                    index++;
                }

                if (currentTargetDistance < (this.maxTargetingDistance * this.maxTargetingDistance))
                {
                    target = (TankArenaManager.Instance.activeAiTransforms[nearestIndex].FindChild("COM")).transform;
                }
                else
                {
                    target = null;
                }
            }
            else
            {
                target = null;
            }
        }
    }
    /// <summary>
    /// Stores the new seeking state; FindClosestTarget keeps a locked target while canSeek is
    /// false.
    /// </summary>
    public void SetCanSeek(bool status)
    {
        if (canSeek != status)
        {
            canSeek = status;
        }
    }
}
