/*
 * Lists three meshing modes: greedy, culled or marching; Greedy is zero.
 */
namespace PicaVoxel
{
    public enum MeshingMode
    {
        Greedy,
        Culled,
        Marching
    }
}
