namespace PicaVoxel
{
    /// <summary>
    /// Names the axis used for a rotation.
    /// </summary>
    public enum RotateAxis
    {
        /// <summary>
        /// Rotate around the X axis.
        /// </summary>
        X,

        /// <summary>
        /// Rotate around the Y axis.
        /// </summary>
        Y,

        /// <summary>
        /// Rotate around the Z axis.
        /// </summary>
        Z
    }
}
