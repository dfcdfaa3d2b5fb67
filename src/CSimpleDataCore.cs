/*
 * Holds graph points in a plain list and returns all of them for any requested region. It also
 * finds the y values where the polyline through the visible points crosses a given x.
 */
using System;
using System.Collections.Generic;
using System.Windows;


namespace IXRIRIO.LanroDor
{
    public class CSimpleDataCore : IDataCore
    {
        protected bool m_bDataUpdated;

        public CSimpleDataCore()
        {
            graphPoints = new List<TGraphPoint>(); 
        }

      /// <summary>
      /// The rectangle, size and preview flag are ignored; callers get the list object itself.
      /// </summary>
      public virtual IEnumerable<TGraphPoint> getPointsForRegion(System.Windows.Rect a_rect, Size a_fRenderSize, bool a_bPreview)
        {
            return graphPoints;
        }

    public virtual IList<double> getYs(double a_fX) 
    {
        List<double> ys = new List<double>();
        // Walks each consecutive pair, so fewer than two points give an empty list, and a hidden
        // point removes both segments that touch it.
        for (int i = 0; i < graphPoints.Count-1; i++)
        {
            if (graphPoints[i].isVisible )
            {
                if (graphPoints[i + 1].isVisible)
                {
                    double x1;
                    double x2;
                    double y1;
                    double y2;

                    x1 = graphPoints[i].x;
                    x2 = graphPoints[i + 1].x;

                    y1 = graphPoints[i].y;
                    y2 = graphPoints[i + 1].y;

                    if (x2 < x1)
                    {
                        double l;
                        l = x1; x1 = x2; x2 = l;
                        l = y1; y1 = y2; y2 = l;
                    }
                    // Segments whose x ends are almost equal are skipped, which also avoids
                    // dividing by zero when computing k.
                    if (Math.Abs(x1-x2)<0.00000000001)
                    {
                        continue;
                    }

                    // Both ends are inclusive, so an x on a shared point is reported by each
                    // segment. For points (0,0), (1,1), (2,0), x 1 gives [1, 1], while x 0.5 gives
                    // [0.5] through k 1.
                    if (x1 > a_fX || x2 < a_fX)
                    {
                        continue;
                    }

                    double k = (y2 - y1) / (x2 - x1);
                    double y = y1 + k * (a_fX - x1);

                    ys.Add(y);
                }
            }
        }

        return ys;
    }

        public void dataUpdated()
        {
            m_bDataUpdated = true;
        }

        public IList<TGraphPoint> graphPoints { get; set; }
    }
}
