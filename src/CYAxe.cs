using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// The vertical axe: its line lies on the plot's left or right edge, its title and arrow
    /// stand above the plot, and the mouse scrolls and zooms it through the toolbar's tools.
    /// </summary>
    public partial class CYAxe : CAxe
    {
        #region consts
        protected const double HALF_Y_MARK_WIDTH = 5d;
        protected const double TEXT_MARGIN_X = 2d;
        protected const double TEXT_MARGIN_Y = 2d;
        protected const double ARROW_HEIGHT = 15;
        #endregion

        #region dependency properties
        public static readonly DependencyProperty yAxePlacementProperty = DependencyProperty.Register("yAxePlacement", typeof(TYAxePlacement), typeof(CYAxe),
            new FrameworkPropertyMetadata(TYAxePlacement.Left, FrameworkPropertyMetadataOptions.AffectsParentArrange | FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// NaN until the host sets the height through preArrangeSetHeight.
        /// </summary>
        public static readonly DependencyProperty innerBottomProperty = DependencyProperty.Register("innerBottom", typeof(double), typeof(CYAxe),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        #region var
        protected double m_fFontHeight;
        private Point m_lastMouseDownPos;
        private double m_lastMouseDownCurrentMin;
        #endregion

        public CYAxe()
        {
            this.InitializeComponent();

            m_moveCursor = loadCursor("pack://application:,,,/LanroDor;Component/hand.cur");
            m_moveCursorPressed = loadCursor("pack://application:,,,/LanroDor;Component/handPressed.cur");
            m_zoomInCursor = loadCursor("pack://application:,,,/LanroDor;Component/ZoomInXP.cur");
            m_zoomOutCursor = loadCursor("pack://application:,,,/LanroDor;Component/ZoomOutXP.cur");
            axeCore = new CAxeCore() { inverseScreenDirection = true };
        }

        #region props
        /// <summary>
        /// The side of the plot on which the axe stands.
        /// </summary>
        public TYAxePlacement yAxePlacement
        {
            get { return (TYAxePlacement)GetValue(yAxePlacementProperty); }
            set { SetValue(yAxePlacementProperty, value); }
        }

        /// <summary>
        /// Where the plot's top lies in the axe: room for the title, the arrow and half the
        /// topmost label.
        /// </summary>
        protected internal double innerTop
        {
            get
            {
                double fTop = isArrowVisible ? ARROW_HEIGHT : 0;
                if (!string.IsNullOrEmpty(axeTitle))
                {
                    fTop += m_fFontHeight + TEXT_MARGIN_Y;
                }
                return Math.Max(fTop, m_fFontHeight / 2);
            }
        }

        /// <summary>
        /// Where the plot's bottom lies in the axe.
        /// </summary>
        protected internal double innerBottom
        {
            get { return (double)GetValue(innerBottomProperty); }
            private set { SetValue(innerBottomProperty, value); }
        }

        /// <summary>
        /// The room below the plot's bottom for half the lowest label.
        /// </summary>
        protected internal double bottomSpace
        {
            get { return m_fFontHeight / 2; }
        }

        /// <summary>
        /// The size that the host arranges the axe in, set by preArrangeSetHeight.
        /// </summary>
        protected internal Size arrangeSize { get; private set; }

        /// <summary>
        /// Where the axe line lies: at the plot side of the axe, less half a tick.
        /// </summary>
        protected internal double XMiddle
        {
            get { return yAxePlacement == TYAxePlacement.Right ? HALF_Y_MARK_WIDTH : arrangeSize.Width - HALF_Y_MARK_WIDTH; }
        }

        /// <summary>
        /// True for the first Y axe on its side, whose line lies on the plot's edge.
        /// </summary>
        protected internal bool isInner { get; internal set; }
        #endregion

        #region drawing
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            // The whole strip beside the plot answers the mouse, also where nothing is painted.
            if (hitTestParameters.HitPoint.X > ActualWidth || hitTestParameters.HitPoint.Y < innerTop || hitTestParameters.HitPoint.Y > innerBottom)
            {
                return base.HitTestCore(hitTestParameters);
            }
            return new PointHitTestResult(this, hitTestParameters.HitPoint);
        }

        protected override void OnRender(DrawingContext a_drawingContext)
        {
            // Nothing is drawn before the host has set the height, or when it has collapsed.
            if (!(innerBottom >= innerTop))
            {
                return;
            }
            a_drawingContext.PushClip(new RectangleGeometry(new Rect(0, 0, ActualWidth, ActualHeight)));
            renderAxeWithTitle(a_drawingContext);
            renderScrollMark(a_drawingContext);
            renderScales(a_drawingContext);
            a_drawingContext.Pop();
        }

        protected virtual void renderScales(DrawingContext a_drawingContext)
        {
            Pen pen = new Pen(Foreground, 1);
            foreach (double value in axeCore.calculatedScales)
            {
                double y = convertValueToScreenValueInternal(value);
                a_drawingContext.DrawLine(pen, new Point(XMiddle - HALF_Y_MARK_WIDTH, y), new Point(XMiddle + HALF_Y_MARK_WIDTH, y));
                FormattedText formatedText = createText(axeCore.getScaleNumberString(value));
                double x = XMiddle - HALF_Y_MARK_WIDTH - TEXT_MARGIN_X - formatedText.Width;
                if (yAxePlacement == TYAxePlacement.Right)
                {
                    x = XMiddle + HALF_Y_MARK_WIDTH + TEXT_MARGIN_X;
                }
                a_drawingContext.DrawText(formatedText, new Point(x, y - formatedText.Height / 2));
            }
        }

        protected virtual void renderAxeWithTitle(DrawingContext a_drawingContext)
        {
            Pen pen = new Pen(Foreground, 1);
            double fLineTop = innerTop;
            if (isArrowVisible)
            {
                fLineTop -= ARROW_HEIGHT;
                a_drawingContext.DrawLine(pen, new Point(XMiddle, fLineTop), new Point(XMiddle - HALF_Y_MARK_WIDTH, fLineTop + 7.5));
                a_drawingContext.DrawLine(pen, new Point(XMiddle, fLineTop), new Point(XMiddle + HALF_Y_MARK_WIDTH, fLineTop + 7.5));
            }
            a_drawingContext.DrawLine(pen, new Point(XMiddle, innerBottom), new Point(XMiddle, fLineTop));
            if (!string.IsNullOrEmpty(axeTitle))
            {
                // The title stands above the line's top, on the axe's side away from the plot.
                FormattedText formatedText = createText(axeTitle);
                double x = XMiddle + HALF_Y_MARK_WIDTH - TEXT_MARGIN_X - formatedText.Width;
                if (yAxePlacement == TYAxePlacement.Right)
                {
                    x = XMiddle - HALF_Y_MARK_WIDTH + TEXT_MARGIN_X;
                }
                a_drawingContext.DrawText(formatedText, new Point(x, fLineTop - TEXT_MARGIN_Y - formatedText.Height));
            }
        }

        protected virtual void renderScrollMark(DrawingContext a_drawingContext)
        {
            // As on the X axe, the mark is shown while the visible range is smaller than the
            // absolute one; its height shows the visible share, and it rises with currentMin.
            if (axeScrollMode == TAxeScrollMode.Mark && (axeCore.absoluteRange - axeCore.currentRange > axeCore.currentPrecition))
            {
                Brush scrollMarkBrush = new LinearGradientBrush()
                {
                    GradientStops = new GradientStopCollection(){
                    new GradientStop(new Color(){A=0,  R=255, G=192, B=  0}, 0) ,
                    new GradientStop(new Color(){A=192,R=255, G=192, B=  0}, 0.5),
                    new GradientStop(new Color(){A=0,  R=255, G=192, B=  0}, 1)
                },
                    StartPoint = new Point(0, 0),
                    EndPoint = new Point(1, 0)
                };
                double fAxeLength = innerBottom - innerTop;
                double fScrollMarkHeight = fAxeLength / (axeCore.absoluteRange / axeCore.currentRange);
                if (fScrollMarkHeight < 6)
                {
                    fScrollMarkHeight = Math.Min(6, fAxeLength);
                }
                double fScrollMarkBottom = innerBottom - (fAxeLength - fScrollMarkHeight) * ((axeCore.currentMin - axeCore.absoluteMin) / (axeCore.scrollMax - axeCore.absoluteMin));
                a_drawingContext.DrawRectangle(scrollMarkBrush, null, new Rect(XMiddle - HALF_Y_MARK_WIDTH, fScrollMarkBottom - fScrollMarkHeight, HALF_Y_MARK_WIDTH * 2, fScrollMarkHeight));
            }
        }

        /// <summary>
        /// Maps a value onto the axe: currentMin at innerBottom, currentMax at innerTop.
        /// </summary>
        protected virtual double convertValueToScreenValueInternal(double a_fValue)
        {
            return innerTop + axeCore.convertValueToScreenValue(a_fValue, innerBottom - innerTop);
        }

        private FormattedText createText(string a_strText)
        {
            return new CFormattedTextEx(this, a_strText,
                System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                FontSize,
                Foreground);
        }
        #endregion drawing

        #region layout
        protected override Size MeasureOverride(Size a_availableSize)
        {
            // A single digit gives the line height of the labels and the title.
            m_fFontHeight = createText("1").Height;
            base.MeasureOverride(a_availableSize);
            // The host sizes the axe through preArrangeSetHeight and arrangeSize.
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size a_arrangeBounds)
        {
            // The scales are recomputed and applied here, with the final inner height.
            scale(innerBottom - innerTop, true);
            updateCursor();
            if (VisualChildrenCount > 0)
            {
                var visual = ((UIElement)GetVisualChild(0));
                if (visual != null)
                {
                    // The scrollbar runs along the plot on the axe's outer side.
                    double fScrollBarWidth = m_ctrlScrollBar.DesiredSize.Width;
                    double x = yAxePlacement == TYAxePlacement.Right ? a_arrangeBounds.Width - fScrollBarWidth : 0;
                    visual.Arrange(new Rect(x, innerTop, fScrollBarWidth, Math.Max(0, innerBottom - innerTop)));
                }
            }
            return a_arrangeBounds;
        }

        /// <summary>
        /// Finds the most scales whose labels fit one above the other in the height and computes
        /// them; returns the count of scales.
        /// </summary>
        protected virtual int scale(double a_fHeight, bool a_bApplyNewScales)
        {
            // Each label takes its line height and a margin above and below.
            double fScaleHeight = m_fFontHeight + TEXT_MARGIN_Y * 2;
            int biggestFactor = 1;
            // An unbounded height would let every count fit, so the search is skipped.
            if (a_fHeight < Double.MaxValue)
            {
                int nFractionNr;
                int nScalesCount;
                do
                {
                    biggestFactor++;
                    axeCore.calculateScale(biggestFactor, axeCore.currentRange, out nFractionNr, out nScalesCount);
                } while (nScalesCount * fScaleHeight < a_fHeight);
            }
            // The last count tried is one too many; there are always at least two scales.
            axeCore.calculateCurrentScale(Math.Max(biggestFactor - 1, 2), a_bApplyNewScales);
            return axeCore.currentScalesCount;
        }

        /// <summary>
        /// The width that the ticks and the widest label need, and at least the title's width.
        /// </summary>
        protected virtual double calcutateWidth(int a_nScalesCount)
        {
            string minValue;
            string maxValue;
            if (keepScalesSmall)
            {
                minValue = axeCore.getScaleNumberString(axeCore.currentMin);
                maxValue = axeCore.getScaleNumberString(axeCore.currentMax);
            }
            else
            {
                minValue = axeCore.getMaxLengthNumberString(axeCore.absoluteMin, a_nScalesCount);
                maxValue = axeCore.getMaxLengthNumberString(axeCore.absoluteMax, a_nScalesCount);
            }
            double fWidth = Math.Max(createText(minValue).Width, createText(maxValue).Width);
            fWidth += HALF_Y_MARK_WIDTH * 2 + TEXT_MARGIN_X * 2;
            return Math.Max(fWidth, createText(axeTitle).Width + TEXT_MARGIN_X * 2);
        }

        /// <summary>
        /// Takes the whole height that the host gives the axe, from its top to below the plot,
        /// and works out the scales and the width for it.
        /// </summary>
        internal void preArrangeSetHeight(double a_fHeight)
        {
            innerBottom = a_fHeight - bottomSpace;
            double fWidth = calcutateWidth(scale(innerBottom - innerTop, false));
            if (axeScrollMode == TAxeScrollMode.Scrollbar)
            {
                fWidth += m_ctrlScrollBar.DesiredSize.Width;
            }
            arrangeSize = new Size(fWidth, a_fHeight);
        }
        #endregion layout

        #region mouse overrides
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Events from the embedded scrollbar are left to the scrollbar.
            if (hostingLanroDor == null || e.OriginalSource != this)
                return;
            if (hostingLanroDor.toolbar.isMoveChecked)
            {
                // Dragging is measured from the press, so rounding errors do not add up.
                m_lastMouseDownPos = Mouse.GetPosition(this);
                m_lastMouseDownCurrentMin = axeCore.currentMin;
                Mouse.Capture(this);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (hostingLanroDor == null || e.OriginalSource != this)
                return;
            if (hostingLanroDor.toolbar.isMoveChecked && e.LeftButton == MouseButtonState.Pressed)
            {
                // Screen Y grows downward while values grow upward: dragging down raises the
                // minimum, so the content follows the mouse.
                double deltaY = Mouse.GetPosition(this).Y - m_lastMouseDownPos.Y;
                double newCurrentMinimum = m_lastMouseDownCurrentMin + deltaY * (axeCore.currentRange / (innerBottom - innerTop));
                hostingLanroDor.scrollAxeCore(axeCore, newCurrentMinimum, false, false);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (hostingLanroDor == null || e.OriginalSource != this)
                return;
            if (hostingLanroDor.toolbar.isMoveChecked)
            {
                Mouse.Capture(null);
            }
            // The click is a fraction of the inner height: 0 at innerBottom, 1 at innerTop.
            double position = (innerBottom - Mouse.GetPosition(this).Y) / (innerBottom - innerTop);
            if (hostingLanroDor.toolbar.isZoomInChecked)
            {
                hostingLanroDor.zoomAxe(axeCore, 0.5, false, position);
            }
            if (hostingLanroDor.toolbar.isZoomOutChecked)
            {
                hostingLanroDor.zoomAxe(axeCore, 2, false, position);
            }
        }
        #endregion

        #region received toolbar events
        protected override void toolbar_yLockedChangedEvent(object sender, EventArgs e)
        {
            base.toolbar_yLockedChangedEvent(sender, e);

            raiseAxeLockEvent(hostingLanroDor.toolbar.areYAxesLocked);
        }
        #endregion
    }
}
