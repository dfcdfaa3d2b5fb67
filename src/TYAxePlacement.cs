namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// Define on which side to place the Y Axe
    /// </summary>
    public enum TYAxePlacement
    {
        /// <summary>
        /// The Y Axe is placing at Left
        /// </summary>
        Left = 1,

        /// <summary>
        /// The Y Axe is placing at Right
        /// </summary>
        Right = 2
    };
}
