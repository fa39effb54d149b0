/*
 * Turns back on each collider on this object and its active children.
 */
using UnityEngine;

public class VoxelFractal : MonoBehaviour
{
    public void ResetColliders()
    {
        foreach (Collider c in GetComponentsInChildren<Collider>())
        {
            c.enabled = true;
        }
    }
}
