/*
 * Draws a horizontal value axis as a WPF control: a baseline with an optional arrowhead, tick
 * marks with centred numeric labels, an optional title past the axis end and, in Mark scroll mode,
 * a marker showing where the visible window sits in the full range. All range state lives in
 * axeCore, and innerLeft/innerRight give the pixel span that every drawing, layout and mouse step
 * maps values onto. preArrangeSetInners narrows that span to leave room for labels, arrow and
 * title, and MeasureOverride checks axeCore's ranges and stores the needed height. ArrangeOverride
 * then recomputes the scales for the final width and places the first visual child below the
 * labels. Mouse handlers pan by dragging or zoom by clicking, depending on the hosting toolbar,
 * and hand the new range to the host.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// Interaktionslogik für CXAxe.xaml
    /// </summary>
    public partial class CXAxe : CAxe
    {
        #region statics & consts

        #region consts
        /// <summary>
        /// Half the tick-mark height; YMiddle returns this same value, so ticks run from y 0 to y
        /// 10 and the axis line sits at y 5.
        /// </summary>
        protected const double HALF_X_MARK_HEIGHT = 5d;
        /// <summary>
        /// Labels start at YMiddle + 5 - 2 = y 8, so they reach 2 pixels up into the tick area.
        /// This margin is also added once to the basic height.
        /// </summary>
        internal const double TEXT_MARGIN_Y = 2d;
        protected const double TEXT_MARGIN_X = 2d;
        /// <summary>
        /// Extra width past innerRight that the arrowhead needs; calculateSpaces reserves it and
        /// renderAxeWithTitle draws into it.
        /// </summary>
        protected const double ARROW_WIDTH = 15;
        #endregion

        #region dependency properties
        /// <summary>
        /// Pixel x-coordinates of the axis start and end. AffectsRender means setting them triggers
        /// a redraw; the default is NaN until preArrangeSetInners assigns them.
        /// </summary>
        public static DependencyProperty innerRightProperty = DependencyProperty.Register("innerRight", typeof(double), typeof(CXAxe), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty innerLeftProperty = DependencyProperty.Register("innerLeft", typeof(double), typeof(CXAxe), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// When true, the title is moved down by half a font height so it does not straddle the
        /// axis line.
        /// </summary>
        public static DependencyProperty avoidAxeTextCollisionProperty = DependencyProperty.Register("avoidAxeTextCollision", typeof(bool), typeof(CXAxe), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion
        #endregion

        #region member
        #region props
        protected internal double innerLeft { get { return (double)GetValue(innerLeftProperty); } protected set { SetValue(innerLeftProperty, value); } }
        protected internal double innerRight { get { return (double)GetValue(innerRightProperty); } protected set { SetValue(innerRightProperty, value); } }
        protected internal bool avoidAxeTextCollision { protected get { return (bool)GetValue(avoidAxeTextCollisionProperty); } set { SetValue(avoidAxeTextCollisionProperty, value); } }
        protected internal double YMiddle { get { return HALF_X_MARK_HEIGHT; } }
        #endregion

        #region var
        /// <summary>
        /// Height of a rendered "1" in the current font. updateFontHeight refreshes it on every
        /// measure and scale pass, and it feeds the title offset and the control height.
        /// </summary>
        protected double m_fFontHeight;
        /// <summary>
        /// Drag anchor set on button-down. Each move computes the new minimum from this anchor and
        /// m_lastMouseDownCurrentMin, not from the previous move.
        /// </summary>
        private Point m_lastMouseDownPos;
        private double m_lastMouseDownCurrentMin;
        #endregion // var decl.
        #endregion // member
        #region construction
        public CXAxe()
        {
            this.InitializeComponent();

            // Load the cursors for panning (normal and pressed) and for zooming in and out.
            m_moveCursor = loadCursor("pack://application:,,,/LanroDor;Component/handX.cur");
            m_moveCursorPressed = loadCursor("pack://application:,,,/LanroDor;Component/handXPressed.cur");
            m_zoomInCursor = loadCursor("pack://application:,,,/LanroDor;Component/zoomInXXP.cur");
            m_zoomOutCursor = loadCursor("pack://application:,,,/LanroDor;Component/zoomOutXXP.cur");
            // Each axis instance gets its own range and scale calculator; every later step reads
            // from it.
            axeCore = new CAxeCore();
        }
        #endregion // construction

        #region virtual member
        #region overrides

        #region drawing
        /// <summary>
        /// A point counts as a hit when it is no lower than ActualHeight and lies between innerLeft
        /// and innerRight, even where nothing is drawn, so clicks on empty space along the axis
        /// reach the mouse handlers. Other points fall back to the base behaviour.
        /// </summary>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            if (hitTestParameters.HitPoint.Y > ActualHeight || hitTestParameters.HitPoint.X < innerLeft || hitTestParameters.HitPoint.X > innerRight)
            {
                return base.HitTestCore(hitTestParameters);
            }
            return new PointHitTestResult(this, hitTestParameters.HitPoint);
        }

        protected override void OnRender(DrawingContext a_drawingContext)
        {
            if (innerRight < innerLeft)
            {
                // exit
                return;
            }
            // Clip to the control's bounds so the arrow, title or labels that extend past
            // ActualWidth are cut off.
            a_drawingContext.PushClip(new RectangleGeometry(new Rect(0, 0, ActualWidth, ActualHeight)));
            // The title is drawn first because its left x is passed to renderScales, which skips
            // labels that would overlap it. The value is NaN when there is no title.
            double axeTileXLeft = renderAxeWithTitle(a_drawingContext);
            renderScrollMark(a_drawingContext);
            renderScales(a_drawingContext, axeTileXLeft);
            a_drawingContext.Pop();
        }

        protected virtual void renderScales(DrawingContext a_drawingContext, double a_fAxeTileXLeft)
        {
            Pen pen = new Pen(Foreground, 1);
            Typeface typeFace = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            foreach (double value in axeCore.calculatedScales)
            {
                // Maps the scale value to a pixel x; the tick spans the full 10-pixel mark height
                // and the label is centred under it.
                double x = convertValueToScreenValueInternal(value);
                a_drawingContext.DrawLine(pen, new Point(x, YMiddle - HALF_X_MARK_HEIGHT), new Point(x, YMiddle + HALF_X_MARK_HEIGHT));
                FormattedText formatedText = new CFormattedTextEx(this, axeCore.getScaleNumberString(value),
                    System.Globalization.CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight,
                    typeFace,
                    FontSize,
                    Foreground);
                Point textPosition = new Point(x - formatedText.Width / 2, YMiddle + HALF_X_MARK_HEIGHT - TEXT_MARGIN_Y);
                // A label is drawn only if its right edge lies left of the title's left x. With no
                // title (NaN) every label is drawn. Example: title at x 317 and a 30-wide label
                // centred at 300 give a right edge of 315, so the label is drawn.
                if (double.IsNaN(a_fAxeTileXLeft) || textPosition.X + formatedText.Width < a_fAxeTileXLeft)
                {
                    a_drawingContext.DrawText(formatedText, textPosition);
                }
            }
        }

        protected virtual double renderAxeWithTitle(DrawingContext a_drawingContext)
        {
            Pen pen = new Pen(Foreground, 1);
            Typeface typeFace = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            // The title's x starts at innerRight and moves right by 17 with an arrow (15 for the
            // arrow plus a 2-pixel gap) or by 2 without one.
            double axeTileXLeft = innerRight;
            if (isArrowVisible)
            {
                // The baseline is extended to the arrow tip. The two following strokes run from
                // the tip 7.5 pixels back to the top and bottom of the tick band, forming the
                // head.
                a_drawingContext.DrawLine(pen, new Point(innerLeft, YMiddle), new Point(innerRight + ARROW_WIDTH, YMiddle));
                a_drawingContext.DrawLine(pen, new Point(innerRight + ARROW_WIDTH, YMiddle + pen.Thickness / 4), new Point(innerRight + ARROW_WIDTH - 7.5, YMiddle - HALF_X_MARK_HEIGHT));
                a_drawingContext.DrawLine(pen, new Point(innerRight + ARROW_WIDTH, YMiddle - pen.Thickness / 4), new Point(innerRight + ARROW_WIDTH - 7.5, YMiddle + HALF_X_MARK_HEIGHT));
                axeTileXLeft += 17;
            }
            else
            {
                a_drawingContext.DrawLine(pen, new Point(innerLeft, YMiddle), new Point(innerRight, YMiddle));
                axeTileXLeft += 2;
            }
            if (!string.IsNullOrEmpty(axeTitle))
            {
                FormattedText formatedText = new CFormattedTextEx(this, axeTitle,
                    System.Globalization.CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight,
                    typeFace,
                    FontSize,
                    Foreground);
                // Centres the title vertically on the axis line; with avoidAxeTextCollision its
                // top sits on the line instead.
                double ytitleAxis = YMiddle - m_fFontHeight / 2;
                if (avoidAxeTextCollision)
                {
                    ytitleAxis += m_fFontHeight / 2;
                }
                a_drawingContext.DrawText(formatedText, new Point(axeTileXLeft, ytitleAxis));
                return axeTileXLeft;
            }
            // NaN signals no title, which renderScales reads as "draw every label".
            return double.NaN;
        }

        protected virtual void renderScrollMark(DrawingContext a_drawingContext)
        {
            // The marker is drawn only in Mark mode and only when the visible range is smaller
            // than the absolute range by more than currentPrecition, that is, when there is
            // something to scroll.
            if (axeScrollMode == TAxeScrollMode.Mark && (axeCore.absoluteRange - axeCore.currentRange > axeCore.currentPrecition))
            {
                // A vertical gradient that is transparent at the top and bottom and mostly opaque
                // in the middle.
                Brush scrollMarkBrush = new LinearGradientBrush()
                {
                    GradientStops = new GradientStopCollection(){
                    new GradientStop(new Color(){A=0,  R=255, G=192, B=  0}, 0) ,
                    new GradientStop(new Color(){A=192,R=255, G=192, B=  0}, 0.5),
                    new GradientStop(new Color(){A=0,  R=255, G=192, B=  0}, 1)
                },
                    StartPoint = new Point(0, 0),
                    EndPoint = new Point(0, 1)
                };
                // scrollMax - absoluteMin is the span over which currentMin can move, and it sets
                // the marker's position ratio.
                double fValueRange = axeCore.scrollMax - axeCore.absoluteMin;
                double fAxesLenght = innerRight - innerLeft;
                // The marker width is the axis length times currentRange / absoluteRange. Example:
                // a 400-pixel axis with an absolute range of 100 and a current range of 25 gives a
                // 100-pixel marker.
                double fScrollMarkWidth = fAxesLenght / (axeCore.absoluteRange / axeCore.currentRange);
                if (fScrollMarkWidth < 6)
                {
                    // Keeps the marker at least 6 pixels wide so it stays visible, but never wider
                    // than the axis.
                    fScrollMarkWidth = Math.Min(6, fAxesLenght);
                }
                double fAxeLenghtWithoutScrollMark = fAxesLenght - fScrollMarkWidth;
                double fValueWithoutScrollMark = axeCore.currentMin - axeCore.absoluteMin;
                // Example: scrollMax 75, absoluteMin 0, currentMin 30, axis 400 and marker 100
                // give 300 * (30 / 75) = 120 pixels from innerLeft.
                double fScrollMarkLeft = fAxeLenghtWithoutScrollMark * (fValueWithoutScrollMark / fValueRange);
                a_drawingContext.DrawRectangle(scrollMarkBrush, null, new Rect(fScrollMarkLeft + innerLeft, YMiddle - HALF_X_MARK_HEIGHT, fScrollMarkWidth, HALF_X_MARK_HEIGHT * 2));
            }
        }
        /// <summary>
        /// Linear value-to-pixel mapping. Example: innerLeft 50, innerRight 450, currentMin 10 and
        /// currentRange 20 give 20 pixels per unit, so a value of 15 maps to x 150.
        /// </summary>
        protected virtual double convertValueToScreenValueInternal(double a_fValue)
        {
            double zoomFactor;

            zoomFactor = (innerRight - innerLeft) / axeCore.currentRange;
            return innerLeft + ((a_fValue - axeCore.currentMin) * zoomFactor);
        }

        /// <summary>
        /// Width of the title in the current font; calculateSpaces uses it to reserve room on the
        /// right.
        /// </summary>
        internal double getTitleWidth()
        {
            Typeface typeFace = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            FormattedText formatedText = new CFormattedTextEx(this, axeTitle,
                System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                typeFace,
                FontSize,
                Foreground);
            return formatedText.Width;
        }
        #endregion drawing

        #region layout

        /// <summary>
        /// Measures a single "1" to get the line height for the current font settings.
        /// </summary>
        protected void updateFontHeight()
        {
            Typeface typeFace = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            FormattedText formatedText = new CFormattedTextEx(this, "1",
                System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                typeFace,
                FontSize,
                Foreground);
            m_fFontHeight = formatedText.Height;
        }

        protected override Size MeasureOverride(Size a_availableSize)
        {
            // Preconditions: the current range and minimum must stay within axeCore's limits,
            // allowing a tolerance of currentPrecition. Otherwise layout fails with
            // InvalidOperationException.
            if (axeCore.currentRange < axeCore.minimumRange - axeCore.currentPrecition)
                throw new InvalidOperationException("currentRange < minimumRange !");

            if (axeCore.currentMin < axeCore.absoluteMin - axeCore.currentPrecition)
                throw new InvalidOperationException("currentMin < absoluteMin !");

            if (axeCore.currentRange > axeCore.absoluteRange + axeCore.currentPrecition)
                throw new InvalidOperationException("currentRange > absoluteRange !");

            updateFontHeight();

            // The base measure runs before m_ctrlScrollBar.DesiredSize is read below; its returned
            // size is discarded.
            base.MeasureOverride(a_availableSize);

            double measureHeight = getBasicHeight();

            if (axeScrollMode == TAxeScrollMode.Scrollbar)
            {
                measureHeight += m_ctrlScrollBar.DesiredSize.Height;
            }

            this.measureHeight = measureHeight;

            // The control asks for no size itself; the height it needs is available only through
            // measureHeight.
            return new Size(0, 0);
        }

        internal double measureHeight { get; set; }

        private double getBasicHeight()
        {
            // Font height plus 2 plus 10. Example: a 16-pixel font gives 28, the top of the area
            // below the labels.
            return m_fFontHeight + TEXT_MARGIN_Y + HALF_X_MARK_HEIGHT * 2;
        }

        protected override Size ArrangeOverride(Size a_arrangeBounds)
        {
            // Recomputes the scales for the final axis width and applies them, unlike the trial
            // pass in preArrangeSetInners.
            scale(innerRight - innerLeft, true);
            updateCursor();
            if (VisualChildrenCount > 0)
            {
                var visual = ((UIElement)GetVisualChild(0));
                if (visual != null)
                {
                    // Places the first visual child right below the tick-label strip, aligned with
                    // the axis span, at the scroll bar's desired height.
                    visual.Arrange(new Rect(innerLeft, getBasicHeight(), innerRight - innerLeft, m_ctrlScrollBar.DesiredSize.Height));
                }
            }
            return a_arrangeBounds;
        }

        /// <summary>
        /// Tries growing factors, starting at 2. Each time calculateScale reports a new nFactor,
        /// the wider of the absoluteMin and absoluteMax labels is measured and given margins on
        /// both sides. Looping continues while nFactor labels still fit in the width. Above 10,
        /// nFactor is inflated by 80% of the excess so dense scales stop sooner.
        /// </summary>
        protected virtual bool scale(double a_fWidth, bool a_bApplyNewScales)
        {
            updateFontHeight();

            // now find the best scale!
            Typeface typeFace = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            int biggestFactor = 1;
            int lastScalesFactor = -1;
            bool scalesToBig = false;
            // An infinite, NaN or maximal width would never stop the loop, so such widths skip
            // straight to the minimum count.
            if (a_fWidth < Double.MaxValue)
            {
                do
                {
                    #region compute 
                    biggestFactor++;
                    int exponent;
                    int nFactor;
                    double scaleAbsolut = axeCore.calculateScale(biggestFactor, axeCore.currentRange, out exponent, out nFactor);
                    // When nFactor repeats, the previous scalesToBig result carries over and no
                    // text is remeasured.
                    if (lastScalesFactor != nFactor)
                    {
                        lastScalesFactor = nFactor;
                        int commaCount = axeCore.getCommaCountForIntervall(scaleAbsolut);
                        string format = axeCore.getFormatString(commaCount);
                        int scalesMinCount = Math.Max(biggestFactor, 2);

                        #region measure width
                        string minValue = axeCore.getNumberStringWithFormat(axeCore.absoluteMin, format);
                        string maxValue = axeCore.getNumberStringWithFormat(axeCore.absoluteMax, format);

                        double minWidth = new CFormattedTextEx(this, minValue,
                            System.Globalization.CultureInfo.InvariantCulture,
                            FlowDirection.LeftToRight,
                            typeFace,
                            FontSize,
                            Foreground).Width;
                        minWidth = Math.Max(minWidth, new CFormattedTextEx(this, maxValue,
                            System.Globalization.CultureInfo.InvariantCulture,
                            FlowDirection.LeftToRight,
                            typeFace,
                            FontSize,
                            Foreground).Width);
                        minWidth += TEXT_MARGIN_X * 2; // left and right text margin

                        if (nFactor > 10)
                        {
                            nFactor += (int)((nFactor - 10) * 0.8);
                        }

                        // Example: width 400 and a label width of 34. nFactor 11 becomes 12, and
                        // 408 is not below 400, so the loop stops.
                        scalesToBig = nFactor * minWidth < a_fWidth;
                        #endregion measure width
                    }
                    #endregion compute
                } while (scalesToBig);
            }

            // The last factor tried no longer fit, so one less is used, with at least 2 scales.
            int scalesCount = Math.Max(biggestFactor - 1, 2);

            return axeCore.calculateCurrentScale(scalesCount, a_bApplyNewScales);
        }

        #endregion // layout

        #endregion // overrides

        #region mouse overrides
        internal double fontHeight
        {
            get
            {
                return m_fFontHeight;
            }
        }
        #region clicked

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Ignored when there is no host or when the event comes from a child element rather
            // than the axis itself.
            if (hostingLanroDor == null)
                return;
            if (e.OriginalSource != this)
            {
                return;
            }
            if (hostingLanroDor.toolbar.isMoveChecked)
            {
                // Remembers the press point and the minimum at that moment, then captures the
                // mouse so dragging keeps working outside the control.
                m_lastMouseDownPos = Mouse.GetPosition(this);
                m_lastMouseDownCurrentMin = axeCore.currentMin;
                Mouse.Capture(this);
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (hostingLanroDor == null)
                return;

            if (e.OriginalSource != this)
            {
                return;
            }
            if (hostingLanroDor.toolbar.isMoveChecked && e.LeftButton == MouseButtonState.Pressed)
            {
                Point mousePos = Mouse.GetPosition(this);
                double deltaX = mousePos.X - m_lastMouseDownPos.X;
                // Converts the pixel delta to value units through currentRange per pixel, so
                // dragging right lowers the minimum. Example: range 20 over 400 pixels with a
                // 40-pixel drag moves the minimum down by 2.
                double newCurrentMinimum = m_lastMouseDownCurrentMin - deltaX * (axeCore.currentRange / (innerRight - innerLeft));
                hostingLanroDor.scrollAxeCore(axeCore, newCurrentMinimum, false, false);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (hostingLanroDor == null)
                return;
            if (e.OriginalSource != this)
            {
                return;
            }
            if (hostingLanroDor.toolbar.isMoveChecked)
            {
                // Ends the drag started in OnMouseLeftButtonDown by releasing the capture.
                Mouse.Capture(null);
            }
            if (hostingLanroDor.toolbar.isZoomInChecked)
            {
                // The click position is turned into a fraction along the axis (0 at innerLeft, 1
                // at innerRight) and passed to the host with factor 0.5 for zooming in, or 2 below
                // for zooming out.
                double position = ((Mouse.GetPosition(this).X - innerLeft) / (innerRight - innerLeft));
                hostingLanroDor.zoomAxe(axeCore, 0.5, false, position);
            }
            if (hostingLanroDor.toolbar.isZoomOutChecked)
            {
                double position = ((Mouse.GetPosition(this).X - innerLeft) / (innerRight - innerLeft));
                hostingLanroDor.zoomAxe(axeCore, 2, false, position);
            }
        }
        #endregion
        #endregion

        #region new virtual function definitions
        /// <summary>
        /// Tightens the proposed inner bounds. Left is raised to at least the left space, right is
        /// lowered so the right space fits within a_fWidth, and crossed bounds collapse onto the
        /// left. Results are written back to the refs and the properties. Example: width 500,
        /// bounds 0 to 500, left space 12 and right space 60 give 12 to 440.
        /// </summary>
        internal void preArrangeSetInners(ref double a_fInnerLeft, ref double a_fInnerRight, double a_fWidth)
        {
            // Runs a trial scale for the proposed width without applying it before the label
            // widths are measured.
            scale(a_fInnerRight - a_fInnerLeft, false);
            double fLeftSpace;
            double fRightSpace;
            calculateSpaces(out fLeftSpace, out fRightSpace);
            if (fLeftSpace > a_fInnerLeft)
            {
                a_fInnerLeft = fLeftSpace;
            }
            double newLeftRight = a_fWidth - fRightSpace;
            if (newLeftRight < a_fInnerRight)
                a_fInnerRight = newLeftRight;
            if (a_fInnerLeft > a_fInnerRight)
            {
                a_fInnerRight = a_fInnerLeft;
            }
            innerLeft = a_fInnerLeft;
            innerRight = a_fInnerRight;
        }

        /// <summary>
        /// Left space is half the first label's width, since labels are centred on their ticks.
        /// Right space is the arrow width plus the title width with margins, or half the last
        /// label's width if that is larger. With keepScalesSmall the current min/max labels are
        /// measured; otherwise the absolute min/max at the longest format for the current scale
        /// count.
        /// </summary>
        protected virtual void calculateSpaces(out double a_fLeftSpace, out double a_fRightSpace)
        {
            a_fLeftSpace = 0;
            a_fRightSpace = 0;
            if (isArrowVisible)
            {
                a_fRightSpace = ARROW_WIDTH;
            }
            if (!string.IsNullOrEmpty(axeTitle))
            {
                a_fRightSpace = a_fRightSpace + (getTitleWidth() + TEXT_MARGIN_X * 2);
            }

            Typeface typeFace = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            string minValue = "";
            string maxValue = "";
            if (keepScalesSmall)
            {
                minValue = axeCore.getScaleNumberString(axeCore.currentMin);
                maxValue = axeCore.getScaleNumberString(axeCore.currentMax);
            } else
            {
                int scalesCount = axeCore.currentScalesCount;
                minValue = axeCore.getMaxLengthNumberString(axeCore.absoluteMin, scalesCount);
                maxValue = axeCore.getMaxLengthNumberString(axeCore.absoluteMax, scalesCount);
            }
            FormattedText formatedText = new CFormattedTextEx(this, minValue,
                System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                typeFace,
                FontSize,
                Foreground);
            a_fLeftSpace = (formatedText.Width / 2);
            FormattedText formatedText2 = new CFormattedTextEx(this, maxValue,
                System.Globalization.CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                typeFace,
                FontSize,
                Foreground);
            a_fRightSpace = Math.Max(a_fRightSpace, (formatedText2.Width / 2));
        }
        #endregion
        #endregion


        #region received toolbar events
        /// <summary>
        /// After the base handling, reports the toolbar's current x-axis lock state through the
        /// axis lock event.
        /// </summary>
        protected override void toolbar_xLockedChangedEvent(object sender, EventArgs e)
        {
            base.toolbar_xLockedChangedEvent(sender, e);

            raiseAxeLockEvent(hostingLanroDor.toolbar.areXAxesLocked);
        }
        #endregion
    }
}
