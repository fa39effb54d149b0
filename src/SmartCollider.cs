/*
 * After a one-second wait, picks a child of chunkContainer: the second child when isFront is set,
 * otherwise the first. It then gives that child's MeshFilter mesh, with bounds recalculated, to
 * this object's MeshCollider.
 */
using UnityEngine;
using System.Collections;

public class SmartCollider : MonoBehaviour {

	public GameObject chunkContainer;
	public GameObject activeChunk;
	private MeshCollider mCollider;
	public bool isFront;

	void Start () {
		mCollider = gameObject.GetComponent<MeshCollider>();
		StartCoroutine(SetUpMeshData());
	}

	IEnumerator SetUpMeshData() {
		yield return new WaitForSeconds(1f);
		//find which chunk is active and use it for mesh
		int j = 1;
		foreach(Transform t in chunkContainer.transform) {
			if(isFront && j == 2 ) {
				activeChunk = t.gameObject;
			}
			if(j == 1 && !isFront) {
				activeChunk = t.gameObject;
			}
			j++;
		}
		
		MeshFilter mf = activeChunk.GetComponent<MeshFilter>();
		// Clearing the collider's mesh first makes the reassignment below take effect even when
		// the same mesh object is set again.
		mCollider.sharedMesh = null;
		mf.sharedMesh.RecalculateBounds();
		mCollider.sharedMesh = mf.sharedMesh;
	}
}
