using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Blinks the slow-motion background and label on a 0.6 s cycle, 0.3 s off then 0.3 s on, while
/// enabled.
/// </summary>
public class SloMoCamUI : MonoBehaviour {

	public GameObject bgImg;
	public GameObject textLabel;
	private IEnumerator blink;

	/// <summary>
	/// Both are shown at once so the indicator is visible before the first 0.3 s wait ends.
	/// </summary>
	void OnEnable() {
		bgImg.SetActive(true);
		textLabel.SetActive(true);
		blink = Blink();
		StartCoroutine(blink);
	}

	/// <summary>
	/// Disabling the component leaves its coroutines running, so the running blink is stopped; the
	/// objects are hidden here so they don't stay lit mid-blink.
	/// </summary>
	void OnDisable() {
		StopCoroutine(blink);
		bgImg.SetActive(false);
		textLabel.SetActive(false);
	}

	IEnumerator Blink() {
		while (true) {
			yield return new WaitForSeconds(0.3f);
			bgImg.SetActive(false);
			textLabel.SetActive(false);

			yield return new WaitForSeconds(0.3f);
			bgImg.SetActive(true);
			textLabel.SetActive(true);
		}
	}

	void Update() {
		
	}
}
