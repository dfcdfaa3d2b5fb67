namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// Define the format for the time axe
    /// </summary>
    public enum TExportTimeAxeFormat
    {
        /// <summary>
        /// Format the Time Axe as in the control
        /// </summary>
        FORMATTED,

        /// <summary>
        /// Format the Time Axe as number with "dot"
        /// as decimal separator
        /// </summary>
        SECONDS
    };
}
