using UnityEngine;

/// <summary>
/// Holds per-vehicle tuning values and opens or closes the mod panel.
/// </summary>
public class ModHandler : MonoBehaviour
{
    public int selectedCarIndex;

    //Car Mass
    public float vehicleMass;

    [Header("Handling & behavior")]
    [Range(0, 1)]
    public float antiRoll = 0.2f;

    //Turn Radius
    public float maxSteerAngle = 35.0f;

    [Header("Motor")]
    public float maxSpeedForward = 100.0f / 3.6f;

    public float maxDriveForce = 2000.0f;
    public float driveForceToMaxSlip = 1000.0f; //If lower will require more accel to get more torque to wheels

    [Header("Brakes")]
    public float maxBrakeForce = 3000.0f;
    public float brakeForceToMaxSlip = 1000.0f;

    public float maxBrakeSlip = 2;

    [Header("Driving aids")]
    [Range(0, 1)]
    public float tcRatio = 1;
    [Range(0, 1)]
    public float absRatio = 1;
    [Range(0, 1)]
    public float espRatio = 0.5f;
    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenModPanel(GameObject g)
    {
        g.SetActive(true);
    }
    public void CloseModPanel(GameObject g)
    {
        g.SetActive(false);
    }

}
