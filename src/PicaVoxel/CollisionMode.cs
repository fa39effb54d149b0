/*
 * Lists collision options: none, or a convex or concave mesh collider.
 */
using UnityEngine;

namespace PicaVoxel
{
    public enum CollisionMode
    {
        None,
        MeshColliderConvex,
        MeshColliderConcave
    }
}
