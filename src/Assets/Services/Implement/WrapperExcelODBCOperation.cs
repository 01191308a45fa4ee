using System;
using System.IO;

namespace Assets.Services.Implement
{
    /// <summary>
    /// Base of the workbook operators: they read the designers' sheets through ODBC with SQL that
    /// names a sheet as a table, e.g. [Item$]. The ODBC driver is named by the environment variable
    /// EXCEL_ODBC_DRIVER, SQLite3 by default: a workbook is then an SQLite file with one table a
    /// sheet, named as the SQL names it (a table "Item$").
    /// </summary>
    public class WrapperExcelODBCOperation
    {
        public string TableName = "[Sheet1$]";
        public string FilePath;

        public static string DriverName
        {
            get { return Environment.GetEnvironmentVariable("EXCEL_ODBC_DRIVER") ?? "SQLite3"; }
        }

        /// <summary>
        /// Dbq names the workbook for the spreadsheet driver, Database for the SQLite one.
        /// </summary>
        public string ConnectionString
        {
            get { return "Driver={" + DriverName + "};Dbq=" + FilePath + ";Database=" + FilePath + ";"; }
        }

        public bool IsODBCReady()
        {
            return File.Exists(FilePath);
        }
    }
}
