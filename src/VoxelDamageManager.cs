/*
 * Tracks chunk damage for one vehicle, player or AI, and turns it into effects and outcomes.
 * Non-floor collisions move the child Exploder near the vehicle's centre of mass and blow chunks
 * off, with an optional super-bounce impulse on the other body and a short cooldown between hits.
 * Lost chunks are reported through UpdateChunks. It adds them to destroyedChunks, sends AI damage
 * to the arena score, and shows smoke past half of totalHP. At totalHP an AI runs a staged
 * shutdown and is recycled, while the player's loss ends the game; isDead stops either outcome
 * from starting twice.
 */
using System.Collections;
using System.Collections.Generic;
using EVP;
using PicaVoxel;
using TankAI;
using UnityEngine;

public class VoxelDamageManager : MonoBehaviour {
	[Header("References")]
	public Exploder exploder;
	public Volume voxelVolume;
	public GameObject hpCanvas;
	public int poolCarIndex;

	[Header("Player or AI?")] 
	public bool isPlayer;
	
	[Header("Damage Variables")]	
	public int activeChunks;
	/// <summary>
	/// Lost chunks are counted here and compared directly with totalHP.
	/// </summary>
	public int destroyedChunks;	
	public int totalHP = 1000;
	public int smokeDamageAmount = 500;
	public bool isActive = true;
	public bool isDead = false;
	
	[Header("Particle Effects")]
	public GameObject smokeParticle;
	public GameObject fireParticle;
	public GameObject explosionParticle;

	[Header("Super Bounce")] 
	private bool isCollided = false;
	public bool isSuperBounceOn = false;
	/// <summary>
	/// Applied at half strength, so the default 500000 pushes with 250000.
	/// </summary>
	public float rigidHitForce = 500000f;
	public float rigitHitRadius = 3f;
	
	void Start () {
		// Needs a child named Exploder; if none exists, FindChild returns null and this line
		// throws.
		exploder = transform.FindChild("Exploder").GetComponent<Exploder>();
		if (voxelVolume != null) {
			// After 0.1 s (player) or 0.5 s (AI), runs a zero-force explosion and rebuilds the
			// volume 0.5 s later.
			StartCoroutine(DummyFirstExplosion());
		}
		ApplyUpgradeValues();

		smokeParticle.SetActive(false);
		fireParticle.SetActive(false);
		explosionParticle.SetActive(false);

		int superBounceMode = 0;
		// The key carries a per-player prefix; a missing key leaves the mode off, and only the
		// value 1 turns it on. This never switches off a value already set to true in the
		// inspector.
		if (PlayerPrefs.HasKey(PlayersList.Instance.getPrefsPrefix()+"_superBounceMode")) {
			superBounceMode = PlayerPrefs.GetInt(PlayersList.Instance.getPrefsPrefix()+"_superBounceMode");
		} else {
			superBounceMode = 0;
		}

		if (superBounceMode == 1) {
			isSuperBounceOn = true;
		}
	}

	private void ApplyUpgradeValues() {
		if (isPlayer) {
			int carIndex = 0;
			float resistValue = 0f;
			if (PlayerPrefs.HasKey(PlayersList.Instance.getPrefsPrefix()+"CarIndex")) {
				carIndex = PlayerPrefs.GetInt(PlayersList.Instance.getPrefsPrefix()+"CarIndex");
			}

			if (PlayerPrefs.HasKey(PlayersList.Instance.getPrefsPrefix()+"ResistValue_"+carIndex.ToString())) {
				resistValue = PlayerPrefs.GetFloat(PlayersList.Instance.getPrefsPrefix()+"ResistValue_"+carIndex.ToString());
			}
			
			Debug.Log("Setting maxHP: "+totalHP+", + "+(Mathf.CeilToInt(resistValue)));
			// Example: CarIndex 3 and ResistValue_3 = 120.4 give totalHP = 1000 + 121 = 1121. The
			// addition is repeated on every call, so the method must run only once.
			totalHP = totalHP + (Mathf.CeilToInt(resistValue));
		}
	}

	void OnCollisionEnter(Collision col) {
		if (isCollided) {
			return;
		}

		if (col.collider.gameObject.tag == "MapFloor") {
			// Floor contacts neither start the cooldown nor blow off chunks.
			return;
		}
		isCollided = true;
		
		// Super bounce needs a Rigidbody on the other object's root.
		if (col.transform.root.GetComponent<Rigidbody>() && isSuperBounceOn) {
			// AI vehicles never push the player. For that contact no chunk explosion follows
			// either, but the cooldown still runs.
			if (!isPlayer && col.transform.root.tag == "Player") {
				StartCoroutine(ReEnableCollision());
				return;
			}
			
			var hitPos = col.contacts[0].point;
			//AddExplosionForce

			float hitHeightNoise = Random.Range(-0.2f,0f);
			// Moves the impulse origin down by a random amount between 0 and 0.2 units.
			hitPos = hitPos + new Vector3(0f, hitHeightNoise, 0f);
			col.transform.root.GetComponent<Rigidbody>().AddExplosionForce(rigidHitForce/2, hitPos, rigitHitRadius, 0.0f);
		}
		
		Transform com=null;

		if (isPlayer) {
			// An AI with neither controller leaves com null, and the positioning below throws. An
			// AI with both uses TankAITH's centre of mass, because that assignment runs last.
			com = this.gameObject.GetComponent<VehicleController>().centerOfMass;
		} else {
			if(this.gameObject.GetComponent<SAICSmartAICar>()){
				com = this.gameObject.GetComponent<SAICSmartAICar>().COM;
			}
			if(this.gameObject.GetComponent<TankAITH>()){
				com = this.gameObject.GetComponent<TankAITH>().centerOfMass;
			}
		}
		
		var exploderOffset = Random.insideUnitSphere*1.0f;
		// Places the Exploder at a random point within 1 unit of the centre of mass.
		exploder.transform.position = com.position+exploderOffset;

		exploder.Explode(new Vector3(0f,3f,0f))	;
		StartCoroutine(ReEnableCollision());
	}

	IEnumerator ReEnableCollision() {
		// The cooldown lasts 0.5 s when a tank arena exists and 0.1 s otherwise.
		if (TankArenaManager.Instance != null) {
			yield return new WaitForSeconds (0.5f);
		} else {
			yield return new WaitForSeconds (0.1f);
		}
		isCollided = false;
	}

	IEnumerator DummyFirstExplosion() {
		if (isPlayer) {
			yield return new WaitForSeconds(0.1f);
		} else {
			yield return new WaitForSeconds(0.5f);
		}
		
		exploder.Explode(new Vector3(0f, 0f, 0f));
		yield return new WaitForSeconds(0.5f);
	
		voxelVolume.Rebuild();
	}
	
	public void AIisDead() {
		isDead = true;
		isActive = false;
		explosionParticle.SetActive(true);
		fireParticle.SetActive(true);
		SoundEffects(MenuHandlerGameplay.Instance.blastSFX);
		AddTimeForCrash();
		StartCoroutine(DisableAI());
	}

	private void AddTimeForCrash() {
		string isSpecialVehicle = PlayerPrefs.GetString(PlayersList.Instance.getPrefsPrefix()+"isSpecial");
		// The bonus is given only when the saved flag is exactly "No"; a missing key reads as an
		// empty string, so no bonus is given.
		if (isSpecialVehicle=="No") {
			StartCoroutine(AddTimeForCrashDelayed());
		}
	}

	IEnumerator AddTimeForCrashDelayed() {
		yield return new WaitForSeconds (1.25f);
		SimulatorManager.I.GetComponent<VoxelArenaManager>().ShowGreen("Time Added!");
		// The integer Random.Range excludes its upper bound, so 1 to 14 seconds are added.
		TimeManager.I.AddTimeByAIDeath(Random.Range(1, 15));
	}

	public void ShowSmoke() {
		smokeParticle.SetActive(true);
	}

	IEnumerator DisableAI() {
		// Stops navigation and reports the kill at once. The explosion effect is hidden at 1.5 s,
		// the body becomes kinematic at 11.5 s, and at 16.5 s movement is disabled and the pool
		// slot is returned to each arena manager that exists.
		if (this.gameObject.GetComponent<NavMeshAgent>()) {
			this.gameObject.GetComponent<NavMeshAgent>().Stop();
		}

		if (SimulatorManager.I.GetComponent<VoxelArenaManager>()) {
			SimulatorManager.I.GetComponent<VoxelArenaManager>().ShowRed("Opponent crushed!");
			SimulatorManager.I.GetComponent<VoxelArenaManager>().UpdateOppCounter(1);
		}

		if (TankArenaManager.Instance) {
			TankArenaManager.Instance.ShowGreen("Opponent crushed!");
		}

		if (this.gameObject.GetComponent<SAICSmartAICar>()) {
			this.gameObject.GetComponent<SAICSmartAICar>().navigator.Stop();
		}
		
		yield return new WaitForSeconds (1.5f);
		explosionParticle.SetActive(false);

		yield return new WaitForSeconds (10f);
		this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
		
		yield return new WaitForSeconds (5f);
		if (this.gameObject.GetComponent<TankMovement>()) {
			this.gameObject.GetComponent<TankMovement>().enabled = false;
		}
		
		if (this.gameObject.GetComponent<SAICSmartAICar>()) {
			this.gameObject.GetComponent<SAICSmartAICar>().enabled = false;
		}
		
		if (SimulatorManager.I.GetComponent<VoxelArenaManager>()) {
			SimulatorManager.I.GetComponent<VoxelArenaManager>().RecycleOpponent(poolCarIndex);
		}

		if (TankArenaManager.Instance) {
			TankArenaManager.Instance.RecycleOpponent(poolCarIndex);
		}
	}

	void SoundEffects(AudioClip sfxClip) {
		// Creates a one-shot, fully 2D audio object that is destroyed when the clip ends.
		GameObject sfxObj = new GameObject(sfxClip.name);
		sfxObj.AddComponent<AudioSource>();
		
		sfxObj.transform.localPosition = Vector3.zero;
		sfxObj.GetComponent<AudioSource>().spatialBlend = 0f;
		sfxObj.GetComponent<AudioSource>().volume = 1f;
		sfxObj.GetComponent<AudioSource>().clip = sfxClip;
		
		sfxObj.GetComponent<AudioSource>().Play();
		Destroy(sfxObj, sfxClip.length);
	}

	public void UpdateChunks(int amount, GameObject g) {
		// Damage after death is dropped, which also keeps the death checks below from running
		// again.
		if (isDead) {
			return;
		}
		
		// The tag of g's parent decides who is charged. Chunks from the player hit by this AI also
		// go to the player's health handler, and chunks from an opponent hit by the player also
		// count on the opponent. In both cases this vehicle's count rises as well. A g without a
		// parent throws.
		if (g.transform.parent.gameObject.tag == "Player" && !isPlayer) {
			SimulatorManager.I.SendMessage("UpdatePlayerHealthByAiHit", amount,SendMessageOptions.DontRequireReceiver);
			destroyedChunks += amount;
		} else if (g.transform.parent.gameObject.tag == "OtherPlayerCar" && isPlayer) {
			
			VoxelDamageManager oppVdm = g.transform.parent.gameObject.GetComponent<VoxelDamageManager>();
			oppVdm.destroyedChunks += amount;
			destroyedChunks += amount;
		} else {
			destroyedChunks += amount;
		}
		
		// AI damage is scored with every arena manager that exists.
		if (!isPlayer) {
			if (SimulatorManager.I.GetComponent<VoxelArenaManager>()) {
				SimulatorManager.I.GetComponent<VoxelArenaManager>().UpdateScore(amount);
			}
			
			if (TankArenaManager.Instance) {
				TankArenaManager.Instance.UpdateScore(amount);
			}
		}
		
		// Reaching totalHP ends the round for the player and crushes an AI. isDead stops either
		// from starting again.
		if (destroyedChunks >= totalHP && isPlayer) {
			StartCoroutine(GameOverByPlayerDeath());
		}
		if (destroyedChunks >= totalHP && !isPlayer) {
			AIisDead();
		}

		// Integer half of totalHP: with 1000, smoke starts at 501 destroyed chunks; with 1121, at
		// 561.
		if (destroyedChunks > (totalHP / 2)) {
			smokeParticle.SetActive(true);
		}
	}

	/// <summary>
	/// Lets outside code end the game directly; the isDead check stops a second start.
	/// </summary>
	public void GameOverPlayerDied() {
		if (isDead) {
			return;
		}
		
		StartCoroutine(GameOverByPlayerDeath());
	}
	
	IEnumerator GameOverByPlayerDeath() {
		// isDead is set before the wait, so UpdateChunks ignores damage during the 3 s delay
		// before the banner is shown and the game ends as "Fail".
		isDead = true;
		isActive = false;
		
		if (TankArenaManager.Instance) {
			TankArenaManager.Instance.ShowRedLoop("Player crushed!");	
		}
		
		if (SimulatorManager.I.GetComponent<VoxelArenaManager>()) {
			SimulatorManager.I.GetComponent<VoxelArenaManager>().ShowRedLoop("Player crushed!");	
		}
		
		yield return new WaitForSeconds(3f);
		AdManager.I.DisplayBanner();
		GameManager.I.EndGame("Fail");
	}
}
