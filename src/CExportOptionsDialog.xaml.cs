/*
 * Shows the export options window, translated through the given language resource manager, with
 * its controls bound to exportOptions. The binding is set on Loaded, so a caller can replace
 * exportOptions after construction and before showing the window; the export button sets
 * DialogResult to true, which ends ShowDialog.
 */
using System.Windows;
using IXRIRIO.CommonWPFControls;

namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// Interaction with CExportOptionsDialog.xaml
    /// </summary>
    public partial class CExportOptionsDialog : Window
    {
        private CWPFLanguageResourceManager m_rm;

        public CExportOptions exportOptions { get; set; }

        public CExportOptionsDialog( CWPFLanguageResourceManager a_rm )
        {
            InitializeComponent( );
            m_rm = a_rm;
            m_rm.translateControl( this );

            exportOptions = new CExportOptions( );
        }

        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            this.DataContext = exportOptions;
        }

        private void m_ctrlExportButton2_Click( object sender, RoutedEventArgs e )
        {
            this.DialogResult = true;
        }
    }
}
