/*
 * Loads two revival cost values from the first row of the RevivalCost sheet of an Excel workbook
 * through ODBC, and writing is a no-op. ReadRecords needs the inherited IsODBCReady check to pass
 * before it opens a connection from ConnectionString and fills a DataSet with a single SELECT.
 */
using System;
using System.Data;
using System.Data.Odbc;
using Assets.Services.Interface;
using Assets.Services.Parameter;
using UnityEngine;

namespace Assets.Services.Implement
{
    public sealed class RevivalCostExcelODBCOperator : WrapperExcelODBCOperation, IRevivalCost
    {
        public RevivalCostExcelODBCOperator()
        {
            // Excel sheets are addressed in ODBC queries as [SheetName$].
            TableName = "[RevivalCost$]";
            FilePath = Application.dataPath + "/Excel/RevivalCost.xls";
        }

        /// <summary>
        /// Replaces listParams with a new instance filled from the first row only, ignoring any
        /// further rows; an empty sheet makes Rows[0] throw. Returns Failure before touching the
        /// file, or Error if the open fails.
        /// </summary>
        public ReturnResult ReadRecords(ref RevivalCostParams listParams)
        {
            if (IsODBCReady() == false)
            {
                return ReturnResult.Failure;
            }

            var conn = new OdbcConnection(ConnectionString);
            try
            {
                conn.Open();
            }
            catch (Exception)
            {
                Debug.LogError("Error:open excel file...");
                conn.Close();
                return ReturnResult.Error;
            }
            var command = new OdbcCommand
            {
                CommandText = "SELECT * FROM " + TableName,
                Connection = conn,
            };

            var dAdapter = new OdbcDataAdapter(command);
            var dSet = new DataSet();
            dAdapter.Fill(dSet);

            listParams = new RevivalCostParams();
            listParams.revivalA = Convert.ToInt32(dSet.Tables[0].Rows[0][RevivalCostParams.ExcelField.Field1_RevivalA]);
            listParams.revivalB = Convert.ToInt32(dSet.Tables[0].Rows[0][RevivalCostParams.ExcelField.Field2_RevivalB]);
   
            conn.Close();

            return ReturnResult.Success;
        }

        /// <summary>
        /// Writes nothing and reports Success for any input.
        /// </summary>
        public ReturnResult AddRecords(ref RevivalCostParams listParams)
        {
            return ReturnResult.Success;
        }
    }
}
