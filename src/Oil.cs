/*
 * Acts as a trigger hazard that makes cars skid. A collider tagged Chasis on layer ThePlayer or
 * OtherPlayer starts a coroutine that gives the car a yaw torque and sets its wheels' sideways
 * friction stiffness to targetSlip. After two seconds of scaled time, each wheel gets back the
 * stiffness it had before. For the player the car is GameManager.playerObject, not the collider;
 * for other cars it is the collider's root object.
 */
using UnityEngine;
using System.Collections;

public class Oil : MonoBehaviour {

	public WheelCollider[] wheelColliders;

	/// <summary>
	/// Sideways stiffness applied to each wheel while the skid lasts.
	/// </summary>
	public float targetSlip = 0.25f;

	RCCSkidmarks skidmarks;

	void Start (){
	}

	void OnTriggerEnter(Collider col){
		if (col.gameObject.layer == LayerMask.NameToLayer ("ThePlayer") && col.gameObject.tag == "Chasis") {
            StartCoroutine (SlipPlayer ());
		}
        if (col.gameObject.layer == LayerMask.NameToLayer ("OtherPlayer") && col.gameObject.tag == "Chasis") {
            GameObject carRoot = col.transform.root.gameObject;
            StartCoroutine (SlipAI (carRoot));
        }
	}

	IEnumerator SlipAI (GameObject ai){
		// The AI car gets a yaw torque of 10000 against 250 for the player. Both use
		// ForceMode.Acceleration, so mass is ignored.
		ai.GetComponent<Rigidbody> ().AddRelativeTorque (Vector3.up * 10000f, ForceMode.Acceleration);

		WheelCollider[] wheelColliders = ai.GetComponentsInChildren<WheelCollider> ();

		// Each slip keeps its own car's wheels and values, so it restores them whoever else enters.
		float[] defaultSlips = new float[wheelColliders.Length];
		WheelFrictionCurve[] frictionCurves = new WheelFrictionCurve[wheelColliders.Length];

		for (int i = 0; i < wheelColliders.Length; i++) {
			// WheelFrictionCurve is a struct, so each curve is copied, changed and assigned back
			// before the wheel uses the new stiffness.
			defaultSlips [i] = wheelColliders [i].sidewaysFriction.stiffness;
			frictionCurves [i] = wheelColliders [i].sidewaysFriction;

			frictionCurves [i].stiffness = targetSlip;
			wheelColliders [i].sidewaysFriction = frictionCurves [i];
		}

		yield return new WaitForSeconds (2);

		for (int i = 0; i < wheelColliders.Length; i++) {
			frictionCurves [i].stiffness = defaultSlips [i];
			wheelColliders [i].sidewaysFriction = frictionCurves [i];
		}
	}

	IEnumerator SlipPlayer (){
		GameObject player = ALRORIOSingleton<GameManager>.I.playerObject;

		WheelCollider[] wheelColliders = player.GetComponentsInChildren<WheelCollider> ();

		float[] defaultSlips = new float[wheelColliders.Length];
		WheelFrictionCurve[] frictionCurves = new WheelFrictionCurve[wheelColliders.Length];

		player.GetComponent<Rigidbody> ().AddRelativeTorque (Vector3.up * 250f, ForceMode.Acceleration);

		for (int i = 0; i < wheelColliders.Length; i++) {
			defaultSlips [i] = wheelColliders [i].sidewaysFriction.stiffness;
			frictionCurves [i] = wheelColliders [i].sidewaysFriction;

			frictionCurves [i].stiffness = targetSlip;
			wheelColliders [i].sidewaysFriction = frictionCurves [i];
		}

		yield return new WaitForSeconds (2);

		for (int i = 0; i < wheelColliders.Length; i++) {
			frictionCurves [i].stiffness = defaultSlips [i];
			wheelColliders [i].sidewaysFriction = frictionCurves [i];
		}
	}
}
