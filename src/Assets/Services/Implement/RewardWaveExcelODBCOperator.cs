/*
 * Reads and writes reward-wave rows in the reward sheet of an Excel workbook through ODBC, keyed
 * by a night ID. Each method checks IsODBCReady, opens its own connection from the inherited
 * ConnectionString, runs its statements and closes the connection. When the check or the open
 * fails, it returns Failure or Error without querying. Add blanks the old row for a key and
 * appends a new one, the keyed Read returns the first match, and the list Read gathers every row
 * except blanked and marker rows.
 */
using System.Data;
using System.Data.Odbc;
using Assets.Services.Interface;
using Assets.Services.Parameter;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Assets.Services.Implement
{
    public sealed class RewardWaveExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<RewardWaveParams>
    {
        public RewardWaveExcelODBCOperator()
        {
            TableName = "[reward$]";
            FilePath = UnityEngine.Application.dataPath + "/Excel/RewardWave.xls";
        }

        /// <summary>
        /// Rows are never removed, so each call leaves the key's old row blanked and appends a
        /// fresh row at the end; Success is returned once both statements run.
        /// </summary>
        public ReturnResult Add(string keyValue, RewardWaveParams inValue)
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

            // Modify field first.
            string strItems = RewardWaveParams.DatabaseField.Field1_NightID + "=null, " +
                              RewardWaveParams.DatabaseField.Field2_ChestCoinNumber + "=null, " +
                              RewardWaveParams.DatabaseField.Field3_ChestLiftEssenceNumber + "=null, " +
                              RewardWaveParams.DatabaseField.Field4_ChestLifeTime + "=null";
            // Every column, the key included, is set to null, so the old row no longer matches the
            // key and the list Read's filter drops it; a key with no row updates nothing.
            var strUpdateString = "UPDATE " + TableName + " SET " + strItems + " WHERE " + RewardWaveParams.DatabaseField.Field1_NightID + " = ?";
            var command = new OdbcCommand();
            command.CommandText = strUpdateString;
            command.Connection = conn;
            // ODBC binds ? placeholders by position, so the name is only a label; a null key is
            // sent as an empty string.
            command.Parameters.AddWithValue("@NightID", keyValue ?? string.Empty);
            command.ExecuteNonQuery();

            // Insert a row.
            strItems = "?, " +
                       inValue.ChestCoinNumber + ", " + 
                       inValue.ChestLiftEssenceNumber + ", " +
                       inValue.ChestLifeTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // Values go to columns by position, so their order must follow the sheet's column
            // order. ChestLifeTime uses the invariant culture so that 2.5 is written as 2.5 and
            // not as 2,5, which would put a fifth value in the list.
            var strInsertString = "INSERT INTO " + TableName + " VALUES (" + strItems + ")";
            command.CommandText = strInsertString;
            command.Connection = conn;
            // The update's key parameter is still on the reused command, so it is cleared before
            // the insert's own placeholder is bound.
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@NightID", keyValue ?? string.Empty);
            command.ExecuteNonQuery();
            
            conn.Close();

            return ReturnResult.Success;
        }

        /// <summary>
        /// Copies the first row whose night ID equals the key into outValue. When nothing matches,
        /// outValue is left unchanged and Success is still returned.
        /// </summary>
        public ReturnResult Read(string keyValue, RewardWaveParams outValue)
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
                CommandText = "SELECT * FROM " + TableName + " WHERE " + RewardWaveParams.DatabaseField.Field1_NightID + " = ?",
                Connection = conn,
            };
            command.Parameters.AddWithValue("@NightID", keyValue ?? string.Empty);

            var dAdapter = new OdbcDataAdapter(command);
            var dSet = new DataSet();
            dAdapter.Fill(dSet);

            for (int i = 0; i < dSet.Tables[0].Rows.Count; i++)
            {
                // The as cast yields null when the cell does not hold text, such as a numeric or
                // empty cell.
                outValue.NightID = dSet.Tables[0].Rows[i][RewardWaveParams.DatabaseField.Field1_NightID] as string;
                outValue.ChestCoinNumber = Convert.ToInt32(dSet.Tables[0].Rows[i][RewardWaveParams.DatabaseField.Field2_ChestCoinNumber]);
                outValue.ChestLiftEssenceNumber = Convert.ToInt32(dSet.Tables[0].Rows[i][RewardWaveParams.DatabaseField.Field3_ChestLiftEssenceNumber]);
                string timeString = dSet.Tables[0].Rows[i][RewardWaveParams.DatabaseField.Field4_ChestLifeTime].ToString();
                outValue.ChestLifeTime = (float)Convert.ToDouble(timeString);

                break;
            }

            conn.Close();

            return ReturnResult.Success;
        }

        /// <summary>
        /// Appends one new RewardWaveParams per row to outValue without clearing it first.
        /// </summary>
        public ReturnResult Read(List<RewardWaveParams> outValue)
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
            // Rows blanked by Add hold a null night ID. Under SQL null rules, null <>
            // 'startstring' is not true, so those rows are skipped along with the 'startstring'
            // row.
            var command = new OdbcCommand
            {
                CommandText = "SELECT * FROM " + TableName + " WHERE " + RewardWaveParams.DatabaseField.Field1_NightID + " <> 'startstring'",
                Connection = conn,
            };

            var dAdapter = new OdbcDataAdapter(command);
            var dSet = new DataSet();
            dAdapter.Fill(dSet);

            for (int i = 0; i < dSet.Tables[0].Rows.Count; i++)
            {
                var param = new RewardWaveParams();

                param.NightID = dSet.Tables[0].Rows[i][RewardWaveParams.DatabaseField.Field1_NightID] as string;
                param.ChestCoinNumber = Convert.ToInt32(dSet.Tables[0].Rows[i][RewardWaveParams.DatabaseField.Field2_ChestCoinNumber]);
                param.ChestLiftEssenceNumber = Convert.ToInt32(dSet.Tables[0].Rows[i][RewardWaveParams.DatabaseField.Field3_ChestLiftEssenceNumber]);
                string timeString = dSet.Tables[0].Rows[i][RewardWaveParams.DatabaseField.Field4_ChestLifeTime].ToString();
                param.ChestLifeTime = (float)Convert.ToDouble(timeString);

                outValue.Add(param);
            }

            conn.Close();

            return ReturnResult.Success;
        }
    }
}
