namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// How far an axe can still scroll towards smaller and towards larger values
    /// </summary>
    public struct TScrollExtend
    {
        public double negativScroll { get; set; }

        public double positivScroll { get; set; }

        /// <summary>
        /// True when the axe can scroll in at least one direction
        /// </summary>
        public bool isScrollable
        {
            get { return negativScroll > 0 || positivScroll > 0; }
        }
    }
}
