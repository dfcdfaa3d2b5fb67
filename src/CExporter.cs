/*
 * Writes the graphs of a chart to a file as XML or CSV, depending on the chosen format. Both
 * formats first build their data in a CTurboDataSet. CSV reuses the one-table layout and then
 * writes that table as text, while XML saves the data set directly, as either one table or one
 * table per graph. Every cell is text made by getValue or getTimeValue, which apply the axis
 * formatting and the chosen decimal mark. Invisible points are skipped, left empty or written as
 * "---", according to invisiblePoints.
 */
using System.Globalization;
using System.IO;
using System;
using System.Collections.Generic;
using IXRIRIO.TurboDataSet;

namespace IXRIRIO.LanroDor
{
    class CExporter
    {
        internal void export( IList<IValueTableGraph> a_Graphs, string a_strFilename, CExportOptions a_exportOptions, IList<CDoubleArray> a_rows, string a_strName )
        {
            // A format outside these five cases writes no file.
            switch( a_exportOptions.fileFormat )
            {
                case TExportFileFormat.XML_ONE_TABLE:
                case TExportFileFormat.XML_MANY_TABLES:
                    exportXML( a_Graphs, a_strFilename, a_exportOptions, a_rows, a_strName );
                    break;

                case TExportFileFormat.CSV_COMMA:
                case TExportFileFormat.CSV_SEMICOLON:
                case TExportFileFormat.CSV_TAB:
                    exportCSV( a_Graphs, a_strFilename, a_exportOptions, a_rows, a_strName );
                    break;
            }
        }

        private void exportCSV( IList<IValueTableGraph> a_Graphs, string a_strFilename, CExportOptions a_exportOptions, IList<CDoubleArray> a_rows, string a_strName )
        {
            var ds = new CTurboDataSet( );

            // CSV uses the one-table XML layout, so the same column names, x-column choice and
            // invisible-point handling apply; a_rows matters only for SINGLE_X_COLUMN.
            exportXMLOneTable( ds, a_Graphs, a_exportOptions, a_rows, a_strName );

            // exportXMLOneTable adds exactly one table, even for an empty graph list, so that
            // table is at index 0.
            CTurboDataTable table = ds.getTable( 0 );

            using( StreamWriter writer = File.CreateText( a_strFilename ) )
            {
                // The first line holds the export name, and the header row of column names follows
                // it.
                writer.WriteLine( a_strName );

                for( int i = 0; i < table.columnCount; i++ )
                {
                    writer.Write( csvIfy( table.getColumnName( i ), a_exportOptions ) );

                    if( i != table.columnCount - 1 )
                        writer.Write( getCSVSeparator( a_exportOptions ) );
                }
                writer.WriteLine( );

                for( int i = 0; i < table.rowCount; i++ )
                {
                    for( int j = 0; j < table.columnCount; j++ )
                    {
                        // getItem takes the column first, then the row. Cells that were never
                        // filled are null and become empty fields, so shorter columns leave runs
                        // of separators.
                        writer.Write( csvIfy( table.getItem( j, i ), a_exportOptions ) );

                        if( j != table.columnCount - 1 )
                            writer.Write( getCSVSeparator( a_exportOptions ) );
                    }

                    writer.WriteLine( );
                }
            }
        }

        /// <summary>
        /// There is no quoting, so the separator is replaced in every cell. With CSV_SEMICOLON,
        /// "a;b" becomes "a_b" and cannot split a row into extra columns. An empty cell gives an
        /// empty field.
        /// </summary>
        private string csvIfy( string a_strValue, CExportOptions a_exportOptions )
        {
            if( a_strValue == null )
                return "";
            return a_strValue.Replace( getCSVSeparator( a_exportOptions ), '_' );
        }

        private char getCSVSeparator( CExportOptions a_exportOptions )
        {
            char c;

            switch( a_exportOptions.fileFormat )
            {
                case TExportFileFormat.CSV_COMMA:
                    c = ','; break;

                case TExportFileFormat.CSV_SEMICOLON:
                    c = ';'; break;

                case TExportFileFormat.CSV_TAB:
                    c = '\t'; break;

                default:
                    // Only the CSV formats have a separator; an XML format reaching this point
                    // throws ArgumentException.
                    throw new ArgumentException( );
            }

            return c;
        }

        private void exportXML( IList<IValueTableGraph> a_Graphs, string a_strFilename, CExportOptions a_exportOptions, IList<CDoubleArray> a_rows, string a_strName )
        {
            var ds = new CTurboDataSet( );

            if( a_exportOptions.fileFormat == TExportFileFormat.XML_ONE_TABLE )
                exportXMLOneTable( ds, a_Graphs, a_exportOptions, a_rows, a_strName );
            else
                exportXMLManyTables( ds, a_Graphs, a_exportOptions, a_strName );

            ds.saveXml( a_strFilename );
        }

        /// <summary>
        /// Builds one table per graph, each with its own x column and y column, and names each
        /// table after its graph. It throws ArgumentException unless XColumns is EACH_X_COLUMN,
        /// which CExportOptions forces for this format. An empty graph list leaves the data set
        /// named but without tables.
        /// </summary>
        private void exportXMLManyTables( CTurboDataSet a_ds, IList<IValueTableGraph> a_Graphs, CExportOptions a_exportOptions, string a_strName )
        {
            a_ds.name = a_strName;

            if( a_exportOptions.XColumns != TExportXColumns.EACH_X_COLUMN )
                throw new ArgumentException( );

            if( a_Graphs.Count == 0 )
                return;

            // The first graph's x axis supplies the name, unit and formatting of the x values for
            // every graph.
            var xAxeCore = ( (CGraph)a_Graphs[ 0 ] ).xAxeCore;

            foreach( CGraph graph in a_Graphs )
            {
                string name = graph.graphName;
                // A graph with an already used name gets underscores prepended until the name is
                // free: a second "Temp" becomes "_Temp" and a third becomes "__Temp".
                while( a_ds.getTable( name ) != null )
                    name = "_" + name;

                CTurboDataTable table = new CTurboDataTable( name );

                string columnName = xAxeCore.axeName;
                // The unit, when present, is appended in brackets, as in "Time[s]".
                if( !string.IsNullOrEmpty( xAxeCore.axeUnit ) )
                    columnName += "[" + xAxeCore.axeUnit + "]";

                table.addColumn( columnName );

                columnName = graph.graphShortName;
                if( !string.IsNullOrEmpty( graph.yAxeCore.axeUnit ) )
                    columnName += "[" + graph.yAxeCore.axeUnit + "]";

                table.addColumn( columnName );

                var valueTableGraph = (IValueTableGraph)graph;

                for( int i = 0; i < valueTableGraph.pointCount; i++ )
                {
                    IValueTablePoint point = valueTableGraph.getPoint( i );

                    // Hidden points are dropped only with NOT_EXPORT. Otherwise they keep their x
                    // value and get "---" with DASHES_Y_VALUE, or an empty y cell in any other
                    // mode.
                    if( point.isVisible || a_exportOptions.invisiblePoints != TExportInvisiblePoints.NOT_EXPORT )
                    {
                        var values = new string[ 2 ];

                        values[ 0 ] = getTimeValue( point.x, xAxeCore, a_exportOptions, graph.fixedXFormatString );

                        if( point.isVisible )
                            values[ 1 ] = getValue( point.y, graph.yAxeCore, a_exportOptions, graph.fixedYFormatString );
                        else
                        {
                            if( a_exportOptions.invisiblePoints == TExportInvisiblePoints.DASHES_Y_VALUE )
                                values[ 1 ] = "---";
                        }

                        table.addRow( values );
                    }
                }

                a_ds.addTable( table );
            }
        }

        /// <summary>
        /// Shared by XML_ONE_TABLE and all CSV formats: the table is named after the export, and
        /// its column layout follows XColumns.
        /// </summary>
        private void exportXMLOneTable( CTurboDataSet a_ds, IList<IValueTableGraph> a_Graphs, CExportOptions a_exportOptions, IList<CDoubleArray> a_rows, string a_strName )
        {
            var table = new CTurboDataTable( a_strName );

            if( a_exportOptions.XColumns == TExportXColumns.SINGLE_X_COLUMN )
                exportXMLOneTableOneXColumn( table, a_Graphs, a_exportOptions, a_rows );
            else
                exportXMLOneTableEachXColumn( table, a_Graphs, a_exportOptions );

            a_ds.addTable( table );
        }

        private void exportXMLOneTableEachXColumn( CTurboDataTable a_table, IList<IValueTableGraph> a_Graphs, CExportOptions a_exportOptions )
        {
            if( a_exportOptions.XColumns != TExportXColumns.EACH_X_COLUMN )
                throw new ArgumentException( );

            if( a_Graphs.Count == 0 )
                return;

            var xAxeCore = ( (CGraph)a_Graphs[ 0 ] ).xAxeCore;

            foreach( CGraph graph in a_Graphs )
            {
                // Each graph gets a pair of columns, x then y. The x column name joins the axis
                // name and the graph's short name, as in "Time_A[s]".
                string columnName = xAxeCore.axeName + "_" + graph.graphShortName;

                if( !string.IsNullOrEmpty( xAxeCore.axeUnit ) )
                    columnName += "[" + xAxeCore.axeUnit + "]";

                // A repeated name gets leading underscores until it is unique, so each graph still
                // adds exactly one pair of columns.
                while( a_table.containsColumn( columnName ) )
                    columnName = "_" + columnName;

                a_table.addColumn( columnName );

                columnName = graph.graphShortName;
                if( !string.IsNullOrEmpty( graph.yAxeCore.axeUnit ) )
                    columnName += "[" + graph.yAxeCore.axeUnit + "]";

                while( a_table.containsColumn( columnName ) )
                    columnName = "_" + columnName;

                a_table.addColumn( columnName );
            }

            // n is the graph's position, so its x and y cells sit in columns 2n and 2n+1, matching
            // the pairs added above.
            int n = 0;

            foreach( IValueTableGraph valueTableGraph in a_Graphs )
            {
                // m counts only exported points, so each graph's values start at the top row and
                // leave no gaps for skipped hidden points.
                int m = 0;

                for( int i = 0; i < valueTableGraph.pointCount; i++ )
                {
                    IValueTablePoint point = valueTableGraph.getPoint( i );

                    if( !point.isVisible && a_exportOptions.invisiblePoints == TExportInvisiblePoints.NOT_EXPORT )
                        continue;

                    // Rows are added on demand, so the table grows to the longest graph. With 3
                    // exported points in graph 0 and 5 in graph 1 there are 5 rows, and graph 0's
                    // cells in the last two rows stay null.
                    if( a_table.rowCount <= m )
                        a_table.addRow( new string[ a_table.columnCount ] );

                    a_table.setItem( n * 2, m, getTimeValue( point.x, xAxeCore, a_exportOptions, valueTableGraph.fixedXFormatString ) );

                    if( point.isVisible )
                        a_table.setItem( n * 2 + 1, m, getValue( point.y, ( (CGraph)valueTableGraph ).yAxeCore, a_exportOptions, valueTableGraph.fixedYFormatString ) );
                    else
                    {
                        if( a_exportOptions.invisiblePoints == TExportInvisiblePoints.DASHES_Y_VALUE )
                            a_table.setItem( n * 2 + 1, m, "---" );
                    }

                    ++m;
                }

                ++n;
            }
        }

        /// <summary>
        /// Builds one shared x column followed by one y column per graph, filled from a_rows rather
        /// than from the graphs' points. Each row has x at index 1 and the y value of graph k at
        /// index k + 2; index 0 is not read. NaN leaves a cell empty, and infinity is handled like
        /// a hidden point.
        /// </summary>
        internal void exportXMLOneTableOneXColumn( CTurboDataTable a_table, IList<IValueTableGraph> a_Graphs, CExportOptions a_exportOptions, IList<CDoubleArray> a_rows )
        {
            if( a_exportOptions.XColumns != TExportXColumns.SINGLE_X_COLUMN )
                throw new ArgumentException( );

            if( a_Graphs.Count == 0 )
                return;

            var xAxeCore = ( (CGraph)a_Graphs[ 0 ] ).xAxeCore;
            string columnName = xAxeCore.axeName;

            if( !string.IsNullOrEmpty( xAxeCore.axeUnit ) )
                columnName += "[" + xAxeCore.axeUnit + "]";

            a_table.addColumn( columnName );

            foreach( CGraph graph in a_Graphs )
            {
                columnName = graph.graphShortName;
                if( !string.IsNullOrEmpty( graph.yAxeCore.axeUnit ) )
                    columnName += "[" + graph.yAxeCore.axeUnit + "]";

                while( a_table.containsColumn( columnName ) )
                    columnName = "_" + columnName;

                a_table.addColumn( columnName );
            }

            foreach( CDoubleArray row in a_rows )
            {
                // The array is one cell shorter than the row because index 0 is skipped: a row of
                // 4 values gives x from row[1] and y cells from row[2] and row[3] for graphs 0 and
                // 1.
                var values = new string[ row.Count - 1 ];

                values[ 0 ] = getTimeValue( row[ 1 ], xAxeCore, a_exportOptions, a_Graphs[ 0 ].fixedXFormatString );

                for( int i = 1; i < values.Length; i++ )
                {
                    double value = row[ i + 1 ];

                    // NaN means the graph has no value at this x, so the cell stays null.
                    if( double.IsNaN( value ) )
                        continue;

                    // Infinity gets "---" with DASHES_Y_VALUE and stays empty otherwise.
                    if( double.IsInfinity( value ) )
                    {
                        if( a_exportOptions.invisiblePoints == TExportInvisiblePoints.DASHES_Y_VALUE )
                            values[ i ] = "---";
                    }
                    else
                        values[ i ] = getValue( value, ( (CGraph)a_Graphs[ i - 1 ] ).yAxeCore, a_exportOptions, ( (CGraph)a_Graphs[ i - 1 ] ).fixedYFormatString );
                }

                // A row whose y cells are all empty, for example all NaN, or all infinity without
                // dashes, is left out even though its x cell is filled.
                bool allEmpty = true;

                for( int i = 1; i < values.Length; i++ )
                    if( !string.IsNullOrEmpty( values[ i ] ) )
                    {
                        allEmpty = false;
                        break;
                    }

                if( !allEmpty )
                    a_table.addRow( values );
            }
        }

        /// <summary>
        /// Formats the value with the axis's fixed format and then forces the chosen decimal mark
        /// by swapping characters: "1.5" becomes "1,5" for COMMA, and "1,5" becomes "1.5"
        /// otherwise.
        /// </summary>
        private string getValue( double a_fValue, CAxeCore a_AxeCore, CExportOptions a_exportOptions, string a_strFixedFormat )
        {
            if( a_exportOptions.decimalSeparator == TExportDecimalSeparator.COMMA )
                return a_AxeCore.getFixedFormatNumber( a_fValue, a_strFixedFormat ).Replace( ".", "," );
            else
                return a_AxeCore.getFixedFormatNumber( a_fValue, a_strFixedFormat ).Replace( ",", "." );
        }

        /// <summary>
        /// Only a time x axis exported as SECONDS bypasses the axis formatting and writes the raw
        /// number with the invariant culture: 12.5 with format "0.00" gives "12.50", or "12,50" for
        /// COMMA. Every other case formats through the axis, like a y value.
        /// </summary>
        private string getTimeValue( double a_fValue, CAxeCore a_AxeCore, CExportOptions a_exportOptions, string a_strFixedXFormat )
        {
            if( a_exportOptions.hasTimeXAxe )
            {
                if( a_exportOptions.timeAxeFormat != TExportTimeAxeFormat.SECONDS )
                    return getValue( a_fValue, a_AxeCore, a_exportOptions, a_strFixedXFormat );
                else
                    if( a_exportOptions.decimalSeparator == TExportDecimalSeparator.COMMA )
                        return a_fValue.ToString( a_strFixedXFormat, CultureInfo.InvariantCulture ).Replace( ".", "," );
                    else
                        return a_fValue.ToString( a_strFixedXFormat, CultureInfo.InvariantCulture );
            }
            else
                return getValue( a_fValue, a_AxeCore, a_exportOptions, a_strFixedXFormat );
        }
    }
}
