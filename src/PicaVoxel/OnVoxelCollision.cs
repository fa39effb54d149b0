/*
 * Callback signature receiving the Volume hit, the Voxel involved and a world-space position.
 */
using UnityEngine;

namespace PicaVoxel
{
    public delegate void OnVoxelCollision(Volume collisonObject, Voxel voxel, Vector3 worldPosition);
}
