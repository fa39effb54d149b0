/*
 * Saves the vehicle index being edited to PlayerPrefs, then shows an interstitial ad and loads
 * build scene 1 one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EditorMenuHelper : MonoBehaviour {
	public void LoadVoxelEditor() {
		SetEditingVehicleIndex();

		StartCoroutine(LoadSceneDelayed());
	}

	IEnumerator LoadSceneDelayed() {
		AdManager.I.DisplayInterstitial();

		yield return new WaitForSeconds(1f);
		SceneManager.LoadScene(1);
	}

	public void SetEditingVehicleIndex() {
		// The shop's active player slot is looked up in PlayersList to get the car index that the
		// editor scene will read back.
		int currentCarIndex = PlayersList.Instance.activePlayerIndexes[ShopManager.Instance.activePlayerIndex];
		Debug.Log ("Setting editingVehicleIndex to: "+currentCarIndex+", activePlayerIndex:"+ShopManager.Instance.activePlayerIndex);
		PlayerPrefs.SetInt("editingVehicleIndex", currentCarIndex);
	}
}
