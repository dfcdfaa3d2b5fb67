namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// The decimal separator of exported values
    /// </summary>
    public enum TExportDecimalSeparator
    {
        /// <summary>
        /// A point
        /// </summary>
        POINT,

        /// <summary>
        /// A comma
        /// </summary>
        COMMA
    };
}
