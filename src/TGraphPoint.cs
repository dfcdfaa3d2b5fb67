namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// A point of a point line graph. An invisible point breaks the line.
    /// </summary>
    public struct TGraphPoint : IValueTablePoint
    {
        public TGraphPoint(double a_fX, double a_fY, bool a_bIsVisible)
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
