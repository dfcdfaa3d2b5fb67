/*
 * Tests three IDataCore implementations through their shared graphPoints list: the simple core
 * answers getYs by interpolating each visible segment, the logging core thins and clips points in
 * getPointsForRegion, and the optimizing core prunes points while they are added. Each test fills
 * the list first and then queries it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IXRIRIO.LanroDor;
using Xunit;

namespace LanroDor.Tests
{
    public class CDataCoreTests
    {
        private static TGraphPoint point(double a_fX, double a_fY, bool a_bIsVisible = true)
        {
            return new TGraphPoint(a_fX, a_fY, a_bIsVisible);
        }

        private static void addLine(IDataCore a_core, int a_nCount)
        {
            for (int i = 0; i < a_nCount; i++)
            {
                a_core.graphPoints.Add(point(i, i));
            }
        }

        [Fact]
        public void simpleCoreInterpolatesBetweenNeighbours()
        {
            var core = new CSimpleDataCore();
            core.graphPoints.Add(point(0, 0));
            core.graphPoints.Add(point(10, 20));

            // The slope between (0,0) and (10,20) is 2, so x = 4 gives 8; x = 11 lies past the
            // last point and yields nothing.
            Assert.Equal(new[] { 8.0 }, core.getYs(4));
            Assert.Empty(core.getYs(11));
        }

        [Fact]
        public void simpleCoreGivesOneValueForEachSegmentCrossingX()
        {
            var core = new CSimpleDataCore();
            core.graphPoints.Add(point(0, 0));
            core.graphPoints.Add(point(10, 10));
            core.graphPoints.Add(point(0, 20));

            // The path goes right and then back left, so x = 5 is crossed twice: halfway from y 0
            // to 10 gives 5, and halfway from 10 to 20 gives 15.
            Assert.Equal(new[] { 5.0, 15.0 }, core.getYs(5));
        }

        [Fact]
        public void simpleCoreInvisiblePointBreaksTheLine()
        {
            var core = new CSimpleDataCore();
            core.graphPoints.Add(point(0, 0));
            core.graphPoints.Add(point(5, 5, false));
            core.graphPoints.Add(point(10, 10));

            // The hidden point at x = 5 cuts both segments that touch it, so x = 2 and x = 7 find
            // no line; an empty core yields nothing too.
            Assert.Empty(core.getYs(2));
            Assert.Empty(core.getYs(7));
            Assert.Empty(new CSimpleDataCore().getYs(0));
        }

        [Fact]
        public void loggingCoreThinsToFirstLastMinAndMaxOfEachBucket()
        {
            var core = new CLoggingDataCore();
            double[] ys = { 5, 9, 1, 6, 4, 7 };
            for (int i = 0; i < ys.Length; i++)
            {
                core.graphPoints.Add(point(i, ys[i]));
            }

            // Two pixels of a 10 pixel wide view over 0..50 are 10 units: one bucket holds the
            // points up to the last one, which stands alone.
            List<TGraphPoint> points = core.getPointsForRegion(new Rect(0, 0, 50, 10), new Size(10, 10), false).ToList();

            Assert.Equal(new[] { 0.0, 1, 2, 4, 5 }, points.Select(p => p.x));
        }

        [Fact]
        public void loggingCoreReturnsOnlyTheVisibleWindow()
        {
            var core = new CLoggingDataCore();
            addLine(core, 100);

            // Sparse points are all kept; the window 40.5..45.5 takes its points and the two
            // segments that enter and leave it.
            List<TGraphPoint> points = core.getPointsForRegion(new Rect(40.5, 0, 5, 10), new Size(1000, 10), false).ToList();

            Assert.Equal(new[] { 40.0, 41, 42, 43, 44, 45, 46 }, points.Select(p => p.x));
        }

        [Fact]
        public void loggingCoreGivesTheYOfAPointHitExactly()
        {
            var core = new CLoggingDataCore();
            addLine(core, 11);
            core.getPointsForRegion(new Rect(0, 0, 10, 10), new Size(1000, 10), false).ToList();

            // x = 5 hits a stored point and returns its y; 4.5 lies between points 4 and 5 and
            // interpolates to 4.5.
            Assert.Equal(new[] { 5.0 }, core.getYs(5));
            Assert.Equal(new[] { 4.5 }, core.getYs(4.5));
        }

        [Fact]
        public void optimizingCoreDropsFlatPointsButKeepsInvisibleOnes()
        {
            var core = new COptimizingLoggingDataCore { isOptimizationEnabled = true, precision = 0.1 };
            core.graphPoints.Add(point(0, 1));
            core.graphPoints.Add(point(1, 1));
            core.graphPoints.Add(point(2, 1));
            core.graphPoints.Add(point(3, 1, false));
            core.graphPoints.Add(point(4, 1));
            core.graphPoints.Add(point(5, 1));

            // Within precision 0.1 the point at x = 1 lies on the flat line from 0 to 2 and is
            // dropped, but points 2 and 4 beside the invisible point 3 stay, which keeps the break
            // in the line.
            Assert.Equal(new[] { 0.0, 2, 3, 4, 5 }, core.graphPoints.Select(p => p.x));
        }

        [Fact]
        public void optimizingCoreKeepsEveryPointWhenDisabled()
        {
            var core = new COptimizingLoggingDataCore();
            addLine(core, 3);
            core.graphPoints.Add(point(3, 2));

            // Optimization is off by default, so all four points stay, including the collinear
            // ones.
            Assert.Equal(4, core.graphPoints.Count);
        }
    }
}
