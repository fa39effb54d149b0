using UnityEngine;

public class TankMovement : MonoBehaviour { }
