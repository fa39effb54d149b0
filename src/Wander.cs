/*
 * Moves an enemy with a NavMeshAgent, switching between chasing VoxelFpsManager's active end point
 * and wandering to random NavMesh points. The WanderStates coroutine picks the mode again after
 * each period. Update sends a new destination whenever its timer passes followTime or wanderTimer
 * for that mode. Once the linked VoxelEnemy is dead, Update stops and disables the agent.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CharacterController))]
public class Wander : MonoBehaviour
{
    [Header("States")]
    public bool isIdle = true;
    public bool isWalking;
    public bool isFollowing;
    public bool isLimp;

    [Header("Aggression")]
    [Range(0, 1)]
    public float followPlayerChance = 0.5f;

    [Range(0, 50)]
    public int attackDamage = 10;

    [Range(1, 5)]
    public float attackSpeedMod = 2f;

    [Header("Settings")]
    public float speed = 5f;
    public float directionChangeInterval = 1f;
    public float playerChangeInterval = 10f;
    public float maxHeadingChange = 30f;

    //Wander Mode Two
    [Header("Wander Mode II")]
    public bool wanderMode = true;
    public float followTime = 10f;

    [Header("Animations")]
    public string[] idleAnimationName;
    public string[] walkAnimationName;
    public string[] jumpAnimationName;

    Transform playerTransform;
    Transform activeTarget;
    public float wanderRadius;
    public float wanderTimer;

    Transform target;
    NavMeshAgent agent;
    float timer;
    CharacterController controller;
    float heading;
    Vector3 targetRotation;

    public VoxelEnemy ve;

    void Awake()
    {
        controller = GetComponent<CharacterController>();

        // Follow mode is forced regardless of the inspector, so the first period lasts followTime.
        wanderMode = false;

        // The integer Range gives a starting yaw of 0 to 359 degrees.
        heading = UnityEngine.Random.Range(0, 360);
        transform.eulerAngles = new Vector3(0, heading, 0);
    }

    // Use this for initialization
    void Start()
    {
        int animIndexCount = walkAnimationName.Length;
        // The integer Range upper bound is exclusive, so any walk animation can be chosen.
        int animIndex = UnityEngine.Random.Range(0, animIndexCount);
        ve.charAnimator.PlayInFixedTime(walkAnimationName[animIndex]);

        agent = GetComponent<NavMeshAgent>();
        // Starting the timer at wanderTimer makes the first wander destination come right away if
        // the mode switches.
        timer = wanderTimer;
        playerTransform = ALRORIOSingleton<GameManager>.I.playerObject.transform;

        activeTarget = VoxelFpsManager.Instance.activeEndPoint;

        isIdle = true;
        StartCoroutine(WanderStates());
    }

    IEnumerator WanderStates()
    {
        while (true)
        {
            if (wanderMode)
            {
                yield return new WaitForSeconds(wanderTimer);
            }
            else
            {
                yield return new WaitForSeconds(followTime);
            }

            //Find if we are in Wander mode or in Follow Mode..

            int playerAttackChance = UnityEngine.Random.Range(1, 100);
            // The roll is 1 to 99; with followPlayerChance 0.5 this is 50, so rolls 1 to 50 choose
            // following and 51 to 99 choose wandering.
            int needToAttackChance = (int)(followPlayerChance * 100);
            if (playerAttackChance > needToAttackChance)
            {
                wanderMode = true;
            }
            else
            {
                wanderMode = false;
            }

        }
    }

    public static Vector3 RandomNavSphere(Vector3 origin, float dist, int layermask)
    {

        // A random point within dist of origin; SamplePosition looks for the nearest NavMesh point
        // within dist of it.
        Vector3 randDirection = UnityEngine.Random.insideUnitSphere * dist;

        randDirection += origin;

        NavMeshHit navHit;
        NavMesh.SamplePosition(randDirection, out navHit, dist, layermask);
        return navHit.position;
    }

    void Update()
    {
        // The agent is stopped and disabled every frame after death.
        if (ve.isDead)
        {
            agent.Stop();
            agent.enabled = false;
            return;
        }

        if (!wanderMode && !ve.isDead)
        {
            timer += Time.deltaTime;
            if (timer >= followTime)
            {

                // Chasing uses the speed multiplier, e.g. 5 times 2 gives 10.
                agent.speed = speed * attackSpeedMod;
                agent.angularSpeed = 90f;
                agent.SetDestination(activeTarget.position);

                timer = 0;
            }
        }
        else if (wanderMode && !ve.isDead)
        {
            timer += Time.deltaTime;

            if (timer >= wanderTimer)
            {
                // A layermask of -1 allows all NavMesh areas.
                Vector3 newPos = RandomNavSphere(transform.position, wanderRadius, -1);

                agent.speed = speed;
                agent.angularSpeed = 90f;
                agent.SetDestination(newPos);

                timer = 0;
            }
        }
    }

    IEnumerator NewHeading()
    {
        while (true)
        {
            if (isFollowing)
            {
                yield return new WaitForSeconds(playerChangeInterval);
            }
            else
            {
                yield return new WaitForSeconds(directionChangeInterval);
            }

            int randChance = UnityEngine.Random.Range(0, 1000);
            int playerAttackChance = (int)(followPlayerChance * 1000);
            // Following wins when the roll is at most the scaled chance: 0.5 gives 500, so 501 of
            // the 1000 possible rolls.
            if (playerAttackChance >= randChance)
            {
                isFollowing = true;
            }
            else
            {
                NewHeadingRoutine();
                isFollowing = false;
            }


        }
    }

    void NewHeadingRoutine()
    {
        // Both bounds are clamped to [0, 360]; heading 10 with maxHeadingChange 30 gives a range
        // of 0 to 40.
        var floor = Mathf.Clamp(heading - maxHeadingChange, 0, 360);
        var ceil = Mathf.Clamp(heading + maxHeadingChange, 0, 360);
        heading = UnityEngine.Random.Range(floor, ceil);
        targetRotation = new Vector3(0, heading, 0);
    }

    void PlayerHeadingRoutine()
    {
        targetRotation = (playerTransform.position - transform.position);
    }

    /// <summary>
    /// Called by EnemyVoxelPart when a part under a "Leg" parent breaks off.
    /// </summary>
    public void StartLimp()
    {
        int animIndexCount = jumpAnimationName.Length;
        // As in Start, any jump animation can be picked.
        int animIndex = UnityEngine.Random.Range(0, animIndexCount);
        ve.charAnimator.PlayInFixedTime(jumpAnimationName[animIndex]);
    }
}
