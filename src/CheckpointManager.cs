/*
 * Holds an array of checkpoint objects and one alternate material; no methods.
 */
using UnityEngine;

public class CheckpointManager : MonoBehaviour
{
    public GameObject[] checkpoints;
    public Material checkpointMatAlt;
}
