/*
 * Uses the saved editingVehicleIndex to choose which display toggle to show: index 100 or higher
 * gets the turret button, lower indices (including a missing key, read as 0) get the wheels
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButtonsTankMode : MonoBehaviour {
	public GameObject toggleWheelsButton;
	public GameObject toggleTurretButton;
	public Text infoText;
	private int vehicleIndex;
	// Use this for initialization
	void Start () {
		vehicleIndex = PlayerPrefs.GetInt("editingVehicleIndex");

		if (vehicleIndex >= 100) {
			toggleWheelsButton.SetActive(false);
			toggleTurretButton.SetActive(true);
			infoText.text = "Toggle Turret Display";
		} else {
			toggleWheelsButton.SetActive(true);
			toggleTurretButton.SetActive(false);
			infoText.text = "Toggle Wheels Display";
		}
	}
}
