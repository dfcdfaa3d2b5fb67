namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// The dash style of a graph's line
    /// </summary>
    public enum TDashStyle
    {
        /// <summary>
        /// A solid line
        /// </summary>
        Solid,

        /// <summary>
        /// A dotted line
        /// </summary>
        Dot,

        /// <summary>
        /// A dashed line
        /// </summary>
        Dash,

        /// <summary>
        /// Dashes and dots in turn
        /// </summary>
        DashDot
    };
}
