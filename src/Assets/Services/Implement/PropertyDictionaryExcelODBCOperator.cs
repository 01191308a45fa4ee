/*
 * Loads and saves name-to-ID pairs in an Excel workbook over ODBC, following the same pattern as
 * the mission operator, with TableName and ConnectionString from the WrapperExcelODBCOperation
 * base. Read returns every row except the one whose Name is 'startstring'. Add blanks those same
 * rows and then appends one row per item.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using Assets.Services.Interface;
using Assets.Services.Parameter;
using UnityEngine;

namespace Assets.Services.Implement
{
    public sealed class PropertyDictionaryExcelODBCOperator : WrapperExcelODBCOperation,
        IDataDriverOperator<PropertyDictionaryParams>
    {
        public PropertyDictionaryExcelODBCOperator()
        {
            // Only the workbook path is set here; TableName keeps whatever the base class gives
            // it.
            FilePath = Application.dataPath + "/Excel/TraceID_table.xls";
        }

        #region IDataDriverOperator<PropertyDictionaryParams> Members

        /// <summary>
        /// Appends to outValue; returns ERROR when ODBC is not ready and UNKNOWN when Open throws.
        /// </summary>
        public ReturnResult Read(List<PropertyDictionaryParams> outValue)
        {
            if (!IsODBCReady())
            {
                return ReturnResult.ERROR;
            }

            var odbcConnection = new OdbcConnection(ConnectionString);
            try
            {
                odbcConnection.Open();
            }
            catch (Exception)
            {
                Debug.LogError("Error:open excel file...");
                odbcConnection.Close();
                return ReturnResult.UNKNOWN;
            }

            // The 'startstring' row is skipped here and spared from blanking in Add, so it stays
            // in the sheet across rewrites. Rows nulled by Add also fail the <> test under SQL
            // null rules and are not returned.
            var odbcCommand = new OdbcCommand
                                  {
                                      CommandText =
                                          "SELECT * FROM " + TableName + " WHERE " +
                                          PropertyDictionaryParams.DatabaseField.Field1_Name + " <> 'startstring'",
                                      Connection = odbcConnection
                                  };
            var odbcDataAdapter = new OdbcDataAdapter(odbcCommand);
            var dataSet = new DataSet();
            odbcDataAdapter.Fill(dataSet);

            // 取得工作表数据
            for (var i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                // Name uses 'as string', so an empty or non-text cell becomes null. ID goes
                // through Convert.ToInt32, which throws on an empty cell, and that exception is
                // not caught in this method.
                var regionParams = new PropertyDictionaryParams
                                       {
                                           Name =
                                               dataSet.Tables[0].Rows[i][PropertyDictionaryParams.DatabaseField.Field1_Name] as string,
                                           ID =
                                               Convert.ToInt32(
                                                   dataSet.Tables[0].Rows[i][
                                                       PropertyDictionaryParams.DatabaseField.Field2_ID])
                                       };
                outValue.Add(regionParams);
            }
            odbcConnection.Close();
            return ReturnResult.OK;
        }

        /// <summary>
        /// Replaces the data rather than adding to it, with the same ERROR and UNKNOWN results as
        /// Read; it returns OK after the last insert.
        /// </summary>
        public ReturnResult Add(List<PropertyDictionaryParams> inValue)
        {
            if (!IsODBCReady())
            {
                return ReturnResult.ERROR;
            }

            var odbcConnection = new OdbcConnection(ConnectionString);
            try
            {
                odbcConnection.Open();
            }
            catch (Exception)
            {
                Debug.LogError("Error:open excel file...");
                odbcConnection.Close();
                return ReturnResult.UNKNOWN;
            }

            var updateValue = PropertyDictionaryParams.DatabaseField.Field1_Name + "=null, " +
                              PropertyDictionaryParams.DatabaseField.Field2_ID + "=null ";
            // Existing rows are blanked, not removed, before the new ones are inserted; the
            // 'startstring' row is left as it is.
            var commandText = "UPDATE " + TableName + " SET " + updateValue + " WHERE " +
                              PropertyDictionaryParams.DatabaseField.Field1_Name +
                              " <> 'startstring'";
            var odbcCommand = new OdbcCommand
                                  {
                                      CommandText = commandText,
                                      Connection = odbcConnection
                                  };
            odbcCommand.ExecuteNonQuery();

            foreach (var propertyDictionaryParam in inValue)
            {
                commandText = "INSERT INTO " + TableName + " VALUES (?, ?)";

                // A fresh command per item means parameters never carry over. The two ? markers
                // bind by position, Name first and ID second, so their order must match the
                // sheet's columns.
                odbcCommand = new OdbcCommand
                                  {
                                      CommandText = commandText,
                                      Connection = odbcConnection
                                  };
                odbcCommand.Parameters.AddWithValue("Name", propertyDictionaryParam.Name ?? string.Empty);
                odbcCommand.Parameters.AddWithValue("ID", propertyDictionaryParam.ID);
                odbcCommand.ExecuteNonQuery();
            }
            odbcConnection.Close();
            return ReturnResult.OK;
        }

        #endregion
    }
}
