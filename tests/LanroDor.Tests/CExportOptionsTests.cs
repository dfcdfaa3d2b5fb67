/*
 * Checks that CExportOptions keeps its settings consistent by adjusting one property when another
 * is set. A comma decimal separator cannot share a file with comma-separated fields, and one table
 * per graph cannot share a single X column.
 */
using IXRIRIO.LanroDor;
using Xunit;

namespace LanroDor.Tests
{
    public class CExportOptionsTests
    {
        [Fact]
        public void commaSeparatedFileTakesThePointAsDecimalSeparator()
        {
            var options = new CExportOptions { decimalSeparator = TExportDecimalSeparator.COMMA };

            options.fileFormat = TExportFileFormat.CSV_COMMA;

            // Choosing comma-separated fields moves the comma decimal separator back to the point.
            Assert.Equal(TExportDecimalSeparator.POINT, options.decimalSeparator);
        }

        [Fact]
        public void commaDecimalSeparatorTurnsCommaSeparatedFileToSemicolon()
        {
            var options = new CExportOptions { fileFormat = TExportFileFormat.CSV_COMMA };

            options.decimalSeparator = TExportDecimalSeparator.COMMA;

            Assert.Equal(TExportFileFormat.CSV_SEMICOLON, options.fileFormat);
        }

        [Fact]
        public void oneTablePerGraphAndSingleXColumnExcludeEachOther()
        {
            var options = new CExportOptions { XColumns = TExportXColumns.SINGLE_X_COLUMN };

            options.fileFormat = TExportFileFormat.XML_MANY_TABLES;
            Assert.Equal(TExportXColumns.EACH_X_COLUMN, options.XColumns);

            options.XColumns = TExportXColumns.SINGLE_X_COLUMN;
            // Each of the two settings overrides the other: the one set later wins, and the
            // earlier one moves to its compatible value.
            Assert.Equal(TExportFileFormat.XML_ONE_TABLE, options.fileFormat);
        }

        [Fact]
        public void changedGraphCountResetsToEachXColumn()
        {
            var options = new CExportOptions { XColumns = TExportXColumns.SINGLE_X_COLUMN };

            // Setting whether there is more than one graph drops a single X column back to one X
            // column per graph.
            options.hasMoreThanOneGraph = true;

            Assert.Equal(TExportXColumns.EACH_X_COLUMN, options.XColumns);
        }
    }
}
