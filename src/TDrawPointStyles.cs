namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// The mark drawn at each point of a graph
    /// </summary>
    public enum TDrawPointStyles
    {
        /// <summary>
        /// No mark
        /// </summary>
        None,

        /// <summary>
        /// A cross
        /// </summary>
        Cross,

        /// <summary>
        /// A circle
        /// </summary>
        Circle,

        /// <summary>
        /// A filled circle
        /// </summary>
        FilledCircle,

        /// <summary>
        /// A square
        /// </summary>
        Square,

        /// <summary>
        /// A filled square
        /// </summary>
        FilledSquare,

        /// <summary>
        /// A triangle
        /// </summary>
        Triangle,

        /// <summary>
        /// A filled triangle
        /// </summary>
        FilledTriangle,

        /// <summary>
        /// Two triangles, one pointing up, one down
        /// </summary>
        DoubleTriangle,

        /// <summary>
        /// Two filled triangles, one pointing up, one down
        /// </summary>
        FilledDoubleTriangle
    };
}
