using System.Collections.Generic;
using System.Windows;

namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// Holds the points of a point line graph and hands out those to draw
    /// </summary>
    public interface IDataCore
    {
        /// <summary>
        /// The points to draw for the region in axe values, at the render size; a preview may
        /// take a quicker way.
        /// </summary>
        IEnumerable<TGraphPoint> getPointsForRegion(Rect a_rect, Size a_renderSize, bool a_bPreview);

        /// <summary>
        /// The y values of the graph at the x value
        /// </summary>
        IList<double> getYs(double a_fX);

        /// <summary>
        /// Tells the core that its points have changed
        /// </summary>
        void dataUpdated();

        IList<TGraphPoint> graphPoints { get; }
    }
}
