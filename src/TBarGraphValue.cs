namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// A bar of a bar graph, from x to x + 1 and from 0 to y
    /// </summary>
    public struct TBarGraphValue : IValueTablePoint
    {
        public TBarGraphValue(double a_fX, double a_fY, bool a_bIsVisible)
            : this()
        {
            x = a_fX;
            y = a_fY;
            isVisible = a_bIsVisible;
        }

        public double x { get; set; }

        public double y { get; set; }

        public bool isVisible { get; set; }
    }
}
