namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// A point as the value table and the export read it
    /// </summary>
    public interface IValueTablePoint
    {
        double x { get; }

        double y { get; }

        bool isVisible { get; }
    }
}
