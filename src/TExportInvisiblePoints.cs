namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// How to export the invisible points
    /// </summary>
    public enum TExportInvisiblePoints
    {
        /// <summary>
        /// Invisible points are not exported
        /// </summary>
        NOT_EXPORT,

        /// <summary>
        /// Invisible points are exported with an empty Y value
        /// </summary>
        EMPTY_Y_VALUE,

        /// <summary>
        /// Invisible points are exported with dashes as Y value
        /// </summary>
        DASHES_Y_VALUE
    };
}
