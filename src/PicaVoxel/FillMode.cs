/*
 * Lists three fill options: all voxels, base only, or none; AllVoxels is zero.
 */
namespace PicaVoxel
{
    public enum FillMode
    {
        AllVoxels,
        BaseOnly,
        None
    }
}
