namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// Define how to export the file regarding
    /// the X column
    /// </summary>
    public enum TExportXColumns
    {
        /// <summary>
        /// Export only one X column
        /// </summary>
        SINGLE_X_COLUMN,

        /// <summary>
        /// Export each X column
        /// </summary>
        EACH_X_COLUMN
    };
}
