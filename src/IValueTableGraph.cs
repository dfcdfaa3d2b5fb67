namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// A graph whose points the value table shows, the export writes and the zoom fits
    /// </summary>
    public interface IValueTableGraph
    {
        int pointCount { get; }

        /// <summary>
        /// The point at the index, from 0 to pointCount - 1
        /// </summary>
        IValueTablePoint getPoint(int a_nIndex);

        bool IsVisible { get; }

        CAxeCore xAxeCore { get; }

        CAxeCore yAxeCore { get; }

        string fixedXFormatString { get; }

        string fixedYFormatString { get; }
    }
}
