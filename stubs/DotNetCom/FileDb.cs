// Part of the DotNetCom stand-in: the local file database that replaces the component's OLE DB
// tables. The connection text's Data Source names the file; its tables are kept there as DataSet XML.
using System.Data;
using System.Data.Common;
using System.IO;

namespace DotNetCom
{
    internal static class FileDb
    {
        internal static DataTable Open(string cnc, string table, params string[] columns)
        {
            DataSet data = new DataSet("FileDb");
            string path = DataSource(cnc);
            if (File.Exists(path))
            {
                data.ReadXml(path, XmlReadMode.ReadSchema);
            }
            DataTable result = data.Tables[table] ?? data.Tables.Add(table);
            foreach (string column in columns)
            {
                if (!result.Columns.Contains(column)) result.Columns.Add(column);
            }
            return result;
        }

        internal static void Save(DataTable table, string cnc)
        {
            table.DataSet.WriteXml(DataSource(cnc), XmlWriteMode.WriteSchema);
        }

        private static string DataSource(string cnc)
        {
            return (string)new DbConnectionStringBuilder { ConnectionString = cnc }["Data Source"];
        }
    }
}
