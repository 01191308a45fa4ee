/*
 * Loads and saves mission rows in the Tasks worksheet of an Excel workbook over ODBC. The
 * connection string, readiness check and table name come from the WrapperExcelODBCOperation base.
 * Read selects every row whose TaskID is not -1 into a DataSet and converts each row into a
 * MissionSystemParams added to the caller's list. Add rewrites the sheet: it first sets all nine
 * columns to null on those same rows, then appends one row per input item. Both methods return
 * ERROR when ODBC is not ready and UNKNOWN when the connection cannot be opened.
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
    public sealed class MissionSystemExcelODBCOperator : WrapperExcelODBCOperation,
        IDataDriverOperator<MissionSystemParams>
    {
        public MissionSystemExcelODBCOperator()
        {
            // A bracketed name ending in $ is how the Excel ODBC driver addresses a worksheet, so
            // this points at the sheet named Tasks.
            TableName = "[Tasks$]";
            // The workbook path is built from Application.dataPath, so in the editor it is
            // resolved inside the project's Assets folder.
            FilePath = Application.dataPath + "/Excel/config_mission.xls";
        }

        #region IDataDriverOperator<MissionSystemParams> Members

        /// <summary>
        /// Appends to outValue rather than replacing it, so entries already in the list are kept;
        /// if a row fails partway through, the rows converted before it stay in the list even
        /// though UNKNOWN is returned.
        /// </summary>
        public ReturnResult Read(List<MissionSystemParams> outValue)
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
                // Any exception from Open is logged and reported as UNKNOWN, which keeps it apart
                // from ERROR, the result of a failed readiness check.
                Debug.LogError("Error:open excel file...");
                odbcConnection.Close();
                return ReturnResult.UNKNOWN;
            }

            // Only rows whose TaskID is not -1 are selected. Under SQL null comparison, a row
            // whose TaskID was nulled by Add also fails this test, so blanked rows drop out of the
            // result.
            var odbcCommand = new OdbcCommand
                {
                    CommandText =
                        "SELECT * FROM " + TableName + " WHERE " +
                        MissionSystemParams.DatabaseField.Field1_TaskID + " <> -1",
                    Connection = odbcConnection
                };
            var odbcDataAdapter = new OdbcDataAdapter(odbcCommand);
            var dataSet = new DataSet();
            odbcDataAdapter.Fill(dataSet);

            // 取得工作表数据
            try
            {
                // Only the first table of the DataSet is used, which holds the result of the
                // single SELECT.
                for (var i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                {
                    var missionSystemParams = new MissionSystemParams();
                    // Each of these seven columns is converted inside its own try, so the log
                    // names the row index and column, e.g. Error@3#TaskID-column for index 3. The
                    // rethrow then reaches the outer catch, which turns it into UNKNOWN.
                    try
                    {
                        // If the cell arrives as a double, Convert.ToInt32 rounds to the nearest
                        // integer with ties to even, so 2.5 becomes 2; an empty cell (DBNull)
                        // throws.
                        missionSystemParams.TaskID =
                            Convert.ToInt32(dataSet.Tables[0].Rows[i][MissionSystemParams.DatabaseField.
                                Field1_TaskID]);
                    }
                    catch (Exception)
                    {
                        Debug.LogError("Error@" + i + "#" + MissionSystemParams.DatabaseField.Field1_TaskID);
                        throw;
                    }
                    try
                    {
                        missionSystemParams.UnlockLevel =
                            Convert.ToInt32(dataSet.Tables[0].Rows[i][MissionSystemParams.DatabaseField.
                                Field2_UnlockLevel]);
                    }
                    catch (Exception)
                    {
                        Debug.LogError("Error@" + i + "#" + MissionSystemParams.DatabaseField.Field2_UnlockLevel);
                        throw;
                    }
                    try
                    {
                        missionSystemParams.Category =
                            Convert.ToInt32(dataSet.Tables[0].Rows[i][MissionSystemParams.DatabaseField.
                                Field3_TaskCategory]);
                    }
                    catch (Exception)
                    {
                        Debug.LogError("Error@" + i + "#" + MissionSystemParams.DatabaseField.Field3_TaskCategory);
                        throw;
                    }
                    try
                    {
                        // This is a direct string cast, so a numeric or empty cell in this column
                        // throws instead of being converted.
                        missionSystemParams.TaskType =
                            (string)dataSet.Tables[0].Rows[i][MissionSystemParams.DatabaseField.
                                Field4_TaskType];
                    }
                    catch (Exception)
                    {
                        Debug.LogError("Error@" + i + "#" + MissionSystemParams.DatabaseField.Field4_TaskType);
                        throw;
                    }
                    try
                    {
                        missionSystemParams.TaskValue =
                            Convert.ToInt32(dataSet.Tables[0].Rows[i][MissionSystemParams.DatabaseField.
                                Field5_TaskValue]);
                    }
                    catch (Exception)
                    {
                        Debug.LogError("Error@" + i + "#" + MissionSystemParams.DatabaseField.Field5_TaskValue);
                        throw;
                    }
                    try
                    {
                        missionSystemParams.RewardType =
                            Convert.ToInt32(
                                dataSet.Tables[0].Rows[i][MissionSystemParams.DatabaseField.Field6_RewardType]);
                    }
                    catch (Exception)
                    {
                        Debug.LogError("Error@" + i + "#" + MissionSystemParams.DatabaseField.Field6_RewardType);
                        throw;
                    }
                    try
                    {
                        missionSystemParams.RewardValue =
                            Convert.ToInt32(
                                dataSet.Tables[0].Rows[i][MissionSystemParams.DatabaseField.Field7_RewardValue]);
                    }
                    catch (Exception)
                    {
                        Debug.LogError("Error@" + i + "#" + MissionSystemParams.DatabaseField.Field7_RewardValue);
                        throw;
                    }
                    // Description and IconName get no per-column log; a non-string cell here
                    // throws straight to the outer catch and gives UNKNOWN without naming the row.
                    missionSystemParams.Description =
                        (string)dataSet.Tables[0].Rows[i][MissionSystemParams.DatabaseField.
                            Field8_Description];
                    missionSystemParams.IconName =
                        (string)dataSet.Tables[0].Rows[i][MissionSystemParams.DatabaseField.
                            Field9_IconName];

                    outValue.Add(missionSystemParams);
                }
            }
            catch (Exception)
            {
                odbcConnection.Close();
                return ReturnResult.UNKNOWN;
            }

            odbcConnection.Close();
            return ReturnResult.OK;
        }

        /// <summary>
        /// Replaces the sheet's data rather than adding to it: existing rows are blanked first,
        /// then every item of inValue is appended. An empty list therefore leaves only nulled rows
        /// plus any row whose TaskID is -1.
        /// </summary>
        public ReturnResult Add(List<MissionSystemParams> inValue)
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

            var updateValue = MissionSystemParams.DatabaseField.Field1_TaskID + "=null, " +
                              MissionSystemParams.DatabaseField.Field2_UnlockLevel + "=null, " +
                              MissionSystemParams.DatabaseField.Field3_TaskCategory + "=null, " +
                              MissionSystemParams.DatabaseField.Field4_TaskType + "=null, " +
                              MissionSystemParams.DatabaseField.Field5_TaskValue + "=null, " +
                              MissionSystemParams.DatabaseField.Field6_RewardType + "=null, " +
                              MissionSystemParams.DatabaseField.Field7_RewardValue + "=null, " +
                              MissionSystemParams.DatabaseField.Field8_Description + "=null, " +
                              MissionSystemParams.DatabaseField.Field9_IconName + "=null ";
            // Rows are blanked by setting every column to null, not removed; the WHERE clause
            // leaves the TaskID -1 row untouched.
            var commandText = "UPDATE " + TableName + " SET " + updateValue + " WHERE " +
                              MissionSystemParams.DatabaseField.Field1_TaskID +
                              " <> -1";
            var odbcCommand = new OdbcCommand
                {
                    CommandText = commandText,
                    Connection = odbcConnection
                };
            // The blanking runs before any insert, so the newly inserted rows are never hit by
            // this UPDATE.
            odbcCommand.ExecuteNonQuery();

            foreach (var missionSystemParam in inValue)
            {
                // ODBC parameters are positional: the nine ? markers bind in the order of the
                // AddWithValue calls below, so that order must match the sheet's column order, and
                // the names given are not used for binding.
                commandText = "INSERT INTO " + TableName + " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)";

                odbcCommand.CommandText = commandText;
                odbcCommand.Connection = odbcConnection;
                // The same command object is reused for every row, so clearing stops the previous
                // row's nine parameters from stacking onto this one.
                odbcCommand.Parameters.Clear();
                odbcCommand.Parameters.AddWithValue("TaskID", missionSystemParam.TaskID);
                odbcCommand.Parameters.AddWithValue("UnlockLevel", missionSystemParam.UnlockLevel);
                // Category and RewardType are bound as text while the other numbers stay integers;
                // null strings become empty strings so every marker gets a value.
                odbcCommand.Parameters.AddWithValue("Category", missionSystemParam.Category.ToString());
                odbcCommand.Parameters.AddWithValue("TaskType", missionSystemParam.TaskType ?? string.Empty);
                odbcCommand.Parameters.AddWithValue("TaskValue", missionSystemParam.TaskValue);
                odbcCommand.Parameters.AddWithValue("RewardType", missionSystemParam.RewardType.ToString());
                odbcCommand.Parameters.AddWithValue("RewardValue", missionSystemParam.RewardValue);
                odbcCommand.Parameters.AddWithValue("Description", missionSystemParam.Description ?? string.Empty);
                odbcCommand.Parameters.AddWithValue("IconName", missionSystemParam.IconName ?? string.Empty);
                odbcCommand.ExecuteNonQuery();
            }

            odbcConnection.Close();
            return ReturnResult.OK;
        }

        #endregion
    }
}
