/*
 * Shows a legend entry for one CPointLineGraph, held in a read-only dependency property that the
 * constructor sets. Assigning the graph runs a change callback. The callback passes the entry to
 * translateControl on the graph's hosting LanroDor and subscribes to the graph's
 * updateLanguageEvent, which repeats that call each time it fires.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace IXRIRIO.LanroDor
{
/// <summary>
/// Interaction logic for CPointLineGraphSimpleLegendItem.xaml
/// </summary>
public partial class CPointLineGraphSimpleLegendItem : UserControl
{
    public static readonly DependencyProperty pointLineGraphProperty;
    private static readonly DependencyPropertyKey pointLineGraphPropertyKey;

    static CPointLineGraphSimpleLegendItem()
    {
       pointLineGraphPropertyKey =
    DependencyProperty.RegisterReadOnly("pointLineGraph",
       typeof(CPointLineGraph), typeof(CPointLineGraphSimpleLegendItem),
    new FrameworkPropertyMetadata((CPointLineGraph)null,
        FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(pointLineGraphChanged)));
    pointLineGraphProperty = pointLineGraphPropertyKey.DependencyProperty;
    }

    private static void pointLineGraphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((CPointLineGraphSimpleLegendItem)d).onPointLineGraphChanged(e.OldValue as CPointLineGraph);
    }

    /// <summary>
    /// Detaching from the previous graph first keeps it from calling into this entry after the
    /// swap.
    /// </summary>
    protected virtual void onPointLineGraphChanged(CPointLineGraph a_oldGraph)
    {
        if (a_oldGraph != null)
        {
            a_oldGraph.updateLanguageEvent -= new EventHandler(pointLineGraph_updateLanguageEvent);
        }
        // Reaches through the new graph's hostingGraphPanel and hostingLanroDor, so both must
        // already be set when the graph is assigned.
        pointLineGraph.hostingGraphPanel.hostingLanroDor.rm.translateControl(this);
        pointLineGraph.updateLanguageEvent += new EventHandler(pointLineGraph_updateLanguageEvent);
    }

    private void pointLineGraph_updateLanguageEvent(object sender, EventArgs e)
    {
        pointLineGraph.hostingGraphPanel.hostingLanroDor.rm.translateControl(this);
    }

    public CPointLineGraph pointLineGraph 
    {
        get { return (CPointLineGraph)GetValue(pointLineGraphProperty); }
    }

    public CPointLineGraphSimpleLegendItem(CPointLineGraph a_pointLineGraph)
    {
        InitializeComponent();
        // This runs after InitializeComponent, so the XAML children exist when the callback runs.
        // Passing null matches the default, so no callback runs and nothing is subscribed.
        this.SetValue(CPointLineGraphSimpleLegendItem.pointLineGraphPropertyKey, a_pointLineGraph);
    }
}
}
