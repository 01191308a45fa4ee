/*
 * Loads the bill-card rate table from an Excel workbook into a caller-supplied list of
 * ServerBillCardRateParams through ODBC. The constructor fixes the workbook and worksheet. The
 * list-filling Read relies on the inherited readiness check and connection string, selects the
 * whole sheet into a DataSet and turns each row into one object with integer min_number,
 * max_number and rate. Readiness and open failures come back as ReturnResult codes. Errors raised
 * while querying or converting are thrown to the caller.
 */
namespace Assets.Services.Implement
{
    using System;
    using System.Collections.Generic;
    using Assets.Services.Interface;
    using System.Data.Odbc;
    using System.Data;
    using Assets.Services.Parameter;
    using UnityEngine;

    public sealed class ServerBillCardRateExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<ServerBillCardRateParams>
    {
        public ServerBillCardRateExcelODBCOperator()
        {
            // A bracketed name with a trailing $ is how the Excel ODBC driver addresses a whole
            // worksheet, so the workbook must contain a sheet named params.
            TableName = "[params$]";
            // In the editor Application.dataPath is the project's Assets folder, so the workbook
            // is expected at Assets/Excel/config_bill_card_rate.xls there.
            FilePath = Application.dataPath + "/Excel/config_bill_card_rate.xls";
        }
        public ReturnResult Read(int keyValue, ServerBillCardRateParams outValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Read(string keyValue, ServerBillCardRateParams outValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Read(int keyValue, System.Collections.Generic.List<ServerBillCardRateParams> outValueList)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Read(string keyValue, System.Collections.Generic.List<ServerBillCardRateParams> outValueList)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Read(ref ServerBillCardRateParams outValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(int keyValue, ServerBillCardRateParams inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(string keyValue, ServerBillCardRateParams inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(ServerBillCardRateParams inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(int keyValue, System.Collections.Generic.List<ServerBillCardRateParams> inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(string keyValue, System.Collections.Generic.List<ServerBillCardRateParams> inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(System.Collections.Generic.List<ServerBillCardRateParams> inValue)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Appends one entry per sheet row to outValue without clearing it, so entries already in
        /// the list stay in front of the new ones. A sheet with no data rows adds nothing and still
        /// returns OK.
        /// </summary>
        public ReturnResult Read(System.Collections.Generic.List<ServerBillCardRateParams> outValue)
        {
            if (!IsODBCReady()) return ReturnResult.Error_Driver_Operation_Not_Ready;

            // We create connection for excel file.
            OdbcConnection odbccon = new OdbcConnection(ConnectionString);
            try
            {
                odbccon.Open();
            }
            catch (Exception)
            {
                // Any exception from Open is swallowed here: only a log line and the failure code
                // reach the caller, not the exception itself.
                Debug.LogError("Error:open excel file...");
                odbccon.Close();
                return ReturnResult.Error_Driver_Excel_File_Open_Failed;
            }

            // We use Odbc id and dataset to fill in the data row one by one to get the corresponding column.
            OdbcCommand ExcelCommand = new OdbcCommand();
            ExcelCommand.CommandText = "SELECT * FROM " + TableName;
            ExcelCommand.Connection = odbccon;

            OdbcDataAdapter adapter = new OdbcDataAdapter(ExcelCommand);
            DataSet excelDataSet = new DataSet();
            // Fill places the query result in a new table at Tables[0], the only table the loop
            // below reads.
            adapter.Fill(excelDataSet);

            for (int i = 0; i < excelDataSet.Tables[0].Rows.Count; ++i)
            {
                ServerBillCardRateParams param = new ServerBillCardRateParams();
                // If the driver returns a cell as a double, Convert.ToInt32 rounds half to even,
                // so 2.5 gives 2 and 3.5 gives 4. An empty cell arrives as DBNull and throws
                // InvalidCastException, which ends the read.
                param.min_number = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerBillCardRateParams.DatabaseField.Field1_min_number]);
                param.max_number = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerBillCardRateParams.DatabaseField.Field2_max_number]);
                param.rate = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerBillCardRateParams.DatabaseField.Field3_rate]);
                outValue.Add(param);
            }
            odbccon.Close();

            return ReturnResult.OK;
        }
    }
}
