/*
 * Applies edits to the editor's volume by ray marching. Each method steps along a ray in 0.05-unit
 * increments for up to 50 units and samples vem.eoVolume at each point. AddVoxelToPosition, fed by
 * LeanTapActions, stops at the first active voxel and then creates, deactivates or recolours a
 * voxel before rebuilding chunks on voxelFrameToEdit. FindVoxelLine, fed a drag's endpoints, keeps
 * marching and recolours every active sample along the ray.
 */
using System.IO;
using PicaVoxel;
using UnityEngine;

public class VoxelClickActions : MonoBehaviour {
	public LeanTapActions lta;
	public VoxelEditorManager vem;
	public Frame voxelFrameToEdit;
	public Volume voxelVolumeToEdit;
	public Color activeVoxelColor;
	private byte[] voxelBytesPrefs;
	
	
	void Awake() {
	}

	/// <summary>
	/// addVoxel is compared with voxelActionTypes values cast to int; any other value marches the
	/// whole ray and changes nothing.
	/// </summary>
	public void AddVoxelToPosition(Ray r, int addVoxel) {
		bool clickExecuted = false;
		Volume voxelVolumeMain = vem.eoVolume;
		
		// At most about 1000 samples are taken; if no active voxel lies within 50 units, nothing
		// is edited or rebuilt.
		for (float i = 0; i < 50f; i=i+0.05f) {
			Voxel? sampledVoxel = voxelVolumeMain.GetVoxelAtWorldPosition(r.GetPoint(i));
			
			if (sampledVoxel.HasValue) {
				if (sampledVoxel.Value.Active) {
					if (addVoxel == (int) VoxelEditorManager.voxelActionTypes.Create) {
						// Builds at the previous sample, which was either outside the volume or
						// inactive, since the loop did not stop there. If it was outside, nothing
						// is created. On a hit at i = 0 this point lies 0.05 behind the ray
						// origin.
						Vector3 buildPos = r.GetPoint(i-0.05f);
						Voxel? test = voxelVolumeMain.GetVoxelAtWorldPosition(buildPos);
						if (test.HasValue) {
							if (!test.Value.Active) {
								voxelVolumeMain.SetVoxelAtWorldPosition(buildPos, new Voxel {
									State = VoxelState.Active,
									Color = activeVoxelColor,
									Value = 128
								});
							}
						}

						// Chunks are rebuilt and marching stops even when no voxel was placed.
						clickExecuted = true;
						voxelFrameToEdit.CreateChunks();
						break;
					} else if (addVoxel == (int) VoxelEditorManager.voxelActionTypes.Destroy) {
						Vector3 buildPos = r.GetPoint(i);
						Voxel? test = vem.eoVolume.GetVoxelAtWorldPosition(buildPos);
						if (test.HasValue) {
							if (test.Value.Active) {
								vem.eoVolume.SetVoxelStateAtWorldPosition(buildPos, VoxelState.Inactive);
							}
						}

						clickExecuted = true;
						voxelFrameToEdit.UpdateChunks (true);
						break;
					} else if (addVoxel == (int) VoxelEditorManager.voxelActionTypes.ChangeDirt) {
						// Recolours the hit voxel in place with activeVoxelColor and value 128,
						// keeping it active.
						Vector3 buildPos = r.GetPoint(i);
						
						Voxel? boxVoxel = voxelVolumeMain.GetVoxelAtWorldPosition(buildPos);
						if (boxVoxel.HasValue) {
							if (boxVoxel.Value.Active) {
								voxelVolumeMain.SetVoxelAtWorldPosition(buildPos, new Voxel {
									State = VoxelState.Active,
									Color = activeVoxelColor,
									Value = 128
								});
							}
						}


						
						clickExecuted = true;
						voxelFrameToEdit.CreateChunks();
						break;
					}
				}
			}
			
			if (clickExecuted) {
				break;
			}
		}
	}

	/// <summary>
	/// Has no break, so it returns the farthest active sample within 50 units. It returns the zero
	/// vector on a miss, which a caller cannot tell apart from a hit at the world origin.
	/// </summary>
	public Vector3 FindVoxelVector(Ray r) {
		bool clickExecuted = false;
		Volume voxelVolumeMain = vem.eoVolume;
		
		Vector3 returnVector = new Vector3(0f, 0f, 0f);

		for (float i = 0; i < 50f; i=i+0.05f) {
			Voxel? sampledVoxel = voxelVolumeMain.GetVoxelAtWorldPosition(r.GetPoint(i));
			
			if (sampledVoxel.HasValue) {
				if (sampledVoxel.Value.Active) {
					clickExecuted = true;
					returnVector = r.GetPoint(i);
				}
			}
		}

		return returnVector;
	}
	
	public void FindVoxelLine(Vector3 start, Vector3 end) {
		// Unity's Ray normalises its direction, so the 50-unit march length does not depend on how
		// long the drag was.
		Ray r = new Ray(start, end - start);
		
		bool clickExecuted = false;
		Volume voxelVolumeMain = vem.eoVolume;
		
		Vector3 buildPos = new Vector3(0f, 0f, 0f);

		// Keeps marching after a hit, so each active sample is recoloured and CreateChunks runs
		// once per such sample, often several times for one voxel.
		for (float i = 0; i < 50f; i=i+0.05f) {
			Voxel? sampledVoxel = voxelVolumeMain.GetVoxelAtWorldPosition(r.GetPoint(i));
			
			if (sampledVoxel.HasValue) {
				if (sampledVoxel.Value.Active) {
					clickExecuted = true;
					buildPos = r.GetPoint(i);
					
					Voxel? test = voxelVolumeMain.GetVoxelAtWorldPosition(buildPos);
					if (test.HasValue) {
						if (test.Value.Active) {
							voxelVolumeMain.SetVoxelAtWorldPosition(buildPos, new Voxel {
								State = VoxelState.Active,
								Color = activeVoxelColor,
								Value = 128
							});
						}
					}

					clickExecuted = true;
					voxelFrameToEdit.CreateChunks();
					Debug.Log ("buildPos:"+buildPos);
				}
			}
		}
	}
}
