/*
 * A rotating pickup that, on a trigger contact, asks the SimulatorManager object by SendMessage to
 * apply an effect, plays a one-shot 2D sound and destroys itself 0.1 s later. Which effect fires
 * depends on the contact (tag "Chasis" or layer "PlayerBody") and on the public flags. The
 * hasCollided flag lets only the first qualifying contact act. Explosion pickups also push the
 * touching object's root Rigidbody from one of three nearby points.
 */
using UnityEngine;
using System.Collections;

public class PowerUpVoxel : MonoBehaviour {

	private Collider myCollider;
	private Transform myTransform;
	/// <summary>
	/// Set by whichever branch fires first, so later OnTriggerEnter calls return at once until the
	/// object is destroyed.
	/// </summary>
	private bool hasCollided;
	public float timeAmount;
	private Coin coinTrigger;
	public bool giveHealth;
	public bool giveBoost;
	public bool explode;
	public bool isCoin;
	public float rotationSpeed = 60f;
	public float explosionOffset = 3f;
	[Header("Explode Varibles")]
	public GameObject explodeParticle;
	public float radius;
	public float power;
	[Header("Coin Varibles")]
	public int coinValue;

	void Start () {
		// Cached so a pickup can switch its own collider off and stop further trigger events.
		myCollider = gameObject.GetComponent<Collider>();
		myTransform = gameObject.transform;
	}

	void Update () {
		// Spins about the Y axis at rotationSpeed degrees per second, independent of frame rate:
		// 60 gives one full turn every 6 s.
		myTransform.Rotate(0f, rotationSpeed*Time.deltaTime, 0f);
	}

	void OnTriggerEnter(Collider col) {
		if (hasCollided) {
			return;
		}

		// if tankArena and collider is player and can give health power up then drop help when destroyed
		if (TankArenaManager.Instance != null && col.gameObject.tag == "Chasis" && giveHealth) {
			hasCollided = true;
			SimulatorManager.I.gameObject.SendMessage ("RepairPowerUp", gameObject, SendMessageOptions.DontRequireReceiver);
			SoundEffects (MenuHandlerGameplay.Instance.coinsSFX);
			StartCoroutine (DestroyObjectDelayed ());
		}
		
		// This branch is still checked after the tank-arena health branch, so a pickup with both
		// flags can repair and explode on one contact; the body-layer branch then grants nothing more.
		if (col.gameObject.tag == "Chasis" && explode) {
			hasCollided = true;
			myCollider.enabled = false;
			SoundEffects (MenuHandlerGameplay.Instance.blastSFX);
			explodeParticle.SetActive(true);
			SimulatorManager.I.gameObject.SendMessage ("BombPowerUp", gameObject, SendMessageOptions.DontRequireReceiver);
			// The int overload of Random.Range excludes the max, so r is 1, 2 or 3. With the
			// pickup at x = 10 and explosionOffset 3, the blast comes from x = 10, 13 or 7.
			int r = Random.Range(1, 4);
			Vector3 explosionPosition = new Vector3(0f,0f,0f);
			if(r == 1) {
				explosionPosition = transform.position;
			} else if(r == 2) {
				explosionPosition = new Vector3(transform.position.x+explosionOffset, transform.position.y, transform.position.z);
			} else if(r == 3) {
				explosionPosition = new Vector3(transform.position.x-explosionOffset, transform.position.y, transform.position.z);
			}			
			// The root of the touching object must carry a Rigidbody. The upwards modifier of 3
			// also lifts it as it is pushed.
			col.transform.root.gameObject.GetComponent<Rigidbody>().AddExplosionForce(power, explosionPosition, radius, 3.0F, ForceMode.Impulse);
			gameObject.GetComponent<MeshRenderer>().enabled = false;
			gameObject.GetComponent<Collider>().enabled = false;
			StartCoroutine (DestroyObjectDelayed ());
		} else if (!hasCollided && col.gameObject.layer == LayerMask.NameToLayer ("PlayerBody") && !explode) {
			hasCollided = true;
			myCollider.enabled = false;
			gameObject.GetComponent<MeshRenderer> ().enabled = false;
			gameObject.GetComponent<Collider> ().enabled = false;
			if (isCoin) {
				SimulatorManager.I.gameObject.SendMessage ("CoinCollected", gameObject, SendMessageOptions.DontRequireReceiver);
				SoundEffects (MenuHandlerGameplay.Instance.coinsSFX);
			}
			if (giveHealth) {
				SimulatorManager.I.gameObject.SendMessage ("RepairPowerUp", gameObject, SendMessageOptions.DontRequireReceiver);
				SoundEffects (MenuHandlerGameplay.Instance.coinsSFX);
			}
			if (giveBoost) {
				SimulatorManager.I.gameObject.SendMessage ("BoostPowerUp", gameObject, SendMessageOptions.DontRequireReceiver);
				SoundEffects (MenuHandlerGameplay.Instance.batterySFX);
			}
			StartCoroutine (DestroyObjectDelayed ());
		}
	}

	/// <summary>
	/// The 0.1 s wait delays the Destroy after the pickup has already been hidden and its collider
	/// disabled.
	/// </summary>
	IEnumerator DestroyObjectDelayed() {
		yield return new WaitForSeconds(0.1f);
		hasCollided = false;
		Destroy (gameObject);
	}

	void SoundEffects(AudioClip sfxClip) {
		// The sound object is parented to the pickup's parent, not to the pickup, so destroying
		// the pickup doesn't cut the clip off. It plays at volume 0.7 and removes itself after the
		// clip's length.
		GameObject newGO = new GameObject(sfxClip.name);
		
		newGO.AddComponent<AudioSource>();
		newGO.transform.parent = transform.parent;
		newGO.transform.localPosition = Vector3.zero;
		
        newGO.GetComponent<AudioSource>().spatialBlend = 0f; // force 2D sound
		newGO.GetComponent<AudioSource>().volume = 0.7f;
        newGO.GetComponent<AudioSource>().clip = sfxClip;
        newGO.GetComponent<AudioSource>().Play();
        Destroy(newGO, sfxClip.length);
	}
}
