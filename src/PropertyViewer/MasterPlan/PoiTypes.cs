namespace PropertyViewer.MasterPlan
{
    /// <summary>
    /// What a POI does when it is clicked
    /// </summary>
    public enum PoiTypes
    {
        /// <summary>
        /// Only plays the click sound
        /// </summary>
        Model,

        /// <summary>
        /// Shows the POI's text sprite as a label
        /// </summary>
        Text,

        /// <summary>
        /// Flies the camera to the POI's zoom point
        /// </summary>
        Zoom,
    }
}
