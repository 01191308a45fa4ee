/*
 * Reads the bridge configuration sheet of an Excel workbook over ODBC and turns it into
 * ServerBridgeParams objects, each with an integer bridge_id and unlock_smile. The constructor
 * sets which file and sheet the inherited connection logic points at. The list overload of Read
 * checks readiness, opens the connection, loads the sheet with a SELECT * through an
 * OdbcDataAdapter and copies each row into the caller's list.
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

    public sealed class ServerBridgeExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<ServerBridgeParams>
    {
        public ServerBridgeExcelODBCOperator()
        {
            // The "[params$]" form selects the entire worksheet named params. Renaming that sheet
            // in config_bridge.xls makes the query fail inside Fill.
            TableName = "[params$]";
            // The path is built from Application.dataPath at construction, so it follows wherever
            // Unity places the data folder for the running build.
            FilePath = Application.dataPath + "/Excel/config_bridge.xls";
        }
        public ReturnResult Read(int keyValue, ServerBridgeParams outValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Read(string keyValue, ServerBridgeParams outValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Read(int keyValue, System.Collections.Generic.List<ServerBridgeParams> outValueList)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Read(string keyValue, System.Collections.Generic.List<ServerBridgeParams> outValueList)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Read(ref ServerBridgeParams outValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(int keyValue, ServerBridgeParams inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(string keyValue, ServerBridgeParams inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(ServerBridgeParams inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(int keyValue, System.Collections.Generic.List<ServerBridgeParams> inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(string keyValue, System.Collections.Generic.List<ServerBridgeParams> inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(System.Collections.Generic.List<ServerBridgeParams> inValue)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Returns Error_Driver_Operation_Not_Ready before any connection object exists when the
        /// base check fails. On success, one object is appended per row, in sheet order, after
        /// whatever outValue already held.
        /// </summary>
        public ReturnResult Read(System.Collections.Generic.List<ServerBridgeParams> outValue)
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
                // The open failure is reduced to a log line and a return code, so callers must
                // test the result rather than catch an exception.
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
            // Every column of the sheet is loaded, but only the two columns looked up below are
            // used.
            adapter.Fill(excelDataSet);

            for (int i = 0; i < excelDataSet.Tables[0].Rows.Count; ++i)
            {
                ServerBridgeParams param = new ServerBridgeParams();
                // Each cell goes through Convert.ToInt32: a numeric string such as "12" parses to
                // 12, text like "abc" throws FormatException, and an empty cell (DBNull) throws
                // InvalidCastException.
                param.bridge_id = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerBridgeParams.DatabaseField.Field1_bridge_id]);
                param.unlock_smile = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerBridgeParams.DatabaseField.Field2_unlock_smile]);
                outValue.Add(param);
            }
            odbccon.Close();

            return ReturnResult.OK;
        }
    }
}
