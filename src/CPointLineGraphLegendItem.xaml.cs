/*
 * Legend entry bound to one CPointLineGraph. It fills its point-style and dash-style choices,
 * keeps its text translated through the graph's host whenever the graph raises
 * updateLanguageEvent, and applies colors picked in the foreground picker to the graph.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// Interaction logic for CPointLineGraphLegendItem.xaml
    /// </summary>
    public partial class CPointLineGraphLegendItem : UserControl
    {
        /// <summary>
        /// Changing this property invalidates rendering and calls pointLineGraphChanged, which
        /// moves the language subscription from the old graph to the new one.
        /// </summary>
        public static readonly DependencyProperty pointLineGraphProperty = DependencyProperty.Register("pointLineGraph", typeof(CPointLineGraph), typeof(CPointLineGraphLegendItem),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, pointLineGraphChanged));

        /// <summary>
        /// Plain bool flag that defaults to false and has no change callback.
        /// </summary>
        public static readonly DependencyProperty isAlwaysExpandedProperty = DependencyProperty.Register("isAlwaysExpanded", typeof(bool), typeof (CPointLineGraphLegendItem),
            new FrameworkPropertyMetadata(false));

        public CPointLineGraphLegendItem()
        {
            init();
        }

        private void init()
        {
            // InitializeComponent creates the combo boxes, so it must run before they are filled.
            // The items appear in the order they are added.
            InitializeComponent();
            m_ctrlDrawPointStyleComboBox.Items.Add(TDrawPointStyles.None);
            m_ctrlDrawPointStyleComboBox.Items.Add(TDrawPointStyles.Cross);
            m_ctrlDrawPointStyleComboBox.Items.Add(TDrawPointStyles.Circle);
            m_ctrlDrawPointStyleComboBox.Items.Add(TDrawPointStyles.FilledCircle);
            m_ctrlDrawPointStyleComboBox.Items.Add(TDrawPointStyles.Square);
            m_ctrlDrawPointStyleComboBox.Items.Add(TDrawPointStyles.FilledSquare);
            m_ctrlDrawPointStyleComboBox.Items.Add(TDrawPointStyles.Triangle);
            m_ctrlDrawPointStyleComboBox.Items.Add(TDrawPointStyles.FilledTriangle);
            m_ctrlDrawPointStyleComboBox.Items.Add(TDrawPointStyles.DoubleTriangle);
            m_ctrlDrawPointStyleComboBox.Items.Add(TDrawPointStyles.FilledDoubleTriangle);
            m_ctrlDashStyleComboBox.Items.Add(TDashStyle.Solid);
            m_ctrlDashStyleComboBox.Items.Add(TDashStyle.Dash);
            m_ctrlDashStyleComboBox.Items.Add(TDashStyle.Dot);
            m_ctrlDashStyleComboBox.Items.Add(TDashStyle.DashDot);
        }

        public CPointLineGraphLegendItem(CPointLineGraph a_pointLineGraph)
        {
            init();
            // Setting a graph other than null fires the change callback, which translates this
            // control and subscribes it right away.
            pointLineGraph = a_pointLineGraph;
        }

        private static void pointLineGraphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CPointLineGraphLegendItem)d).onPointLineGraphChanged(e.OldValue as CPointLineGraph);
        }

        protected virtual void onPointLineGraphChanged(CPointLineGraph a_oldGraph)
        {
            // Removing a new EventHandler built for the same method and instance detaches the
            // earlier subscription. Without this step, the old graph would keep retranslating this
            // control.
            if (a_oldGraph != null)
            {
                a_oldGraph.updateLanguageEvent -= new EventHandler(pointLineGraph_updateLanguageEvent);
            }

            // This chain is dereferenced directly, so the new graph must already belong to a panel
            // whose host is set.
            pointLineGraph.hostingGraphPanel.hostingLanroDor.rm.translateControl(this);
            pointLineGraph.updateLanguageEvent += new EventHandler(pointLineGraph_updateLanguageEvent);
        }

        void pointLineGraph_updateLanguageEvent(object sender, EventArgs e)
        {
            pointLineGraph.hostingGraphPanel.hostingLanroDor.rm.translateControl(this);
        }

        public CPointLineGraph pointLineGraph
        {
            get
            {
                return (CPointLineGraph)GetValue(pointLineGraphProperty);
            }
            set
            {
                SetValue(pointLineGraphProperty, value);
            }
        }

        public bool isAlwaysExpanded
        {
            get
            {
                return (bool)GetValue(isAlwaysExpandedProperty);
            }
            set
            {
                SetValue(isAlwaysExpandedProperty, value);
            }
        }


        private void m_ctrlForegroundColorPicker_colorChangedEvent(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            // The brush is frozen before being handed to the graph, so it cannot be changed
            // afterwards.
            Brush brush = new System.Windows.Media.SolidColorBrush(m_ctrlForegroundColorPicker.SelectedColor);
            brush.Freeze();
            pointLineGraph.foreground = brush;
        }
    }
}
