/*
 * Thins the points of a CSimpleDataCore for drawing. updateData replaces each dense run of points
 * with its first, lowest, highest and last samples, and stores the graphPoints indexes it keeps in
 * m_currentDistPointIndexes. getPointsForRegion derives the run width from the zoom, rebuilds when
 * that width or the data changes, and returns the kept points covering the requested x range.
 * getYs uses the same binary searches to find the kept points around a single x. These searches
 * need graphPoints ordered by ascending x.
 */
using System;
using System.Collections.Generic;

using System.Windows;

namespace IXRIRIO.LanroDor
{
    public class CLoggingDataCore : CSimpleDataCore
    {
        #region current data

        private List<Int32> m_currentDistPointIndexes = new List<int>();
        /// <summary>
        /// Starts as NaN, so the first getPointsForRegion call fails the preview test and always
        /// rebuilds: NaN is neither smaller than nor equal to any width.
        /// </summary>
        private Double m_currentDist = Double.NaN;

        #endregion current data

        /// <summary>
        /// Point count seen on the last call; a different count means points were added or removed,
        /// so dataUpdated is called.
        /// </summary>
        private Int32 m_nCurrentPointCount;

        /// <summary>
        /// Only above this many points may a preview request reuse the current thinning instead of
        /// rebuilding it.
        /// </summary>
        private const int MAX_POINTS_WITHOUT_PREVIEW = 1000;  

        /// <summary>
        /// Lazily yields the kept points from position a_nStartIndex to a_nEndIndex inclusive,
        /// mapping each through m_currentDistPointIndexes; an empty kept list yields nothing,
        /// whatever the bounds.
        /// </summary>
        private IEnumerable<TGraphPoint> returnRegion(Int32 a_nStartIndex, Int32 a_nEndIndex)
        {
            if (m_currentDistPointIndexes.Count == 0)
            {
                yield break;
            }
            for(int i = a_nStartIndex; i <= a_nEndIndex; i++ )
            {
                yield return graphPoints[m_currentDistPointIndexes[i]];
            }
        }

        /// <summary>
        /// Two binary searches find a start at or just before a_fMinX and an end at or just after
        /// a_fMaxX, so segments crossing the edges are included. E.g. kept x values 0,1,2,3,4 and
        /// both bounds 2.5: the first search settles on start 2; the second stops with start 3 and
        /// end 4, and because x 3 exceeds 2.5, endIndex becomes 3, giving the points at x 2 and 3.
        /// </summary>
        private IEnumerable<TGraphPoint> returnVisibleRegion(double a_fMinX, double a_fMaxX)
        {
            if (m_currentDistPointIndexes.Count == 0)
            {
                return returnRegion(0, 0);
            }

            int startIndex = 0;
            int endIndex = m_currentDistPointIndexes.Count - 1;

            int start = 0;
            int end = m_currentDistPointIndexes.Count - 1;

            //search start

            while (end - start > 1)
            {
                int half = start + (end - start) / 2;
                TGraphPoint p = graphPoints[m_currentDistPointIndexes[half]];
                switch (p.x.CompareTo(a_fMinX))
                {
                    case 0:
                        start = half;
                        end = half;
                        break;
                    case 1:
                        end = half - 1;
                        break;
                    case -1:
                        start = half;
                        break;
                }
            }

            startIndex = start;
            if (graphPoints[m_currentDistPointIndexes[end]].x < a_fMinX)
            {
                startIndex = end;
            }

            if (startIndex < 0)
            {
                startIndex = 0;
            }

            start = 0;
            end = m_currentDistPointIndexes.Count - 1;

            while (end - start > 1)
            {
                int half = start + (end - start) / 2;
                TGraphPoint p = graphPoints[m_currentDistPointIndexes[half]];
                switch (p.x.CompareTo(a_fMaxX))
                {
                    case 0:
                        start = half;
                        end = half;
                        break;
                    case 1:
                        end = half;
                        break;
                    case -1:
                        start = half + 1;
                        break;
                }
            }

            endIndex = end;
            if (graphPoints[m_currentDistPointIndexes[start]].x > a_fMaxX)
            {
                endIndex = start;
            }

            if (endIndex >= m_currentDistPointIndexes.Count)
            {
                endIndex = m_currentDistPointIndexes.Count - 1;
            }
            return returnRegion(startIndex, endIndex);
        }

        public override IEnumerable<TGraphPoint> getPointsForRegion(Rect a_rect, Size a_fRenderSize, Boolean a_bPreview)
        {
            if (m_nCurrentPointCount != graphPoints.Count)
            {
                dataUpdated();
            }
            m_nCurrentPointCount = graphPoints.Count;

            // Data-space width of two pixels: a rect 100 units wide drawn 500 pixels wide gives
            // 0.4.
            double pointDist = a_rect.Width / a_fRenderSize.Width * 2.0;

            // With more than 1000 points, a preview that zooms in below the current width reuses
            // the coarser existing list without rebuilding.
            if (graphPoints.Count > MAX_POINTS_WITHOUT_PREVIEW & a_bPreview && pointDist < m_currentDist)
            {

                return returnVisibleRegion(a_rect.Left, a_rect.Right);
            }

            //update
            if (pointDist != m_currentDist || m_bDataUpdated)
            {
                updateData(pointDist);
            }

            return returnVisibleRegion(a_rect.Left, a_rect.Right);
        }

        /// <summary>
        /// pointsCount holds the start index of an open run, or -1 when none is open. A run opens
        /// at a visible point whose third successor lies less than a_fDist further in x. It tracks
        /// the y minimum and maximum of its points. It closes at the last point, at an invisible
        /// point, or once x passes the start plus a_fDist. The closing point is then handled again
        /// with no run open, so the first and last points are always kept.
        /// </summary>
        private void updateData(double a_fDist)
        {
            m_bDataUpdated = false;

            m_currentDist = a_fDist;
            m_currentDistPointIndexes = new List<Int32>(graphPoints.Count);

            int minIndex = 0, maxIndex = 0, pointsCount = -1;

            for (int i = 0; i < graphPoints.Count; i++)
            {
                if (pointsCount >= 0)
                {
                    if (i == graphPoints.Count - 1 || (graphPoints[i].x - graphPoints[pointsCount].x > a_fDist || !graphPoints[i].isVisible))
                    {
                        int maxPointsIndex = i - 1;
                        // E.g. a_fDist 0.5, x 0,0.1,0.2,0.3,0.4,2,3,4 and y 5,9,1,4,6,0,0,0: a run
                        // opens at 0, with its maximum at index 1 and its minimum at index 2. x 2
                        // closes it, adding 0, 1, 2 and 4; index 3 is dropped, and 5, 6 and 7 are
                        // then kept singly.
                        m_currentDistPointIndexes.Add(pointsCount);
                        // Ordering min and max by index keeps the kept points in x order; the
                        // checks below leave out min or max when it equals the run's first or last
                        // index, or when the two are equal.
                        if (minIndex > maxIndex)
                        {
                            int swap = minIndex;
                            minIndex = maxIndex;
                            maxIndex = swap;
                        }
                        if (minIndex != maxPointsIndex && minIndex != pointsCount)
                        {
                            m_currentDistPointIndexes.Add(minIndex);
                        }
                        if (maxIndex != maxPointsIndex && maxIndex != pointsCount && maxIndex != minIndex)
                        {
                            m_currentDistPointIndexes.Add(maxIndex);
                        }
                        m_currentDistPointIndexes.Add(maxPointsIndex);

                        pointsCount = -1;
                    }
                    else
                    {
                        if (graphPoints[i].isVisible)
                        {
                            if (graphPoints[i].y < graphPoints[minIndex].y)
                            {
                                minIndex = i;
                            }
                            if (graphPoints[i].y > graphPoints[maxIndex].y)
                            {
                                maxIndex = i;
                            }
                        }
                    }
                }
                
                if (pointsCount == -1)
                {
                    // Requiring i below Count - 4 keeps i+3 in range.
                    if (i < graphPoints.Count - 4 && graphPoints[i+3].x - graphPoints[i].x < a_fDist && graphPoints[i].isVisible)
                    {
                        pointsCount = i;
                        minIndex = i;
                        maxIndex = i;
                    }
                    else if((i != 0 && i != graphPoints.Count - 1) &&  (!graphPoints[i].isVisible && !graphPoints[i-1].isVisible && !graphPoints[i+1].isVisible))
                    {
                        //skip invisible point between invisible neighbours
                    }
                    else
                    {
                        //point without points in next a_fDist window
                        m_currentDistPointIndexes.Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds first if the data changed, keeping the current width, then reads the first two
        /// points of the region at a_fX. E.g. kept points (2, 10) and (3, 20) with a_fX 2.5 give a
        /// slope of 10 and y 15, returned as a one-element list.
        /// </summary>
        public override IList<double> getYs(double a_fX)
        {
            if (m_bDataUpdated)
            {
                updateData(m_currentDist);
            }

            Double resultY = Double.NaN;

            IEnumerator<TGraphPoint> rangeEnumerator = returnVisibleRegion(a_fX, a_fX).GetEnumerator();
            rangeEnumerator.MoveNext();
            TGraphPoint point1 = rangeEnumerator.Current;
            rangeEnumerator.MoveNext();
            TGraphPoint point2 = rangeEnumerator.Current;

            // A kept sample at exactly a_fX gives a region of that one point, whose y is the
            // result. An empty region leaves Current default, which is not visible: NaN.
            if (point1.isVisible && point1.x == a_fX)
            {
                resultY = point1.y;
            }
            else if (point1.isVisible && point2.isVisible)
            {
                double x1 = point1.x;
                double x2 = point2.x;

                double y1 = point1.y;
                double y2 = point2.y;

                if (x2 < x1)
                {
                    double swap = x1;
                    x1 = x2;
                    x2 = swap;

                    swap = y1;
                    y1 = y2;
                    y2 = swap;
                }


                // Segments narrower than MIN_PRECISION are skipped so the slope never divides by
                // almost zero, and a_fX outside the pair gives NaN.
                if (Math.Abs(x1 - x2) >= CAxeCore.MIN_PRECISION && x1 <= a_fX && x2 >= a_fX)
                {
                    //calculate y:
                    double slope = (y2 - y1) / (x2 - x1);
                    resultY = y1 + slope * (a_fX - x1);
                }
            }

            return new[] { resultY };
        }
    }
}
