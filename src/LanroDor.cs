#region file and namespace imports
///<summary>@cond</summary>///
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Collections;

///<summary>@endcond</summary>///
#endregion

namespace IXRIRIO.LanroDor
{
    #region -------------- CXMarker ---------------

    /// <summary>
    /// A marker along the X Axe of a LineGraph. This marker can be dragged using the mouse.
    /// </summary>
    public partial class CXMarker : FrameworkElement
    {
        /// <summary>
        /// The graph this marker reads. Its change callback rebinds the private axis and visibility
        /// properties to the new graph, and the metadata flags make the marker redo arrange and
        /// render.
        /// </summary>
        static public readonly DependencyProperty lineGraphProperty = DependencyProperty.Register("lineGraph",
        typeof(CLineGraph), typeof(CXMarker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender, lineGraphChanged));
        /// <summary>
        /// Position in the x axis value units of lineGraph, turned into pixels through xAxeCore.
        /// NaN makes OnRender draw nothing.
        /// </summary>
        static public readonly DependencyProperty xMarkPosProperty = DependencyProperty.Register("xMarkPos",
        typeof(double), typeof(CXMarker), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// When true, the x label box ends at the marker line instead of starting there. The panel
        /// sets it in minimizeOverlapping before each arrange pass.
        /// </summary>
        static public readonly DependencyProperty xMarkLeftProperty = DependencyProperty.Register("xMarkLeft",
        typeof(bool), typeof(CXMarker), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Filled only by the binding made in onLineGraphChanged and exposed through a get-only
        /// wrapper. It stays null until lineGraph is set.
        /// </summary>
        private static readonly DependencyProperty xAxeCoreProperty = DependencyProperty.Register("xAxeCore",
            typeof(CAxeCore), typeof(CXMarker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender));
        private static readonly DependencyProperty yAxeCoreProperty = DependencyProperty.Register("yAxeCore",
            typeof(CAxeCore), typeof(CXMarker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Besides hiding the button, this flag changes the label box size computed in
        /// getXMarkTextSize, which affects arrange, render and the panel's overlap layout.
        /// </summary>
        static public readonly DependencyProperty isCloseButtonVisibleProperty = DependencyProperty.Register("isCloseButtonVisible",
            typeof(bool), typeof(CXMarker), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Text flags. The x flag also gates the close button in ArrangeOverride.
        /// </summary>
        static public readonly DependencyProperty isXMarkTextVisibleProperty = DependencyProperty.Register("isXMarkTextVisible",
            typeof(bool), typeof(CXMarker), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender));
        static public readonly DependencyProperty isYMarkTextVisibleProperty = DependencyProperty.Register("isYMarkTextVisible",
            typeof(bool), typeof(CXMarker), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Line flags. They control only the dashed lines, not the label boxes.
        /// </summary>
        static public readonly DependencyProperty isXMarkVisibleProperty = DependencyProperty.Register("isXMarkVisible",
            typeof(bool), typeof(CXMarker), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender));
        static public readonly DependencyProperty isYMarkVisibleProperty = DependencyProperty.Register("isYMarkVisible",
            typeof(bool), typeof(CXMarker), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Read-only outside the class. ArrangeOverride writes it with the current x label text on
        /// each arrange.
        /// </summary>
        static private readonly DependencyPropertyKey legendStringPropertyKey = DependencyProperty.RegisterReadOnly("legendString",
            typeof(string), typeof(CXMarker), new FrameworkPropertyMetadata(""));
        static public readonly DependencyProperty legendStringProperty = legendStringPropertyKey.DependencyProperty;

        /// <summary>
        /// Mirrors the Visibility of lineGraph through a binding. Only the y readouts in OnRender
        /// depend on it.
        /// </summary>
        private static readonly DependencyProperty graphVisibilityProperty = DependencyProperty.Register("graphVisibility",
            typeof(Visibility), typeof(CXMarker), new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Switches the label brushes from the info colors to the highlight colors. The panel sets
        /// it for every marker of the selected group.
        /// </summary>
        static public readonly DependencyProperty isSelectedProperty = DependencyProperty.Register("isSelected",
            typeof(bool), typeof(CXMarker), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Used both to measure and to draw the labels, so the arranged button position and the
        /// drawn box agree.
        /// </summary>
        private static readonly Typeface TYPE_FACE = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        private const double FONT_SIZE = 12;

        /// <summary>
        /// DIST_X is the padding around label text in pixels.
        /// </summary>
        private const double DIST_X = 2, DIST_Y_TO_BUTTON = 4;

        private Button m_ctrlCloseButton;
        /// <summary>
        /// Raised from the button click with this marker as sender. The panel's handler relies on
        /// that sender to know which group to close.
        /// </summary>
        public event EventHandler closeClickEvent;

        /// <summary>
        /// Builds the close button in code and registers it as both visual and logical child, which
        /// pairs with the overrides of LogicalChildren, GetVisualChild and VisualChildrenCount
        /// below. FindResource throws when "deleteImage" cannot be found from this element, so
        /// construction needs that resource in reach. The button height equals FONT_SIZE so it fits
        /// into the label row.
        /// </summary>
        public CXMarker()
        {
            InitializeComponent();
            m_ctrlCloseButton = new Button();
            DrawingImage a_DrawingImage = (DrawingImage)FindResource("deleteImage");
            m_ctrlCloseButton.Content = new Image { Source = a_DrawingImage };
            m_ctrlCloseButton.Cursor = System.Windows.Input.Cursors.Arrow;
            m_ctrlCloseButton.Height = FONT_SIZE;
            m_ctrlCloseButton.Background = Brushes.Transparent;
            m_ctrlCloseButton.BorderBrush = Brushes.Transparent;
            m_ctrlCloseButton.Click += m_ctrlCloseButton_Click;
            AddVisualChild(m_ctrlCloseButton);
            AddLogicalChild(m_ctrlCloseButton);
        }

        public bool isCloseButtonVisible
        {
            get => (bool)GetValue(isCloseButtonVisibleProperty);
            set => SetValue(isCloseButtonVisibleProperty, value);
        }
        public bool isXMarkTextVisible
        {
            get => (bool)GetValue(isXMarkTextVisibleProperty);
            set => SetValue(isXMarkTextVisibleProperty, value);
        }
        public bool isYMarkTextVisible
        {
            get => (bool)GetValue(isYMarkTextVisibleProperty);
            set => SetValue(isYMarkTextVisibleProperty, value);
        }
        public bool isXMarkVisible
        {
            get => (bool)GetValue(isXMarkVisibleProperty);
            set => SetValue(isXMarkVisibleProperty, value);
        }
        public bool isYMarkVisible
        {
            get => (bool)GetValue(isYMarkVisibleProperty);
            set => SetValue(isYMarkVisibleProperty, value);
        }
        public string legendString
        {
            get => (string)GetValue(legendStringProperty);
            private set => SetValue(legendStringPropertyKey, value);
        }
        private Visibility graphVisibility
        {
            get => (Visibility)GetValue(graphVisibilityProperty);
            set => SetValue(graphVisibilityProperty, value);
        }
        public bool isSelected
        {
            get => (bool)GetValue(isSelectedProperty);
            set => SetValue(isSelectedProperty, value);
        }

        /// <summary>
        /// Forwards the button click as closeClickEvent with empty arguments and this marker as
        /// sender. Nothing happens when no handler is attached.
        /// </summary>
        public void m_ctrlCloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (closeClickEvent != null)
            {
                closeClickEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The button is the only logical child.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                ArrayList children = new ArrayList(1);
                children.Add(m_ctrlCloseButton);

                // Returns an enumerator to the only element, the button render object.
                return children.GetEnumerator();
            }
        }

        /// <summary>
        /// Index 0 returns the button, and any index above 0 throws.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (index > 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            else
            {
                return m_ctrlCloseButton;
            }
        }

        protected override int VisualChildrenCount => 1;

        /// <summary>
        /// Measuring the button first makes its DesiredSize valid for ArrangeOverride and
        /// getXMarkTextSize. The base FrameworkElement implementation returns a zero size, so the
        /// panel gives the marker its full area itself.
        /// </summary>
        protected override Size MeasureOverride(Size a_availableSize)
        {
            m_ctrlCloseButton.Measure(a_availableSize);
            return base.MeasureOverride(a_availableSize);
        }

        /// <summary>
        /// Places the close button at the right end of the x label box and hides it when the marker
        /// or the button leaves the area. Example with the marker at 100 px, a box 66 wide and a
        /// button 12 wide: when xMarkLeft is false the box spans 100 to 166 and the button sits at
        /// 154; when it is true the box spans 34 to 100 and the button sits at 88. It reads
        /// xAxeCore without a null check, so lineGraph has to be set before the marker is arranged.
        /// </summary>
        protected override Size ArrangeOverride(Size a_finalSize)
        {
            double fScreenX = xAxeCore.convertValueToScreenValue(xMarkPos, a_finalSize.Width);
            // The button shows only when its flag is set, the x label is shown, and the marker
            // line lies within the width.
            if (isCloseButtonVisible && isXMarkTextVisible && fScreenX >= 0 && fScreenX <= a_finalSize.Width)
            {
                m_ctrlCloseButton.Visibility = Visibility.Visible;
            }
            else
            {
                m_ctrlCloseButton.Visibility = Visibility.Hidden;
            }

            Size textSize = getXMarkTextSize(a_finalSize.Width);
            if (xMarkLeft)
            {
                fScreenX -= textSize.Width;
            }
            fScreenX += textSize.Width - m_ctrlCloseButton.DesiredSize.Width;
            // The second check catches a button that would stick out past the right edge (label to
            // the right) or past the left edge (label to the left), even when the marker itself is
            // inside.
            if (!xMarkLeft)
            {
                if (fScreenX + m_ctrlCloseButton.DesiredSize.Width > a_finalSize.Width)
                {
                    m_ctrlCloseButton.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                if (fScreenX < 0)
                {
                    m_ctrlCloseButton.Visibility = Visibility.Hidden;
                }
            }
            // The button is aligned with the top of the label box, which sits at the bottom edge
            // of the area.
            m_ctrlCloseButton.Arrange(new Rect(new Point(fScreenX, a_finalSize.Height - textSize.Height), m_ctrlCloseButton.DesiredSize));

            legendString = getXString(a_finalSize.Width);

            return base.ArrangeOverride(a_finalSize);
        }

        /// <summary>
        /// Static dependency property callback. It forwards to the instance handler.
        /// </summary>
        private static void lineGraphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CXMarker)d).onLineGraphChanged();
        }
        /// <summary>
        /// Each binding is cleared before the new one is set, so a marker moved to another graph
        /// follows only the new graph. Binding xAxeCore and yAxeCore, rather than copying them,
        /// lets later axis changes on the graph reach the marker and trigger arrange and render
        /// through their metadata.
        /// </summary>
        private void onLineGraphChanged()
        {
            BindingOperations.ClearBinding(this, xAxeCoreProperty);
            Binding xAxeCoreBinding = new Binding();
            xAxeCoreBinding.Source = lineGraph;
            xAxeCoreBinding.Path = new PropertyPath("xAxeCore");
            SetBinding(xAxeCoreProperty, xAxeCoreBinding);

            BindingOperations.ClearBinding(this, yAxeCoreProperty);
            Binding yAxeCoreBinding = new Binding();
            yAxeCoreBinding.Source = lineGraph;
            yAxeCoreBinding.Path = new PropertyPath("yAxeCore");
            SetBinding(yAxeCoreProperty, yAxeCoreBinding);

            BindingOperations.ClearBinding(this, graphVisibilityProperty);
            Binding graphVisibilityBinding = new Binding();
            graphVisibilityBinding.Source = lineGraph;
            graphVisibilityBinding.Path = new PropertyPath("Visibility");
            SetBinding(graphVisibilityProperty, graphVisibilityBinding);
        }

        public CLineGraph lineGraph
        {
            get => (CLineGraph)GetValue(lineGraphProperty);
            set => SetValue(lineGraphProperty, value);
        }
        public bool xMarkLeft
        {
            get => (bool)GetValue(xMarkLeftProperty);
            set => SetValue(xMarkLeftProperty, value);
        }
        /// <summary>
        /// Only the binding in onLineGraphChanged feeds this value. It is null until lineGraph is
        /// set.
        /// </summary>
        public CAxeCore xAxeCore => (CAxeCore)GetValue(xAxeCoreProperty);
        public CAxeCore yAxeCore => (CAxeCore)GetValue(yAxeCoreProperty);
        public double xMarkPos
        {
            get => (double)GetValue(xMarkPosProperty);
            set => SetValue(xMarkPosProperty, value);
        }

        /// <summary>
        /// Number text from the axis plus a space and the axis unit. The screen width is passed on
        /// to getMarkNumberString together with the value.
        /// </summary>
        private string getXString(double a_fScreenWidth)
        {
            return xAxeCore.getMarkNumberString(xMarkPos, a_fScreenWidth) + " " + xAxeCore.axeUnit;
        }
        /// <summary>
        /// Same layout as getXString, but for a y value against the height.
        /// </summary>
        private string getYString(double a_fY, double a_fScreenHeight)
        {
            return yAxeCore.getMarkNumberString(a_fY, a_fScreenHeight) + " " + yAxeCore.axeUnit;
        }

        /// <summary>
        /// The box adds DIST_X padding on both sides. When the close button shows, the box also
        /// gains the button width and DIST_X top and bottom. Example: text 50 by 14 with a 12 wide
        /// button gives 50+4+12 = 66 by 14+4 = 18; without the button it is 54 by 14. The panel
        /// also calls this for overlap layout, so it must agree with what ArrangeOverride and
        /// OnRender use.
        /// </summary>
        public Size getXMarkTextSize(double a_fScreenWidth)
        {
            FormattedText textWrapper = new CFormattedTextEx(this, getXString(a_fScreenWidth),
                CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                TYPE_FACE,
                FONT_SIZE,
                SystemColors.InfoTextBrush);
            if (isCloseButtonVisible)
            {
                return new Size(textWrapper.Width + 2 * DIST_X + m_ctrlCloseButton.DesiredSize.Width,
                    textWrapper.Height + 2 * DIST_X);
            }
            else
            {
                return new Size(textWrapper.Width + 2 * DIST_X,
                    textWrapper.Height);
            }
        }

        /// <summary>
        /// Y labels never carry a button, so only horizontal padding is added.
        /// </summary>
        public Size getYMarkTextSize(double a_fY, double a_fScreenHeight)
        {
            FormattedText textWrapper = new CFormattedTextEx(this, getYString(a_fY, a_fScreenHeight),
                CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                TYPE_FACE,
                FONT_SIZE,
                SystemColors.InfoTextBrush);
            return new Size(textWrapper.Width + 2 * DIST_X,
                textWrapper.Height);
        }

        /// <summary>
        /// Draws the dashed x line and its label at the bottom, then a dashed horizontal line and a
        /// label at each y value the graph reports at xMarkPos. The early returns come before
        /// PushClip, so the single Pop at the end always matches.
        /// </summary>
        protected override void OnRender(DrawingContext a_drawingContext)
        {
            if (null == lineGraph)
            {
                return;
            }

            if (double.IsNaN(xMarkPos))
            {
                return;
            }

            // Black dashes of 6 px on and 6 px off. The pen is frozen because it is not changed
            // afterwards.
            Pen linePen1 = new Pen(Brushes.Black, 1.0);
            linePen1.DashStyle = new System.Windows.Media.DashStyle(new double[] { 6, 6 }, 0);
            linePen1.Freeze();
            // Clips all drawing to the element so labels pushed past an edge are cut off and do
            // not spill over.
            a_drawingContext.PushClip(new RectangleGeometry(new Rect(RenderSize)));

            Brush backgroundBrush;
            Brush foreGroundBrush;
            if (isSelected)
            {
                backgroundBrush = SystemColors.HighlightBrush;
                foreGroundBrush = SystemColors.HighlightTextBrush;
            }
            else
            {
                backgroundBrush = SystemColors.InfoBrush;
                foreGroundBrush = SystemColors.InfoTextBrush;
            }

            // Uses ActualWidth here, while ArrangeOverride uses the arrange size. Both feed the
            // same axis conversion.
            double fScreenX = xAxeCore.convertValueToScreenValue(xMarkPos, ActualWidth);
            if (fScreenX >= 0 && fScreenX <= ActualWidth)
            {
                if (isXMarkVisible)
                {
                    a_drawingContext.DrawLine(linePen1,
                        new Point(fScreenX, 0),
                        new Point(fScreenX, ActualHeight));
                }
                if (isXMarkTextVisible)
                {
                    Size textSize = getXMarkTextSize(ActualWidth);
                    // Same left shift as in ArrangeOverride, so the drawn box lines up with the
                    // arranged button.
                    if (xMarkLeft)
                    {
                        fScreenX -= textSize.Width;
                    }
                    // The box sits at the bottom edge. The text is inset by DIST_X and aligned to
                    // the bottom by its own height.
                    a_drawingContext.DrawRectangle(backgroundBrush,
                            new Pen(Brushes.Black, 1),
                            new Rect(new Point(fScreenX, ActualHeight - textSize.Height), textSize)
                        );
                    FormattedText textWrapper = new CFormattedTextEx(this, getXString(ActualWidth),
                        CultureInfo.InvariantCulture,
                        FlowDirection.LeftToRight,
                        TYPE_FACE,
                        FONT_SIZE,
                        foreGroundBrush);
                    a_drawingContext.DrawText(textWrapper,
                        new Point(fScreenX + DIST_X, ActualHeight - textWrapper.Height)
                            );
                }
            }

            // Y readouts appear only while the bound graph is Visible. A null list and NaN entries
            // are both skipped.
            if (graphVisibility == Visibility.Visible)
            {
                IList<Double> fYs = lineGraph.getYs(xMarkPos);
                if (fYs != null)
                {
                    foreach (Double fY in fYs)
                    {
                        if (!Double.IsNaN(fY))
                        {
                            double fScreenY = yAxeCore.convertValueToScreenValue(fY, ActualHeight);
                            if (fScreenY >= 0 && fScreenY <= ActualHeight)
                            {
                                if (isYMarkVisible)
                                {
                                    a_drawingContext.DrawLine(linePen1,
                                        new Point(0, fScreenY),
                                        new Point(ActualWidth, fScreenY));
                                }
                                // The label normally sits just above its line. When its top would
                                // go above 0 it moves below the line. Example: a line at 5 px with
                                // a 14 px high label gives 5-14-1 < 0, so fScreenY becomes 5+14+2
                                // = 21 and the box top lands at 6. Only the text position moves;
                                // the line stays drawn at its real y.
                                Size textSize = getYMarkTextSize(fY, ActualHeight);
                                if (fScreenY - textSize.Height - 1 < 0)
                                {
                                    fScreenY += textSize.Height + DIST_X;
                                }
                                if (isYMarkTextVisible)
                                {
                                    a_drawingContext.DrawRectangle(backgroundBrush,
                                        new Pen(Brushes.Black, 1.0),
                                        new Rect(new Point(0, fScreenY - textSize.Height - 1), textSize)
                                    );
                                    FormattedText textWrapper = new CFormattedTextEx(this, getYString(fY, ActualHeight),
                                         CultureInfo.InvariantCulture,
                                         FlowDirection.LeftToRight,
                                         TYPE_FACE,
                                         FONT_SIZE,
                                         foreGroundBrush);
                                    a_drawingContext.DrawText(textWrapper, new Point(
                                        DIST_X, fScreenY - textSize.Height - 1)
                                    );
                                }
                            }
                        }
                    }
                }
            }

            // Removes the clip pushed before drawing.
            a_drawingContext.Pop();
        }
    }
    #endregion

    #region -------------- CXMarkMainGraphPanel ---------------

    /// <summary>
    /// A panel containing CLineGraph.
    /// In addition to the CMainGraphPanel, it shows a legend item and some markers along the X axe of the LineGraphs
    /// (can be moved by the mouse, see the CXMarker class for more information).
    /// </summary>
    public class CXMarkMainGraphPanel : CMainGraphPanel
    {
        /// <summary>
        /// Read-only collection holding one primary marker per marker group. Its default view sorts
        /// by xMarkPos, and its current item is kept in step with selectedXMarker.
        /// </summary>
        static private readonly DependencyPropertyKey primaryXMarksSortedListPropertyKey = DependencyProperty.RegisterReadOnly("primaryXMarksSortedList",
            typeof(ObservableCollection<CXMarker>),
        typeof(CXMarkMainGraphPanel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));
        static public readonly DependencyProperty primaryXMarksSortedListProperty = primaryXMarksSortedListPropertyKey.DependencyProperty;

        /// <summary>
        /// Hit tolerance in pixels on each side of a marker line, using a strict less-than.
        /// </summary>
        private const double MARKER_GRAB_WIDTH = 3;
        /// <summary>
        /// Every marker of every group, used as extra visual and logical children. Later entries
        /// draw on top, which bringXMarkerToFront relies on.
        /// </summary>
        private UIElementCollection m_XMarks;
        private CXMarksPanelLegendItem m_ctrlLegendItem;

        /// <summary>
        /// The collection must exist before its default view is fetched. The view sorts by xMarkPos
        /// ascending, and its CurrentChanged handler makes a change of current item in any view of
        /// it select that group here.
        /// </summary>
        public CXMarkMainGraphPanel()
        {
            SetValue(primaryXMarksSortedListPropertyKey, new ObservableCollection<CXMarker>());
            m_XMarks = new UIElementCollection(this, this);
            m_ctrlLegendItem = new CXMarksPanelLegendItem(this);

            ICollectionView view = CollectionViewSource.GetDefaultView(primaryXMarksSortedList);
            view.CurrentChanged += view_CurrentChanged;
            view.SortDescriptions.Add(new SortDescription("xMarkPos", ListSortDirection.Ascending));
        }

        public ObservableCollection<CXMarker> primaryXMarksSortedList => (ObservableCollection<CXMarker>)GetValue(primaryXMarksSortedListProperty);

        /// <summary>
        /// Key is a group's primary marker. Value is the list of every marker created with it, one
        /// per CLineGraph child, including the primary itself. The keys match the contents of
        /// primaryXMarksSortedList.
        /// </summary>
        private Dictionary<CXMarker, IList<CXMarker>> m_XMarksDict = new Dictionary<CXMarker, IList<CXMarker>>();

        /// <summary>
        /// A primary marker (a key of m_XMarksDict) or null. selectXMarker indexes the dictionary
        /// with it.
        /// </summary>
        static public readonly DependencyProperty selectedXMarkerProperty =
        DependencyProperty.Register("selectedXMarker",
            typeof(CXMarker), typeof(CXMarkMainGraphPanel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));

        /// <summary>
        /// A current item that is not a CXMarker, or none, selects nothing.
        /// </summary>
        private void view_CurrentChanged(object sender, EventArgs e)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(primaryXMarksSortedList);
            selectXMarker(view.CurrentItem as CXMarker);
        }

        /// <summary>
        /// Works only while the toolbar's select mode is checked. A press near an existing primary
        /// marker selects its group. Otherwise a new group is created at the cursor and selected,
        /// which lets OnMouseMove drag it until the button is released.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (!hostingLanroDor.toolbar.isSelectChecked)
                return;
            CXMarker answer = null;
            // Hit testing looks at primary markers only, within MARKER_GRAB_WIDTH pixels of the
            // cursor. The first match in dictionary order wins.
            foreach (CXMarker xMarker in m_XMarksDict.Keys)
            {
                double screenX = xMarker.lineGraph.xAxeCore.convertValueToScreenValue(xMarker.xMarkPos, ActualWidth);
                if (Math.Abs(Mouse.GetPosition(this).X - screenX) < MARKER_GRAB_WIDTH)
                {
                    answer = xMarker;
                    bringXMarkerToFront(xMarker);
                    selectXMarker(xMarker);
                    break;
                }
            }
            if (answer == null)
            {
                // Creates one marker per CLineGraph child. The first becomes the primary, with x
                // line, x label and close button; the others show only their y readouts. The same
                // list object goes into the dictionary before it is filled, so markers added later
                // in the loop still join the group. With no CLineGraph child, nothing is added and
                // the selection is cleared.
                List<CXMarker> list = new List<CXMarker>(this.Children.Count);
                bool isFirstCreated = true;
                foreach (UIElement ctrlChild in Children)
                {
                    if (ctrlChild is CLineGraph)
                    {
                        CLineGraph lineGraph = ctrlChild as CLineGraph;
                        CXMarker xMarker = new CXMarker();
                        xMarker.lineGraph = lineGraph;

                        xMarker.isXMarkTextVisible = isFirstCreated;
                        xMarker.isXMarkVisible = isFirstCreated;
                        xMarker.isCloseButtonVisible = isFirstCreated;

                        if (isFirstCreated)
                        {
                            m_XMarksDict.Add(xMarker, list);
                            xMarker.closeClickEvent += xMarker_closeClickEvent;
                            isFirstCreated = false;

                            primaryXMarksSortedList.Add(xMarker);
                            answer = xMarker;
                        }

                        // Each marker converts the cursor through its own graph's x axis, so
                        // members of a group can hold different values when the graphs' axes
                        // differ.
                        xMarker.xMarkPos = lineGraph.xAxeCore
                            .convertScreenValueToValue(Mouse.GetPosition(this).X,
                            ActualWidth);
                        m_XMarks.Add(xMarker);
                        list.Add(xMarker);
                        // Re-sorts the view after each new position.
                        CollectionViewSource.GetDefaultView(primaryXMarksSortedList).Refresh();
                    }
                }
                selectXMarker(answer);
            }
        }

        public CXMarker selectedXMarker
        {
            get => (CXMarker)GetValue(selectedXMarkerProperty);
            set => SetValue(selectedXMarkerProperty, value);
        }

        /// <summary>
        /// Always takes the first remaining key, because closePrimaryXMarker removes keys from the
        /// dictionary and a foreach over it would fail. The enumerator is disposed before that
        /// change.
        /// </summary>
        public void clearXMarkers()
        {
            while (m_XMarksDict.Count > 0)
            {
                IEnumerator<CXMarker> e = m_XMarksDict.Keys.GetEnumerator();
                e.MoveNext();
                CXMarker xMarker = e.Current;
                e.Dispose();
                closePrimaryXMarker(xMarker);
            }
        }

        /// <summary>
        /// Clears isSelected on the old group, sets it on the new one, raises that group to the
        /// front and makes it the view's current item. MoveCurrentTo fires view_CurrentChanged,
        /// which calls back here and stops at the first equality check.
        /// </summary>
        private void selectXMarker(CXMarker a_xMarker)
        {
            if (a_xMarker == selectedXMarker)
                return;
            if (selectedXMarker != null)
            {
                foreach (CXMarker xMarker in m_XMarksDict[selectedXMarker])
                {
                    xMarker.isSelected = false;
                }
            }
            selectedXMarker = a_xMarker;
            if (selectedXMarker != null)
            {
                foreach (CXMarker xMarker in m_XMarksDict[selectedXMarker])
                {
                    xMarker.isSelected = true;
                }
                bringXMarkerToFront(selectedXMarker);
            }
            CollectionViewSource.GetDefaultView(primaryXMarksSortedList).MoveCurrentTo(selectedXMarker);
        }

        /// <summary>
        /// The legend item is removed from the legend panel of the host seen before the base call
        /// and added to the one seen after it. hostingLanroDor must not be null after the base
        /// call.
        /// </summary>
        protected override void onHostingLanroDorChanged()
        {
            if (null != hostingLanroDor)
            {
                hostingLanroDor.legendAreaStackPanel.Children.Remove(m_ctrlLegendItem);
            }

            base.onHostingLanroDorChanged();

            hostingLanroDor.legendAreaStackPanel.Children.Add(m_ctrlLegendItem);
        }

        /// <summary>
        /// In select mode, shows a sizing cursor over a primary marker and raises that group to the
        /// front. While the left button is held and a group is selected, every member follows the
        /// cursor through its own x axis, then the sorted view is refreshed.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!hostingLanroDor.toolbar.isSelectChecked)
                return;
            Cursor newCursor = Cursors.Arrow;
            foreach (CXMarker xMarker in m_XMarksDict.Keys)
            {
                double screenX = xMarker.lineGraph.xAxeCore.convertValueToScreenValue(xMarker.xMarkPos, ActualWidth);
                if (Math.Abs(Mouse.GetPosition(this).X - screenX) < MARKER_GRAB_WIDTH)
                {
                    bringXMarkerToFront(xMarker);
                    newCursor = Cursors.ScrollWE;
                    break;
                }
            }
            Cursor = newCursor;
            if (e.LeftButton == MouseButtonState.Pressed && selectedXMarker != null)
            {
                foreach (CXMarker xMarker in m_XMarksDict[selectedXMarker])
                {
                    xMarker.xMarkPos = xMarker.lineGraph.xAxeCore
                        .convertScreenValueToValue(Mouse.GetPosition(this).X, ActualWidth);
                }
                CollectionViewSource.GetDefaultView(primaryXMarksSortedList).Refresh();
            }
        }

        /// <summary>
        /// Releasing the button clears the selection, which ends any drag in OnMouseMove.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            selectXMarker(null);
        }

        /// <summary>
        /// Removing and re-adding the whole group moves it to the end of m_XMarks, and so above the
        /// other markers in drawing order. The key must be a primary marker.
        /// </summary>
        private void bringXMarkerToFront(CXMarker a_xMarker)
        {
            foreach (CXMarker xMarker in m_XMarksDict[a_xMarker])
            {
                m_XMarks.Remove(xMarker);
            }
            foreach (CXMarker xMarker in m_XMarksDict[a_xMarker])
            {
                m_XMarks.Add(xMarker);
            }
        }

        /// <summary>
        /// The sender is the primary marker whose close button was clicked.
        /// </summary>
        private void xMarker_closeClickEvent(object sender, EventArgs e)
        {
            closePrimaryXMarker(sender as CXMarker);
        }

        /// <summary>
        /// Chooses a side for each primary marker's x label so neighbors overlap less. Markers are
        /// ordered by screen x, and a duplicate position is nudged by currentPrecition until it is
        /// unique. Going left to right, a label goes to the left when it ends after the last used
        /// right edge; otherwise it goes to the right. Example: with the edge at 0, a marker at 100
        /// with width 66 goes left (34 &gt; 0) and sets the edge to 100; a marker at 130 goes right
        /// (64 &lt;= 100) and sets the edge to 196.
        /// </summary>
        private void minimizeOverlapping(double a_fScreenWidth)
        {
            SortedList<double, CXMarker> xList = new SortedList<double, CXMarker>(m_XMarksDict.Count);
            foreach (CXMarker xMarker in m_XMarksDict.Keys)
            {
                double fScreenX = xMarker.lineGraph.xAxeCore.convertValueToScreenValue(
                    xMarker.xMarkPos, a_fScreenWidth);
                while (xList.ContainsKey(fScreenX))
                {
                    fScreenX += xMarker.xAxeCore.currentPrecition;
                }
                xList.Add(fScreenX, xMarker);
            }
            double fPreviousX = 0;
            foreach (var entry in xList)
            {
                double fMyWidth = entry.Value.getXMarkTextSize(a_fScreenWidth).Width;
                if (entry.Key - fMyWidth > fPreviousX)
                {
                    entry.Value.xMarkLeft = true;
                    fPreviousX = entry.Key;
                }
                else
                {
                    entry.Value.xMarkLeft = false;
                    fPreviousX = entry.Key + fMyWidth;
                }
            }
        }

        /// <summary>
        /// Base children come first and markers after, so markers draw over the graphs.
        /// </summary>
        protected override int VisualChildrenCount => m_XMarks.Count + base.VisualChildrenCount;

        /// <summary>
        /// Indices past the base children map into m_XMarks in order.
        /// </summary>
        protected override Visual GetVisualChild(int a_nIndex)
        {
            if (a_nIndex < base.VisualChildrenCount)
            {
                return base.GetVisualChild(a_nIndex);
            }
            return m_XMarks[a_nIndex - base.VisualChildrenCount];
        }

        /// <summary>
        /// Markers first, then the base panel's logical children.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                ArrayList aList = new ArrayList();
                aList.AddRange(m_XMarks);
                IEnumerator en = base.LogicalChildren;
                while (en.MoveNext())
                {
                    aList.Add(en.Current);
                }
                return aList.GetEnumerator();
            }
        }

        /// <summary>
        /// Each marker measures its close button here, which ArrangeOverride and getXMarkTextSize
        /// need.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (FrameworkElement xMarker in m_XMarks)
            {
                xMarker.Measure(availableSize);
            }

            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// minimizeOverlapping runs first because the xMarkLeft values it sets decide where each
        /// marker places its button. Every marker gets the whole panel area.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            minimizeOverlapping(finalSize.Width);
            foreach (FrameworkElement xMarker in m_XMarks)
            {
                xMarker.Arrange(new Rect(new Point(0, 0), finalSize));
            }
            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Close a given XAxeMarker
        /// </summary>
        /// <param name="a_XMarker">The XAxeMarker to close</param>
        internal void closePrimaryXMarker(CXMarker a_XMarker)
        {
            // The key must exist, since the dictionary indexer throws for an unknown marker. The
            // selection is cleared before the key is removed, because selectXMarker reads the
            // group list through the dictionary.
            foreach (CXMarker xMarker in m_XMarksDict[a_XMarker])
            {
                m_XMarks.Remove(xMarker);
            }
            a_XMarker.closeClickEvent -= xMarker_closeClickEvent;
            if (selectedXMarker == a_XMarker)
            {
                selectXMarker(null);
            }
            m_XMarksDict.Remove(a_XMarker);

            primaryXMarksSortedList.Remove(a_XMarker);
        }

        /// <summary>
        /// Each marker is redrawn, so OnRender asks its graph again for the y values at its
        /// position.
        /// </summary>
        public void updatedGraphData()
        {
            foreach (UIElement xMarker in m_XMarks)
            {
                xMarker.InvalidateVisual();
            }
        }
    }
    #endregion
}
