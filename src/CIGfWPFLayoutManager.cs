/*
 * Lays out a chart as one element: a background graph panel, an optional title, any number of X
 * and Y axes, and a foreground graph panel, all held as visual and logical children of this
 * element. Any change to the axis collections, the title or either panel rebuilds the child
 * collection, which also passes the nearest CIGfWPF ancestor to the children and marks the first Y
 * axis on each side. Measuring returns a finite size. Arranging runs preArrange to find the inner
 * plot rectangle, reruns it for the host's aspect ratio and isotrope settings, and then
 * arrangeChilds places every child around that rectangle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections;
using System.Collections.Generic;

namespace IXRIRIO.LanroDor
{
    public class CIGfWPFLayoutManager : FrameworkElement
    {
        /// <summary>
        /// Optional title; when it is null, the plot top comes only from the Y axes' innerTop
        /// values.
        /// </summary>
        UIElement m_ctrlTitleElement;
        ObservableCollection<CYAxe> m_YAxes = new ObservableCollection<CYAxe>();
        ObservableCollection<CXAxe> m_XAxes = new ObservableCollection<CXAxe>();
        CMainGraphPanel m_ctrlBackgroundMainGraphPanel;
        CMainGraphPanel m_ctrlForegroundMainGraphPanel;

        /// <summary>
        /// Child list whose index order is the drawing order: later elements render on top of
        /// earlier ones.
        /// </summary>
        UIElementCollection m_UIElements;

        /// <summary>
        /// Edges of the inner plot rectangle in this element's coordinates. preArrange writes them,
        /// ArrangeOverride adjusts them, and arrangeChilds reads them.
        /// </summary>
        double m_fInnerBottom = 0, m_fInnerTop, m_fInnerLeft, m_fInnerRight;

        public CIGfWPFLayoutManager()
        {
            m_XAxes.CollectionChanged += new NotifyCollectionChangedEventHandler(m_XAxes_CollectionChanged);
            m_YAxes.CollectionChanged += new NotifyCollectionChangedEventHandler(m_YAxes_CollectionChanged);

            m_ctrlBackgroundMainGraphPanel = new CMainGraphPanel();
            m_ctrlForegroundMainGraphPanel = new CMainGraphPanel();
            m_ctrlBackgroundMainGraphPanel.Background = Brushes.White;

            // Passing this as both visual and logical parent makes every added element a child in
            // both trees. The collection must exist before the first rebuild.
            m_UIElements = new UIElementCollection(this, this);
            rebuildUIElementCollection();
        }

        public UIElement titleElement
        {
            get
            {
                return m_ctrlTitleElement;
            }
            set
            {
                // Assigning the instance that is already set does nothing, so no rebuild takes
                // place.
                if (m_ctrlTitleElement != value)
                {
                    m_ctrlTitleElement = value;
                    rebuildUIElementCollection();
                }
            }
        }

        private void rebuildUIElementCollection()
        {
            // Rebuilds from scratch in a fixed order: the background panel at the bottom, then the
            // title, the X axes and the Y axes, and the foreground panel on top.
            m_UIElements.Clear();
            m_UIElements.Add(m_ctrlBackgroundMainGraphPanel);
            m_ctrlBackgroundMainGraphPanel.hostingLanroDor = hostingLanroDor;
            if (m_ctrlTitleElement != null)
                m_UIElements.Add(m_ctrlTitleElement);
            foreach (CXAxe xAxe in m_XAxes)
            {
                m_UIElements.Add(xAxe);
                xAxe.hostingLanroDor = hostingLanroDor;
                // Every X axis is reset here, so after a rebuild only the check below can turn the
                // flag on.
                xAxe.avoidAxeTextCollision = false;
            }

            // Only the first Y axis on each side gets isInner true. For example, placements Left,
            // Right, Left give true, true, false.
            bool left = true;
            bool right = true;
            foreach (CYAxe yAxe in m_YAxes)
            {
                m_UIElements.Add(yAxe);
                yAxe.hostingLanroDor = hostingLanroDor;
                if (yAxe.yAxePlacement == TYAxePlacement.Left)
                {
                    yAxe.isInner = left;
                    left = false;
                }
                else
                {
                    yAxe.isInner = right;
                    right = false;
                }
            }

            // right is false exactly when at least one Y axis is not Left-placed. In that case
            // only the first X axis avoids text collisions.
            if (!right && m_XAxes.Count > 0)
                m_XAxes[0].avoidAxeTextCollision = true;

            m_UIElements.Add(m_ctrlForegroundMainGraphPanel);
            m_ctrlForegroundMainGraphPanel.hostingLanroDor = hostingLanroDor;
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                return m_UIElements.GetEnumerator();
            }
        }

        /// <summary>
        /// The three overrides expose m_UIElements unchanged. An index out of range fails in the
        /// collection itself.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return m_UIElements.Count;
            }
        }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            return m_UIElements[index];
        }

        /// <summary>
        /// Walks the logical Parent chain, starting with this element, and returns the first
        /// CIGfWPF. It stops with null when the chain ends or reaches a parent that is not a
        /// FrameworkElement. The value is recomputed on every read.
        /// </summary>
        CIGfWPF hostingLanroDor
        {
            get
            {
                for (FrameworkElement element = this; element != null; element = element.Parent as FrameworkElement)
                {
                    if (element is CIGfWPF)
                        return element as CIGfWPF;
                }
                return null;
            }
        }

        /// <summary>
        /// When this element moves in the tree, only the two panels get the new host here. The axes
        /// get it during a rebuild.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            m_ctrlBackgroundMainGraphPanel.hostingLanroDor = hostingLanroDor;
            m_ctrlForegroundMainGraphPanel.hostingLanroDor = hostingLanroDor;
        }

        /// <summary>
        /// Any add, remove, replace or reset of an axis rebuilds the whole child list.
        /// </summary>
        void m_XAxes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            rebuildUIElementCollection();
        }

        void m_YAxes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            rebuildUIElementCollection();
        }

        internal void updateLanguage()
        {
            m_ctrlBackgroundMainGraphPanel.updatedLanguage();
            m_ctrlForegroundMainGraphPanel.updatedLanguage();
        }

        /// <summary>
        /// Returns the observable collection itself, so edits made through this list trigger a
        /// rebuild.
        /// </summary>
        internal IList<CYAxe> YAxes
        {
            get
            {
                return m_YAxes;
            }
        }
        internal IList<CXAxe> XAxes
        {
            get
            {
                return m_XAxes;
            }
        }
        /// <summary>
        /// The setter gives the new panel the current host and then rebuilds, so the panel takes
        /// the old one's place in the drawing order.
        /// </summary>
        internal CMainGraphPanel backgroundMainGraphPanel
        {
            get
            {
                return m_ctrlBackgroundMainGraphPanel;
            }
            set
            {
                if (m_ctrlBackgroundMainGraphPanel != value)
                {
                    m_ctrlBackgroundMainGraphPanel = value;
                    if (m_ctrlBackgroundMainGraphPanel != null)
                        m_ctrlBackgroundMainGraphPanel.hostingLanroDor = hostingLanroDor;
                    rebuildUIElementCollection();
                }
            }
        }
        internal CMainGraphPanel foregroundMainGraphPanel
        {
            get
            {
                return m_ctrlForegroundMainGraphPanel;
            }
            set
            {
                if (m_ctrlForegroundMainGraphPanel != value)
                {
                    m_ctrlForegroundMainGraphPanel = value;
                    if (m_ctrlForegroundMainGraphPanel != null)
                        m_ctrlForegroundMainGraphPanel.hostingLanroDor = hostingLanroDor;
                    rebuildUIElementCollection();
                }
            }
        }

        /// <summary>
        /// Measures every child against the full available size but ignores their desired sizes in
        /// the result. The result is the available size with any infinite dimension made finite.
        /// </summary>
        protected override Size MeasureOverride(Size a_availableSize)
        {
            foreach (CXAxe xAxe in m_XAxes)
            {
                xAxe.Measure(a_availableSize);
            }
            foreach (CYAxe yAxe in m_YAxes)
            {
                yAxe.Measure(a_availableSize);
            }
            if (m_ctrlTitleElement != null)
                m_ctrlTitleElement.Measure(a_availableSize);
            m_ctrlBackgroundMainGraphPanel.Measure(a_availableSize);
            m_ctrlForegroundMainGraphPanel.Measure(a_availableSize);

            // Example: available (Infinity, 400) with no host returns (300, 400). With a host, the
            // host's MinHeight or MinWidth is used instead of 300.
            if (double.IsInfinity(a_availableSize.Height))
                if (hostingLanroDor == null)
                    a_availableSize = new Size(a_availableSize.Width, 300d);
                else
                    a_availableSize = new Size(a_availableSize.Width, hostingLanroDor.MinHeight);
            if (double.IsInfinity(a_availableSize.Width))
                if (hostingLanroDor == null)
                    a_availableSize = new Size(300d, a_availableSize.Height);
                else
                    a_availableSize = new Size(hostingLanroDor.MinWidth, a_availableSize.Height);
            return a_availableSize;
        }

        /// <summary>
        /// Arranges in up to four passes of preArrange: the first pass is unconstrained, then one
        /// for the aspect ratio and one for the isotrope scale count. The possibly reduced size is
        /// what it returns.
        /// </summary>
        protected override Size ArrangeOverride(Size a_finalSize)
        {
            // Lifts any scale-count limit left by an earlier isotrope pass, so the first
            // preArrange lets every axis choose freely.
            foreach (CXAxe xAxe in XAxes)
                xAxe.axeCore.maxScalesCount = int.MaxValue;
            foreach (CYAxe yAxe in YAxes)
                yAxe.axeCore.maxScalesCount = int.MaxValue;

            preArrange(a_finalSize);

            if (hostingLanroDor != null)
            {
                // A NaN graphAspectRatio turns the aspect correction off.
                if (!double.IsNaN(hostingLanroDor.graphAspectRatio))
                {
                    double xLength = m_fInnerRight - m_fInnerLeft;
                    double yLength = m_fInnerBottom - m_fInnerTop;
                    // Example: an inner area of 600 by 200 with ratio 2 gives 3 > 2, so diff is
                    // 200 and the width shrinks by 200. An area of 300 by 200 gives 1.5, so diff
                    // is 200 - 150 = 50 and the height shrinks by 50.
                    if (xLength / yLength > hostingLanroDor.graphAspectRatio)
                    {
                        double diff = xLength - yLength * hostingLanroDor.graphAspectRatio;
                        m_fInnerRight -= diff;
                        a_finalSize = new Size(a_finalSize.Width - diff, a_finalSize.Height);
                        // preArrange recomputes every edge from the reduced size, so the axes are
                        // sized for the corrected area.
                        preArrange(a_finalSize);
                    }
                    else
                    {
                        double diff = yLength - xLength / hostingLanroDor.graphAspectRatio;
                        m_fInnerBottom -= diff;
                        a_finalSize = new Size(a_finalSize.Width, a_finalSize.Height - diff);
                        preArrange(a_finalSize);
                    }
                }
                // Every axis is limited to the smallest scale count that any axis chose. Then
                // preArrange runs again so that all axes show the same number of scales.
                if (hostingLanroDor.isIsotrope)
                {
                    int currentScalesCount = int.MaxValue;
                    foreach (CXAxe xAxe in XAxes)
                        currentScalesCount = Math.Min(xAxe.axeCore.currentScalesCount, currentScalesCount);
                    foreach (CYAxe yAxe in YAxes)
                        currentScalesCount = Math.Min(yAxe.axeCore.currentScalesCount, currentScalesCount);
                    foreach (CXAxe xAxe in XAxes)
                        xAxe.axeCore.maxScalesCount = currentScalesCount;
                    foreach (CYAxe yAxe in YAxes)
                        yAxe.axeCore.maxScalesCount = currentScalesCount;

                    preArrange(a_finalSize);
                }
            }

            // Keeps the inner width and height from going negative. The title is arranged with a
            // Size built from this width, and a Size with a negative width throws.
            if (m_fInnerTop > m_fInnerBottom) m_fInnerBottom = m_fInnerTop;
            if (m_fInnerLeft > m_fInnerRight) m_fInnerRight = m_fInnerLeft;

            arrangeChilds(a_finalSize);
            return a_finalSize;
        }

        /// <summary>
        /// Places the children around the inner rectangle using the same margin rules that
        /// preArrange used to compute it.
        /// </summary>
        private void arrangeChilds(Size a_finalSize)
        {
            double fLeftX = m_fInnerLeft;
            bool left = true;
            double fRightX = m_fInnerRight;
            bool right = true;
            foreach (CYAxe yAxe in m_YAxes)
            {
                if (yAxe.yAxePlacement == TYAxePlacement.Left)
                {
                    if (left)
                    {
                        // Left axes are placed right to left, moving fLeftX outward by each axis
                        // width after placing it.
                        fLeftX += yAxe.arrangeSize.Width - yAxe.XMiddle;
                        left = false;
                    }
                    // Subtracting innerTop lines up each axis's own inner top with the plot top.
                    // Together with the first-axis offset, the first left axis's XMiddle lands on
                    // m_fInnerLeft.
                    Rect rectangle = new Rect(new Point(fLeftX - yAxe.arrangeSize.Width, m_fInnerTop - yAxe.innerTop), yAxe.arrangeSize);
                    yAxe.Arrange(rectangle);
                    fLeftX -= yAxe.arrangeSize.Width;
                }
                else
                {
                    if (right)
                    {
                        // The first right axis starts XMiddle left of the plot's right edge. Each
                        // further right axis starts where the previous one ended.
                        fRightX -= yAxe.XMiddle;
                        right = false;
                    }
                    yAxe.Arrange(new Rect(new Point(fRightX, m_fInnerTop - yAxe.innerTop), yAxe.arrangeSize));
                    fRightX += yAxe.arrangeSize.Width;
                }
            }

            // X axes are stacked downward at full width. The first one starts YMiddle above the
            // plot bottom, so that point lies on the bottom edge.
            double Y = m_fInnerBottom;
            if (m_XAxes.Count > 0)
            {
                Y -= m_XAxes[0].YMiddle;
                foreach (CXAxe xAxe in m_XAxes)
                {
                    xAxe.Arrange(new Rect(new Point(0, Y), new Size(a_finalSize.Width, xAxe.measureHeight)));
                    Y += xAxe.measureHeight;
                }
            }

            // The title fills the band above the plot, as wide as the inner area and as tall as
            // m_fInnerTop.
            if (m_ctrlTitleElement != null)
            {
                m_ctrlTitleElement.Arrange(new Rect(new Point(m_fInnerLeft, 0), new Size(m_fInnerRight - m_fInnerLeft, m_fInnerTop)));
            }

            // Both panels get the same inner rectangle, so the foreground overlays the background
            // exactly.
            m_ctrlBackgroundMainGraphPanel.Arrange(new Rect(new Point(m_fInnerLeft, m_fInnerTop), new Point(m_fInnerRight, m_fInnerBottom)));
            m_ctrlForegroundMainGraphPanel.Arrange(new Rect(new Point(m_fInnerLeft, m_fInnerTop), new Point(m_fInnerRight, m_fInnerBottom)));
        }

        /// <summary>
        /// Computes the inner rectangle for a given final size. Vertical margins come from the
        /// title and the axes, horizontal margins from the Y axes and then the X axes.
        /// </summary>
        private void preArrange(Size a_finalSize)
        {
            double xAxeHeight = 0;
            foreach (CXAxe xAxe in m_XAxes)
            {
                xAxeHeight += xAxe.measureHeight;
            }
            // The first X axis reaches YMiddle into the plot, so only the part of it below that
            // point counts as bottom margin.
            if (m_XAxes.Count > 0)
                xAxeHeight -= m_XAxes[0].YMiddle;

            m_fInnerTop = 0;
            if (m_ctrlTitleElement != null)
                m_fInnerTop = m_ctrlTitleElement.DesiredSize.Height;

            // The top margin is the larger of the title height and the largest Y-axis innerTop.
            foreach (CYAxe yAxe in m_YAxes)
            {
                m_fInnerTop = Math.Max(m_fInnerTop, yAxe.innerTop);
            }

            // Example: height 400, title 30, X axes 40 and 30 high with a first YMiddle of 5. This
            // gives xAxeHeight 65, innerHeight 305 and bottom 335.
            double innerHeight = a_finalSize.Height - m_fInnerTop - xAxeHeight;

            m_fInnerBottom = innerHeight + m_fInnerTop;
            if (m_fInnerTop > m_fInnerBottom) m_fInnerBottom = m_fInnerTop;

            // The clamp comes after m_fInnerBottom is set, so a negative height only affects the
            // heights handed to the Y axes.
            if (innerHeight < 0)
                innerHeight = 0;

            foreach (CYAxe yAxe in m_YAxes)
            {
                // Each Y axis gets the plot height plus its own top and bottom overhang. The
                // widths below are read only after every axis has received its height.
                yAxe.preArrangeSetHeight(innerHeight + yAxe.innerTop + yAxe.bottomSpace);
            }

            // Mirrors arrangeChilds. On the left, the first axis adds only its XMiddle and each
            // further axis adds its full width. On the right, the first axis subtracts its width
            // minus XMiddle and each further axis subtracts its full width.
            double fInnerLeft = 0;
            double fInnerRight = a_finalSize.Width;
            bool left = true;
            bool right = true;
            foreach (CYAxe yAxe in m_YAxes)
            {
                if (yAxe.yAxePlacement == TYAxePlacement.Left)
                {
                    if (left)
                    {
                        fInnerLeft += yAxe.XMiddle;
                        left = false;
                    }
                    else
                    {
                        fInnerLeft += yAxe.arrangeSize.Width;
                    }
                }
                else
                {
                    if (right)
                    {
                        fInnerRight -= yAxe.arrangeSize.Width - yAxe.XMiddle;
                        right = false;
                    }
                    else
                    {
                        fInnerRight -= yAxe.arrangeSize.Width;
                    }
                }
            }
            // The X axes get the edges by ref and can change them. A second pass lets each axis
            // see the values left by every axis in the first pass.
            for (int i = 0; i < 2; i++)
                foreach (CXAxe xAxe in m_XAxes)
                {
                    xAxe.preArrangeSetInners(ref fInnerLeft, ref fInnerRight, a_finalSize.Width);
                }
            m_fInnerLeft = fInnerLeft;
            m_fInnerRight = fInnerRight;
            if (m_fInnerLeft > m_fInnerRight) m_fInnerRight = m_fInnerLeft;
        }
    }
}
