/*
 * Turns touch input into voxel edits in the editor. Finger-down and finger-up events track one
 * held finger. In each LateUpdate, while that finger is held, tapping is allowed and no cooldown
 * runs, a ray is cast from the finger through mainCam and passed with the editor's active click
 * action to VoxelClickActions. Each edit starts a cooldown of minTapDelay seconds, counted in
 * Update, so a held finger repeats an edit about every 0.66 s. When dragFinished is set, the
 * drag's start and end points are sent as a line edit once the cooldown has ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions.Must;
using UnityEngine.SceneManagement;
using Lean;

public class LeanTapActions : MonoBehaviour {
	public GameObject Prefab;
	public LeanFinger draggingFinger;

	public Vector3 tapPos;
	
	public LayerMask LayerMask = -5;
	public VoxelClickActions vca;
	public VoxelEditorManager vem;
	
	public Camera mainCam;
	public bl_OrbitTouchPad touchArea;
	
	public float minTapDelay = 0.66f;
	public bool canTap;
	
	private float currentTapTime;
	private bool isTapCooling;
	private Ray rayStart;
	private Ray rayEnd;
	public Vector3 startDragVector;
	public Vector3 endDragVector;
	public bool isDragging;
	public bool dragFinished = false;
	
	void Start () {
		isTapCooling = false;
		currentTapTime = 0f;
		
		// Edits stay blocked until SetTapBool(true) or ToggleTapOrbit turns tapping on.
		canTap = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Counts the cooldown up from zero and clears it once minTapDelay is reached; with the
		// default, LateUpdate can edit again after 0.66 s.
		if (isTapCooling) {
			currentTapTime += Time.deltaTime;
			if (currentTapTime >= minTapDelay) {
				isTapCooling = false;
				currentTapTime = 0f;
			}
		}

		// The drag is applied once the cooldown is clear, and the flag is then cleared so the same
		// drag is not applied twice.
		if (dragFinished && !isTapCooling) {
			CalculateRay(startDragVector, endDragVector);
			dragFinished = false;
		}
	}

	protected virtual void OnEnable()
	{
			// Hook events
			LeanTouch.OnFingerTap += OnFingerTap;
		LeanTouch.OnFingerDown       += OnFingerDown;
		LeanTouch.OnFingerUp         += OnFingerUp;
	}

	protected virtual void OnDisable()
	{
			// Unhook events
			LeanTouch.OnFingerTap -= OnFingerTap;
		LeanTouch.OnFingerDown       -= OnFingerDown;
		LeanTouch.OnFingerUp         -= OnFingerUp;
	}

	public void OnFingerTap(LeanFinger finger) {
	}

	public void SetTapBool(bool state) {
		StartCoroutine(SetTapStateDelayed(state));
	}

	/// <summary>
	/// The new state takes effect only after 0.33 s, so a finger still on the screen from the UI
	/// press that called this cannot edit at once.
	/// </summary>
	IEnumerator SetTapStateDelayed(bool state) {
		yield return new WaitForSeconds(0.33f);
		canTap = state;
	}

	protected virtual void LateUpdate()
	{
			// If we currently have a finger...
			if (draggingFinger != null && !isTapCooling && canTap)
		{
			// Raycast from the finger's position
			var ray = draggingFinger.GetRay(mainCam);

			vca.AddVoxelToPosition(ray, (int) vem.activeClickAction);
			// Starting the cooldown here is what keeps a held finger from editing on every frame.
			isTapCooling = true;
		}
	}
	
	public void OnFingerDown(LeanFinger finger)
	{
			// The latest finger down replaces any finger already being tracked.
			draggingFinger = finger;
	}

	public void OnFingerUp(LeanFinger finger)
	{
		// Was it this finger?
		if (finger == draggingFinger)
		{
			// Only the tracked finger clears tracking; lifting any other finger is ignored.
			draggingFinger     = null;
		}
	}
	
	void CalculateRay(Vector3 sdv, Vector3 edv) {
		vca.FindVoxelLine(sdv, edv);
	}

	public void ToggleTapOrbit() {
		// Tap mode, camera orbit and touchpad are each flipped on their own, so they keep whatever
		// on/off relation they had before the call.
		canTap = !canTap;
		
		bool orbitState = mainCam.GetComponent<bl_CameraOrbit>().enabled;
		mainCam.GetComponent<bl_CameraOrbit>().enabled = !orbitState;

		bool touchState = touchArea.enabled;
		touchArea.enabled = !touchState;
	}
}
