/*
 * Holds a PicaVoxel volume and the current click action, which SetClickAction casts from an int (0
 * Create, 1 Destroy, 2 ChangeDirt).
 */
using UnityEngine;
using PicaVoxel;

public class VoxelEditorManager : MonoBehaviour
{
    public enum voxelActionTypes { Create, Destroy, ChangeDirt }

    public Volume eoVolume;
    public voxelActionTypes activeClickAction;

    public void SetClickAction(int action)
    {
        activeClickAction = (voxelActionTypes)action;
    }
}
