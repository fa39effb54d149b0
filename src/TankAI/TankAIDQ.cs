using UnityEngine;

namespace TankAI {
	[System.Serializable]
	public class TankAIDQ : TankAI {

		/// <summary>
		/// This name must stay identical to the first TankConfig argument.
		/// </summary>
		protected override void SetName () {
			tankName = "BlueHeron"; // CHANGE TO YOUR TANK NAME
		}
		
		// tank configuration properties - will override settings in the Init script during game
		public override TankConfig tankConfig {
			get {
				return new TankConfig (
					"BlueHeron", 	// USE THE SAME NAME ABOVE
					1, 								// shooting rate (0.1=10 shots per second, 5=1 shot every 2 seconds per bullet; max 5 bullets)
					0, 								// number of power+ upgrades
					3, 								// number of speedup upgrades
					0, 								// number of armor upgrades
					3, 								// number of heal upgrades (+)
					3,            	// number of unleash upgrades (*)
					3              	// number of resurrect upgrades (*)
				); // See TankAI.cs for notation on how to use (+) and (*)
			}
		}
		
		// Called once every frame. Position is already set so check for nearest enemy.
		void Update () {
			// Only the target is refreshed. Nothing in this method shoots or moves.
			target = GetNearestEnemy ();
		}
	}
}
