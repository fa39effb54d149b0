// Stand-in for Edy's Vehicle Physics: the controller's tuning fields and wheels, and a plain drive that
// pushes the body forward by the throttle each fixed step, up to the top speed. The throttle is a held
// pedal, as the asset's input component writes it every frame: one that the game does not set again
// drops to 0.
using UnityEngine;

namespace EVP
{
    [System.Serializable]
    public class Wheel
    {
        public WheelCollider wheelCollider;
    }

    public class VehicleController : MonoBehaviour
    {
        public Wheel[] wheels = new Wheel[0];
        public Transform centerOfMass;
        public float maxSpeedForward = 27.78f, maxDriveForce = 2000f, maxSteerAngle = 35f;
        public float steerInput;
        float throttle;
        bool throttleHeld;

        public float throttleInput { get { return throttle; } set { throttle = value; throttleHeld = true; } }

        void LateUpdate()
        {
            if (!throttleHeld) throttle = 0f;
            throttleHeld = false;
        }

        void FixedUpdate()
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            if (throttleInput > 0f && Vector3.Dot(rb.velocity, transform.forward) < maxSpeedForward)
                rb.AddForce(transform.forward * maxDriveForce * throttleInput);
        }
    }
}
