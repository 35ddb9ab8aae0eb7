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
            // Opened rather than tested with File.Exists, which under MONO_IOMAP misses a Windows path that opens.
            try
            {
                using (FileStream file = File.OpenRead(path)) data.ReadXml(file, XmlReadMode.ReadSchema);
            }
            catch (FileNotFoundException) { }
            catch (DirectoryNotFoundException) { }
            DataTable result = data.Tables[table] ?? data.Tables.Add(table);
            foreach (string column in columns)
            {
                if (!result.Columns.Contains(column)) result.Columns.Add(column);
            }
            return result;
        }

        internal static void Save(DataTable table, string cnc)
        {
            using (FileStream file = File.Create(DataSource(cnc))) table.DataSet.WriteXml(file, XmlWriteMode.WriteSchema);
        }

        private static string DataSource(string cnc)
        {
            return (string)new DbConnectionStringBuilder { ConnectionString = cnc }["Data Source"];
        }
    }
}
