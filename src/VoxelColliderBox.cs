using PicaVoxel;
using UnityEngine;

/// <summary>
/// Needs a Volume on the same object, whose current frame is cached at Start.
/// </summary>
public class VoxelColliderBox : MonoBehaviour {
	Volume picaVolume;
	Frame activeFrame;
	// Use this for initialization
	void Start () {
		picaVolume = gameObject.GetComponent<Volume>();
		activeFrame = picaVolume.GetCurrentFrame();

		foreach (Voxel voxel in activeFrame.Voxels) {
			
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
