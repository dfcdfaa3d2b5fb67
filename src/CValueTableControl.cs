/*
 * Shows several graphs' points as one table, one row per distinct x value, and exports that table
 * to a file or a dataset table. Callers hand over graphs through the public refreshRows overload.
 * The private refreshRows merges them into m_rows and rebuilds the grid columns. It runs again
 * when the control becomes visible, when the language changes, when Update is pressed and before
 * each export, so exports always use freshly merged rows. The export options object records facts
 * found during the merge (more than one graph, time x-axis, hidden points) for the export dialog
 * and the exporter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.TurboDataSet;

namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// Logique d'interaction pour CValueTableControl.xaml
    /// </summary>
    public partial class CValueTableControl : UserControl
    {
        /// <summary>
        /// Merged rows, each laid out as [0] row number, [1] x value, [2 + g] y value of graph g;
        /// NaN means the graph has no point at that x, and negative infinity means the point is
        /// invisible.
        /// </summary>
        private IList<CDoubleArray> m_rows;
        private IList<IValueTableGraph> m_Graphs;
        /// <summary>
        /// Loads its strings from LanroDorLanguages.xml; it is also passed to the export dialog and
        /// used for the error caption.
        /// </summary>
        private CWPFLanguageResourceManager m_rm = new CWPFLanguageResourceManager("LanroDorLanguages.xml");
        /// <summary>
        /// Holds settings that persist between exports plus flags that refreshRows updates on every
        /// merge.
        /// </summary>
        private CExportOptions m_exportOptions = new CExportOptions();

        public CValueTableControl()
        {
            InitializeComponent();
			// While the control is hidden the table is not rebuilt; this handler catches up once
			// it becomes visible.
			this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(CValueTableControl_IsVisibleChanged);
            m_rm.translateControl(this);
		}

        public void setLanguage(String a_strLanguage)
        {
            m_rm.setLanguage(a_strLanguage);
            m_rm.translateControl(this);
            // Only a visible table is rebuilt now; a hidden one is rebuilt by the IsVisibleChanged
            // handler when it is shown.
            if (IsVisible)
            {
                refreshRows();
            }
        }

        void CValueTableControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Skips the rebuild until graphs have been supplied through the public refreshRows
            // overload.
            if ((m_Graphs != null) && IsVisible)
            {
                refreshRows();
            }
        }

        public void refreshRows(IList<IValueTableGraph> a_Graphs)
        {
            m_Graphs = a_Graphs;
            refreshRows();
            // These flags are set after the merge, so they describe the graph list just stored.
            m_exportOptions.hasMoreThanOneGraph = a_Graphs.Count > 1;
            if (a_Graphs.Count > 0)
            {
                // The first graph's x-axis is the one used to format and compare x values for all
                // graphs, so it alone decides the time-axis flag.
                m_exportOptions.hasTimeXAxe = ((CGraph)m_Graphs[0]).xAxeCore is CTimeAxeCore;
            }
        }

        public event EventHandler refreshRowsEvent;

        /// <summary>
        /// Merges all graphs with one cursor per graph: each pass takes the smallest current x,
        /// fills the row from every graph whose current point formats to the same x text, and
        /// advances only those cursors. Example: graph A at x 0,1 and graph B at x 1,2 give rows
        /// x=0 (A, NaN), x=1 (A, B), x=2 (NaN, B). Rows come out in ascending x when each graph's
        /// points are ascending. Graphs are cast to CGraph, so the list must hold CGraph instances.
        /// </summary>
        private void refreshRows()
        {
            // Subscribers are notified before the rows are rebuilt, not after.
            if (refreshRowsEvent != null)
            {
                refreshRowsEvent(this, EventArgs.Empty);
            }

            // Reset here so the flag reflects only the merge that follows.
            m_exportOptions.hasInvisiblePoints = false;
            int minCapacity = 0;
            if (m_Graphs != null)
            {
                foreach (IValueTableGraph graph in m_Graphs)
                {
                    minCapacity += graph.pointCount;
                }
            }
            // The total point count is the most rows the merge can produce, so the list never
            // grows past this capacity.
            m_rows = new List<CDoubleArray>(minCapacity);

            if ((m_Graphs == null) || (m_Graphs.Count == 0))
            {
                m_ctrlTimeColumn.Header = "";
                m_ctrlNumberColumn.Header = "";
                return;
            }

            // A cursor of -1 marks a graph that is empty or fully consumed.
            int[] currentIndexes = new int[m_Graphs.Count];
            string[] currentFixedFormatNumbers = new string[m_Graphs.Count];
            int iGraphOffset = 0;
            foreach (IValueTableGraph graph in m_Graphs)
            {
                currentIndexes[iGraphOffset] = -1;
                if (graph.pointCount > 0)
                {
                    IValueTablePoint point = graph.getPoint(0);
                    currentIndexes[iGraphOffset] = 0;
                    currentFixedFormatNumbers[iGraphOffset] = graph.xAxeCore.getFixedFormatNumber(point.x, graph.fixedXFormatString);
                }
                iGraphOffset++;
            }
            while (true)
            {
                bool finished = true;
                for (int i = 0; i < currentIndexes.Length; i++)
                {
                    // The loop ends once every cursor is -1.
                    if (currentIndexes[i] >= 0)
                    {
                        finished = false;
                        break;
                    }
                }
                if (finished)
                {
                    break;
                }

                double[] rowData = new double[m_Graphs.Count + 2];

                double minX = double.PositiveInfinity;
                iGraphOffset = 0;
                for (; iGraphOffset < m_Graphs.Count; iGraphOffset++)
                {
                    if ((currentIndexes[iGraphOffset] >= 0) && (minX > m_Graphs[iGraphOffset].getPoint(currentIndexes[iGraphOffset]).x))
                    {
                        minX = m_Graphs[iGraphOffset].getPoint(currentIndexes[iGraphOffset]).x;
                    }
                }
                // x values are compared as text formatted with the first graph's x format, so
                // points that differ below the displayed precision fall into the same row.
                string minXFormated = ((CGraph)m_Graphs[0]).xAxeCore.getFixedFormatNumber(minX, ((CGraph)m_Graphs[0]).fixedXFormatString);
                rowData[1] = minX;

                iGraphOffset = 0;
                for (; iGraphOffset < m_Graphs.Count; iGraphOffset++)
                {
                    rowData[iGraphOffset+2] = double.NaN;
                    if (currentIndexes[iGraphOffset] >= 0)
                    {
                        IValueTablePoint currentPoint = m_Graphs[iGraphOffset].getPoint(currentIndexes[iGraphOffset]);
                        // A graph whose current point formats differently has a larger x and keeps
                        // its cursor for a later row.
                        if (((CGraph)m_Graphs[0]).xAxeCore.getFixedFormatNumber(currentPoint.x, ((CGraph)m_Graphs[0]).fixedXFormatString) == minXFormated)
                        {
                            if (currentPoint.isVisible)
                            {
                                rowData[iGraphOffset+2] = currentPoint.y;
                            }
                            else
                            {
                                rowData[iGraphOffset+2] = double.NegativeInfinity;
                                m_exportOptions.hasInvisiblePoints = true;
                            }
                            // The cursor moves only when the point was used, which keeps each
                            // point in exactly one pass.
                            currentIndexes[iGraphOffset]++;
                            if (currentIndexes[iGraphOffset] == m_Graphs[iGraphOffset].pointCount)
                            {
                                currentIndexes[iGraphOffset] = -1;
                            }
                        }
                    }
                }

                // A row is dropped when its formatted x and every formatted y match the previous
                // row, since it would look identical in the table.
                bool addRow = true;
                if (m_rows.Count > 0)
                {
                    double[] lastRow = m_rows[m_rows.Count - 1].da;
                    addRow = false;
                    if (((CGraph)m_Graphs[0]).xAxeCore.getFixedFormatNumber(rowData[1], ((CGraph)m_Graphs[0]).fixedXFormatString)
                        != ((CGraph)m_Graphs[0]).xAxeCore.getFixedFormatNumber(lastRow[1], ((CGraph)m_Graphs[0]).fixedXFormatString))
                    {
                        addRow = true;
                    }
                    for (int i = 2; i < lastRow.Length; i++)
                    {
                        if (addRow)
                        {
                            break;
                        }
                        // Each y column is formatted with its own graph's y-axis and format
                        // string, matching how the grid displays it.
                        if (((CGraph)m_Graphs[i - 2]).yAxeCore.getFixedFormatNumber(rowData[i], ((CGraph)m_Graphs[i - 2]).fixedYFormatString)
                            != ((CGraph)m_Graphs[i - 2]).yAxeCore.getFixedFormatNumber(lastRow[i], ((CGraph)m_Graphs[i - 2]).fixedYFormatString))
                        {
                            addRow = true;
                        }
                    }
                }
                if (addRow)
                {
                    m_rows.Add(new CDoubleArray { da = rowData });
                }
                // Set after the Add, so a kept row holds its 1-based position; for a dropped row
                // this write has no effect.
                rowData[0] = m_rows.Count;
            }

            // Columns are rebuilt from scratch because the number and order of graphs may have
            // changed.
            m_ctrlGridView.Columns.Clear();

            Binding numberBinding = new Binding();
            numberBinding.Path = new PropertyPath("[0]");
            m_ctrlNumberColumn.DisplayMemberBinding = numberBinding;
            // The header shows the row count, for example "# (3)" for three rows.
            m_ctrlNumberColumn.Header = "# (" + m_rows.Count + ")";
            m_ctrlGridView.Columns.Add(m_ctrlNumberColumn);

            Binding timeBinding = new Binding();
            timeBinding.Path = new PropertyPath("[1]");
            // The converter receives the axis and format string, so the x column is shown with the
            // same formatting used for merging.
            timeBinding.ConverterParameter = new object[] { ((CGraph)m_Graphs[0]).xAxeCore, ((CGraph)m_Graphs[0]).fixedXFormatString };
            timeBinding.Converter = new CAxeCoreToFixedFormatConverter();
            m_ctrlTimeColumn.DisplayMemberBinding = timeBinding;
            m_ctrlGridView.Columns.Add(m_ctrlTimeColumn);

            string strHeader = ((CGraph)m_Graphs[0]).xAxeCore.axeName;
            if (!string.IsNullOrEmpty(((CGraph)m_Graphs[0]).xAxeCore.axeUnit))
            {
                // Produces headers such as "Time[s]"; no brackets are added when the unit is
                // empty.
                strHeader = strHeader + "[" + ((CGraph)m_Graphs[0]).xAxeCore.axeUnit + "]";
            }
            m_ctrlTimeColumn.Header = strHeader;

            // Starts at 1 and is incremented first, so the first graph binds to element 2 of each
            // row.
            int iIndex = 1;
            foreach (CGraph graph in m_Graphs)
            {
                iIndex++;
                strHeader = graph.graphShortName;
                if (!string.IsNullOrEmpty(graph.yAxeCore.axeUnit))
                {
                    strHeader = strHeader + "[" + graph.yAxeCore.axeUnit + "]";
                }

                Binding valueBinding = new Binding();
                valueBinding.Path = new PropertyPath("[" + iIndex + "]");
                valueBinding.ConverterParameter = new object[] { graph.yAxeCore, graph.fixedYFormatString };
                valueBinding.Converter = new CAxeCoreToFixedFormatConverter();

                GridViewColumn column = new GridViewColumn();
                column.Header = strHeader;
                column.Width = 100;
                column.DisplayMemberBinding = valueBinding;
                m_ctrlGridView.Columns.Add(column);
            }

            m_ctrlListView.ItemsSource = m_rows;
        }

        private void m_ctrlUpdateButton_Click(object sender, RoutedEventArgs e)
        {
            refreshRows();
        }

        private void m_ctrlExportButton_Click(object sender, RoutedEventArgs e)
        {
            CExportOptionsDialog exportOptionsDialog = new CExportOptionsDialog(m_rm);
            exportOptionsDialog.exportOptions = m_exportOptions;
            if (Application.Current != null)
            {
                exportOptionsDialog.Owner = Application.Current.MainWindow;
            }
            // The control switches to the object returned by clone() before the dialog opens, so
            // it no longer holds the instance given to the dialog. It takes the dialog's options
            // only when the dialog is accepted.
            m_exportOptions = m_exportOptions.clone();
            if (exportOptionsDialog.ShowDialog() == true)
            {
                m_exportOptions = exportOptionsDialog.exportOptions;
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                switch (m_exportOptions.fileFormat)
                {
                    case TExportFileFormat.XML_ONE_TABLE:
                    case TExportFileFormat.XML_MANY_TABLES:
                        saveFileDialog.DefaultExt = ".xml";
                        saveFileDialog.Filter = "*.xml|*.xml";
                        break;
                    case TExportFileFormat.CSV_COMMA:
                    case TExportFileFormat.CSV_SEMICOLON:
                    case TExportFileFormat.CSV_TAB:
                        saveFileDialog.DefaultExt = ".csv";
                        saveFileDialog.Filter = "*.csv|*.csv|*.xls|*.xls";
                        break;
                    default:
                        // An unknown file format throws here, outside the try below, so it is not
                        // reported through the message box.
                        throw new Exception();
                }
                if (saveFileDialog.ShowDialog() == true)
                {
                    try
                    {
                        // Rebuilds the rows so the export matches the current graph data.
                        refreshRows();
                        CExporter exporter = new CExporter();
                        string tableName = "";
                        if (((CGraph)m_Graphs[0]).hostingGraphPanel.hostingLanroDor.titleElement is TextBlock)
                        {
                            tableName = (((CGraph)m_Graphs[0]).hostingGraphPanel.hostingLanroDor.titleElement as TextBlock).Text;
                        }
                        else
                        {
                            // Without a TextBlock title, the name joins the short names, for
                            // example "A" and "B" give "A_B" after the trailing underscore is
                            // removed.
                            foreach (CGraph graph in m_Graphs)
                            {
                                tableName = tableName + graph.graphShortName + "_";
                            }
                            if (tableName.EndsWith("_"))
                            {
                                tableName = tableName.Substring(0, tableName.Length - 1);
                            }
                        }

                        // A non-empty comment replaces any title-based or joined name.
                        if (!String.IsNullOrEmpty(((CGraph)m_Graphs[0]).hostingGraphPanel.hostingLanroDor.comment))
                        {
                            tableName = ((CGraph)m_Graphs[0]).hostingGraphPanel.hostingLanroDor.comment;
                        }

                        exporter.export(m_Graphs, saveFileDialog.FileName, m_exportOptions, m_rows, tableName);
                    }
                    catch (Exception ex)
                    {
                        // Any failure during merging or export is shown as a message using the
                        // localized "strError" caption.
                        CMessageBox.Show(ex.Message, m_rm.getString("strError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        public void exportToDatasetTable(CTurboDataTable a_table, CExportOptions a_exportOptions)
        {
            // Rows are rebuilt first, so the table receives current data rather than the last rows
            // shown.
            refreshRows();
            CExporter exporter = new CExporter();
            exporter.exportXMLOneTableOneXColumn(a_table, m_Graphs, a_exportOptions, m_rows);
        }
    }

    /// <summary>
    /// Maps Visible to true and Hidden or Collapsed to false. Going back, true becomes Visible and
    /// false becomes Hidden, never Collapsed. Input of any other type yields null in both
    /// directions.
    /// </summary>
    public class CVisibilityToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Visibility)
            {
                return (Visibility)value == Visibility.Visible;
            }
            return null;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Boolean)
            {
                if ((Boolean)value)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
            return null;
        }
    }
}
