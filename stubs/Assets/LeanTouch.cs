// Stand-in for the Lean Touch asset: turns mouse button 0 into finger down, up and tap events.
using System;
using UnityEngine;

namespace Lean
{
    public class LeanFinger
    {
        public Vector2 ScreenPosition;
        public float Age;
        public Ray GetRay(Camera camera) { return camera.ScreenPointToRay(ScreenPosition); }
    }

    public class LeanTouch : MonoBehaviour
    {
        public static event Action<LeanFinger> OnFingerDown, OnFingerUp, OnFingerTap;
        public float TapThreshold = 0.2f;
        LeanFinger finger;

        void Update()
        {
            // Only mouse button 0 becomes a finger here; the real Lean Touch also tracks several
            // touch fingers.
            if (Input.GetMouseButtonDown(0))
            {
                finger = new LeanFinger { ScreenPosition = Input.mousePosition };
                if (OnFingerDown != null) OnFingerDown(finger);
            }
            if (finger == null) return;
            finger.ScreenPosition = Input.mousePosition;
            finger.Age += Time.unscaledDeltaTime;
            if (Input.GetMouseButton(0)) return;
            LeanFinger up = finger;
            finger = null;
            if (OnFingerUp != null) OnFingerUp(up);
            if (up.Age <= TapThreshold && OnFingerTap != null) OnFingerTap(up);
        }
    }
}
