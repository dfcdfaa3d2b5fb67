using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// The rubber band of the zoom-in tool over a main graph panel. The rectangle is kept in axe
    /// values and drawn through the axes' cores, so it follows the axes while they scroll or zoom.
    /// </summary>
    public class CZoomRectAdorner : Adorner
    {
        private Rect m_rect;
        private CXAxe m_xAxe;
        private CYAxe m_yAxe;

        public CZoomRectAdorner(UIElement a_adornedElement)
            : base(a_adornedElement)
        {
            IsHitTestVisible = false;
        }

        /// <summary>
        /// The rectangle in axe values: X from the X axe, Y from the Y axe.
        /// </summary>
        public Rect rect
        {
            get { return m_rect; }
            set
            {
                m_rect = value;
                InvalidateVisual();
            }
        }

        public CXAxe xAxe
        {
            get { return m_xAxe; }
            set
            {
                followAxeCore(m_xAxe, value);
                m_xAxe = value;
            }
        }

        public CYAxe yAxe
        {
            get { return m_yAxe; }
            set
            {
                followAxeCore(m_yAxe, value);
                m_yAxe = value;
            }
        }

        /// <summary>
        /// Redraws on each change of the new axe's core instead of the old one's.
        /// </summary>
        private void followAxeCore(CAxe a_oldAxe, CAxe a_newAxe)
        {
            if (a_oldAxe != null)
                a_oldAxe.axeCore.Changed -= axeCore_Changed;
            if (a_newAxe != null)
                a_newAxe.axeCore.Changed += axeCore_Changed;
            InvalidateVisual();
        }

        private void axeCore_Changed(object sender, EventArgs e)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Once taken off its layer, the adorner stops following the axes.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject a_oldParent)
        {
            base.OnVisualParentChanged(a_oldParent);
            if (VisualParent == null)
            {
                xAxe = null;
                yAxe = null;
            }
        }

        protected override void OnRender(DrawingContext a_drawingContext)
        {
            if (m_xAxe == null || m_yAxe == null || m_rect.IsEmpty)
                return;
            Size size = AdornedElement.RenderSize;
            Rect screenRect = new Rect(
                new Point(m_xAxe.axeCore.convertValueToScreenValue(m_rect.Left, size.Width), m_yAxe.axeCore.convertValueToScreenValue(m_rect.Top, size.Height)),
                new Point(m_xAxe.axeCore.convertValueToScreenValue(m_rect.Right, size.Width), m_yAxe.axeCore.convertValueToScreenValue(m_rect.Bottom, size.Height)));
            Brush fill = new SolidColorBrush(Color.FromArgb(48, 0, 120, 215));
            Pen pen = new Pen(new SolidColorBrush(Color.FromArgb(192, 0, 120, 215)), 1);
            a_drawingContext.DrawRectangle(fill, pen, screenRect);
        }
    }
}
