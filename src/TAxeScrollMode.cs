namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// How an axe shows that it can be scrolled
    /// </summary>
    public enum TAxeScrollMode
    {
        /// <summary>
        /// A mark beside the axe
        /// </summary>
        Mark,

        /// <summary>
        /// A scroll bar along the axe
        /// </summary>
        Scrollbar
    };
}
