namespace IXRIRIO.LanroDor
{
    /// <summary>
    /// The format of an export file
    /// </summary>
    public enum TExportFileFormat
    {
        /// <summary>
        /// XML with one table for all graphs
        /// </summary>
        XML_ONE_TABLE,

        /// <summary>
        /// XML with one table per graph
        /// </summary>
        XML_MANY_TABLES,

        /// <summary>
        /// CSV separated by commas
        /// </summary>
        CSV_COMMA,

        /// <summary>
        /// CSV separated by semicolons
        /// </summary>
        CSV_SEMICOLON,

        /// <summary>
        /// CSV separated by tabs
        /// </summary>
        CSV_TAB
    };
}
