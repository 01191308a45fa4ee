/*
 * Fills a list of ServerConfigParameterParams from the params worksheet of config_parameter.xls
 * using ODBC. The constructor supplies the file path and sheet name for the inherited readiness
 * check and connection string. Read opens a connection, pulls the sheet into a DataSet and, for
 * every row, converts nine columns to int: life limit, green-gem revive costs, campaign kill
 * count, card duration, extra green gem start and end times, and base and max durations. Each row
 * becomes one appended object. Only readiness and open problems are reported through ReturnResult;
 * conversion errors surface as exceptions.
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

    public sealed class ServerConfigParameterExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<ServerConfigParameterParams>
    {
        public ServerConfigParameterExcelODBCOperator()
        {
            // Sheet selector in Excel ODBC syntax, a worksheet name followed by $ inside brackets.
            // It is concatenated into the SELECT statement as is.
            TableName = "[params$]";
            // config_parameter.xls is looked up in the Excel folder under Application.dataPath,
            // the Assets folder when running in the editor.
            FilePath = Application.dataPath + "/Excel/config_parameter.xls";
        }
        public ReturnResult Read(int keyValue, ServerConfigParameterParams outValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Read(string keyValue, ServerConfigParameterParams outValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Read(int keyValue, System.Collections.Generic.List<ServerConfigParameterParams> outValueList)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Read(string keyValue, System.Collections.Generic.List<ServerConfigParameterParams> outValueList)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Read(ref ServerConfigParameterParams outValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(int keyValue, ServerConfigParameterParams inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(string keyValue, ServerConfigParameterParams inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(ServerConfigParameterParams inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(int keyValue, System.Collections.Generic.List<ServerConfigParameterParams> inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(string keyValue, System.Collections.Generic.List<ServerConfigParameterParams> inValue)
        {
            throw new System.NotImplementedException();
        }

        public ReturnResult Add(System.Collections.Generic.List<ServerConfigParameterParams> inValue)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Every row of the sheet produces its own object, so a sheet with three data rows adds
        /// three entries to outValue. Existing entries are kept, and an empty sheet leaves the list
        /// unchanged while still returning OK.
        /// </summary>
        public ReturnResult Read(System.Collections.Generic.List<ServerConfigParameterParams> outValue)
        {
            // The readiness test comes first, so a not-ready operator never builds a connection
            // from ConnectionString.
            if (!IsODBCReady()) return ReturnResult.Error_Driver_Operation_Not_Ready;

            // We create connection for excel file.
            OdbcConnection odbccon = new OdbcConnection(ConnectionString);
            try
            {
                odbccon.Open();
            }
            catch (Exception)
            {
                // A failed Open logs, closes and returns Error_Driver_Excel_File_Open_Failed; the
                // exception details are dropped.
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
            // After Fill the result sits in Tables[0], and the loop bounds come from that table's
            // row count.
            adapter.Fill(excelDataSet);

            for (int i = 0; i < excelDataSet.Tables[0].Rows.Count; ++i)
            {
                ServerConfigParameterParams param = new ServerConfigParameterParams();
                // All nine fields use the same conversion. A numeric cell read as 1.5 becomes 2
                // because Convert.ToInt32 rounds half to even, and a blank cell in any of the nine
                // columns throws InvalidCastException and aborts the whole read.
                param.max_life = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerConfigParameterParams.DatabaseField.Field1_max_life]);
                param.revive_base_green_gem = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerConfigParameterParams.DatabaseField.Field2_revive_base_green_gem]);
                param.revive_increase_green_gem = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerConfigParameterParams.DatabaseField.Field3_revive_increase_green_gem]);
                param.campaign_kill_number = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerConfigParameterParams.DatabaseField.Field4_campaign_kill_number]);
                param.last_card_duration = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerConfigParameterParams.DatabaseField.Field5_last_card_duration]);
                param.extra_green_gems_start_time = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerConfigParameterParams.DatabaseField.Field6_extra_green_gems_start_time]);
                param.extra_green_gems_end_time = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerConfigParameterParams.DatabaseField.Field7_extra_green_gems_end_time]);
                param.base_duration = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerConfigParameterParams.DatabaseField.Field8_base_duration]);
                param.max_duration = Convert.ToInt32(excelDataSet.Tables[0].Rows[i][ServerConfigParameterParams.DatabaseField.Field9_max_duration]);
                // The object is appended only after all nine columns converted, so a failing row
                // never adds a partly filled entry.
                outValue.Add(param);
            }
            // Reached only when every row converted; the connection is closed before OK is
            // returned.
            odbccon.Close();

            return ReturnResult.OK;
        }
    }
}
