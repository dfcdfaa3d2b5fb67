// Stand-in for the maker's TurboDataSet (part of CommonWPFControls, not available): a set of tables
// of strings, stored in and written as XML by System.Data's DataSet.
using System.Collections.Generic;
using System.Data;

namespace IXRIRIO.TurboDataSet
{
    /// <summary>
    /// A named set of tables that can be saved as XML.
    /// </summary>
    public class CTurboDataSet
    {
        private readonly DataSet m_dataSet = new DataSet();
        private readonly List<CTurboDataTable> m_tables = new List<CTurboDataTable>();

        public string name
        {
            get
            {
                return m_dataSet.DataSetName;
            }
            // DataSet refuses an empty name: the set then keeps its default name, as an unnamed
            // table gets one when it is added.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    m_dataSet.DataSetName = value;
                }
            }
        }

        public CTurboDataTable getTable(int a_iIndex)
        {
            return m_tables[a_iIndex];
        }

        /// <summary>
        /// The table of that name; null when the set has none.
        /// </summary>
        public CTurboDataTable getTable(string a_strName)
        {
            return m_tables.Find(table => table.dataTable.TableName == a_strName);
        }

        public void addTable(CTurboDataTable a_table)
        {
            m_dataSet.Tables.Add(a_table.dataTable);
            m_tables.Add(a_table);
        }

        public void saveXml(string a_strPath)
        {
            m_dataSet.WriteXml(a_strPath);
        }
    }

    /// <summary>
    /// A named table of string cells; an empty cell reads as null.
    /// </summary>
    public class CTurboDataTable
    {
        internal readonly DataTable dataTable;

        public CTurboDataTable(string a_strName)
        {
            dataTable = new DataTable(a_strName);
        }

        public int columnCount
        {
            get
            {
                return dataTable.Columns.Count;
            }
        }

        public int rowCount
        {
            get
            {
                return dataTable.Rows.Count;
            }
        }

        public void addColumn(string a_strName)
        {
            dataTable.Columns.Add(a_strName, typeof(string));
        }

        public bool containsColumn(string a_strName)
        {
            return dataTable.Columns.Contains(a_strName);
        }

        public string getColumnName(int a_iColumn)
        {
            return dataTable.Columns[a_iColumn].ColumnName;
        }

        /// <summary>
        /// Adds a row of the given cells; a null cell stays empty.
        /// </summary>
        public void addRow(string[] a_values)
        {
            dataTable.Rows.Add(a_values);
        }

        public void setItem(int a_iColumn, int a_iRow, string a_strValue)
        {
            dataTable.Rows[a_iRow][a_iColumn] = a_strValue;
        }

        public string getItem(int a_iColumn, int a_iRow)
        {
            object value = dataTable.Rows[a_iRow][a_iColumn];
            return value == System.DBNull.Value ? null : (string)value;
        }
    }
}
