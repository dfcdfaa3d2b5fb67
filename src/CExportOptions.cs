/*
 * Holds the choices for exporting graph data and keeps them consistent with each other: several
 * setters adjust a related option when a combination cannot be exported, such as a comma decimal
 * mark inside comma-separated CSV. Each setter acts only when the value really changes and then
 * raises PropertyChanged for that property, and an adjusted option raises its own event as well.
 * The dialog binds its controls to an instance, and the exporter reads fileFormat, XColumns,
 * decimalSeparator, invisiblePoints, hasTimeXAxe and timeAxeFormat to decide how to write.
 */
using System.ComponentModel;

namespace IXRIRIO.LanroDor
{
    public class CExportOptions : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        public bool hasTimeXAxe
        {
            get { return m_bHasTimeXAxe; }
            set
            {
                if( m_bHasTimeXAxe != value )
                {
                    m_bHasTimeXAxe = value;
                    onPropertyChanged( "hasTimeXAxe" );
                }
            }
        }

        public bool hasMoreThanOneGraph
        {
            get { return m_bHasMoreThanOneGraph; }
            set
            {
                if( m_bHasMoreThanOneGraph != value )
                {
                    m_bHasMoreThanOneGraph = value;
                    onPropertyChanged( "hasMoreThanOneGraph" );

                    // Changing the graph count in either direction resets the layout to one x
                    // column per graph, a layout that every format accepts.
                    XColumns = TExportXColumns.EACH_X_COLUMN;
                }
            }
        }

        public bool hasInvisiblePoints
        {
            get { return m_bHasInvisiblePoints; }
            set
            {
                if( m_bHasInvisiblePoints != value )
                {
                    m_bHasInvisiblePoints = value;
                    onPropertyChanged( "hasInvisiblePoints" );
                }
            }
        }

        public TExportFileFormat fileFormat
        {
            get { return m_fileFormat; }
            set
            {
                if( m_fileFormat != value )
                {
                    m_fileFormat = value;
                    onPropertyChanged( "fileFormat" );

                    // XML_MANY_TABLES writes one table per graph, and the exporter rejects any
                    // other XColumns for it, so selecting it forces EACH_X_COLUMN.
                    if( fileFormat == TExportFileFormat.XML_MANY_TABLES )
                        XColumns = TExportXColumns.EACH_X_COLUMN;

                    // A comma-separated file cannot also use a comma as its decimal mark, so this
                    // format forces POINT.
                    if( fileFormat == TExportFileFormat.CSV_COMMA )
                        decimalSeparator = TExportDecimalSeparator.POINT;
                }
            }
        }

        public TExportDecimalSeparator decimalSeparator
        {
            get { return m_exportDecimalSeparator; }
            set
            {
                if( m_exportDecimalSeparator != value )
                {
                    m_exportDecimalSeparator = value;
                    onPropertyChanged( "decimalSeparator" );

                    // The reverse case: choosing COMMA while CSV_COMMA is selected moves the
                    // format to CSV_SEMICOLON, so a value such as 1,5 stays inside one field.
                    if( decimalSeparator == TExportDecimalSeparator.COMMA && fileFormat == TExportFileFormat.CSV_COMMA )
                        fileFormat = TExportFileFormat.CSV_SEMICOLON;
                }
            }
        }

        public TExportXColumns XColumns
        {
            get { return m_XColumns; }
            set
            {
                if( m_XColumns != value )
                {
                    m_XColumns = value;
                    onPropertyChanged( "XColumns" );

                    // A single shared x column cannot be written as separate tables, so
                    // XML_MANY_TABLES falls back to XML_ONE_TABLE instead of the choice being
                    // refused.
                    if( XColumns == TExportXColumns.SINGLE_X_COLUMN && fileFormat == TExportFileFormat.XML_MANY_TABLES )
                        fileFormat = TExportFileFormat.XML_ONE_TABLE;
                }
            }
        }

        /// <summary>
        /// EACH_X_COLUMN as the default matches the layout that every format accepts.
        /// </summary>
        private TExportXColumns m_XColumns = TExportXColumns.EACH_X_COLUMN;

        private void onPropertyChanged( string a_strPropertyName )
        {
            if( PropertyChanged != null )
                PropertyChanged( this, new PropertyChangedEventArgs( a_strPropertyName ) );
        }

        public TExportInvisiblePoints invisiblePoints
        {
            get { return m_invisiblePoints; }
            set
            {
                if( m_invisiblePoints != value )
                {
                    m_invisiblePoints = value;
                    onPropertyChanged( "invisiblePoints" );
                }
            }
        }

        public TExportTimeAxeFormat timeAxeFormat
        {
            get { return m_timeAxeFormat; }
            set
            {
                if( m_timeAxeFormat != value )
                {
                    m_timeAxeFormat = value;
                    onPropertyChanged( "timeAxeFormat" );
                }
            }
        }

        #endregion

        #region Attributes

        /// <summary>
        /// SECONDS is the default, and in that mode the exporter writes a time x axis as plain
        /// numbers.
        /// </summary>
        private TExportTimeAxeFormat m_timeAxeFormat = TExportTimeAxeFormat.SECONDS;
        private bool m_bHasTimeXAxe;
        private bool m_bHasMoreThanOneGraph;
        private bool m_bHasInvisiblePoints;
        private TExportFileFormat m_fileFormat;
        private TExportDecimalSeparator m_exportDecimalSeparator;
        private TExportInvisiblePoints m_invisiblePoints;

        #endregion

        /// <summary>
        /// The copy goes through the setters, so each assignment may trigger the adjustments above.
        /// XColumns is assigned last, so the reset caused by hasMoreThanOneGraph cannot overwrite
        /// the copied value. For a source that already satisfies the same rules, the copy ends with
        /// the same values.
        /// </summary>
        internal CExportOptions clone( )
        {
            return new CExportOptions( )
            {
                decimalSeparator = this.decimalSeparator,
                fileFormat = this.fileFormat,
                hasInvisiblePoints = this.hasInvisiblePoints,
                hasMoreThanOneGraph = this.hasMoreThanOneGraph,
                hasTimeXAxe = this.hasTimeXAxe,
                invisiblePoints = this.invisiblePoints,
                timeAxeFormat = this.timeAxeFormat,
                XColumns = this.XColumns,
            };
        }
    }
}
