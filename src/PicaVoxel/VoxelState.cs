/*
 * Three voxel states, each stored in one byte: inactive, active or hidden.
 */
namespace PicaVoxel
{
    public enum VoxelState : byte
    {
        Inactive,
        Active,
        Hidden
    }
}
