/*
 * Handles the player vehicle on top of VehicleController. Update raises drive force and top speed
 * over the cached base values while nitro is held and boost remains, and otherwise restores them
 * and refills boost. DoSuperBoost spends 50 boost on a slow-motion forward impulse with a wider
 * field of view, which Update eases the camera toward. On highways FixedUpdate steers the front
 * wheels relative to world heading and pulls the car back when it strays far sideways. Coroutines
 * push HP, energy and over-speed values into MenuHandlerGameplay's HUD, play one-shot sounds and
 * show point labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityStandardAssets.CrossPlatformInput;
using EVP;

public class PlayerHandler : MonoBehaviour
{

    public enum ringAttributes
    {
        RingBigPassCollider,
        RingMediumPassCollider,
        RingSmallPassCollider
    }

    public enum collectableAttributes
    {
        Battery,
        TwentyFiveCoins,
        FiftyCoins,
        HundredCoins,
        FiveHundredCoins
    }

    private GameObject player;
    private Rigidbody playerRigid;
    private float speed;

    private VehicleController vc;

    public int totalCoins;
    public float totalEnergy;
    public float totalHP;

    public float overSpeedCoins;
    public bool gameover;

    public bool canBeHit = true;

    public GameObject takenPointsLabel;

    public PlayerHealth playerHP;

    private GameObject introCam;

    public LayerMask trafficCarsLayer;

    public string currentTrafficCarNameLeft;
    public string currentTrafficCarNameRight;

    public int nearMisses;
    public int combo;
    public float comboTime;

    private AudioSource nearMissAudio;
    public AudioClip[] nearMissClips;

    private GameObject canvas;

    public int startingCheckpointIndex = 1;

    public Transform nextCheckpoint;

    private float maxDrive;
    private float maxSpeed;

    /// <summary>
    /// At the default rates a full 100 boost lasts 100 / 20 = 5 s of nitro and refills in 100 / 5 =
    /// 20 s.
    /// </summary>
    public float totalBoost = 100f;
    public float currentBoost;

    public float boostRecoverRate = 5f;
    public float boostBurnRate = 20f;

    public GameObject boostParticles;
    public TankShellFire tsf;
    public Turret_CS tankTurret;

    /// <summary>
    /// Signed yaw, written by EndlessMode and read by SideLimits.
    /// </summary>
    public float center;

    public float maximumSideLimit = 1.5f;

    public bool isHighway;

    /// <summary>
    /// Gate for SuperBoostDelayed. It is cleared when a super boost starts and set again at its
    /// end, or by Update once boost passes 51 without nitro.
    /// </summary>
    private bool canSuperBoost = true;

    /// <summary>
    /// fov is the target the camera eases toward in Update; fovCache is the value put back after a
    /// super boost.
    /// </summary>
    public float fov;
    public float fovCache;

    public float camSpeed = 100f;

    public Camera mainCamera;
    /// <summary>
    /// Set during a super boost so that Update's non-nitro branch does not hide the boost
    /// particles.
    /// </summary>
    private bool showBoostParticles = false;

    void Start()
    {
        fov = 30f;
        fovCache = 30f;

        // Requires GameManager.vcc to carry a WarpBoost; its camera is the one whose field of view
        // this class drives.
        mainCamera = ALRORIOSingleton<GameManager>.I.vcc.GetComponent<WarpBoost>().mainCam;

        currentBoost = totalBoost;
        canSuperBoost = true;
        vc = gameObject.GetComponent<VehicleController>();
        // Base values that Update writes back whenever nitro is not active, so the +2000 and +15
        // bonus never builds up.
        maxDrive = vc.maxDriveForce;
        maxSpeed = vc.maxSpeedForward;

        StartCoroutine(EnableBoostAudio());
        takenPointsLabel = Resources.Load("Taken Points", typeof(GameObject)) as GameObject;

        player = GameObject.FindGameObjectWithTag("Player");
        playerRigid = player.GetComponent<Rigidbody>();
        playerHP = gameObject.GetComponent<PlayerHealth>();
        totalHP = playerHP.currentHealth;
        string specialString = PlayerPrefs.GetString(PlayersList.Instance.getPrefsPrefix() + "isSpecial");
        if (specialString == "Yes")
        {
            tsf = GameObject.FindGameObjectWithTag("Turret").GetComponent<TankShellFire>();
        }
    }

    IEnumerator EnableBoostAudio()
    {
        yield return new WaitForSeconds(1f);
        boostParticles.GetComponent<AudioSource>().enabled = true;
    }

    void Update()
    {
        // Moves at camSpeed degrees per scaled second: 30 to 70 takes 40 / 100 = 0.4 s scaled,
        // which is 0.8 s real while a super boost holds the scale at 0.5.
        mainCamera.fieldOfView = Mathf.MoveTowards(mainCamera.fieldOfView, fov, Time.deltaTime * camSpeed);
        // Nitro applies only while the axis is positive, the game is running and boost is left,
        // and it forces full throttle.
        if ((CrossPlatformInputManager.GetAxis("Nitro") > 0) && (ALRORIOSingleton<GameManager>.I.inGame) && (currentBoost > 0))
        {
            boostParticles.SetActive(true);
            vc.throttleInput = 1;
            vc.maxDriveForce = maxDrive + 2000f;
            vc.maxSpeedForward = maxSpeed + 15f;

            currentBoost -= Time.deltaTime * boostBurnRate;

            if (currentBoost <= 0)
                currentBoost = 0;
        }
        else
        {
            if (!showBoostParticles)
            {
                boostParticles.SetActive(false);
            }
            vc.maxDriveForce = maxDrive;
            vc.maxSpeedForward = maxSpeed;

            currentBoost += Time.deltaTime * boostRecoverRate;
            if (currentBoost > totalBoost)
                currentBoost = totalBoost;

            if (currentBoost > 51)
            {
                canSuperBoost = true;
            }
        }
    }

    public void DoSuperBoost()
    {
        StartCoroutine(SuperBoostDelayed());
    }

    /// <summary>
    /// Needs more than 51 boost so some remains after spending 50: 60 leaves 10. Otherwise only the
    /// final 0.01 s wait runs.
    /// </summary>
    IEnumerator SuperBoostDelayed()
    {
        if ((canSuperBoost) && currentBoost > 51)
        {
            canSuperBoost = false;
            boostParticles.SetActive(true);
            currentBoost -= 50;

            if (currentBoost <= 0)
                currentBoost = 0;

            showBoostParticles = true;

            boostParticles.SetActive(true);

            // Slows time to half and widens the field of view for 0.8 s of scaled time. The next
            // 0.2 s narrows it to 60 before time speeds back up and fov returns to fovCache.
            Time.timeScale = 0.5f;
            fov = 70f;
            ALRORIOSingleton<GameManager>.I.vcc.GetComponent<WarpBoost>().warpParticle.SetActive(true);
            // Applies a local-space impulse of 2000 up and 25000 forward; the resulting velocity
            // change is divided by the rigidbody's mass.
            playerRigid.AddRelativeForce(0f, 2000f, 25000f, ForceMode.Impulse);

            yield return new WaitForSeconds(.8f);

            fov = 60f;
            ALRORIOSingleton<GameManager>.I.vcc.GetComponent<WarpBoost>().warpParticle.SetActive(false);

            yield return new WaitForSeconds(.2f);

            // At half speed the two waits last 1.6 + 0.4 = 2 real seconds. The scale goes back to
            // 1, not to GameManager's global scale.
            Time.timeScale = 1f;
            fov = fovCache;

            showBoostParticles = false;

            boostParticles.SetActive(false);



            canSuperBoost = true;
        }
        yield return new WaitForSeconds(.01f);
    }

    void FixedUpdate()
    {
        if (isHighway)
        {
            EndlessMode();
        }
    }

    public void EndlessMode()
    {


        // Converts the yaw from 0–360 to a signed heading: up to 180 it stays as it is, and above
        // that it becomes negative. For example, 350 becomes -10, and 0 stays 0.
        if (transform.eulerAngles.y >= 0)
        {
            if (transform.eulerAngles.y < 180)
                center = transform.eulerAngles.y;
            else
            {
                center = transform.eulerAngles.y - 360;
            }
        }
        else
        {
            center = transform.eulerAngles.y - 360;
        }

        SideLimits();
    }

    /// <summary>
    /// Adds -center to the clamped steer, so angles are measured from world forward. At heading 10,
    /// maxSteerAngle 30 and steerInput 0.5 the wheels get -10 + 15 = 5, and with no input they face
    /// world z. Treats wheels[0] and wheels[1] as the front pair.
    /// </summary>
    public void SideLimits()
    {
        Wheel frontLeftWheel = vc.wheels[0];
        Wheel frontRightWheel = vc.wheels[1];

        frontLeftWheel.wheelCollider.steerAngle = -center + (Mathf.Clamp(vc.maxSteerAngle * vc.steerInput, -vc.maxSteerAngle, vc.maxSteerAngle));
        frontRightWheel.wheelCollider.steerAngle = -center + (Mathf.Clamp(vc.maxSteerAngle * vc.steerInput, -vc.maxSteerAngle, vc.maxSteerAngle));

        // Between maximumSideLimit and 10 nothing changes. Past x = 10, only non-positive steer
        // input is kept and the car is pulled toward x = maximumSideLimit. Time.deltaTime here is
        // the fixed step, so at 0.02 s the pull covers 3% of the gap each step: 12 becomes 12 -
        // 0.03 × 10.5 ≈ 11.69.
        if (transform.position.x > maximumSideLimit)
        {
            if (transform.position.x > 10f)
            {
                frontLeftWheel.wheelCollider.steerAngle = Mathf.Clamp(-center + (vc.maxSteerAngle *
                Mathf.Clamp(vc.steerInput, -1, 0)), -vc.maxSteerAngle, vc.maxSteerAngle);
                frontRightWheel.wheelCollider.steerAngle = Mathf.Clamp(-center + (vc.maxSteerAngle *
                Mathf.Clamp(vc.steerInput, -1, 0)), -vc.maxSteerAngle, vc.maxSteerAngle);

                transform.position = Vector3.Lerp(transform.position, new Vector3(maximumSideLimit, transform.position.y, transform.position.z), Time.deltaTime * 1.5f);
            }

        }

        // Mirrors the +x case for the -x side and keeps only non-negative steer input.
        if (transform.position.x < -maximumSideLimit)
        {
            if (transform.position.x < -10f)
            {
                frontLeftWheel.wheelCollider.steerAngle = Mathf.Clamp(-center + (vc.maxSteerAngle *
                Mathf.Clamp(vc.steerInput, 0, 1)), -vc.maxSteerAngle, vc.maxSteerAngle);
                frontRightWheel.wheelCollider.steerAngle = Mathf.Clamp(-center + (vc.maxSteerAngle *
                Mathf.Clamp(vc.steerInput, 0, 1)), -vc.maxSteerAngle, vc.maxSteerAngle);

                transform.position = Vector3.Lerp(transform.position, new Vector3(-maximumSideLimit, transform.position.y, transform.position.z), Time.deltaTime * 1.5f);
            }

        }
    }

    /// <summary>
    /// After 0.3 s, takes the checkpoint at startingCheckpointIndex from the active level's
    /// CheckpointManager and shows its mesh with the alternate material.
    /// </summary>
    IEnumerator AssignFirstCheckpoint()
    {
        yield return new WaitForSeconds(.3f);
        nextCheckpoint = ALRORIOSingleton<SimulatorManager>.I.currentActiveLevel.GetComponent<CheckpointManager>().checkpoints[startingCheckpointIndex].transform;
        nextCheckpoint.GetComponentInChildren<MeshRenderer>().enabled = true;
        nextCheckpoint.GetComponentInChildren<MeshRenderer>().material = ALRORIOSingleton<SimulatorManager>.I.currentActiveLevel.GetComponent<CheckpointManager>().checkpointMatAlt;
    }

    /// <summary>
    /// Refreshes the HUD every 0.14 s of scaled time, filling the bars from HP and energy on a
    /// 0–100 scale. Speed is velocity times 3. Above 50 the over-speed bar shows overSpeedCoins;
    /// otherwise each tick adds overSpeedCoins, truncated (12.7 adds 12), to totalCoins unless
    /// gameover.
    /// </summary>
    IEnumerator DelayedDisplay()
    {
        while (true)
        {
            if (gameover)
            {
                StopCoroutine("DelayedDisplay");
            }
            yield return new WaitForSeconds(0.14f);
            if (MenuHandlerGameplay.Instance.totalHPBar)
            {
                MenuHandlerGameplay.Instance.totalHPBar.value = Mathf.Lerp(0f, 1f, totalHP / 100f);
            }
            if (MenuHandlerGameplay.Instance.totalEnergyBar)
            {
                MenuHandlerGameplay.Instance.totalEnergyBar.value = Mathf.Lerp(0f, 1f, totalEnergy / 100f);
            }
            speed = playerRigid.velocity.magnitude * 3f;
            if (MenuHandlerGameplay.Instance.overSpeedBar && speed > 50f)
            {
                if (MenuHandlerGameplay.Instance.overSpeedBar.GetComponentInChildren<Text>())
                {
                    MenuHandlerGameplay.Instance.overSpeedBar.GetComponentInChildren<Text>().text = overSpeedCoins.ToString("0");
                }
                if (MenuHandlerGameplay.Instance.overSpeedBar.isActiveAndEnabled)
                {
                    MenuHandlerGameplay.Instance.overSpeedBar.SetBool("BarEnabled", true);
                }
            }
            else if (MenuHandlerGameplay.Instance.overSpeedBar)
            {
                if (!gameover)
                {
                    totalCoins += (int)overSpeedCoins;
                }
                if (MenuHandlerGameplay.Instance.overSpeedBar.isActiveAndEnabled)
                {
                    MenuHandlerGameplay.Instance.overSpeedBar.SetBool("BarEnabled", false);
                }
            }                
        }
    }

    /// <summary>
    /// Shows "-5 sec lost!" for 0.6 s and takes 5 s off TimeManager.timeToComplete.
    /// </summary>
    IEnumerator ShowLostPoints()
    {
        MenuHandlerGameplay.Instance.lostPointsLabel.GetComponentInChildren<Text>().text = "-5 sec lost!";
        ALRORIOSingleton<TimeManager>.I.timeToComplete -= 5f;
        MenuHandlerGameplay.Instance.lostPointsLabel.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        MenuHandlerGameplay.Instance.lostPointsLabel.SetActive(false);
    }

    IEnumerator resetPlayerHit()
    {
        yield return new WaitForSeconds(3f);
        canBeHit = true;
    }

    /// <summary>
    /// Checks every frame. Below 5 energy it sends EnableLowBattery to this object, with no
    /// receiver required, and plays the low-battery sound.
    /// </summary>
    IEnumerator CheckBattery()
    {
        while (true)
        {
            if (totalEnergy < 5f)
            {
                gameObject.SendMessage("EnableLowBattery", SendMessageOptions.DontRequireReceiver);
                SoundEffects(MenuHandlerGameplay.Instance.lowBatterySFX);
                StopCoroutine("CheckBattery");
            }
            yield return null;
        }
    }

    /// <summary>
    /// Plays a clip as 2D sound at volume 0.25 on a temporary child object, which is destroyed
    /// after the clip's length.
    /// </summary>
    void SoundEffects(AudioClip sfxClip)
    {
        GameObject newSFX = new GameObject(sfxClip.name);
        newSFX.AddComponent<AudioSource>();
        newSFX.transform.parent = transform;
        newSFX.transform.localPosition = Vector3.zero;

        newSFX.GetComponent<AudioSource>().spatialBlend = 0;
        newSFX.GetComponent<AudioSource>().volume = 0.25f;
        newSFX.GetComponent<AudioSource>().clip = sfxClip;
        newSFX.GetComponent<AudioSource>().Play();
        Destroy(newSFX, sfxClip.length);
    }

    /// <summary>
    /// Spawns the Taken Points prefab at the gameplay canvas, parents it there and shows the points
    /// with a plus sign, so 25 shows as "+25".
    /// </summary>
    void TakenPointsLabel(int points)
    {
        GameObject pointsLabel = (GameObject)Instantiate(takenPointsLabel, MenuHandlerGameplay.Instance.gameplayCanvas.transform.position, Quaternion.identity);
        pointsLabel.transform.SetParent(MenuHandlerGameplay.Instance.gameplayCanvas.transform);
        pointsLabel.GetComponentInChildren<Text>().text = "+" + points.ToString();
    }

}
