/*
 * Runs an arena round. Start applies PlayerPrefs overrides, pools maxPoolSize opponent prefabs
 * disabled at inactivePosition and starts a repeating ActivateOpponents call. Each call, while
 * fewer than maxOpponents are live, marks a random parked opponent active, rebuilds the active and
 * inactive arrays from every pooled opponent's isActive flag, and places it at a free spawn point.
 * That point rejoins the free list after three spawn delays. RecycleOpponent reverses this when an
 * opponent is destroyed. The class also drives the player HP slider, the damage score, the
 * opponent counter and timed green and red labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class VoxelArenaManager : MonoBehaviour {

	public VoxelDamageManager vdmPlayer;
	public Slider playerSlider;

	[Header("Leaderboards")]
	public string leaderboardID;

	public enum Type
	{
		Car, Heli, Airplane, Tank, Bike, Weapon, Character
	}	

	[Header("Transforms")]
	public Transform spawnPositionsParent;
	/// <summary>
	/// Holds every spawn child. allSpanPositions is the free list that ActivateNewOpponent draws
	/// from and removes from.
	/// </summary>
	public Transform[] spawnPositions;
	public Transform inactivePosition;
	public List<Transform> allSpanPositions = new List<Transform>();
	public Transform[] allAiTransforms;
	public Transform[] activeAiTransforms;
	public Transform[] inactiveAiTransforms;

	[Header("Wave Config")]
	public int totalWaves = 3;
	public int currentWave = 1;
	public Type enemyType;
	public int maxOpponents = 3;
	public int maxPoolSize = 15;
	public float spawnDelay = 10f;

	[Header("Opponent Debug")]
	public int deadOpponentCount;
	public int currentOpponentCount;
	public int totalDamage;

	[Header("UI Variables")]
	public Text oppCounterLabel;
	public Text dmgCounterLabel;
	public GameObject redTextLabel;
	public GameObject greenTextLabel;
	private Text redText;
	private Text greenText;
	public Text scoreLabel;
	public MiniMap minimap;

	//specials selection
	private string isItSpecial;
	//character selection
	public bool isItWar;
	private int gameMode;

	void Start () {
		// The enemy type, as an int, chooses which opponent list PlayersList builds. PoolAllCars
		// indexes activeOpponentIndexes, so this call must come first.
		PlayersList.Instance.CreateActiveOpponentListByMode ((int)enemyType);
		
		// Only the exact value "Yes" turns on the special behaviour in PoolAllCars and
		// UpdateScore.
		isItSpecial = PlayerPrefs.GetString(PlayersList.Instance.getPrefsPrefix()+"isSpecial");


		spawnPositions = new Transform[spawnPositionsParent.childCount];
		int i = 0;
		foreach(Transform g in spawnPositionsParent){
			spawnPositions[i] = g;
			allSpanPositions.Add(g);
			i++;
		}

		// The saved opponent cap applies only outside the tank arena. A stored value of zero or
		// less keeps the Inspector value.
		if(TankArenaManager.Instance == null) {
			int maxOppInPrefs = PlayerPrefs.GetInt(PlayersList.Instance.getPrefsPrefix()+"_maxOpponentsCar");
			if(maxOppInPrefs > 0) {
				maxOpponents = maxOppInPrefs;
			}
		}

		// The saved delay, in whole seconds, applies in every mode under the same rule: positive
		// values only.
		int delayInPrefs = PlayerPrefs.GetInt(PlayersList.Instance.getPrefsPrefix()+"_spawnDelayCar");
		if(delayInPrefs > 0) {
			spawnDelay = delayInPrefs;
		}

		StartCoroutine(PreparePlayerValues());
		// PoolAllCars starts the spawn timer with spawnDelay, so the PlayerPrefs overrides are
		// applied above.
		PoolAllCars();

		//populate values with wave data
		currentWave = 1;
		currentOpponentCount = 0;
		deadOpponentCount = 0;
		totalDamage = 0;
		UpdateScore(totalDamage);
		UpdateOppCounter(deadOpponentCount);
		redText = redTextLabel.GetComponentInChildren<Text> ();
		greenText = greenTextLabel.GetComponentInChildren<Text> ();

		gameMode = 0;
		
	}

	void PoolAllCars() {
			// Both arrays are sized to the pool, and every pooled opponent starts in
			// inactiveAiTransforms.
			allAiTransforms = new Transform[maxPoolSize];
			inactiveAiTransforms = new Transform[maxPoolSize];

			int maxCarIndex = PlayerPrefs.GetInt(PlayersList.Instance.getPrefsPrefix()+"CarIndex");
			// Opponent choice widens with the saved car index: index 2 gives maxIntRange 6, capped
			// at the number of active kinds, Range's exclusive max.
			int maxIntRange = maxCarIndex+4;
			if(maxIntRange >= PlayersList.Instance.activeOpponentIndexes.Length) {
					maxIntRange = PlayersList.Instance.activeOpponentIndexes.Length;
			}
			for(int p = 0; p < maxPoolSize; p++) {
				// Random.Range with ints excludes the max, so the index runs from 0 to maxIntRange
				// - 1.
				int spawnedCarIndex = Random.Range(0, maxIntRange);
				GameObject opponentCar = (GameObject)Instantiate(PlayersList.Instance.opponent[PlayersList.Instance.activeOpponentIndexes[spawnedCarIndex]].prefab, inactivePosition.position, inactivePosition.rotation );
				allAiTransforms[p] = opponentCar.transform;
				opponentCar.GetComponent<VoxelDamageManager>().poolCarIndex = p;
				opponentCar.GetComponent<VoxelDamageManager>().isActive = false;
				// Parked opponents are made kinematic so physics leaves them where they wait.
				if (opponentCar.GetComponent<Rigidbody>() != null) {
					opponentCar.GetComponent<Rigidbody>().isKinematic = true;
				}

				if(isItSpecial == "Yes") {
					// In special mode, each opponent's Exploder shrinks to radius 0.6 and damages
					// only itself.
					PicaVoxel.Exploder exp = opponentCar.transform.FindChild("Exploder").GetComponent<PicaVoxel.Exploder>();
					exp.ExplosionRadius = 0.6f;
					exp.ExplodeTarget = PicaVoxel.Exploder.ExplodeTargets.SelfOnly;
				}
				
				inactiveAiTransforms[p] = opponentCar.transform; //start disabled for performance
				opponentCar.SetActive(false);
			}
		// The first activation comes after 5 s, then one every spawnDelay seconds, using the value
		// at this moment.
		InvokeRepeating("ActivateOpponents", 5f, spawnDelay);
	}

	/// <summary>
	/// Fills the pool one prefab every 0.1 s, picking directly from the opponent list rather than
	/// through activeOpponentIndexes.
	/// </summary>
	IEnumerator InstantiateDelayed(int maxOpponentIndex) {
		int i = 0;
		while(i < maxPoolSize) {
			yield return new WaitForSeconds(0.1f);
			int spawnedCarIndex = Random.Range(0, maxOpponentIndex);
			GameObject opponentCar = (GameObject)Instantiate(PlayersList.Instance.opponent[spawnedCarIndex].prefab, inactivePosition.position, inactivePosition.rotation );
			allAiTransforms[i] = opponentCar.transform;
			opponentCar.GetComponent<VoxelDamageManager>().poolCarIndex = i;
			opponentCar.GetComponent<VoxelDamageManager>().isActive = false;
			opponentCar.SetActive(false); //start disabled for performance
			inactiveAiTransforms[i] = opponentCar.transform;
			i++;
			
		}
		yield return new WaitForSeconds(0.1f);
	}

	void ActivateOpponents() { //this will be repeated to save load time
		// currentOpponentCount rises here and falls in RecycleOpponent, so the cap counts
		// opponents that are live right now.
		if(currentOpponentCount >= maxOpponents) {
			return;
		}
		if(!GameManager.I.inGame) {
			//stop opp spawn when we not playing
			return;
		}

		// Draws from the inactive array built on the previous call, or from the full pool on the
		// first call. The pick is flagged active before the rebuild below, so it lands in
		// activeAiTransforms.
		int randIndex = Random.Range(0,inactiveAiTransforms.Length);
		GameObject opponent = inactiveAiTransforms[randIndex].gameObject;
		opponent.GetComponent<VoxelDamageManager>().isActive = true;
		currentOpponentCount++;

		//build a new array of active cars (maybe this is overkill)

		int numberOfActiveCars = 0;
		int numberOfInactiveCars = 0;
		// Two passes: one counts and one fills. With a pool of 15 and 2 active, the arrays get 2
		// and 13 slots.
		foreach(Transform car in allAiTransforms) {
			if(car.gameObject.GetComponent<VoxelDamageManager>().isActive) {
				numberOfActiveCars++;
			}
			if(!car.gameObject.GetComponent<VoxelDamageManager>().isActive) {
				numberOfInactiveCars++;
			}
		}
		activeAiTransforms = new Transform[numberOfActiveCars];
		inactiveAiTransforms = new Transform[numberOfInactiveCars];
		int j = 0;
		int k = 0;
		foreach(Transform car in allAiTransforms) {
			if(car.GetComponent<VoxelDamageManager>().isActive) {
				activeAiTransforms[j] = car;
				j++;
			}
			if(!car.GetComponent<VoxelDamageManager>().isActive) {
				inactiveAiTransforms[k] = car;
				k++;
			}
		}

		ActivateNewOpponent(opponent);
	}

	void ActivateNewOpponent(GameObject g) {
		g.SetActive(true);
		// The exclusive int max covers every free spawn point.
		int maxSpans = allSpanPositions.Count;
		// The int Range excludes the max. Removing the chosen point keeps the next opponents off
		// it until RestoreSpawnAtIndex returns it.
		int randIndex = Random.Range(0,maxSpans);
		g.transform.position = allSpanPositions[randIndex].position;
		Transform usedSpawn = allSpanPositions[randIndex];
		allSpanPositions.RemoveAt(randIndex);
		StartCoroutine(RestoreSpawnAtIndex(usedSpawn));

		// Undoes the kinematic state set while pooling or recycling, so the opponent reacts to
		// physics again.
		g.GetComponent<Rigidbody>().isKinematic = false;
		minimap.RegisterNewMiniMapBlip(g);

		//add script restore
		MonoBehaviour[] scripts = g.GetComponents<MonoBehaviour>();
		// Re-enables every MonoBehaviour on the opponent.
		foreach(MonoBehaviour m in scripts) {
			m.enabled = true;
		}

		if(g.GetComponent<NavMeshAgent>()) {
			g.GetComponent<NavMeshAgent>().enabled = true;
		}
		StartCoroutine(ShowGreenLabel("Opponent ready!"));
		
	}

	/// <summary>
	/// After three spawn delays, puts the used point back in the free list.
	/// </summary>
	IEnumerator RestoreSpawnAtIndex(Transform usedSpawn) {
		// With spawnDelay 10, the point is free again 30 s later.
		yield return new WaitForSeconds(spawnDelay*3f);
		allSpanPositions.Add(usedSpawn);
	}

	IEnumerator PreparePlayerValues() {
		yield return new WaitForSeconds(0.5f);
		// Reads the player only after a 0.5 s wait. Its totalHP becomes both the slider's maximum
		// and its starting value.
		vdmPlayer = GameManager.I.playerObject.GetComponent<VoxelDamageManager>();
		playerSlider.maxValue = vdmPlayer.totalHP; 
		playerSlider.value = vdmPlayer.totalHP;
	}

	void Update () {
		if(GameManager.I.inGame && Time.timeSinceLevelLoad > 1f) { //wait 1 sec so player is ready
			// The slider shows the chunks left: a totalHP of 300 with 120 destroyed shows 180.
			playerSlider.value = vdmPlayer.totalHP - vdmPlayer.destroyedChunks; //they are destroyed

		}
	}

	public void RecycleOpponent(int opponentIndex) {
		GameObject destructionGO = null;
		foreach(Transform t in allAiTransforms) {
			// Scans the whole pool, and the last non-player match wins. If nothing matches, the
			// method returns without touching the opponent count.
			if(t.gameObject.GetComponent<VoxelDamageManager>().poolCarIndex == opponentIndex && !t.gameObject.GetComponent<VoxelDamageManager>().isPlayer) {
				destructionGO = t.gameObject;
			}
		}
		if(destructionGO == null) {
			return;
		}


		VoxelDamageManager v = destructionGO.GetComponent<VoxelDamageManager>();
		if(destructionGO.GetComponent<Rigidbody>() != null) {
			destructionGO.GetComponent<Rigidbody>().isKinematic = true;
		}
		// Rebuilds the voxel volume and resets the damage state so a recycled opponent comes back
		// whole.
		v.voxelVolume.Rebuild();

		//remove fire after respawn
		v.destroyedChunks = 0;
		v.explosionParticle.SetActive(false); //remove particles
		v.fireParticle.SetActive(false);
		v.smokeParticle.SetActive(false);
		v.hpCanvas.SetActive(true); //reactiva ruedas y barra de vida
		// The health drops where the opponent was destroyed, before the wreck is parked.
		if(destructionGO.GetComponent<TankAI.TankAITH>()) {
			// TankAITH opponents drop health at their centerOfMass transform. SAICSmartAICar
			// opponents drop it at their own transform.
			gameObject.GetComponent<PowerUpManagerVoxel>().DropHealth(destructionGO.GetComponent<TankAI.TankAITH>().centerOfMass);
		}
		if(destructionGO.GetComponent<SAICSmartAICar>()) {
			gameObject.GetComponent<PowerUpManagerVoxel>().DropHealth(destructionGO.transform);
		}
        destructionGO.transform.position = inactivePosition.position;
        destructionGO.transform.rotation = inactivePosition.rotation;
		v.isDead = false;
		v.isActive = false;

		// Colliders are reset only in the tank arena.
		if(TankArenaManager.Instance != null) {
			VoxelFractal vf = v.voxelVolume.gameObject.GetComponent<VoxelFractal>();
			if(vf != null) {
				vf.ResetColliders();
			}
		}

		if(destructionGO.GetComponent<SAICSmartAICar>()) {
			destructionGO.GetComponent<SAICSmartAICar>().navigator.Resume();
			destructionGO.GetComponent<SAICSmartAICar>().enabled = true;
		}

		if(destructionGO.GetComponent<NavMeshAgent>()) {
			destructionGO.GetComponent<NavMeshAgent>().Resume();
		}
		// Frees a slot, so a later ActivateOpponents call can bring in a new opponent.
		currentOpponentCount--;
	}

	public void ShowGreen(string text) {
		StartCoroutine(ShowGreenLabel(text));
	}

	public void ShowRed(string text) {
		StartCoroutine(ShowRedLabel(text));
	}

	public void ShowRedLoop(string text) {
		StartCoroutine(ShowRedLabelLoop(text));
	}

	IEnumerator ShowRedLabelLoop(string text) {
		// Unlike ShowRedLabel, this shows the label and never hides it.
		redText.text = text;
		redTextLabel.SetActive(true);
		yield return new WaitForSeconds(0.1f);
	}
	
	IEnumerator ShowRedLabel(string text) {
		redText.text = text;
		redTextLabel.SetActive(true);
		yield return new WaitForSeconds(1f);
		redTextLabel.SetActive(false);
	}
	
	IEnumerator ShowGreenLabel(string text) {
		greenText.text = text;
		greenTextLabel.SetActive(true);
		yield return new WaitForSeconds(1f);
		greenTextLabel.SetActive(false);
	}

	public void UpdateScore(int amount) {
		// Once the game has ended, incoming damage is ignored rather than scaled.
		if(!GameManager.I.inGame) {
			//stop counter when we game is over
			return;
		}
		if(isItSpecial == "Yes") {
			// Damage is scaled down and rounded up. An amount of 10 gives ceil(1.67) = 2 in
			// special mode or ceil(3.33) = 4 otherwise. War mode then divides again: 4 becomes
			// ceil(2.67) = 3.
			amount = Mathf.CeilToInt(amount/6f);
		} else {
			amount = Mathf.CeilToInt(amount/3f);
		} 
		if(isItWar) {
			amount = Mathf.CeilToInt(amount/1.5f);
		}
		totalDamage += amount;
		scoreLabel.text = "Total Damage: $"+totalDamage;
	}

	public void UpdateOppCounter(int amount) {
		
		// Adds to the count rather than setting it. Start passes 0 only to draw the label.
		deadOpponentCount += amount;
		oppCounterLabel.text = "Opponents crushed: "+deadOpponentCount;
	}

	public void UpdatePlayerBoost () {
		StartCoroutine(ActivateBoostParticles());
		PlayerHandler ph = vdmPlayer.gameObject.GetComponent<PlayerHandler>();
		// Adds a flat 50 to the player's boost on each pickup.
		ph.currentBoost += 50f;
		StartCoroutine(ShowGreenLabel("Boost added!!!"));
	}

	public void UpdatePlayerHealth () {
		StartCoroutine(ActivateBoostParticles());
		// Integer division repairs a third of totalHP: 300 restores 100 chunks. The count is
		// clamped at 0, and only then is the smoke hidden.
		vdmPlayer.destroyedChunks -= vdmPlayer.totalHP/3;
		if(vdmPlayer.destroyedChunks <= 0) {
			vdmPlayer.destroyedChunks = 0;
			vdmPlayer.smokeParticle.SetActive(false); //remove particles
		}
		vdmPlayer.voxelVolume.Rebuild();
		StartCoroutine(ShowGreenLabel("33% HP repaired!!!"));
	}

	IEnumerator ActivateBoostParticles() {
		PlayerHandler ph = vdmPlayer.gameObject.GetComponent<PlayerHandler>();
		ph.boostParticles.SetActive(true);
		yield return new WaitForSeconds(1f);
		ph.boostParticles.SetActive(false);
	}

	public void UpdatePlayerHealthByAiHit(int amount) {
		// Raises destroyedChunks, which Update subtracts from totalHP for the slider.
		vdmPlayer.destroyedChunks += amount;


	}
}
