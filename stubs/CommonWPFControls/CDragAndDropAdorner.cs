// Stand-in for the maker's CommonWPFControls library (not available): shows an element over the
// adorned element at a position, to follow the mouse while dragging.
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace IXRIRIO.CommonWPFControls
{
    /// <summary>
    /// Draws the content at position, relative to the adorned element. It lets the mouse through,
    /// so the drop reaches the elements below.
    /// </summary>
    public class CDragAndDropAdorner : Adorner
    {
        private readonly UIElement m_content;
        private Point m_position;

        public CDragAndDropAdorner(UIElement a_content, UIElement a_adornedElement)
            : base(a_adornedElement)
        {
            m_content = a_content;
            IsHitTestVisible = false;
            AddVisualChild(m_content);
        }

        /// <summary>
        /// Where the content's top left corner stands, relative to the adorned element.
        /// </summary>
        public Point position
        {
            get
            {
                return m_position;
            }
            set
            {
                m_position = value;
                InvalidateArrange();
            }
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        protected override Visual GetVisualChild(int a_iIndex)
        {
            return m_content;
        }

        protected override Size MeasureOverride(Size a_constraint)
        {
            m_content.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return m_content.DesiredSize;
        }

        protected override Size ArrangeOverride(Size a_finalSize)
        {
            m_content.Arrange(new Rect(m_position, m_content.DesiredSize));
            return a_finalSize;
        }
    }
}
