namespace PropertyViewer
{
    /// <summary>
    /// The modes of the camera controller
    /// </summary>
    public enum CameraMode
    {
        /// <summary>
        /// The orbital camera circles the pivot; the default mode
        /// </summary>
        Orbital,

        /// <summary>
        /// The camera is moved by a tween
        /// </summary>
        Tween,

        /// <summary>
        /// The walk camera
        /// </summary>
        Walk,
    }
}
