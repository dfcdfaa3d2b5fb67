/*
 * Draws the background grid of a graph panel from the scale values of xAxeCore and yAxeCore: a
 * vertical line for each x scale value, a horizontal line for each y scale value, and a black line
 * wherever an axis value is zero. OnRender first calls checkAnimationState, which counts the axes
 * that are zoom-animating. While any axis is animating, the grid fades to transparent and keeps
 * drawing the scale lists captured when the zoom began. Once no axis is animating, it drops those
 * lists and fades back in.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXRIRIO.LanroDor
{
    public class CGrid : CAxeBoundGraphPanelContent
    {
        /// <summary>
        /// Changing showXGrid also invalidates measure and arrange as well as redrawing; showYGrid
        /// and foreground only redraw.
        /// </summary>
        public static readonly DependencyProperty showXGridProperty = DependencyProperty.Register("showXGrid",
                          typeof(Boolean), typeof(CGrid),
                          new FrameworkPropertyMetadata(
                              true,
                              FrameworkPropertyMetadataOptions.AffectsMeasure
                              | FrameworkPropertyMetadataOptions.AffectsArrange
                              | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty showYGridProperty = DependencyProperty.Register("showYGrid",
                          typeof(Boolean), typeof(CGrid),
                          new FrameworkPropertyMetadata(
                              true,
                              FrameworkPropertyMetadataOptions.AffectsRender));


        public static readonly DependencyProperty foregroundProperty = DependencyProperty.Register("foreground",
                          typeof(System.Windows.Media.Brush), typeof(CGrid),
                          new FrameworkPropertyMetadata(System.Windows.Media.Brushes.LightGray,
                                                        FrameworkPropertyMetadataOptions.AffectsRender));

        static CGrid()
        {
        }

        #region Visible

        public Boolean showXGrid
        {
            get { return (Boolean)GetValue(showXGridProperty); }
            set { SetValue(showXGridProperty, value); }
        }

        /// <summary>
        /// OnRender uses xAxeCore only inside this check, so a grid with no x axis bound draws no
        /// vertical lines.
        /// </summary>
        public Boolean isXGridVisisble
        {
            get { return showXGrid && xAxeCore != null; }
        }

        public Boolean showYGrid
        {
            get { return (Boolean)GetValue(showYGridProperty); }
            set { SetValue(showYGridProperty, value); }
        }

        public Boolean isYGridVisisble
        {
            get { return showYGrid && yAxeCore != null; }
        }

        #endregion

        #region Foreground

        public System.Windows.Media.Brush foreground
        {
            get { return (System.Windows.Media.Brush)GetValue(foregroundProperty); }
            set { SetValue(foregroundProperty, value); }
        }

        #endregion

        #region zoom animation
        
        /// <summary>
        /// Number of axes, 0 to 2, found animating on the previous render; checkAnimationState
        /// compares against it to detect the start of a zoom.
        /// </summary>
        private Int32 m_nZoomAxeCount;
        /// <summary>
        /// Scale values captured at zoom start; while not null, OnRender draws these instead of the
        /// axis' current scales.
        /// </summary>
        private IList<Double> m_fAnimatingXScales;
        private IList<Double> m_fAnimatingYScales;

        private void zoomAnimationStarted()
        {
            // Fades the whole grid to opacity 0 over 500 ms while the zoom runs.
            DoubleAnimation opacityAnimation = new DoubleAnimation(0, new Duration(new TimeSpan(0, 0, 0, 0, 500)));
            BeginAnimation(OpacityProperty, opacityAnimation);

            if (xAxeCore != null )
            {
                m_fAnimatingXScales = xAxeCore.calculatedScales;
            }
            if (yAxeCore != null )
            {
                m_fAnimatingYScales = yAxeCore.calculatedScales;
            }
            
        }

        private void zoomAnimationFinished()
        {
            // Clearing the captured lists makes the next render use the live axis scales again,
            // while opacity returns to 1 over 500 ms.
            m_fAnimatingXScales = null;
            m_fAnimatingYScales = null;

            DoubleAnimation opacityAnimation = new DoubleAnimation(1, new Duration(new TimeSpan(0, 0, 0, 0, 500)));
            BeginAnimation(OpacityProperty, opacityAnimation);
        }
        #endregion

        protected override void OnRender(DrawingContext a_drawingContext)
        {
            checkAnimationState();

            // Clips drawing to the element's own size so lines that map outside it are cut off;
            // the matching Pop ends the method.
            a_drawingContext.PushClip(new RectangleGeometry(new Rect(RenderSize)));
            
            Pen pen = new Pen(foreground, 1);
            Pen nullPen = new Pen(Brushes.Black, 1);

            pen.Freeze();
            nullPen.Freeze();

            if (isXGridVisisble)
            {
                IList<Double> scales;

                if (m_fAnimatingXScales != null)
                {
                    scales = m_fAnimatingXScales;
                }
                else
                {
                    scales = xAxeCore.calculatedScales;
                }

                foreach (var val in scales )
                {
                    // Scale values within currentPrecition of zero are skipped because the zero
                    // line is drawn separately with the black pen below.
                    if (Math.Abs(val) < xAxeCore.currentPrecition)
                    {
                        continue;
                    }
                    var x = xAxeCore.convertValueToScreenValue(val, ActualWidth);
                    a_drawingContext.DrawLine(pen, new Point(x, 0), new Point(x, ActualHeight));
                }

                var nullX = xAxeCore.convertValueToScreenValue(0, ActualWidth);
                // The zero line is drawn only when its screen position lies in [0, ActualWidth);
                // e.g. with a width of 200, a zero mapped to -5 or to 200 draws nothing.
                if (nullX >= 0 && nullX < ActualWidth)
                {
                    a_drawingContext.DrawLine(nullPen, new Point(nullX, 0), new Point(nullX, ActualHeight));
                }
            }

            if (isYGridVisisble)
            {
                IList<Double> scales;

                if (m_fAnimatingYScales != null)
                {
                    scales = m_fAnimatingYScales;
                }
                else
                {
                    scales = yAxeCore.calculatedScales;

                }
                foreach (var val in scales)
                {
                    if (Math.Abs(val) < yAxeCore.currentPrecition)
                    {
                        continue;
                    }
                    var y = yAxeCore.convertValueToScreenValue(val, ActualHeight);
                    a_drawingContext.DrawLine(pen, new Point(0, y), new Point(ActualWidth, y));
                }

                var nullY = yAxeCore.convertValueToScreenValue(0, ActualHeight);
                if (nullY >= 0 && nullY < ActualHeight)
                {
                    a_drawingContext.DrawLine(nullPen, new Point(0, nullY), new Point(ActualWidth, nullY));
                }
            }

            a_drawingContext.Pop();
        }

        private void checkAnimationState()
        {
            int cnt = 0;
            if (xAxeCore != null && xAxeCore.isAnimated)
            {
                cnt++;
            }

            if (yAxeCore != null && yAxeCore.isAnimated)
            {
                cnt++;
            }

            // A zoom counts as started only on the change from no animated axis to at least one,
            // so the scales are captured once; going from one animated axis to two changes only
            // the count.
            if (cnt > 0 && m_nZoomAxeCount == 0)
            {
                zoomAnimationStarted();
            }
            // This runs on every render with no animated axis, not just the first one after a
            // zoom, so each such render clears the lists and begins the fade-in animation again.
            if (cnt == 0)
            {
                zoomAnimationFinished();
            }

            m_nZoomAxeCount = cnt;
        }
    }
}
