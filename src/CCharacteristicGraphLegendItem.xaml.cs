using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Collections.Specialized;
using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// Logique d'interaction pour CCharacteristicGraphLegendItem.xaml
    /// </summary>
    public partial class CCharacteristicGraphLegendItem
    {
        public static readonly DependencyProperty characteristicLineGraphProperty;
        private static readonly DependencyPropertyKey characteristicLineGraphPropertyKey;

        public static readonly DependencyProperty closeButtonToolTipProperty;
        public static readonly DependencyPropertyKey closeButtonToolTipPropertyKey;
        public static readonly DependencyProperty insertBeforeToolTipProperty;
        public static readonly DependencyPropertyKey insertBeforeToolTipPropertyKey;
        public static readonly DependencyProperty insertAfterToolTipProperty;
        public static readonly DependencyPropertyKey insertAfterToolTipPropertyKey;
        public static readonly DependencyProperty xColumnToolTipProperty;
        public static readonly DependencyPropertyKey xColumnToolTipPropertyKey;

        CDragAndDropAdorner m_dragAndDropAdorner;
        Point m_dragStartPoint;
        ListViewItem m_dragHoverItemTop;
        ListViewItem m_dragHoverItemBottom;
        private delegate void MethodInvoker(TextBox textBox);

        /// <summary>
        /// Static builder.
        /// </summary>
        static CCharacteristicGraphLegendItem()
        {
            // The graph is registered read-only and its key is private, so the graph can only be
            // set through the constructor. Changing it runs onCharacteristicLineGraphChanged,
            // which moves all the listeners.
            characteristicLineGraphPropertyKey = DependencyProperty.RegisterReadOnly(
                "characteristicLineGraph",
                typeof(CCharacteristicLineGraph),
                typeof(CCharacteristicGraphLegendItem),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(characteristicLineGraphChanged)));
            characteristicLineGraphProperty = characteristicLineGraphPropertyKey.DependencyProperty;

            closeButtonToolTipPropertyKey = DependencyProperty.RegisterReadOnly(
                "closeButtonToolTip",
                typeof(string),
                typeof(CCharacteristicGraphLegendItem),
                new FrameworkPropertyMetadata(""));
            closeButtonToolTipProperty = closeButtonToolTipPropertyKey.DependencyProperty;

            insertBeforeToolTipPropertyKey = DependencyProperty.RegisterReadOnly(
                "insertBeforeToolTip",
                typeof(string),
                typeof(CCharacteristicGraphLegendItem),
                new FrameworkPropertyMetadata(""));
            insertBeforeToolTipProperty = insertBeforeToolTipPropertyKey.DependencyProperty;

            insertAfterToolTipPropertyKey = DependencyProperty.RegisterReadOnly(
                "insertAfterToolTip",
                typeof(string),
                typeof(CCharacteristicGraphLegendItem),
                new FrameworkPropertyMetadata(""));
            insertAfterToolTipProperty = insertAfterToolTipPropertyKey.DependencyProperty;

            xColumnToolTipPropertyKey = DependencyProperty.RegisterReadOnly(
                "xColumnToolTip",
                typeof(string),
                typeof(CCharacteristicGraphLegendItem),
                new FrameworkPropertyMetadata(""));
            xColumnToolTipProperty = xColumnToolTipPropertyKey.DependencyProperty;
        }

        /// <summary>
        /// Class builder.
        /// </summary>
        /// <param name="a_characteristicLineGraph">The characteristic line graph used for the legend.</param>
        public CCharacteristicGraphLegendItem(CCharacteristicLineGraph a_characteristicLineGraph)
        {
            // InitializeComponent must run first. SetValue below raises the change callback, which
            // hooks events and checks every point against this control's bindings.
            InitializeComponent();
            // Set readonly property
            SetValue(characteristicLineGraphPropertyKey, a_characteristicLineGraph);
        }

        /// <summary>
        /// Get the characteristic line graph.
        /// </summary>
        public CCharacteristicLineGraph characteristicLineGraph
        {
            get { return (CCharacteristicLineGraph)GetValue(characteristicLineGraphProperty); }
        }

        /// <summary>
        /// Get the close button tooltip value.
        /// </summary>
        public string closeButtonToolTip
        {
            get { return (string)GetValue(closeButtonToolTipProperty); }
        }

        /// <summary>
        /// Get the insert before button tooltip value.
        /// </summary>
        public string insertBeforeToolTip
        {
            get { return (string)GetValue(insertBeforeToolTipProperty); }
        }

        /// <summary>
        /// Get the insert after button tooltip value.
        /// </summary>
        public string insertAfterToolTip
        {
            get { return (string)GetValue(insertAfterToolTipProperty); }
        }

        /// <summary>
        /// Get the x column tooltip value.
        /// </summary>
        public string xColumnToolTip
        {
            get { return (string)GetValue(xColumnToolTipProperty); }
        }

        #region Method and events for characteristicLineGraphProperty

        /// <summary>
        /// Method that is call when the characteristicLineGraph property has changed.
        /// </summary>
        /// <param name="d">The source graphPanel.</param>
        /// <param name="e">The property changed</param>
        private static void characteristicLineGraphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CCharacteristicGraphLegendItem)d).onCharacteristicLineGraphChanged(e.OldValue as CCharacteristicLineGraph);
        }

        /// <summary>
        /// Detaches every listener from the previous graph before attaching to the new one, so a
        /// replaced graph never keeps calling into this control. On the first assignment a_oldGraph
        /// is null and only the attach half runs.
        /// </summary>
        protected virtual void onCharacteristicLineGraphChanged(CCharacteristicLineGraph a_oldGraph)
        {
            // Listen on internal value
            DependencyPropertyDescriptor descriptorAbsoluteMin = DependencyPropertyDescriptor.FromProperty(
                CAxeCore.absoluteMinProperty,
                typeof(CAxeCore));
            DependencyPropertyDescriptor descriptorAbsoluteRange = DependencyPropertyDescriptor.FromProperty(
                CAxeCore.absoluteRangeProperty,
                typeof(CAxeCore));

            // Remove the old listener.
            if (a_oldGraph != null)
            {
                descriptorAbsoluteMin.RemoveValueChanged(a_oldGraph.xAxeCore, axeCoreAbsolutePropertyChanged);
                descriptorAbsoluteRange.RemoveValueChanged(a_oldGraph.xAxeCore, axeCoreAbsolutePropertyChanged);
                descriptorAbsoluteMin.RemoveValueChanged(a_oldGraph.yAxeCore, axeCoreAbsolutePropertyChanged);
                descriptorAbsoluteRange.RemoveValueChanged(a_oldGraph.yAxeCore, axeCoreAbsolutePropertyChanged);

                a_oldGraph.updateLanguageEvent -= characteristicLineGraph_updateLanguageEvent;
                a_oldGraph.points.CollectionChanged -= points_CollectionChanged;
            }

            // Attached before the language handler is called by hand below, so the tooltips are
            // filled at once and refreshed on later language changes.
            characteristicLineGraph.updateLanguageEvent += characteristicLineGraph_updateLanguageEvent;

            // Any change to the absolute min or range of either axis can make points valid or
            // invalid, so all points are checked again.
            descriptorAbsoluteMin.AddValueChanged(characteristicLineGraph.xAxeCore, axeCoreAbsolutePropertyChanged);
            descriptorAbsoluteRange.AddValueChanged(characteristicLineGraph.xAxeCore, axeCoreAbsolutePropertyChanged);
            descriptorAbsoluteMin.AddValueChanged(characteristicLineGraph.yAxeCore, axeCoreAbsolutePropertyChanged);
            descriptorAbsoluteRange.AddValueChanged(characteristicLineGraph.yAxeCore, axeCoreAbsolutePropertyChanged);

            characteristicLineGraph_updateLanguageEvent(this, EventArgs.Empty);

            // Points are checked before the collection listener is attached, so this first check
            // runs only once and not again through points_CollectionChanged.
            checkAllPoints();

            // Add the characteristic graph collection listener.
            characteristicLineGraph.points.CollectionChanged += points_CollectionChanged;
        }

        /// <summary>
        /// Raised when the point collection has changed.
        /// </summary>
        /// <param name="sender">The collection.</param>
        /// <param name="e">The change event.</param>
        void points_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every add, remove, move or reset of the collection checks all points again, because
            // a point's error depends on its index and its neighbours.
            checkAllPoints();

            GridViewColumn[] columns = { m_ctrlXHeader, m_ctrlYHeader };

            foreach (GridViewColumn col in columns)
            {
                // A GridViewColumn with Width NaN sizes itself to its content only when first
                // measured. Setting a fixed width and then NaN again forces the column to measure
                // anew. Without this the X and Y columns keep their old width when values get
                // longer or shorter.
                if (double.IsNaN(col.Width))
                {
                    col.Width = col.ActualWidth;
                }
                col.Width = double.NaN;
            }
        }

        /// <summary>
        /// Call when the range of the graph abscisse has changed.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The argument.</param>
        private void axeCoreAbsolutePropertyChanged(object sender, EventArgs args)
        {
            checkAllPoints();
        }

        /// <summary>
        /// Update the texts when the language of the application has changed.
        /// </summary>
        private void characteristicLineGraph_updateLanguageEvent(object sender, EventArgs e)
        {
            // Translates the control's own texts, then copies the localized strings into the
            // read-only tooltip properties bound in the XAML.
            characteristicLineGraph.hostingGraphPanel.hostingLanroDor.rm.translateControl(this);
            SetValue(closeButtonToolTipPropertyKey, characteristicLineGraph.hostingGraphPanel.hostingLanroDor.rm.getString("strCloseButtonToolTip"));
            SetValue(insertBeforeToolTipPropertyKey, characteristicLineGraph.hostingGraphPanel.hostingLanroDor.rm.getString("strInsertBeforeButtonToolTip"));
            SetValue(insertAfterToolTipPropertyKey, characteristicLineGraph.hostingGraphPanel.hostingLanroDor.rm.getString("strInsertAfterButtonToolTip"));
            SetValue(xColumnToolTipPropertyKey, characteristicLineGraph.hostingGraphPanel.hostingLanroDor.rm.getString("strXColumnToolTip"));
        }

        /// <summary>
        /// Utility function to check all the points.
        /// </summary>
        private void checkAllPoints()
        {
            // Set to true once any point has an error. Every point is still checked, so each one
            // gets its own error text for its tooltip.
            bool bHasError = false;
            for(int i = 0; i < characteristicLineGraph.points.Count; i++) {
                characteristicLineGraph.checkPoint(characteristicLineGraph.points[i], i);

                // Remember that there is an error.
                if (!string.IsNullOrEmpty(characteristicLineGraph.points[i].error))
                {
                    bHasError = true;
                }
            }

            // Curve editing is allowed only while no point has an error. An empty list leaves it
            // editable.
            characteristicLineGraph.isEditable = !bHasError;
        }
        #endregion     

        /// <summary>
        /// Raised when the closing button has clicked.
        /// </summary>
        /// <param name="sender">The button.</param>
        /// <param name="e">The properties of the event.</param>
        private void m_ctrlCloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Get the characteristic graph value to remove
            CCharacteristicGraphPoint characteristicGraphPoint = ((Button)sender).DataContext as CCharacteristicGraphPoint;
            // Remove it from the characteristic graph.
            characteristicLineGraph.points.Remove(characteristicGraphPoint);
            checkAllPoints();
        }

        /// <summary>
        /// Raised when the text box has the focus.
        /// </summary>
        /// <param name="sender">The button.</param>
        /// <param name="e">The properties of the event.</param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Raised when a key has been up.
        /// </summary>
        /// <param name="sender">The UI.</param>
        /// <param name="e">The properties of the event.</param>
        private void listViewItem_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // KeyUp bubbles up from the TextBox inside the row. Only a key released on the row
            // itself is handled, so Delete while typing in a cell edits text and does not remove
            // the point.
            if (!(e.Source is ListViewItem))
            {
                return;
            }

            // Delete the value
            if (e.Key == System.Windows.Input.Key.Delete)
            {                
                CCharacteristicGraphPoint csPoint = ((ListViewItem)sender).DataContext as CCharacteristicGraphPoint;
                
                // cant delete if the point is locked or no points left
                // maintain a minimum of 2 points for views is needed
                if(isDeleteAllowed(csPoint))
                {
                    characteristicLineGraph.points.Remove(csPoint);
                    checkAllPoints();
                }                    
            }
        }

        /// <summary>
        /// function that returns if the point is editable (UNLOCKED) and is there any points left (min of 2 points needed for views)
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private bool isDeleteAllowed(CCharacteristicGraphPoint a_point)
        {
            // cant delete if either X or Y is LOCKED
            if (a_point.isXLocked)
                return false;
            // A point with either coordinate locked cannot be deleted.
            if (a_point.isYLocked)
                return false;
            // Maintain the characteristic line graph with at least 2 points
            if (characteristicLineGraph.points.Count <= 2)
                return false;

            return true;
        }

        /// <summary>
        /// Raised when a key has been up in the multiline text box.
        /// </summary>
        /// <param name="sender">The multiline text box.</param>
        /// <param name="e">The properties of the event.</param>
        private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Get the index of the item.
                CCharacteristicGraphPoint characteristicGraphPoint = ((TextBox)sender).DataContext as CCharacteristicGraphPoint;
                // Return moves focus to the same row's first TextBox in the next row.
                int index = characteristicLineGraph.points.IndexOf(characteristicGraphPoint);

                // Select the next item
                // The fist one if we are at the end.
                if (index == characteristicLineGraph.points.Count - 1)
                {
                    // On the last row the index is set to -1, so the +1 below wraps focus to the
                    // first row.
                    index = -1;
                }

                // Get the container
                ListViewItem container = (ListViewItem)m_ctrlListView.ItemContainerGenerator.ContainerFromIndex(index + 1);

                // The container can be null when the row is not generated, for example when
                // virtualized out of view. Focus then stays where it is.
                if (container != null)
                {
                    // Get the text box embedded in the container
                    TextBox tbx = findTextBox(container);

                    if (tbx != null)
                    {
                        tbx.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Utility method that find a text box within the element a_root object.
        /// </summary>
        /// <param name="a_root">The parent object.</param>
        /// <returns>The text box.</returns>
        private TextBox findTextBox(System.Windows.DependencyObject a_root)
        {
            // Depth-first search of the visual tree that returns the first TextBox found. In a row
            // that is the X cell, so Return always lands in the X column.
            int count = System.Windows.Media.VisualTreeHelper.GetChildrenCount(a_root);
            for (int i = 0; i < count; i++)
            {
                // Get the next element.
                DependencyObject doChild = VisualTreeHelper.GetChild(a_root, i);

                if (doChild is TextBox)
                {
                    return doChild as TextBox;
                }

                // Find on child
                if (doChild != null)
                {
                    TextBox tbxChild = findTextBox(doChild);
                    if (tbxChild != null)
                    {
                        return tbxChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Raised when the mouse has a double click.
        /// </summary>
        /// <param name="sender">The text box</param>
        /// <param name="e">The properties of the event.</param>
        private void TextBox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Sort x in ascending order.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private int sortX(CCharacteristicGraphPoint a, CCharacteristicGraphPoint b)
        {
            // Compares the points by x only. List.Sort is not stable, so points with equal x may
            // swap places.
            return a.x.CompareTo(b.x);
        }
                
        /// <summary>
        /// Raised when the header x is pressed.
        /// </summary>
        /// <param name="sender">Header x.</param>
        /// <param name="e">Eventargs.</param>
        private void xHeaderButton_Click(object sender, RoutedEventArgs e)
        {
            // Focus the listview.
            m_ctrlListView.Focus();

            // Sorting of the collection.
            System.Collections.Generic.List<CCharacteristicGraphPoint> lstCharacteristicGraphPoint = new System.Collections.Generic.List<CCharacteristicGraphPoint>(characteristicLineGraph.points.Count);
            // The points are copied and sorted outside the observable collection, because it has
            // no in-place sort. Clear and each Add then raise CollectionChanged, which checks all
            // points and resizes the columns each time.
            lstCharacteristicGraphPoint.AddRange(characteristicLineGraph.points);

            lstCharacteristicGraphPoint.Sort(this.sortX);

            // Clear the collection.
            characteristicLineGraph.points.Clear();
            foreach (CCharacteristicGraphPoint point in lstCharacteristicGraphPoint)
            {
                characteristicLineGraph.points.Add(point);
            }
            checkAllPoints();
        }

        /// <summary>
        /// Raised when the insert before button is pressed.
        /// </summary>
        /// <param name="sender">The insert button push.</param>
        /// <param name="e">The properties of the event.</param>
        private void m_ctrlInsertBeforeButton_Click(object sender, RoutedEventArgs e)
        {
            // Get the reference characteristic graph point
            CCharacteristicGraphPoint characteristicGraphPoint = ((Button)sender).DataContext as CCharacteristicGraphPoint;
            // The new point takes the clicked point's index, so it appears above it.
            int index = characteristicLineGraph.points.IndexOf(characteristicGraphPoint);

            // Add point
            characteristicLineGraph.points.Insert(index, generateNewPoint(index));
            checkAllPoints();
        }

        /// <summary>
        /// Create a new point at the index i within the collection of points.
        /// </summary>
        /// <param name="a_nIndex">The index of the point.</param>
        /// <returns>The new point</returns>
        private CCharacteristicGraphPoint generateNewPoint(int a_nIndex)
        {
            // Generate a point.
            if (a_nIndex == 0)
            {
                // Inserting at the front gives x = 0 and the y of the current first point.
                return new CCharacteristicGraphPoint(0, characteristicLineGraph.points[0].y, characteristicLineGraph);
            }
            else if (a_nIndex == characteristicLineGraph.points.Count)
            {
                // Inserting past the last point gives x = the X axis absolute maximum and the y of
                // the last point.
                return new CCharacteristicGraphPoint(characteristicLineGraph.xAxeCore.absoluteMax, characteristicLineGraph.points[a_nIndex - 1].y, characteristicLineGraph);
            }
            else
            {
                // Between two neighbours the new point is their midpoint. For example, (2, 10) and
                // (6, 20) give (4, 15).
                double x = characteristicLineGraph.points[a_nIndex - 1].x + (characteristicLineGraph.points[a_nIndex].x - characteristicLineGraph.points[a_nIndex - 1].x) / 2.0;
                double y = characteristicLineGraph.points[a_nIndex - 1].y + (characteristicLineGraph.points[a_nIndex].y - characteristicLineGraph.points[a_nIndex - 1].y) / 2.0;

                return new CCharacteristicGraphPoint(x, y, characteristicLineGraph);
            }
        }

        /// <summary>
        /// Raised when the insert after button is pressed.
        /// </summary>
        /// <param name="sender">The insert button push.</param>
        /// <param name="e">The properties of the event.</param>
        private void m_ctrlInsertAfterButton_Click(object sender, RoutedEventArgs e)
        {
            // Get the reference characteristic graph point
            CCharacteristicGraphPoint characteristicGraphPoint = ((Button)sender).DataContext as CCharacteristicGraphPoint;
            // Inserting at index + 1 places the new point below the clicked one. For the last
            // point this is Count, the append case of generateNewPoint.
            int index = characteristicLineGraph.points.IndexOf(characteristicGraphPoint);

            // Add point
            characteristicLineGraph.points.Insert(index + 1, generateNewPoint(index + 1));
            checkAllPoints();
        }
        
        /// <summary>
        /// Raised when the text has changed.
        /// </summary>
        /// <param name="sender">The text box.</param>
        /// <param name="e">The properties of the event.</param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With UpdateSourceTrigger=PropertyChanged every keystroke has already reached x or y,
            // so each keystroke checks all points again and refits the columns in the same way as
            // points_CollectionChanged.
            checkAllPoints();
            GridViewColumn[] columns = { m_ctrlXHeader, m_ctrlYHeader };

            foreach (GridViewColumn col in columns)
            {
                if (double.IsNaN(col.Width))
                {
                    col.Width = col.ActualWidth;
                }
                col.Width = double.NaN;
            }
        }

        #region dragging code
        /// <summary>
        /// [PREVIEW][DRAG AND DROP]: Raised when the left button as a mouse is pressed.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments.</param>
        private void m_ctrlListView_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Records where the press happened. The move handler compares against this point to
            // decide whether a drag has started and hit-tests it to find the dragged row.
            m_dragStartPoint = e.GetPosition(m_ctrlListView);
        }

        /// <summary>
        /// [PREVIEW][DRAG AND DROP]: Raised when the mouse has moved.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void m_ctrlListView_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // A press inside a TextBox, Button or Image never starts a drag, so text selection and
            // the row buttons keep working.
            if (e.OriginalSource is TextBox)
            {
                return;
            }

            if (e.OriginalSource is Button)
            {
                return;
            }

            if (e.OriginalSource is Image)
            {
                return;
            }
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // A drag starts only after the mouse moves past the system drag threshold on
                // either axis, so a plain click does not move a row.
                if (
                    Math.Abs(m_dragStartPoint.X - e.GetPosition(m_ctrlListView).X) >
                    SystemParameters.MinimumHorizontalDragDistance
                    ||
                    Math.Abs(m_dragStartPoint.Y - e.GetPosition(m_ctrlListView).Y) >
                    SystemParameters.MinimumVerticalDragDistance
                    )
                {
                    object data = getObjectDataFromPoint(m_dragStartPoint);

                    if (data != null)
                    {
                        // Clears the selection so the selected highlight does not compete with the
                        // drop-position highlight.
                        m_ctrlListView.SelectedItem = null;
                        m_dragAndDropAdorner = new CDragAndDropAdorner(createUIClone(data as CCharacteristicGraphPoint), this);
                        AdornerLayer.GetAdornerLayer(this).Add(m_dragAndDropAdorner);
                        // DoDragDrop blocks until the drop ends or is cancelled. The cleanup after
                        // it therefore runs once the drag is finished, whatever its outcome.
                        DragDrop.DoDragDrop(m_ctrlListView, data, DragDropEffects.Move);
                        removeAdorner();
                        removeHoverItem();
                    }
                }
            }
        }

        /// <summary>
        /// Create a graphic representation of the reference point.
        /// </summary>
        /// <param name="a_CharacteristicGraphPoint">The reference point.</param>
        /// <returns>The graphic representation.</returns>
        private UIElement createUIClone(CCharacteristicGraphPoint a_CharacteristicGraphPoint)
        {
            // Create a border
            Border border = new Border()
            {
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.LightGray,
                Margin = new Thickness(15, 10, 0, 0)
            };

            // Create the content for this border.
            StackPanel sp = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                Background = new SolidColorBrush(Color.FromArgb(128, 255, 255, 200)),
            };

            // Create child
            TextBlock tbIndex = new TextBlock() { Text = (a_CharacteristicGraphPoint.indexInCollection).ToString() };
            // The clone shows X and Y with the graph's fixed format strings, so the dragged text
            // matches the axis formatting.
            TextBlock tbX = new TextBlock()
            {
                Text = characteristicLineGraph.xAxeCore.getFixedFormatNumber(a_CharacteristicGraphPoint.x, characteristicLineGraph.fixedXFormatString),
                Margin = new Thickness(6, 0, 0, 0)
            };
            TextBlock tbY = new TextBlock()
            {
                Text = characteristicLineGraph.yAxeCore.getFixedFormatNumber(a_CharacteristicGraphPoint.y, characteristicLineGraph.fixedYFormatString),
                Margin = new Thickness(6, 0, 0, 0)
            };

            // Add child
            sp.Children.Add(tbIndex);
            sp.Children.Add(tbX);
            sp.Children.Add(tbY);

            // Add the stack panel.
            border.Child = sp;

            return border;
        }

        /// <summary>
        /// Get data objects from a point.
        /// </summary>
        /// <param name="a_point">The refernce point.</param>
        /// <returns>The reference object within the point.</returns>
        private object getObjectDataFromPoint(Point a_point)
        {
            // Hit-tests the list at the point and walks up the visual tree to the ListViewItem
            // whose data item is the point. ItemFromContainer returns UnsetValue for anything that
            // is not a container.
            UIElement element = m_ctrlListView.InputHitTest(a_point) as UIElement;

            if (element != null)
            {
                object data = DependencyProperty.UnsetValue;
                while (data == DependencyProperty.UnsetValue)
                {
                    data = m_ctrlListView.ItemContainerGenerator.ItemFromContainer(element);

                    if (data == DependencyProperty.UnsetValue)
                    {
                        element = VisualTreeHelper.GetParent(element) as UIElement;
                    }

                    // Reaching the ListView itself means the hit was outside any row, such as the
                    // header or empty space, so there is nothing to drag or drop onto.
                    if (element == m_ctrlListView)
                    {
                        return null;
                    }
                }

                if (data != DependencyProperty.UnsetValue)
                {
                    return data;
                }
            }

            return null;
        }

        private void m_ctrlListView_Drop(object sender, DragEventArgs e)
        {
            CCharacteristicGraphPoint droppedData = e.Data.GetData(typeof(CCharacteristicGraphPoint)) as CCharacteristicGraphPoint;
            Point point = e.GetPosition(m_ctrlListView);
            CCharacteristicGraphPoint target = getObjectDataFromPoint(point) as CCharacteristicGraphPoint;

            if (target != null)
            {
                // Both indexes are taken from the generated containers. A row without a container,
                // such as a virtualized one, cancels the move.
                DependencyObject targetContainer = m_ctrlListView.ItemContainerGenerator.ContainerFromItem(target);
                DependencyObject droppedContainer = m_ctrlListView.ItemContainerGenerator.ContainerFromItem(droppedData);

                if (targetContainer != null && droppedContainer != null)
                {
                    int targetIndex = m_ctrlListView.ItemContainerGenerator.IndexFromContainer(targetContainer);
                    int droppedIndex = m_ctrlListView.ItemContainerGenerator.IndexFromContainer(droppedContainer);

                    // A drop puts the dragged point just before the target row. When the dragged
                    // point comes from above, RemoveAt shifts the target up by one, so the index
                    // is reduced. For example, dragging index 1 onto index 4 removes at 1 and
                    // inserts at 3, right before the former item 4.
                    if (droppedIndex < targetIndex)
                    {
                        targetIndex--;
                    }

                    // Dropping a row onto itself, or onto the row just below it, leaves the order
                    // unchanged and skips the remove and insert.
                    if (targetIndex != droppedIndex)
                    {
                        characteristicLineGraph.points.RemoveAt(droppedIndex);
                        characteristicLineGraph.points.Insert(targetIndex, droppedData);
                    }
                }
            }
            // Runs even when nothing moved, which also reevaluates errors after a cancelled move.
            checkAllPoints();
        }

        private void removeAdorner()
        {
            if (m_dragAndDropAdorner != null)
            {
                // Uses the same adorner layer it was added to in the mouse-move handler.
                AdornerLayer.GetAdornerLayer(this).Remove(m_dragAndDropAdorner);
                m_dragAndDropAdorner = null;
            }
        }

        private void m_ctrlListView_DragOver(object sender, DragEventArgs e)
        {
            if (m_dragAndDropAdorner != null)
            {
                // The previous highlight is cleared on every DragOver, so at most one pair of rows
                // is highlighted at a time.
                removeHoverItem();
                // The adorner position is relative to this control, matching the adorner layer it
                // was added to.
                m_dragAndDropAdorner.position = e.GetPosition(this);
                CCharacteristicGraphPoint data = getObjectDataFromPoint(e.GetPosition(m_ctrlListView)) as CCharacteristicGraphPoint;

                if (data != null)
                {
                    ListViewItem itemTop = m_ctrlListView.ItemContainerGenerator.ContainerFromItem(data) as ListViewItem;
                    // The gradient puts light blue at the top edge of the hovered row. Together
                    // with the row above, which gets light blue at its bottom edge, this draws a
                    // bar at the gap where the drop will insert.
                    itemTop.Background = new LinearGradientBrush(
                        new GradientStopCollection(
                            new GradientStop[] {
                                new GradientStop(System.Windows.SystemColors.WindowColor, 0.0), 
                                new GradientStop(System.Windows.SystemColors.WindowColor, 0.7), 
                                new GradientStop(Colors.LightBlue, 1.0)
                            }
                        )
                    ) 
                    { 
                        StartPoint = new Point(0.0, 1.0), 
                        EndPoint = new Point(0.0, 0.0) 
                    };
                    // The hovered rows carry a ScaleTransform in Tag. removeHoverItem sets Tag
                    // back to null.
                    itemTop.Tag = new ScaleTransform(1.0, 0.8) { CenterY = itemTop.ActualHeight };
                    m_dragHoverItemTop = itemTop;

                    // Get the item at the bottom if possible.
                    int index = m_ctrlListView.ItemContainerGenerator.IndexFromContainer(itemTop);
                    // The first row has no row above it, so only its top edge is highlighted.
                    if (index > 0)
                    {
                        index--;
                        ListViewItem itemBottom = m_ctrlListView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;

                        itemBottom.Background = new LinearGradientBrush(
                            new GradientStopCollection(
                                new GradientStop[] {
                                new GradientStop(System.Windows.SystemColors.WindowColor, 0.0), 
                                new GradientStop(System.Windows.SystemColors.WindowColor, 0.7), 
                                new GradientStop(Colors.LightBlue, 1.0)
                                }
                            )
                        ) 
                        {
                            StartPoint = new Point(0.0, 0.0), 
                            EndPoint = new Point(0.0, 1.0) 
                        };
                        itemBottom.Tag = new ScaleTransform(1.0, 0.8);
                        m_dragHoverItemBottom = itemBottom;
                    }
                }
            }
        }

        /// <summary>
        /// Remove the hovering item.
        /// </summary>
        private void removeHoverItem()
        {
            if (m_dragHoverItemTop != null)
            {
                // ClearValue removes the local background instead of setting a colour, so the row
                // again takes its background from its style.
                m_dragHoverItemTop.ClearValue(Control.BackgroundProperty);
                m_dragHoverItemTop.Tag = null;
                m_dragHoverItemTop = null;
            }

            if (m_dragHoverItemBottom != null)
            {
                m_dragHoverItemBottom.ClearValue(Control.BackgroundProperty);
                m_dragHoverItemBottom.Tag = null;
                m_dragHoverItemBottom = null;
            }
        }
        #endregion
    }
}
