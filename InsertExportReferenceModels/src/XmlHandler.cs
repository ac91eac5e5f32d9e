using System;
using System.Data;

namespace InsertExportReferenceModels
{
    /// <summary>
    /// Writes tables and data sets as XML with their schema, and reads a table back from such a file, so keys and
    /// column types survive the round trip.
    /// </summary>
    internal class XmlHandler
    {
        internal bool WriteDataTableToXml(string file, DataTable table)
        {
            try
            {
                table.WriteXml(file, XmlWriteMode.WriteSchema);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal bool WriteDataSetToXml(string file, DataSet dataSet)
        {
            try
            {
                dataSet.WriteXml(file, XmlWriteMode.WriteSchema);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Reads the file's rows into the table, keeping its columns and primary key.</summary>
        internal bool ReadXmlToDataTable(string file, ref DataTable table)
        {
            try
            {
                table.ReadXml(file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
