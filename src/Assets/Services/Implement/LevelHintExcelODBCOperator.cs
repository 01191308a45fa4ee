/*
 * Reads and rewrites level hint rows in the hint sheet of an Excel workbook through ODBC, one row
 * per LevelHintParams with eight columns. Both methods check IsODBCReady and open a connection
 * from the base's ConnectionString. If opening fails, they log and return ERROR; otherwise they
 * close the connection at the end. Add blanks the existing rows with an UPDATE and then inserts
 * one row per hint. Read selects rows whose LevelID is not -1. That filter also skips the rows Add
 * blanked, because a null LevelID never satisfies the comparison.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using Assets.Services.Interface;
using Assets.Services.Parameter;
using UnityEngine;

#endregion

namespace Assets.Services.Implement
{
    public sealed class LevelHintExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<LevelHintParams>
    {
        /// <summary>
        /// TableName uses the Excel ODBC form of a bracketed sheet name followed by $, and FilePath
        /// points into the Excel folder under Application.dataPath.
        /// </summary>
        public LevelHintExcelODBCOperator()
        {
            TableName = "[hint$]";

            FilePath = Application.dataPath + "/Excel/LevelHint.xls";
        }

        #region IDataDriverOperator<LevelHintParams> members

        /// <summary>
        /// Replaces the sheet's hint rows with inValue. Returns FR_ERROR when ODBC is not ready,
        /// ERROR when the workbook cannot be opened, and SR_SUCCESS after all inserts.
        /// </summary>
        public ReturnResult Add(List<LevelHintParams> inValue)
        {
            #region Open Connection

            if (!IsODBCReady())
            {
                return ReturnResult.FR_ERROR;
            }

            OdbcConnection conn = new OdbcConnection(ConnectionString);

            try
            {
                conn.Open();
            }
            catch (Exception)
            {
                Debug.LogError("Error:open excel file...");
                conn.Close();
                return ReturnResult.ERROR;
            }

            #endregion

            #region empty table

            // Rows are blanked rather than removed: every column of the matched rows is set to
            // null. The WHERE clause leaves rows whose LevelID is -1 as they are. Rows already
            // blank are not matched, because null <> -1 is not true in SQL.
            string setString = LevelHintParams.DatabaseField.Field1_LevelID + "=null, "
                               + LevelHintParams.DatabaseField.Field2_Reusable + "=null, "
                               + LevelHintParams.DatabaseField.Field3_ShowInWiki + "=null, "
                               + LevelHintParams.DatabaseField.Field4_AlwaysShowAtThisLevel + "=null, "
                               + LevelHintParams.DatabaseField.Field5_Title + "=null, "
                               + LevelHintParams.DatabaseField.Field6_Description + "=null, "
                               + LevelHintParams.DatabaseField.Field7_ImageName + "=null, "
                               + LevelHintParams.DatabaseField.Field8_UnlockDescription + "=null ";

            string cmdString = "UPDATE " + TableName + " SET " + setString + " WHERE " +
                               LevelHintParams.DatabaseField.Field1_LevelID + " <> -1";

            OdbcCommand cmd = new OdbcCommand
                              {
                                  CommandText = cmdString,
                                  Connection = conn
                              };

            cmd.ExecuteNonQuery();

            #endregion
            foreach (LevelHintParams item in inValue)
            {
                #region insert table

                // ODBC parameters are positional: each ? is bound in order, so the AddWithValue
                // calls below must follow the sheet's column order, and the @ names play no part
                // in binding.
                cmdString = "INSERT INTO " + TableName + " VALUES (?, ?, ?, ?, ?, ?, ?, ?)";

                cmd.CommandText = cmdString;
                cmd.Connection = conn;

                // The same command object is reused for every row, so the previous row's
                // parameters are removed first.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@LevelID", item.LevelID);
                cmd.Parameters.AddWithValue("@Reusable", item.Reusable);
                cmd.Parameters.AddWithValue("@ShowInWiki", item.ShowInWiki);
                cmd.Parameters.AddWithValue("@AlwaysShowAtThisLevel", item.AlwaysShowAtThisLevel);
                // Null strings are sent as empty strings, so each of the eight placeholders gets a
                // non-null value.
                cmd.Parameters.AddWithValue("@Title", item.Title ?? string.Empty);
                cmd.Parameters.AddWithValue("@Description", item.Description ?? string.Empty);
                cmd.Parameters.AddWithValue("@ImageName", item.ImageName ?? string.Empty);
                cmd.Parameters.AddWithValue("@UnlockDescription", item.UnlockDescription ?? string.Empty);

                cmd.ExecuteNonQuery();

                #endregion
            }

            #region Close Connection

            conn.Close();

            #endregion

            return ReturnResult.SR_SUCCESS;
        }

        /// <summary>
        /// Appends one LevelHintParams per selected row to outValue and uses the same status codes
        /// as Add.
        /// </summary>
        public ReturnResult Read(List<LevelHintParams> outValue)
        {
            #region Open Connection

            if (!IsODBCReady())
            {
                return ReturnResult.FR_ERROR;
            }

            OdbcConnection conn = new OdbcConnection(ConnectionString);

            try
            {
                conn.Open();
            }
            catch (Exception)
            {
                Debug.LogError("Error:open excel file...");
                conn.Close();
                return ReturnResult.ERROR;
            }

            #endregion

            #region select table content

            // This filter excludes both the rows with LevelID -1 and the rows Add blanked, since
            // those have a null LevelID.
            string cmdString = "SELECT * FROM " + TableName + " WHERE " + LevelHintParams.DatabaseField.Field1_LevelID +
                               " <> -1";
            OdbcCommand cmd = new OdbcCommand
                              {
                                  CommandText = cmdString,
                                  Connection = conn
                              };
            // The adapter fills a DataSet whose first table holds the selected rows; columns are
            // then read by field name.
            OdbcDataAdapter adapter = new OdbcDataAdapter(cmd);
            DataSet dataset = new DataSet();
            adapter.Fill(dataset);

            if (dataset.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
                {
                    // The three flags are stored as numbers and become bool through != 0, e.g. 1
                    // gives true and 0 gives false. An empty flag cell arrives as DBNull, which
                    // Convert.ToInt32 rejects with an exception. Text columns use ToString, so an
                    // empty text cell becomes an empty string.
                    LevelHintParams item = new LevelHintParams
                                           {
                                               LevelID =
                                                   Convert.ToInt32(
                                                       dataset.Tables[0].Rows[i][
                                                           LevelHintParams.DatabaseField.Field1_LevelID]),
                                               Reusable =
                                                   Convert.ToInt32(
                                                       dataset.Tables[0].Rows[i][
                                                           LevelHintParams.DatabaseField.Field2_Reusable]) != 0,
                                               ShowInWiki =
                                                   Convert.ToInt32(
                                                       dataset.Tables[0].Rows[i][
                                                           LevelHintParams.DatabaseField.Field3_ShowInWiki]) != 0,
                                               AlwaysShowAtThisLevel =
                                                   Convert.ToInt32(
                                                       dataset.Tables[0].Rows[i][
                                                           LevelHintParams.
                                                               DatabaseField.Field4_AlwaysShowAtThisLevel]) != 0,
                                               Title =
                                                   dataset.Tables[0].Rows[i][
                                                       LevelHintParams.DatabaseField.Field5_Title
                                                       ].ToString(),
                                               Description =
                                                   dataset.Tables[0].Rows[i][
                                                       LevelHintParams.DatabaseField.Field6_Description
                                                       ].ToString(),
                                               ImageName =
                                                   dataset.Tables[0].Rows[i][
                                                       LevelHintParams.DatabaseField.Field7_ImageName
                                                       ].ToString(),
                                               UnlockDescription =
                                                   dataset.Tables[0].Rows[i][
                                                       LevelHintParams.DatabaseField.Field8_UnlockDescription
                                                       ].ToString()
                                           };

                    outValue.Add(item);
                }
            }

            #endregion

            #region Close Connection

            conn.Close();

            #endregion

            return ReturnResult.SR_SUCCESS;
        }

        #endregion
    }
}
