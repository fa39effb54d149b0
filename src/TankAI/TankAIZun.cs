using UnityEngine;

namespace TankAI {
	[System.Serializable]
	public class TankAIZun : TankAI {
		
		private float chargingTime;
		
		protected override void SetName () {
			tankName = "GreyWolf"; // CHANGE TO YOUR TANK NAME
		}
		
		public override TankConfig tankConfig {
			get {
				return new TankConfig (
					"GreyWolf", 
					3, 
					0, 
					0,
					0,
					0,
					0,
					0
				);
			}
		}
		void Update () {
			Vector3 position = transform.position;
			target = GetNearestEnemy ();
			if (target != noTarget) { // Found an enemy
				Vector3 enemyPosition = target;
				Vector3 dvector = position - enemyPosition;//Difference Vector
				float magnitude = dvector.magnitude;
				bool LOSTarget = LOS (target);
				if (LOSTarget) { 
					// The tank halts while it has sight of the enemy.
					Stop ();
					if (magnitude > 15f) { //Charge if enemy is farther than 15.
						chargingTime += Time.deltaTime;
						// At 25 units, ((25-15)/15)^2 is about 0.44 s. From 25.6 units on, the cap
						// of 0.5 s applies.
						float ct = Mathf.Min(Mathf.Pow((magnitude - 15f) / 15f, 2f), 0.5f);//capped at 0.5s
						// Both branches shoot. The accumulator resets only once it reaches ct.
						if (chargingTime < ct) {
							Shoot (target);
						} else {//Shoot.
							Shoot (target);
							chargingTime = 0f;
						}
					} else {//Dont charge if enemy is too close(Range 15).
						chargingTime = 0f;
						Shoot (target);
					}
				} else {//Move if enemy isn't in LOS
					Vector3 destination = target; 
					SetDestination (destination);
				}
			}
			// The tank wanders only when no enemy is found and its current destination is within 3
			// units.
			if (target == noTarget && remainingDistance < 3f) {
				RandomMove (out moveTo);
				SetDestination (moveTo);
			}
		}
	}
}
