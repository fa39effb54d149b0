using UnityEngine;

/// <summary>
/// Holds the warp particle and camera references. It has no behaviour of its own.
/// </summary>
public class WarpBoost : MonoBehaviour {
	public GameObject warpParticle;
	public Camera mainCam;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
}
