using UnityEngine;

namespace TankAI {
	[System.Serializable]
	public class TankAIDefault : TankAI {

		protected override void SetName () {
			tankName = "Default"; // CHANGE TO YOUR TANK NAME
		}
		
		// tank configuration properties - will override settings in the Init script during game
		public override TankConfig tankConfig {
			get {
				return new TankConfig (
					"Default", 	// USE THE SAME NAME ABOVE
					0, 					// shooting rate (0.1=10 shots per second, 5=1 shot every 2 seconds per bullet; max 5 bullets)
					3, 					// number of power+ upgrades
					3, 					// number of speedup upgrades
					3, 					// number of armor upgrades
					3, 					// number of heal upgrades (+)
					3,              // number of unleash upgrades (*)
					3              	// number of resurrect upgrades (*)
				); // See TankAI.cs for notation on how to use (+) and (*)
			}
		}

		void Update () {
			Vector3 position = transform.position;
			target = GetNearestEnemy();			 
			if (target != noTarget) { // Found an enemy
				Vector3 enemyPosition = target;
				float distanceSquared = (position - enemyPosition).sqrMagnitude;
				// Squared distances are compared on both sides, so 12f * 12f means 12 units.
				if (distanceSquared > 12f * 12f) { // Too far away - move towards enemy
					// The path is redone only when the enemy has moved over 2 units from the
					// current goal.
					if ((moveTo - enemyPosition).sqrMagnitude > 2f * 2f) {
						moveTo = enemyPosition;
						if ((position-moveTo).sqrMagnitude>4f*4f) {
							if (!SetDestination(moveTo)) {
								// moveTo.y below -1 is the marker for exploring mode, checked
								// further down.
								moveTo.y = -2f; // signal that the enemy is not reachable
							}
						}
					}
					// A squared speed under 1 means the tank has nearly stopped, possibly from an
					// earlier Stop.
					if (velocitySqr<1f) {
						Resume ();
					}
				} else { // Near enemy - stop moving
					Stop ();
				}
				
				bool LOSTarget = LOS (target);
				if (!LOSTarget && velocitySqr<1f) {
					Resume ();
				}
				
				
			} else { // No enemies in sight - move towards random spot
				target = GetNearestEnemy();
				if (target == noTarget) { // Searching for nearby targets - did not see previously seen target.
					// The last enemy position is still the goal. Once within 2 units with nobody
					// found, the tank switches to exploring.
					if (moveTo.y>-1f) { // Check if there is a path to last enemy
						if (remainingDistance<2f) { // reset if did not find any new targets.
							moveTo.y = -2f;
						}
					}
					
					if (moveTo.y<-1f) { // Start exploring
						if (RandomMove (out moveTo)) {
							SetDestination (moveTo);
						} else {
							// The marker stays set, so another random spot is tried next frame.
							moveTo.y = -2f;
						}
					}
				}
			}			
		}
	}
}
