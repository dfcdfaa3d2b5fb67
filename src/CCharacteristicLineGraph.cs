using System;
using System.ComponentModel;
using System.Windows;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Media;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Input;

namespace IXRIRIO.LanroDor
{
    #region Public Classes

    /// <summary>
    /// CCharacteristicLineGraph is a child of CLineGraph and is used to view any specialized characteristic plot. 
    /// It is for example used as Bond Flexibility Plot, AB diagram or F/d Plot. These plots are all plottet in a similar way: 
    /// They are plottet as lines and can only have defined points.
    /// CCharacteristicLineGraph allows you to select any values in any point as long as they are not within the limit defined with the 
    /// properties minimum and maximum. If there is a further demand to the clots, this can be implemented by overloading the two methods
    /// CheckPoint and isNewPointValid.
    /// </summary>
    public class CCharacteristicLineGraph : CLineGraph, IValueTableGraph
    {
        #region dependency properties

        /// <summary>
        /// A collection of all points of the graph. 
        /// </summary>
        public static readonly DependencyProperty pointsProperty;

        /// <summary>
        /// DependencyPropertyKey to provide readonly dependency property pointsProperty.
        /// </summary>
        private static readonly DependencyPropertyKey pointsPropertyKey;

        /// <summary>
        /// This property shows, which index in the collection is the selected point. 
        /// The index begins at 0. If no point is selected, it has value -1. 
        /// So use USIGraph.selectedPointsIndexProperty.
        /// </summary>
        public static readonly DependencyProperty selectedPointIndexProperty;

        /// <summary>
        /// This property shows, if the plot is editable. If the plots is not editable, it is locked, and points
        /// cannot be inserted or moved around.
        /// </summary>
        public static readonly DependencyProperty isEditableProperty;

        /// <summary>
        /// This property shows, if it is allowed to insert a new point, or if the maximum of points is reached.
        /// </summary>
        public static readonly DependencyProperty isAddPointPossibleProperty;

        /// <summary>
        /// DependencyPropertyKey to provide readonly dependency property isAddPointPossibleProperty.
        /// </summary>
        private static readonly DependencyPropertyKey isAddPointPossiblePropertyKey;

        /// <summary>
        /// A static constructor is used to initialize any static data, or to perform a particular action that needs to be performed once only. 
        /// It is called automatically before the first instance is created or any static members are referenced. You can only specify a static 
        /// constructor for a class.
        /// </summary>
        static CCharacteristicLineGraph()
        {
            //you have to use the keyRegisterProperty, because you don't want to made it public for other classes changing the collection
            pointsPropertyKey = DependencyProperty.RegisterReadOnly("points", typeof(ObservableCollection<CCharacteristicGraphPoint>), typeof(CCharacteristicLineGraph), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));
            pointsProperty = pointsPropertyKey.DependencyProperty;

            selectedPointIndexProperty = DependencyProperty.Register("selectedPointIndex", typeof(int), typeof(CCharacteristicLineGraph), new FrameworkPropertyMetadata((int)-1, FrameworkPropertyMetadataOptions.AffectsRender));
            isEditableProperty = DependencyProperty.Register("isEditable", typeof(bool), typeof(CCharacteristicLineGraph), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));
            isAddPointPossiblePropertyKey = DependencyProperty.RegisterReadOnly("isAddPointPossible", typeof(bool), typeof(CCharacteristicLineGraph), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None));
            isAddPointPossibleProperty = isAddPointPossiblePropertyKey.DependencyProperty;
        }

        #endregion

        #region private fields

        /// <summary>
        /// The x marker of the graph. It is added both as visual and as logical child of the graph.
        /// </summary>
        private CXMarker m_ctrlXMarker = null;

        #endregion

        #region constant fields

        private const double POINT_SIZE = 6;

        #endregion

        /// <summary>
        /// Constructor of the CCharacteristicLineGraph. 
        /// If you derive from this class you always have to call the base constructor.
        /// </summary>
        public CCharacteristicLineGraph()
        {
            // The collection is set through the read-only key, so callers can edit its contents
            // but cannot replace the collection.
            SetValue(pointsPropertyKey, new ObservableCollection<CCharacteristicGraphPoint>());
            points.CollectionChanged += new NotifyCollectionChangedEventHandler(points_CollectionChanged);

            m_ctrlXMarker = new CXMarker();
            m_ctrlXMarker.lineGraph = this;
            m_ctrlXMarker.Visibility = Visibility.Hidden;
            m_ctrlXMarker.isCloseButtonVisible = false;

            // we have to tell WPF to handle this object in rendering and event routing
            AddVisualChild(m_ctrlXMarker);

            // WPF have to know that the visual object needs his parent for 
            // data binding, model tree, resources, etc.
            AddLogicalChild(m_ctrlXMarker);

            // A tiny default spacing keeps two points from sharing an x, which would give a
            // zero-width segment. A y spacing of 0 allows equal y values.
            minXDist = 0.00000000001;
            minYDist = 0;
            legendItemType = typeof(CCharacteristicGraphLegendItem);
            Focusable = true;

            // The default view is shared by every binding to points, so the graph selection and
            // bound list controls follow the same current item.
            ICollectionView view = CollectionViewSource.GetDefaultView(points);
            view.CurrentChanged += new EventHandler(view_CurrentChanged);
            // With int.MaxValue, the count limit in practice never blocks adding points.
            maxPoints = int.MaxValue;
        }

        /// <summary>
        /// Gets the current point from the collection view and selects it in the graph. This has to be done because you can set
        /// the property selectedPointIndex but you cannot use it as a binding target. Instead you can use the collection view.
        /// </summary>
        /// <param name="sender">view witch fired the notification</param>
        /// <param name="e">not used</param>
        private void view_CurrentChanged(object sender, EventArgs e)
        {
            // A selection made through the default collection view, for example by a bound grid,
            // reaches the graph here.
            ICollectionView view = CollectionViewSource.GetDefaultView(points);
            selectPoint(view.CurrentItem as CCharacteristicGraphPoint);
        }

        /// <summary>
        /// Selects the given point characteristic in the graph. The x mark is moved to the x Position of the point.
        /// </summary>
        /// <param name="a_CharacteristicGraphPoint">The point to select</param>
        private void selectPoint(CCharacteristicGraphPoint a_CharacteristicGraphPoint)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(points);
            // IndexOf returns -1 for null or for a point not in the collection. That value clears
            // the selection and moves the view's current item to null.
            selectedPointIndex = points.IndexOf(a_CharacteristicGraphPoint);
            if (selectedPointIndex >= 0)
            {
                // Keeping the collection view's current item in step lets bound lists and tables
                // mirror the graph selection. When the view already points at this item, no
                // further CurrentChanged is raised, so this does not recurse.
                view.MoveCurrentTo(a_CharacteristicGraphPoint);
                m_ctrlXMarker.xMarkPos = a_CharacteristicGraphPoint.x;
                checkXMarkPos();
                return;
            }

            view.MoveCurrentTo(null);
        }

        /// <summary>
        /// Renumbers the points in the list. Gets called every time the collection points changes. Also sets up the ProperyChanged
        /// listeners for every new point in the collection and removes the listeners from the removed points.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Event Arguments indicting wether the collection was added to, removed from, or moved.</param>
        private void points_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Renumbering runs first, so listeners reacting to the change already see current
            // indexes.
            renumberPoints();

            // Listeners are moved from the removed points to the added ones, so each point in the
            // collection is observed exactly once. A Reset action does not fill OldItems, so
            // clearing the collection leaves the old handlers attached.
            if (e.OldItems != null)
            {
                foreach (var oldPoint in e.OldItems)
                    ((CCharacteristicGraphPoint)oldPoint).PropertyChanged -= CCharacteristicGraphPoint_PropertyChanged;
            }

            if (e.NewItems != null)
            {
                foreach (var newPoint in e.NewItems)
                    ((CCharacteristicGraphPoint)newPoint).PropertyChanged += CCharacteristicGraphPoint_PropertyChanged;
            }

            // isAddPointPossible is recomputed only when the collection changes. A later change to
            // maxPoints is not reflected until the next collection change.
            isAddPointPossible = points.Count < maxPoints;
            InvalidateVisual();
            m_ctrlXMarker.InvalidateVisual();
        }

        /// <summary>
        /// This Methode Gets called whenever the property of a graph point gets changed. Then the graph and the x mark are
        /// simply rerendered.
        /// </summary>
        /// <param name="sender">point characteristic which changed a property</param>
        /// <param name="e">not used </param>
        private void CCharacteristicGraphPoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateVisual();
            m_ctrlXMarker.InvalidateVisual();
        }

        /// <summary>
        /// Renumbers the points to enshure the 'indexInCollection' property of the points is actually holding its index in the list.
        /// </summary>
        private void renumberPoints()
        {
            for (int i = 0; i < points.Count; i++)
                points[i].indexInCollection = i + 1;
        }

        /// <summary>
        /// In framework 4.0 the graph has to provide its XMarker in the logical children
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                yield return m_ctrlXMarker;
            }
        }

        /// <summary>
        ///  In framework 4.0 the graph has to provide its XMarker in the visual children
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// In framework 4.0 the graph has to provide its XMarker in the visual children
        /// </summary>
        /// <param name="index">index of the child</param>
        /// <returns>the xMarker of this graph</returns>
        protected override Visual GetVisualChild(int index)
        {
            // Index 0 is the only child; any other index throws, as WPF expects.
            if (index != 0)
                throw new ArgumentOutOfRangeException();
            return m_ctrlXMarker;
        }

        /// <summary>
        /// Called by the WPF When Arraging Elements on The Pannel - Child controls MUST be positioned within the render bounds.
        /// This procedure tells the xmarker where to arrange itself.
        /// </summary>
        /// <param name="finalSize">Size finalSize</param>
        /// <returns>the final size.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The marker gets the full arrange rectangle so it can draw at any x across the graph.
            m_ctrlXMarker.Arrange(new Rect(finalSize));
            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// This procedure tells the XMarker to measure the available size for arranging.
        /// </summary>
        /// <param name="availableSize">Size availableSize</param>
        /// <returns>available size</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            m_ctrlXMarker.Measure(availableSize);
            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// A collection of all points of the graph. 
        /// </summary>
        public ObservableCollection<CCharacteristicGraphPoint> points
        {
            get
            {
                return (ObservableCollection<CCharacteristicGraphPoint>)GetValue(pointsProperty);
            }
        }

        /// <summary>
        /// This property shows, which index in the collection is the selected point. 
        /// The index begins at 0. If no point is selected, it has value -1. 
        /// So use CCharacteristicLineGraph.selectedPointsIndexProperty.
        /// </summary>
        public int selectedPointIndex
        {
            get
            {
                return (int)GetValue(selectedPointIndexProperty);
            }

            set
            {
                SetValue(selectedPointIndexProperty, value);
            }
        }

        /// <summary>
        /// this property handlers whether the points are editable or not.
        /// </summary>
        public bool isEditable
        {
            get
            {
                return (bool)GetValue(isEditableProperty);
            }

            set
            {
                SetValue(isEditableProperty, value);
            }
        }

        /// <summary>
        /// This property shows, if it is allowed to insert a new point, or if the maximum of points is reached.
        /// </summary>
        public bool isAddPointPossible
        {
            get
            {
                return (bool)GetValue(isAddPointPossibleProperty);
            }

            private set
            {
                SetValue(isAddPointPossiblePropertyKey, value);
            }
        }
        #region HitTestCore extensions

        /// <summary>
        /// Gets called every time the mouse does something, and returns the result if the cursor hit something.
        /// </summary>
        /// <param name="hitTestParameters">Information about the Mouse-Point in respects of the Plot</param>
        /// <returns>The visual the hit test hit, or null if nothing was hit.</returns>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            // if the height of the graph is smaller than the mouse point, we return null
            // because the point clicked could not be part of the graph.
            // this saves a lot of useless drawing events.
            if ((hitTestParameters.HitPoint.Y > ActualHeight) || (hitTestParameters.HitPoint.X > ActualWidth))
                return new PointHitTestResult(null, hitTestParameters.HitPoint);

            // The whole rectangle counts as a hit, not just the drawn line, so clicks anywhere on
            // the graph reach the mouse handlers.
            return new PointHitTestResult(this, hitTestParameters.HitPoint);
        }
        #endregion

        /// <summary>
        /// Minimal difference between two points in x direction to avoid points in a distance of 0.
        /// </summary>
        public double minXDist
        {
            get;
            set;
        }

        /// <summary>
        /// Minimal difference between two points in y direction. It can be 0, to allow to assign
        /// the same y value to multiple x values 
        /// </summary>
        public double minYDist
        {
            get;
            set;
        }

        /// <summary>
        /// In this enum it is defined if the graph should be monotone or not. It is comparing the to neighbored points.
        /// </summary>
        public enum TMonotoneMode
        {
            #region constants
            /// <summary>
            /// all points can be moved
            /// </summary>
            None,
            /// <summary>
            /// x1&lt;x2
            /// y1&lt;y2
            /// </summary>
            Increasing,
            /// <summary>
            /// x1 &lt;x2
            /// y1&gt;y2
            /// </summary>
            Decreasing
            #endregion
        };

        /// <summary>
        /// It is checked, if the two neighbourd points are monoton increasing or decreasing. 
        /// It depends on the selected value of the enum: TlineGraphMonotone(Increasing, Decresing, none).
        /// </summary>
        public TMonotoneMode monotoneMode
        {
            get;
            set;
        }

        /// <summary>
        /// The maximum count of points the graph can have. Use for example you want to implement a graph f(a,b,c) = ax^2+bx+c you can
        /// only use 3 points, the border positions. Set this poroperty 
        /// </summary>
        public int maxPoints
        {
            get;
            set;
        }

        /// <summary>
        /// It is checked, if the new position of the point causes any changes. The position of the point is checked,
        /// some of the needed limitations if this would cause a collision in the plot positions its just moved as far as needed.
        /// </summary>
        /// <param name="a_newPoint">The values of the point that should be checked for limits.</param>
        /// <param name="a_nIndex">The index of the point that has to be checked. The point has to be part of the collection.</param>
        /// <returns>The point with the values that are valid. It will use the original values of the source point if there are no collisions.</returns>
        protected internal virtual CCharacteristicGraphPoint checkPoint(CCharacteristicGraphPoint a_newPoint, int a_nIndex)
        {
            //reset the error
            a_newPoint.error = "";

            // nNextIndex can equal points.Count and nPreviousIndex can be -1; the range checks
            // below skip the missing neighbour at either end of the curve.
            int nNextIndex = a_nIndex + 1;
            int nPreviousIndex = a_nIndex - 1;

            //if the points is x or y locked and is moved, create a new point with the original x or y value
            if (points[a_nIndex].isXLocked && (points[a_nIndex].x != a_newPoint.x))
                a_newPoint = new CCharacteristicGraphPoint(points[a_nIndex].x, a_newPoint.y, this);

            if (points[a_nIndex].isYLocked && (points[a_nIndex].y != a_newPoint.y))
                a_newPoint = new CCharacteristicGraphPoint(a_newPoint.x, points[a_nIndex].y, this);

            //check if the point is below the limit or above the limit
            if (a_newPoint.x < xAxeCore.absoluteMin)
            {
                a_newPoint.error = hostingGraphPanel.hostingLanroDor.rm.getString("strXTooSmall");
                a_newPoint = new CCharacteristicGraphPoint(xAxeCore.absoluteMin, a_newPoint.y, this);
            }

            if (a_newPoint.y < yAxeCore.absoluteMin)
            {
                a_newPoint.error = hostingGraphPanel.hostingLanroDor.rm.getString("strYTooSmall");
                a_newPoint = new CCharacteristicGraphPoint(a_newPoint.x, yAxeCore.absoluteMin, this);
            }

            if (a_newPoint.x > xAxeCore.absoluteMax)
            {
                a_newPoint.error = hostingGraphPanel.hostingLanroDor.rm.getString("strXTooLarge");
                a_newPoint = new CCharacteristicGraphPoint(xAxeCore.absoluteMax, a_newPoint.y, this);
            }

            if (a_newPoint.y > yAxeCore.absoluteMax)
            {
                a_newPoint.error = hostingGraphPanel.hostingLanroDor.rm.getString("strYTooLarge");
                a_newPoint = new CCharacteristicGraphPoint(a_newPoint.x, yAxeCore.absoluteMax, this);
            }

            //if the maximum position of the point is lower than the minXDistance, clip it to that distance
            if (nNextIndex < points.Count)
            {
                // The gap to the next point is compared against minXDist with a tolerance of
                // MIN_PRECISION, so rounding noise alone does not trigger clipping. When the gap
                // is too small, the point is pulled left to the next x minus minXDist minus one
                // axis precision step. Example: next x 5, minXDist 0.1, precision 0.01 gives x 4.89.
                if (points[nNextIndex].x - a_newPoint.x - minXDist < -CAxeCore.MIN_PRECISION)
                {
                    a_newPoint.error = hostingGraphPanel.hostingLanroDor.rm.getString("strXDistTooSmallNext");
                    a_newPoint = new CCharacteristicGraphPoint(points[nNextIndex].x - minXDist - xAxeCore.currentPrecition, a_newPoint.y, this);
                }

                // Points may lie on either side of the neighbour in y. The clipped value keeps the
                // side the point is already on, at least minYDist plus one precision step away.
                // With minYDist 0 this only applies when the y values are equal, to within the
                // tolerance.
                if (Math.Abs(a_newPoint.y - points[nNextIndex].y) - minYDist < -CAxeCore.MIN_PRECISION)
                {
                    a_newPoint.error = hostingGraphPanel.hostingLanroDor.rm.getString("strYDistTooSmallNext");
                    if (a_newPoint.y > points[nNextIndex].y)
                        a_newPoint = new CCharacteristicGraphPoint(a_newPoint.x, points[nNextIndex].y + minYDist + yAxeCore.currentPrecition, this);
                    else
                        a_newPoint = new CCharacteristicGraphPoint(a_newPoint.x, points[nNextIndex].y - minYDist - yAxeCore.currentPrecition, this);
                }
            }

            //if the minimum position of the point is lower than the minXDistance, clip it to that distance
            if (nPreviousIndex >= 0)
            {
                // This mirrors the next-point check for the previous point: the point is pushed
                // right to the previous x plus minXDist plus one axis precision step. Example:
                // previous x 2, minXDist 0.1, precision 0.01 gives x 2.11.
                if (a_newPoint.x - (points[nPreviousIndex].x + minXDist) < -CAxeCore.MIN_PRECISION)
                {
                    a_newPoint.error = hostingGraphPanel.hostingLanroDor.rm.getString("strXDistTooSmallLast");
                    a_newPoint = new CCharacteristicGraphPoint(points[nPreviousIndex].x + minXDist + xAxeCore.currentPrecition, a_newPoint.y, this);
                }

                if (Math.Abs(a_newPoint.y - points[nPreviousIndex].y) - minYDist < -CAxeCore.MIN_PRECISION)
                {
                    a_newPoint.error = hostingGraphPanel.hostingLanroDor.rm.getString("strYDistTooSmallLast");
                    if (a_newPoint.y > points[nPreviousIndex].y)
                        a_newPoint = new CCharacteristicGraphPoint(a_newPoint.x, points[nPreviousIndex].y + minYDist + yAxeCore.currentPrecition, this);
                    else
                        a_newPoint = new CCharacteristicGraphPoint(a_newPoint.x, points[nPreviousIndex].y - minYDist - yAxeCore.currentPrecition, this);
                }
            }

            //Now the x maximum and minimum is calculated now check for moving out of the y scale.
            //if the monotone mode is increasing and the next point is lower return a point which is restricted downwards
            if (nNextIndex < points.Count)
            {
                switch (monotoneMode)
                {
                    case TMonotoneMode.None:
                        break;
                    case TMonotoneMode.Increasing:
                        // For Increasing, y plus minYDist must not rise above the next y. If it
                        // does, y is set to the next y minus minYDist minus one precision step.
                        // Example: next y 10, minYDist 1, precision 0.1 gives y 8.9.
                        if (a_newPoint.y + minYDist - points[nNextIndex].y > CAxeCore.MIN_PRECISION)
                        {
                            a_newPoint.error = hostingGraphPanel.hostingLanroDor.rm.getString("strNotMonotoneIncreasing");
                            a_newPoint = new CCharacteristicGraphPoint(a_newPoint.x, points[nNextIndex].y - minYDist - yAxeCore.currentPrecition, this);
                        }
                        break;
                    case TMonotoneMode.Decreasing:
                        // For Decreasing, y minus minYDist must not fall below the next y. If it
                        // does, y is set to the next y plus minYDist plus one precision step.
                        if (a_newPoint.y - minYDist - points[nNextIndex].y < -CAxeCore.MIN_PRECISION)
                        {
                            a_newPoint.error = hostingGraphPanel.hostingLanroDor.rm.getString("strNotMonotoneDecreasing");
                            a_newPoint = new CCharacteristicGraphPoint(a_newPoint.x, points[nNextIndex].y + minYDist + yAxeCore.currentPrecition, this);
                        }
                        break;
                }
            }

            //if the monotone mode is increasing and the previous point is higher return a point which is restricted upwards
            if (nPreviousIndex >= 0)
            {
                switch (monotoneMode)
                {
                    case TMonotoneMode.None:
                        break;

                    case TMonotoneMode.Increasing:
                        if (a_newPoint.y - (points[nPreviousIndex].y + minYDist) < -CAxeCore.MIN_PRECISION)
                        {
                            a_newPoint.error = hostingGraphPanel.hostingLanroDor.rm.getString("strNotMonotoneIncreasing");
                            a_newPoint = new CCharacteristicGraphPoint(a_newPoint.x, points[nPreviousIndex].y + minYDist + yAxeCore.currentPrecition, this);
                        }
                        break;
                    case TMonotoneMode.Decreasing:
                        if (a_newPoint.y - (points[nPreviousIndex].y - minYDist) > CAxeCore.MIN_PRECISION)
                        {
                            a_newPoint.error = hostingGraphPanel.hostingLanroDor.rm.getString("strNotMonotoneDecreasing");
                            a_newPoint = new CCharacteristicGraphPoint(a_newPoint.x, points[nPreviousIndex].y - minYDist - yAxeCore.currentPrecition, this);
                        }
                        break;

                    default:
                        break;
                }
            }

            //Leave locked positions (is done because a new point is created before first checkPoint...)
            a_newPoint.isXLocked = points[a_nIndex].isXLocked;
            a_newPoint.isYLocked = points[a_nIndex].isYLocked;

            return a_newPoint;
        }

        /// <summary>
        /// Adds a new point on the right place in the graph. The graph has to be isEditable or isAddPointPossible otherwise, the adding attemt 
        /// is ignored. The point is added only if the new point is valid.
        /// </summary>
        /// <param name="a_newPoint"></param>
        /// <returns>The Index of the added point, -1 otherwise</returns>
        internal int insertNewPoint(CCharacteristicGraphPoint a_newPoint)
        {
            // Returns -1 without changing the collection when the point is rejected.
            if (!isNewPointValid(a_newPoint))
                return -1;

            // Inserts before the first point with a larger x, which keeps points sorted by x. A
            // new x equal to an existing one is placed after it, but the minXDist check normally
            // rejects such a point first.
            for (int i = 0; i < points.Count; i++)
            {
                if (a_newPoint.x < points[i].x)
                {
                    points.Insert(i, a_newPoint);
                    return i;
                }
            }

            points.Add(a_newPoint);
            return points.Count - 1;
        }

        /// <summary>
        /// Checks if the new Point makes sense to be added to the character line. Therefore the graph has to be isAddPointPossible
        /// in the first place. It returns false if the above is not the case. Otherwise it tries to find the x position there the point should be
        /// added. If that x position is to close to another point, or if the new Point y value is to close to another value,
        /// the point is declined. Otherwise it returns true.
        /// </summary>
        /// <param name="a_newPoint">The new Point to check</param>
        /// <returns>true if the new point makes sense, false otherwise.</returns>
        protected virtual bool isNewPointValid(CCharacteristicGraphPoint a_newPoint)
        {
            // Returns false at once when the count limit is reached. isAddPointPossible is
            // refreshed on every collection change, so it follows maxPoints as of the most recent
            // change.
            if (isAddPointPossible == false)
                return false;

            int index = points.Count;
            CCharacteristicGraphPoint nextPoint = null;
            CCharacteristicGraphPoint previousPoint = null;

            for (int i = 0; i < points.Count; i++)
            {
                if (a_newPoint.x < points[i].x)
                {
                    nextPoint = points[i];
                    index = i;
                    break;
                }
            }

            int previousIndex = index - 1;

            // The next point is compared whenever one exists. When index equals points.Count, no
            // point had a larger x and nextPoint stays null.
            if (index < points.Count)
            {
                // The comparisons are strict, so a gap exactly equal to minXDist or minYDist is
                // accepted. With minYDist 0 the y tests never reject.
                if (Math.Abs(nextPoint.x - a_newPoint.x) < minXDist)
                    return false;
                if (Math.Abs(nextPoint.y - a_newPoint.y) < minYDist)
                    return false;
            }

            if (previousIndex >= 0)
            {
                previousPoint = points[previousIndex];
                if (Math.Abs(previousPoint.x - a_newPoint.x) < minXDist)
                    return false;
                if (Math.Abs(previousPoint.y - a_newPoint.y) < minYDist)
                    return false;
            }

            return true;
        }

        #region Mouse & Keyboard

        /// <summary>
        /// Gets called when a mouse button is pressed. Checks if the X-Marker is in the view and if there is a point at the mouse position
        /// and selects this point. If there is no point at the mouse position, but it is editable a new point is created at the mouse position
        /// and added to the graph. Then the x-marker if checked to the position.
        /// </summary>
        /// <param name="e">info about the mouse button event.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();
            // Only the select tool interacts with points; other tools get focus and the base
            // handling only.
            if (!hostingGraphPanel.hostingLanroDor.toolbar.isSelectChecked)
                return;

            int newPointIndex = getPointAtMousePos();
            if (newPointIndex >= 0)
                selectPoint(points[newPointIndex]);
            else
                selectPoint(null);

            // Capturing the mouse keeps move events coming while dragging outside the control.
            // OnMouseLeftButtonUp releases the capture.
            CaptureMouse();
            Point p = getMousePos();

            //if a new point with default properties (setByDefault=lineGraph.isEditable)
            //will be added if there were no point at the mouse position
            //If the selected tool is the selection tool
            //If the graph is editable and if there is no selected point
            //if a new point was set, set the new point as selected
            //if the mouse is even on the line
            if (isEditable && selectedPointIndex < 0 && isMouseOverLine())
            {
                CCharacteristicGraphPoint newPoint = new CCharacteristicGraphPoint(xAxeCore.convertScreenValueToValue(p.X, ActualWidth), yAxeCore.convertScreenValueToValue(p.Y, ActualHeight), this);
                newPointIndex = insertNewPoint(newPoint);
                if (newPointIndex >= 0)
                    selectPoint(points[newPointIndex]);
                else
                    selectPoint(null);
            }

            // With no point selected, the marker follows the click position instead.
            if (selectedPointIndex < 0)
                m_ctrlXMarker.xMarkPos = xAxeCore.convertScreenValueToValue(p.X, ActualWidth);
            checkXMarkPos();
        }

        /// <summary>
        /// This mehtode gets the mouse position within the control, clipped to the bounds of the control.
        /// </summary>
        /// <returns>a mouse point</returns>
        private Point getMousePos()
        {
            // The position is clamped to the control so that axis conversion never sees values
            // outside the drawing area.
            Point p = Mouse.GetPosition(this);
            if (p.X < 0)
                p.X = 0;
            if (p.Y < 0)
                p.Y = 0;
            if (p.X > ActualWidth)
                p.X = ActualWidth;
            if (p.Y > ActualHeight)
                p.Y = ActualHeight;
            return p;
        }

        /// <summary>
        /// This methode checks if the mouse cursor is near one of the lines.
        /// </summary>
        /// <returns>true if the cursor is over any of the lines</returns>
        private bool isMouseOverLine()
        {
            Point p = getMousePos();
            for (int i = 0; i < points.Count - 1; i++)
            {
                Point p1 = getScreenPointFromCharacteristicPoint(points[i]);
                Point p2 = getScreenPointFromCharacteristicPoint(points[i + 1]);
                // Only the first segment whose x range contains the cursor is tested, and then the
                // method returns. This assumes the points are sorted by x.
                if ((p.X >= p1.X) && (p.X <= p2.X))
                {
                    // For a segment with equal screen x, m becomes infinite or NaN, and the
                    // distance test then fails.
                    double m = (p2.Y - p1.Y) / (p2.X - p1.X);
                    // The tolerance is 3 screen pixels measured vertically from the line, not
                    // perpendicular distance.
                    if (Math.Abs(p1.Y + m * (p.X - p1.X) - p.Y) < 3)
                        return true;
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Called when the left mouse button was released. Releases the mouse capture.
        /// </summary>
        /// <param name="e">info about the mouse button release.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            ReleaseMouseCapture();
        }

        /// <summary>
        /// Gets called when the mouse is moved. Checks if the XMarker is visible, and moves it to the mousePosition. If there is a point a the mouse position
        /// the point is moved to the new position. If the new position is invalid it is moved as close as possible.
        /// </summary>
        /// <param name="e">info about the mouse button state.</param>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // When the select tool is off, the local cursor is cleared so an inherited cursor
            // applies again, and nothing else happens.
            if (!hostingGraphPanel.hostingLanroDor.toolbar.isSelectChecked)
            {
                ClearValue(CursorProperty);
                return;
            }

            if (isEditable)
            {
                // The cursor signals the action a click would take: ScrollAll over a point, Hand
                // where a valid point can be added on the line, Arrow elsewhere.
                if (getPointAtMousePos() < 0)
                {
                    Point mousePosition = getMousePos();
                    CCharacteristicGraphPoint newPoint = new CCharacteristicGraphPoint(xAxeCore.convertScreenValueToValue(mousePosition.X, ActualWidth), yAxeCore.convertScreenValueToValue(mousePosition.Y, ActualHeight), this);

                    if (isMouseOverLine() && isNewPointValid(newPoint))
                        Cursor = Cursors.Hand;
                    else
                        Cursor = Cursors.Arrow;
                }
                else
                {
                    Cursor = Cursors.ScrollAll;
                }
            }

            // Without a pressed left button the move only updates the cursor shape.
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            Point mousePos = getMousePos();

            // A drag moves a point only when the graph is editable and a point is selected.
            // Otherwise the x marker follows the mouse.
            if (isEditable && selectedPointIndex >= 0)
            {
                CCharacteristicGraphPoint point = new CCharacteristicGraphPoint(xAxeCore.convertScreenValueToValue(mousePos.X, ActualWidth), yAxeCore.convertScreenValueToValue(mousePos.Y, ActualHeight), this);

                // The raw mouse position is passed through checkPoint, so a drag never leaves the
                // axis limits, spacing or monotone rules, and is clipped as close as allowed.
                point = checkPoint(point, selectedPointIndex);

                // Replacing the item raises a Replace change. The old point's listener is removed
                // and the new one's added, renumbering runs, and the bound view redraws.
                points[selectedPointIndex] = point;

                m_ctrlXMarker.xMarkPos = point.x;
            }
            else
            {
                m_ctrlXMarker.xMarkPos = xAxeCore.convertScreenValueToValue(mousePos.X, ActualWidth);
            }
            checkXMarkPos();
        }

        /// <summary>
        /// It Gets the index of the point at the position of the mouse cursor. Necessary for setting up the mouse button events.
        /// 
        /// </summary>
        /// <returns>the index of the point at the mouse position. If there is not point at the mouse position -1 is returned</returns>
        private int getPointAtMousePos()
        {
            int newPointIndex = -1;
            // The raw mouse position is used here, not the clamped one. The first point whose
            // 6-pixel square contains the cursor wins when squares overlap.
            Point mousePosition = Mouse.GetPosition(this);
            int index = 0;
            foreach (CCharacteristicGraphPoint p in points)
            {
                Point screenPointPosition = getScreenPointFromCharacteristicPoint(p);
                Rect r = new Rect(screenPointPosition.X - POINT_SIZE / 2, screenPointPosition.Y - POINT_SIZE / 2, POINT_SIZE, POINT_SIZE);
                if (r.Contains(mousePosition))
                {
                    newPointIndex = index;
                    break;
                }
                index++;
            }

            return newPointIndex;
        }

        /// <summary>
        /// This Methode Changes the Textposition from left to right, or from right to left if the text would ran out of the graph window.
        /// </summary>
        private void checkXMarkPos()
        {
            // The marker text is placed left of the line when drawing it to the right would
            // overflow the width. Calling this also makes the marker visible, and it stays visible
            // afterwards.
            double pos = xAxeCore.convertValueToScreenValue(m_ctrlXMarker.xMarkPos, ActualWidth);
            m_ctrlXMarker.xMarkLeft = ((m_ctrlXMarker.getXMarkTextSize(ActualWidth).Width + pos) > ActualWidth);
            m_ctrlXMarker.Visibility = Visibility.Visible;
        }
        #endregion

        /// <summary>
        ///  This methode is called whenever something new is drawn on the graph. Because the control has the focus chain property, the control 
        ///  is within the Window-Description and drawn within the parameterdrawing Context
        /// </summary>
        /// <param name="a_drawingContext">drawing Context of the parent Window, needed, so that the control is drawn within the base control </param>
        protected override void OnRender(DrawingContext a_drawingContext)
        {
            // The line is clipped to the control bounds, while the point squares get a clip larger
            // by half a point plus 1 pixel, so points on the edge are drawn whole.
            a_drawingContext.PushClip(new RectangleGeometry(new Rect(RenderSize)));

            // Create a pen that is 1 pixel wide.
            Pen p;
            if (isEditable)
                p = new Pen(foreground, 1);
            else
                p = new Pen(SystemColors.GrayTextBrush, 1);
            p.DashStyle = getDashStyleForTDashStyle(dashStyle);
            // Frozen pens, geometries and images are read-only and need no change tracking while
            // they are rendered.
            p.Freeze();

            // Create Geometry for our path.
            PathGeometry myPathGeometry = new PathGeometry();
            PathFigure myPathFigure = null;

            foreach (CCharacteristicGraphPoint point in points)
            {
                // The first point only starts the figure; each later point adds a segment. With no
                // points nothing is drawn, and with one point only its square appears.
                if (myPathFigure == null)
                {
                    myPathFigure = new PathFigure();
                    myPathFigure.StartPoint = getScreenPointFromCharacteristicPoint(point);
                }
                else
                {
                    Point segmentPoint = getScreenPointFromCharacteristicPoint(point);

                    myPathFigure.Segments.Add(
                    new LineSegment(segmentPoint, true)
                    {
                        IsSmoothJoin = true
                    });
                }
            }
            if (myPathFigure != null)
                myPathGeometry.Figures.Add(myPathFigure);

            myPathGeometry.Freeze();

            a_drawingContext.DrawGeometry(null, p, myPathGeometry);

            a_drawingContext.Pop();

            a_drawingContext.PushClip(new RectangleGeometry(new Rect(-1 * POINT_SIZE / 2 - 1, -1 * POINT_SIZE / 2 - 1, ActualWidth + POINT_SIZE + 2, ActualHeight + POINT_SIZE + 2)));

            // Save Points as DrawingImage
            DrawingImage drawPoint = makeDrawPointImage();
            drawPoint.Freeze();
            DrawingImage drawSelectedPoint = makeSelectedDrawPointImage();
            drawSelectedPoint.Freeze();

            // Draw the points.
            int index = 0;
            foreach (CCharacteristicGraphPoint point in points)
            {
                Point screenPointPosition = getScreenPointFromCharacteristicPoint(point);

                // The selected point is drawn 2 pixels larger, with a highlight fill and a 2-pixel
                // outline, so it stands out from the plain squares.
                if (index == selectedPointIndex)
                    a_drawingContext.DrawImage(drawSelectedPoint, new Rect(screenPointPosition.X - drawSelectedPoint.Width / 2, screenPointPosition.Y - drawSelectedPoint.Height / 2, drawSelectedPoint.Width, drawSelectedPoint.Height));
                else
                    a_drawingContext.DrawImage(drawPoint, new Rect(screenPointPosition.X - drawPoint.Width / 2, screenPointPosition.Y - drawPoint.Height / 2, drawPoint.Width, drawPoint.Height));

                index++;
            }

            a_drawingContext.Pop();
        }

        /// <summary>
        /// Creates a drawingsimage for the Graph.
        /// </summary>
        /// <returns>drawingImage for Selected Point</returns>
        private DrawingImage makeSelectedDrawPointImage()
        {
            // The rectangle is 8 by 8 around the origin, centred when drawn at the point's
            // position.
            return new DrawingImage(new GeometryDrawing(SystemColors.HighlightBrush, new Pen(foreground, 2), new RectangleGeometry(new Rect(-1 * POINT_SIZE / 2 - 1, -1 * POINT_SIZE / 2 - 1, POINT_SIZE + 2, POINT_SIZE + 2))));
        }

        /// <summary>
        /// Creates a drawingsimage for the Graph.
        /// </summary>
        /// <returns>drawingImage for Point</returns>
        private DrawingImage makeDrawPointImage()
        {
            Brush fill;

            if (isEditable)
                fill = foreground;
            else
                fill = SystemColors.GrayTextBrush;

            return new DrawingImage(new GeometryDrawing(fill, null, new RectangleGeometry(new Rect(-1 * POINT_SIZE / 2, -1 * POINT_SIZE / 2, POINT_SIZE, POINT_SIZE))));
        }

        /// <summary>
        /// This methode converts a CharacteristicLineGraphPoint to a screen point by converting the coordinates.
        /// </summary>
        /// <param name="a_Point">The point have to be converted into the screen coordinates.</param>
        /// <returns>The same point but in screen coordinates.</returns>
        private Point getScreenPointFromCharacteristicPoint(CCharacteristicGraphPoint a_Point)
        {
            return new Point(
                xAxeCore.convertValueToScreenValue(a_Point.x, ActualWidth),
                yAxeCore.convertValueToScreenValue(a_Point.y, ActualHeight));
        }

        /// <summary>
        /// function that returns the values of a table (Y1, Y2, ...) for a given function type
        /// </summary>
        /// <param name="a_fX">The input parameter</param>
        /// <returns>A list with ys for a x value</returns>
        public override IList<double> getYs(double a_fX)
        {
            List<double> ys = new List<double>();

            for (int i = 0; i < points.Count - 1; i++)
            {
                double x1 = points[i].x;
                double x2 = points[i + 1].x;

                double y1 = points[i].y;
                double y2 = points[i + 1].y;

                // The segment ends are swapped when needed, so an x range given in reverse order
                // still interpolates correctly.
                if (x2 < x1)
                {
                    double xTemp = x1;
                    x1 = x2;
                    x2 = xTemp;

                    double yTemp = y1;
                    y1 = y2;
                    y2 = yTemp;
                }

                // Segments whose ends are closer in x than the X axis precision are skipped to
                // avoid dividing by a near-zero width.
                if ((Math.Abs(x1 - x2) < xAxeCore.currentPrecition) || (x1 > a_fX) || (x2 < a_fX))
                    continue;

                // Linear interpolation. Example: (0,0) to (10,20) at x 2.5 gives m 2 and y 5.
                double m = (y2 - y1) / (x2 - x1);
                double y = y1 + m * (a_fX - x1);

                ys.Add(y);
            }

            return ys;
        }
        #region IValueTableGraph Members

        /// <summary>
        /// Number of points (without error ones)
        /// </summary>
        public int pointCount
        {
            get
            {
                return points.Count;
            }
        }

        /// <summary>
        /// Get a point
        /// </summary>
        /// <param name="a_nIndex">index of the point</param>
        /// <returns>the point</returns>
        public IValueTablePoint getPoint(int a_nIndex)
        {
            return points[a_nIndex];
        }

        /// <summary>
        /// Explicit implementation hands the table the element's IsVisible, which is distinct from
        /// each point's isVisible.
        /// </summary>
        bool IValueTableGraph.IsVisible
        {
            get { return this.IsVisible; }
        }

        #endregion
    }

    /// <summary>
    /// A specialized point witch is used for the characteristic Plots; AF,ab,fd.
    /// the values can be locked for x or y or both or none.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{x}:{y}")]
    public class CCharacteristicGraphPoint : INotifyPropertyChanged, IValueTablePoint
    {
        #region member fields
        /// <summary>
        /// Points can have locked x values or not.
        /// </summary>
        private bool m_bIsXLocked = false;

        /// <summary>
        /// Points can have locked y values or not.
        /// </summary>
        private bool m_bIsYLocked = false;

        /// <summary>
        /// The parent graph of this points. 
        /// </summary>
        private CCharacteristicLineGraph m_graph;

        /// <summary>
        /// The x value, not available in the graph coordinates.
        /// </summary>
        private double m_fX;

        /// <summary>
        /// The y value not available in the graph coordinates.
        /// </summary>
        private double m_fY;

        /// <summary>
        /// an Error Text that with message for the User, is displayed in the userInterface.
        /// </summary>
        private string m_strError = "";

        /// <summary>
        /// The textprepresentation of the x value to show the user.
        /// </summary>
        private string m_strX = "0";

        /// <summary>
        /// The textprepresentation of the y value to show the user.
        /// </summary>
        private string m_strY = "0";

        /// <summary>
        /// the index of the point in the collection of the plot, using this to make use of the renumbering.
        /// </summary>
        private int m_nIndexInCollection = -1;

        #endregion

        /// <summary>
        /// Constructor for the point, parent and values for the Axes have to be defined.
        /// </summary>
        /// <param name="a_fX">x value of the point</param>
        /// <param name="a_fY">y value of the point</param>
        /// <param name="a_graph">The parent graph </param>
        public CCharacteristicGraphPoint(double a_fX, double a_fY, CCharacteristicLineGraph a_graph)
        {
            // The graph is assigned before x and y because their setters format through it.
            m_graph = a_graph;

            //Use properties to set the values right.
            x = a_fX;
            y = a_fY;
        }

        /// <summary>
        /// Points can have locked x values or not.
        /// </summary>
        public bool isXLocked
        {
            get
            {
                return m_bIsXLocked;
            }

            set
            {
                if (m_bIsXLocked == value) return;

                m_bIsXLocked = value;

                if (PropertyChanged != null)
                { //Display changes of PropertyChanged
                    PropertyChanged(this, new PropertyChangedEventArgs("isXLocked"));
                }
            }
        }

        /// <summary>
        /// Points can have locked y values or not.
        /// </summary>
        public bool isYLocked
        {
            get
            {
                return m_bIsYLocked;
            }

            set
            {
                if (m_bIsYLocked == value) return;

                m_bIsYLocked = value;

                if (PropertyChanged != null)
                { //Display changes of PropertyChanged
                    PropertyChanged(this, new PropertyChangedEventArgs("isYLocked"));
                }
            }
        }

        /// <summary>
        /// Textrepresentation of an Error, is provided so the user gets textual information whats not possible at the place where the point is at the moment.
        /// </summary>
        public string error
        {
            get
            {
                return m_strError;
            }

            set
            {
                // Null is turned into an empty string so that hasError and equality checks only
                // ever see a string.
                if (value == null)
                    value = "";

                if (value == m_strError)
                    return;

                bool bOldHasError = hasError;
                m_strError = value;

                if (PropertyChanged != null)
                { //Display changes of PropertyChanged
                    PropertyChanged(this, new PropertyChangedEventArgs("error"));

                    // hasError is announced only when it actually flips, so bindings are not
                    // refreshed for a change of message text alone.
                    if (hasError != bOldHasError)
                        PropertyChanged(this, new PropertyChangedEventArgs("hasError"));
                }
            }
        }

        /// <summary>
        /// True of the point has an error and can't be shown.
        /// </summary>
        public bool hasError
        {
            get
            {
                // Any non-empty error text counts as an error; null is stored as an empty string,
                // so hasError is false then.
                return !(m_strError == "");
            }
        }

        /// <summary>
        /// The x value of the point.
        /// </summary>
        public double x
        {
            get
            {
                return m_fX;
            }

            set
            {
                // Writing to a locked coordinate throws, even when the value is unchanged. Clear
                // the lock first, or create a new point.
                if (isXLocked) throw new InvalidOperationException();
                if (value == m_fX) return;

                m_fX = value;
                // The display text is formatted with the owning graph's axis, so a point needs a
                // non-null graph before x or y is set. The constructor sets m_graph first for that
                // reason.
                m_strX = m_graph.xAxeCore.getFixedFormatNumber(value, m_graph.fixedXFormatString);

                if (PropertyChanged != null)
                { //Display changes of PropertyChanged
                    // The notification uses the name "X", not the property name "x"; bindings that
                    // need the change notice must use the name as raised here.
                    PropertyChanged(this, new PropertyChangedEventArgs("X"));
                    PropertyChanged(this, new PropertyChangedEventArgs("strX"));
                }
            }
        }

        /// <summary>
        /// The X Value of the point, to show the user as a formatted text.
        /// </summary>
        public string strX
        {
            get
            {
                return m_strX;
            }

            set
            {
                if (isXLocked) throw new InvalidOperationException();
                if (value == strX) return;

                // A comma is read as a decimal point and parsing uses the invariant culture, so
                // "1,5" and "1.5" both give 1.5. Thousands separators are not accepted, and
                // invalid text throws FormatException before anything changes.
                x = double.Parse(value.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                // The typed text replaces the formatted text written by the x setter, so the user
                // keeps seeing exactly what was entered.
                m_strX = value;

                if (PropertyChanged != null)
                { //Display changes of PropertyChanged
                    PropertyChanged(this, new PropertyChangedEventArgs("strX"));
                }
            }
        }

        /// <summary>
        /// The y value of the point.
        /// </summary>
        public double y
        {
            get
            {
                return m_fY;
            }

            set
            {
                if (isYLocked) throw new InvalidOperationException();
                if (value == m_fY) return;

                m_fY = value;
                m_strY = m_graph.yAxeCore.getFixedFormatNumber(value, m_graph.fixedYFormatString);

                if (PropertyChanged != null)
                { //Display changes of PropertyChanged
                    PropertyChanged(this, new PropertyChangedEventArgs("Y"));
                    PropertyChanged(this, new PropertyChangedEventArgs("strY"));
                }
            }
        }

        /// <summary>
        /// The Y Value of the point, to show the user as a formatted text.
        /// </summary>
        public string strY
        {
            get
            {
                return m_strY;
            }

            set
            {
                if (isYLocked) throw new InvalidOperationException();
                if (value == strY) return;

                // Same parsing rule as strX: a comma counts as a decimal point, the invariant
                // culture is used, and bad text throws without changing the point.
                y = double.Parse(value.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                m_strY = value;

                if (PropertyChanged != null)
                { //Display changes of PropertyChanged
                    PropertyChanged(this, new PropertyChangedEventArgs("strY"));
                }
            }
        }

        /// <summary>
        /// The index in the ListCollection of the characteristic points.
        /// This is setup in renumberPoints of the graph class
        /// </summary>
        public int indexInCollection
        {
            get
            {
                return m_nIndexInCollection;
            }

            internal set
            {
                if (value == m_nIndexInCollection) return;

                m_nIndexInCollection = value;

                if (PropertyChanged != null)
                { //Display changes of PropertyChanged
                    PropertyChanged(this, new PropertyChangedEventArgs("indexInCollection"));
                }
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.The PropertyChanged event is raised whenever one of 
        /// the CCharacteristicGraphPoint class members changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// True if the point has no error.
        /// </summary>
        public bool isVisible
        {
            get
            {
                return !hasError;
            }
        }

        /// <summary>
        /// Checks if the content of the Class of a object is the same in this and the given object.
        /// Happens when it is check if a new created Point is colliding and similar or equal to another already
        /// existing point ind the plot.
        /// </summary>
        /// <param name="obj">Point do test if this points is the same or similar to the obj</param>
        /// <returns><value>True</value> if the data content of the points is similar or equal</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is CCharacteristicGraphPoint)) return false;

            CCharacteristicGraphPoint p = (CCharacteristicGraphPoint)obj;

            // Equality compares the values, the visibility and the owning graph. Because these can
            // change, the hash of a point changes too, so points should not be kept as keys in
            // hashed collections while being edited. IndexOf on points also relies on this, so it
            // finds the first point with equal values.
            if (x != p.x) return false;
            if (y != p.y) return false;
            if (this.isVisible != p.isVisible) return false;
            if (this.m_graph != p.m_graph) return false;

            return true;
        }

        /// <summary>
        /// Hash code matching Equals.
        /// </summary>
        /// <returns>the sum of the hashcodes of x and y</returns>
        public override int GetHashCode()
        {
            // The sum matches Equals because equal points have equal x and y.
            return x.GetHashCode() + y.GetHashCode();
        }
    }
    #endregion
}
