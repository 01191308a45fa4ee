/*
 * Saves and loads score tuning values from the first sheet of Hunt_Score.xls through ODBC, one
 * ScoreDataParams per row of eighteen columns. Both methods check IsODBCReady, open a connection
 * from the inherited ConnectionString and close it at the end. They return Failure or Error
 * without querying when the check or the open fails. Add blanks the existing rows and appends the
 * given list, and Read skips blanked rows and rows whose tripleKill is -1. A Read after an Add
 * therefore returns the added items, except any whose tripleKill is -1.
 */
using System.Data;
using System.Data.Odbc;
using Assets.Services.Interface;
using Assets.Services.Parameter;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Assets.Services.Implement
{
    public sealed class ScoreDataExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<ScoreDataParams>
    {
        public ScoreDataExcelODBCOperator()
        {
            TableName = "[Sheet1$]";
            FilePath = Application.dataPath + "/Excel/Hunt_Score.xls";
        }

        /// <summary>
        /// Replaces the sheet's contents with inValue. Existing rows are blanked rather than
        /// removed, so the sheet gains rows with each call. An empty list leaves only blanked rows
        /// and still returns Success; a null list throws in the loop after the blanking has already
        /// run.
        /// </summary>
        public ReturnResult Add(List<ScoreDataParams> inValue)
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
            string strCreateString = ScoreDataParams.DatabaseField.Field1_tripleKill + "=null, " +
                                     ScoreDataParams.DatabaseField.Field2_awesomeKill + "=null, " +
                                     ScoreDataParams.DatabaseField.Field3_feedCombo + "=null, " +
                                     ScoreDataParams.DatabaseField.Field4_feed + "=null, " +
                                     ScoreDataParams.DatabaseField.Field5_stealth + "=null, " +
                                     ScoreDataParams.DatabaseField.Field6_hitTimes + "=null, " +
                                     ScoreDataParams.DatabaseField.Field7_lowestHP + "=null, " +
                                     ScoreDataParams.DatabaseField.Field8_lowestHPValue + "=null, " +
                                     ScoreDataParams.DatabaseField.Field9_hitByFire + "=null, " +
                                     ScoreDataParams.DatabaseField.Field10_killInLight + "=null, " +
                                     ScoreDataParams.DatabaseField.Field11_killInLightValue + "=null, " +
                                     ScoreDataParams.DatabaseField.Field12_HPOfVIP + "=null, " +
                                     ScoreDataParams.DatabaseField.Field13_HPOfVIPValue + "=null, " +
                                     ScoreDataParams.DatabaseField.Field14_HPBonus + "=null, " +
                                     ScoreDataParams.DatabaseField.Field15_Megakill + "=null, " +
                                     ScoreDataParams.DatabaseField.Field16_Combo + "=null, " +
                                     ScoreDataParams.DatabaseField.Field17_ComboIncrease + "=null, " +
                                     ScoreDataParams.DatabaseField.Field18_Friendlies + "=null ";


            // The WHERE clause reaches every row whose tripleKill is neither -1 nor null. Rows
            // holding -1 keep their values, and rows blanked by an earlier call stay as they are.
            var strUpdateString = "UPDATE " + TableName + 
                                    " SET " + strCreateString + 
                                    " WHERE " + ScoreDataParams.DatabaseField.Field1_tripleKill + " <> -1";

            // One command serves the update and every insert; only its text changes, since no
            // parameters are bound.
            var command = new OdbcCommand();
            command.CommandText = strUpdateString;
            command.Connection = conn;
            command.ExecuteNonQuery();

            // Insert a row.
            foreach(var item in inValue)
            {
                // Each value is formatted with the invariant culture, so a fraction such as 0.75
                // is written as 0.75. Under a culture with a decimal comma it would become 0,75,
                // and the VALUES list would hold nineteen entries for eighteen columns.
                strCreateString = Convert.ToString(item.tripleKill, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.awesomeKill, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.feedCombo, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.feed, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.stealth, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.hitTimes, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.lowestHP, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.lowestHPValue, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.hitByFire, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.killInLight, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.killInLightValue, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.HPOfVIP, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.HPOfVIPValue, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.HpBonus, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.megakill, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.baseComboScore, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.ComboScoreIncrease, CultureInfo.InvariantCulture) + ", " +
                                  Convert.ToString(item.friendlies, CultureInfo.InvariantCulture);
                
                // Values are placed by column position, so this order must match both the sheet's
                // columns and the columns Read maps from. Note that baseComboScore goes to the
                // Combo column and ComboScoreIncrease to ComboIncrease.
                var strInsertString = "INSERT INTO " + TableName +
                                      " VALUES (" + strCreateString + ")";
                command.CommandText = strInsertString;
                command.Connection = conn;
                command.ExecuteNonQuery();
            }

            conn.Close();

            return ReturnResult.Success;
        }

        /// <summary>
        /// Appends one ScoreDataParams per matching row to outValue without clearing it, and
        /// returns Success even when no row matches.
        /// </summary>
        public ReturnResult Read(List<ScoreDataParams> outValue)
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
            // Filtering on tripleKill <> -1 leaves out both the -1 rows and the rows Add blanked,
            // since a null tripleKill never compares as true.
            var command = new OdbcCommand
            {
                CommandText = "SELECT * FROM " + TableName + " WHERE " + ScoreDataParams.DatabaseField.Field1_tripleKill + " <> -1",
                Connection = conn,
            };

            var dAdapter = new OdbcDataAdapter(command);
            var dSet = new DataSet();
            dAdapter.Fill(dSet);

            for (int i = 0; i < dSet.Tables[0].Rows.Count; i++)
            {
                var param = new ScoreDataParams();

                // Columns are read here by name, so their position in the sheet does not matter,
                // unlike in Add. Some fields are narrowed from double to float, some become int,
                // and three stay double; a blank cell in any of them makes its conversion throw.
                param.tripleKill = (float)Convert.ToDouble(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field1_tripleKill]);
                param.awesomeKill = (float)Convert.ToDouble(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field2_awesomeKill]);
                param.feedCombo = (float)Convert.ToDouble(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field3_feedCombo]);
                param.feed = (float)Convert.ToDouble(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field4_feed]);
                // Convert.ToInt32 rounds a fractional value to the nearest integer, with halves
                // going to the even one: 2.5 reads as 2 and 3.5 as 4.
                param.stealth = Convert.ToInt32(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field5_stealth]);
                param.hitTimes = Convert.ToInt32(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field6_hitTimes]);
                param.lowestHP = Convert.ToInt32(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field7_lowestHP]);
                // This field keeps full double precision, unlike the float fields around it, as do
                // killInLightValue and HPOfVIPValue.
                param.lowestHPValue = Convert.ToDouble(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field8_lowestHPValue]);
                param.hitByFire = Convert.ToInt32(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field9_hitByFire]);
                param.killInLight = Convert.ToInt32(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field10_killInLight]);
                param.killInLightValue = Convert.ToDouble(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field11_killInLightValue]);
                param.HPOfVIP = Convert.ToInt32(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field12_HPOfVIP]);
                param.HPOfVIPValue = Convert.ToDouble(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field13_HPOfVIPValue]);
                param.HpBonus = (float)Convert.ToDouble(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field14_HPBonus]);
                param.megakill = (float)Convert.ToDouble(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field15_Megakill]);
                param.baseComboScore = (float)Convert.ToDouble(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field16_Combo]);
                param.ComboScoreIncrease = (float)Convert.ToDouble(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field17_ComboIncrease]);
                param.friendlies = (float)Convert.ToDouble(dSet.Tables[0].Rows[i][ScoreDataParams.DatabaseField.Field18_Friendlies]);
                outValue.Add(param);
            }

            conn.Close();

            return ReturnResult.Success;
        }
    }
}
