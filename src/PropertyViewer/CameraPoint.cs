namespace PropertyViewer
{
    using System;
    using UnityEngine;

    /// <summary>
    /// A point of the walk camera
    /// </summary>
    [Serializable]
    public class CameraPoint
    {
        /// <summary>
        /// Where the walk camera is placed on reset
        /// </summary>
        public Transform ResetPoint;

        /// <summary>
        /// The bounds the walk camera stays in
        /// </summary>
        public MeshRenderer CameraBounds;
    }
}
