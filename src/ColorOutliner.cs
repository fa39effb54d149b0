/*
 * Turns on the Outline of every color button whose GameObject name matches g's name and turns off
 * all others.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorOutliner : MonoBehaviour {
	public GameObject[] colorButtons;
	// Use this for initialization
	void Start () {
		
	}
	
	public void ToggleOutline(GameObject g) {
		foreach (GameObject colorButton in colorButtons) {
			if (g.name == colorButton.name) {
				colorButton.GetComponent<Outline>().enabled = true;
			} else {
				colorButton.GetComponent<Outline>().enabled = false;
			}
		}
	}
}
