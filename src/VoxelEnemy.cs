/*
 * Tracks damage and death for voxel enemies built from several voxel parts. VoxelEnemy.Start gives
 * each listed part a BoxCollider and an EnemyVoxelPart. Each part's Start then adds half its voxel
 * count to the parent's totalHealth. Damage reported to a part is added both to that part and to
 * the enemy: the enemy dies once its damage exceeds half of totalHealth, or when the head part's
 * own damage passes its limit, and other parts may break off. Death stops movement, turns the
 * parts into free rigidbodies, notifies VoxelFpsManager, briefly slows time and later hides the
 * body and its map blip.
 */
using UnityEngine;
using System.Collections;
using PicaVoxel;

public class EnemyVoxelPart : MonoBehaviour
{

    public VoxelEnemy parent;

    Collider mycollider;
    Frame fr;

    public int maxHealth = 100;
    int currentHits;
    bool isCollided;
    public bool isHead;
    public int currentDamage;

    // Use this for initialization
    void Start()
    {
        if (mycollider == null)
        {
            mycollider = gameObject.GetComponent<BoxCollider>();
        }
        fr = gameObject.GetComponent<Volume>().GetCurrentFrame();

        // Health is half the voxel count of the current frame, replacing the inspector value; 300
        // voxels gives 150.
        maxHealth = fr.CountVoxels() / 2;

        parent.totalHealth = parent.totalHealth + maxHealth;
    }

    void OnCollisionEnter(Collision col)
    {
        // Debounce: at most one hit is counted per 0.1 s.
        if (isCollided) return;
        isCollided = true;

        currentHits += 1;

        StartCoroutine(ResetCollision());
    }

    IEnumerator ResetCollision()
    {
        yield return new WaitForSeconds(0.1f);
        isCollided = false;
    }

    public void UpdateDamage(int explodedCount)
    {
        // The same amount is counted toward the whole enemy before this part's own limit is
        // checked.
        parent.UpdateDamage(explodedCount);
        currentDamage += explodedCount;
        parent.CharacterSounds();
        // The limit must be exceeded, not just reached. A head kills the enemy; a part whose
        // parent's name contains "Body" stays attached; any other part breaks off.
        if (currentDamage > maxHealth)
        {
            if (isHead)
            {
                parent.EnemyDied();
            }
            else
            {

                if (gameObject.transform.parent.name.Contains("Body"))
                {
                    return;
                }

                // The Rigidbody check makes the break-off run only once per part.
                if (!gameObject.GetComponent<Rigidbody>())
                {

                    gameObject.AddComponent<Rigidbody>();
                    gameObject.GetComponent<Rigidbody>().isKinematic = false;

                    // Losing a part under a "Leg" parent switches the enemy to a jump animation
                    // through Wander.StartLimp.
                    if (gameObject.transform.parent.name.Contains("Leg"))
                    {
                        parent.GetComponent<Wander>().StartLimp();
                    }

                    // Unparenting lets the part fall free of the body, and disabling this
                    // component stops its Start and collision messages.
                    gameObject.transform.parent = null;
                    this.enabled = false;
                }
            }
        }
    }
}

public class VoxelEnemy : MonoBehaviour
{

    public bool isDead = false;
    public Exploder exploder;
    public int aiIndex;
    public Transform[] picaVoxelParts;
    public int totalHealth;
    public int currentDamage;

    public AudioClip[] wanderSounds;
    AudioSource auS;
    int randSoundIndex;

    public Animator charAnimator;

    Transform mapBlip;

    // Use this for initialization
    void Start()
    {
        foreach (Transform trans in picaVoxelParts)
        {
            // Each part's first child must carry a BoxCollider; its size is copied onto the part.
            BoxCollider cachedCollider = trans.GetChild(0).GetComponent<BoxCollider>();

            trans.gameObject.AddComponent<BoxCollider>();
            trans.gameObject.GetComponent<BoxCollider>().size = cachedCollider.size;

            // The child's local position is added because the new collider sits on the part, one
            // level above the child.
            Vector3 preCenter = cachedCollider.center + cachedCollider.transform.localPosition;

            trans.gameObject.GetComponent<BoxCollider>().center = preCenter;

            trans.gameObject.AddComponent<EnemyVoxelPart>();
            trans.gameObject.GetComponent<EnemyVoxelPart>().parent = this;

            if (trans.gameObject.name.Contains("Head"))
            {
                trans.gameObject.GetComponent<EnemyVoxelPart>().isHead = true;
            }
        }

        //Setup Audio Source component
        auS = gameObject.AddComponent<AudioSource>();
        auS.loop = false;
        auS.playOnAwake = false;
        auS.volume = 0.33f;
        // One wander sound is chosen per enemy and reused for every CharacterSounds call.
        randSoundIndex = UnityEngine.Random.Range(0, wanderSounds.Length);
    }

    public void CharacterSounds()
    {
        if (isDead) return;
        auS.clip = wanderSounds[randSoundIndex];
        auS.PlayOneShot(wanderSounds[randSoundIndex]);
    }

    public void UpdateDamage(int amount)
    {

        if (isDead) return;

        // With totalHealth 600, halfHealth is 300 and the enemy dies once currentDamage reaches
        // 301.
        int halfHealth = totalHealth / 2;

        currentDamage += amount;

        if (currentDamage > halfHealth)
        {
            EnemyDied();
        }
    }

    public void EnemyDied()
    {
        if (isDead) return;

        // The death sound plays before isDead is set; CharacterSounds is silent for the dead.
        CharacterSounds();
        isDead = true;
        gameObject.GetComponent<Wander>().enabled = false;
        gameObject.GetComponent<CharacterController>().enabled = false;
        gameObject.GetComponent<Animator>().enabled = false;
        gameObject.GetComponent<NavMeshAgent>().enabled = false;

        // DontRequireReceiver keeps SendMessage from logging an error when nothing handles
        // "AddDeadZombie".
        VoxelFpsManager.Instance.transform.SendMessage("AddDeadZombie", SendMessageOptions.DontRequireReceiver);

        foreach (Transform trans in picaVoxelParts)
        {
            if (!trans.gameObject.GetComponent<Rigidbody>())
            {
                trans.gameObject.AddComponent<Rigidbody>();
                trans.GetComponent<Rigidbody>().isKinematic = false;
                trans.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
            }
        }

        //Special Effect
        StartCoroutine(SloMo());

        //DisPose Body within X seconds
        int randSecs = UnityEngine.Random.Range(5, 15);
        // The integer Range gives 5 to 14 whole seconds before the body is hidden.
        StartCoroutine(DisposeBody(randSecs));
    }

    /// <summary>
    /// Follows EnemyDied without the isDead guard or the slow motion, and hides the body at once.
    /// </summary>
    public void EnemyReachedDeadZone()
    {

        CharacterSounds();
        isDead = true;
        gameObject.GetComponent<Wander>().enabled = false;
        gameObject.GetComponent<CharacterController>().enabled = false;
        gameObject.GetComponent<Animator>().enabled = false;
        gameObject.GetComponent<NavMeshAgent>().enabled = false;

        VoxelFpsManager.Instance.transform.SendMessage("AddDeadZombie", SendMessageOptions.DontRequireReceiver);

        foreach (Transform trans in picaVoxelParts)
        {
            if (!trans.gameObject.GetComponent<Rigidbody>())
            {
                trans.gameObject.AddComponent<Rigidbody>();
                trans.GetComponent<Rigidbody>().isKinematic = false;
                trans.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
            }
        }

        //DisPose Body within X seconds right away (hidden).
        StartCoroutine(DisposeBody(0));
    }

    IEnumerator SloMo()
    {
        // WaitForSeconds runs on scaled time, so the 1 s wait lasts about 2.97 real seconds at
        // 0.337 before the global scale is restored.
        Time.timeScale = 0.337f;
        yield return new WaitForSeconds(1);
        Time.timeScale = ALRORIOSingleton<GameManager>.I.globalTimeScale;
    }

    IEnumerator DisposeBody(int rand)
    {
        yield return new WaitForSeconds(rand);
        // RegisterBlip must have been called before this point.
        mapBlip.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void RegisterBlip(Transform b)
    {
        mapBlip = b;
    }

    void OnTriggerEnter(Collider col)
    {
        // A "DeadZone" trigger damages the player by this enemy's Wander.attackDamage before the
        // enemy is removed.
        if (col.gameObject.tag == "DeadZone")
        {
            Wander wander = gameObject.GetComponent<Wander>();
            VoxelFpsManager.Instance.DamagePlayer(wander.attackDamage);

            EnemyReachedDeadZone();
        }
    }

}
