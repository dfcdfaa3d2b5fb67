using System;
using System.Windows;
using System.Windows.Controls;

namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// The legend entry of a CXMarkMainGraphPanel: its markers by their legend texts, each with a
    /// button that closes it, and a button that clears them all.
    /// </summary>
    public partial class CXMarksPanelLegendItem : UserControl
    {
        private readonly CXMarkMainGraphPanel m_xMarkMainGraphPanel;

        public CXMarksPanelLegendItem(CXMarkMainGraphPanel a_xMarkMainGraphPanel)
        {
            InitializeComponent();
            m_xMarkMainGraphPanel = a_xMarkMainGraphPanel;
            DataContext = a_xMarkMainGraphPanel;
            // The panel raises this when it gets its host and when the language changes.
            a_xMarkMainGraphPanel.updateLanguageEvent += xMarkMainGraphPanel_updateLanguageEvent;
        }

        private void xMarkMainGraphPanel_updateLanguageEvent(object sender, EventArgs e)
        {
            m_xMarkMainGraphPanel.hostingLanroDor.rm.translateControl(this);
        }

        private void m_ctrlCloseButton_Click(object sender, RoutedEventArgs e)
        {
            m_xMarkMainGraphPanel.closePrimaryXMarker((CXMarker)((FrameworkElement)sender).DataContext);
        }

        private void m_ctrlClearButton_Click(object sender, RoutedEventArgs e)
        {
            m_xMarkMainGraphPanel.clearXMarkers();
        }
    }
}
