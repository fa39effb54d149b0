/*
 * Each frame, targets the nearest enemy, leads it by its estimated motion, shoots it when in line
 * of sight, and on nearing its destination picks a new spot near it; without a target it wanders
 * once near the end of its path.
 */
using UnityEngine;

namespace TankAI {
	[System.Serializable]
	public class TankAIA : TankAI {
		
		private float chargingTime;
		private Vector3 lastEnemyPos;
		private float lastEnemyTime;
		
		protected override void SetName () {
			tankName = "RedFalcon"; // CHANGE TO YOUR TANK NAME
		}
		
		public override TankConfig tankConfig {
			get {
				return new TankConfig (
					"RedFalcon", 
					1, 
					0, 
					0,
					0,
					0,
					0,
					0
				);
			}
		}
		
		// Called once every frame. Position is already set so check for nearest enemy and shoot.
		void Update () {
			Vector3 position = transform.position;
			target = GetNearestEnemy ();
			if (target != noTarget) { // Found an enemy
			    Vector3 predEnemyPos = target;
			    Vector3 diff = predEnemyPos - lastEnemyPos;
			    // Scales this frame's displacement to half a second of motion; e.g. 0.2 units
			    // moved in 0.1 s gives a 1 unit lead.
			    diff *= 0.5f / (Time.timeSinceLevelLoad - lastEnemyTime);
			    lastEnemyPos = predEnemyPos;
			    // Leads only by offsets under 2 units, so large jumps, such as switching to
			    // another enemy, are ignored.
			    if (diff.sqrMagnitude < 4f) {
			        predEnemyPos = predEnemyPos + diff;
			    }
			    
				lastEnemyTime = Time.timeSinceLevelLoad;
				Vector3 dvector = position - predEnemyPos;
				bool LOSTarget = LOS(target);
				if (LOSTarget) { 
					Shoot (target);
				}
				if (remainingDistance < 1f) {//Moving Away
					dvector.Normalize ();
					while (true) {
						// Chooses a point 8 to 25 units from the predicted enemy, within 45
						// degrees of the direction toward this tank, retrying until one is
						// accepted.
						float angle = (Random.value * 90f) - 45f;
						float range = Random.Range (8.0F, 25F);
						moveTo = predEnemyPos + Quaternion.AngleAxis (angle, Vector3.up) * dvector * range; 
						if (SetDestination (moveTo)) {
							return;
						}
					}
				}
			}
			if (target == noTarget && remainingDistance < 3f) {
				RandomMove (out moveTo);
				SetDestination (moveTo);
			}
		}
	}
}
