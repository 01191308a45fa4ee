/*
 * Reads upgrade settings from an Excel worksheet over ODBC. The constructor fixes the sheet name
 * and the workbook path, and each method first checks IsODBCReady and returns FAILURE when it is
 * not ready. Each call then opens its own connection, builds SQL by string concatenation, and maps
 * either whole rows into parameter objects or a single MAX or MIN scalar into a double. A failed
 * open, an unsupported key combination, or a missing scalar gives -1 cast to ReturnResult.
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
    public sealed class FangsAbilitySettingExcelODBCOperator : WrapperExcelODBCOperation,
        IDataDriverOperator<FangsAbilitySettingParams>,
        IDataDriverOperator2<FangsAbilitySettingParams>,
        IDataDriverOperator2<double>
    {
        public FangsAbilitySettingExcelODBCOperator()
        {
            // A bracketed name ending in "$" is how the Excel ODBC driver addresses a whole
            // worksheet as a table.
            TableName = "[Upgrade_table$]";
            // The workbook is resolved under Unity's Application.dataPath, which points to
            // different folders in the editor and in built players.
            FilePath = Application.dataPath + "/Excel/config_upgrade.xls";
        }

        #region 一般操作-設定方法

        /// <summary>
        ///     讀取特定鍵值的數值
        /// </summary>
        /// <param name="outValue">欲輸出的結構型態數值的陣列成員 List</param>
        public ReturnResult Read(List<FangsAbilitySettingParams> outValue)
        {
            if (IsODBCReady() == false) return ReturnResult.FAILURE;

            // Each query uses a fresh connection and closes it before returning a result.
            var myConnection = new OdbcConnection(ConnectionString);
            try
            {
                myConnection.Open();
            }
            catch (Exception)
            {
                // When the workbook cannot be opened the error is logged, and -1 is returned
                // without running any query.
                Debug.LogError("Error:open excel file...");
                myConnection.Close();
                return (ReturnResult)(-1);
            }

            // The "> -1" filter keeps rows with an id of 0 or more. Under SQL comparison rules,
            // rows whose id cell is empty fail the test and are skipped.
            var myCommand = new OdbcCommand
            {
                CommandText = "SELECT * FROM " + TableName + " WHERE " +
                              FangsAbilitySettingParams.DatabaseField.Field1_UpgradeID + " > -1",
                Connection = myConnection
            };

            var odbcDataAdapter = new OdbcDataAdapter(myCommand);
            var myData = new DataSet();
            odbcDataAdapter.Fill(myData);

            // Rows are mapped in the order the driver returns them. Text columns use "as string",
            // so an empty or non-text cell becomes null, while Convert.ToInt32 rounds numeric
            // cells: a 2.5 cell becomes 2.
            for (var i = 0; i < myData.Tables[0].Rows.Count; i++)
            {
                var tt = new FangsAbilitySettingParams
                {
                    UpgradeID = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field1_UpgradeID]),
                    UpgradeType = myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field2_Type] as string,
                    UpgradeName = myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field3_Name] as string,
                    Abbr = myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field4_Abbr] as string,
                    Icon = myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field5_Icon] as string,
                    Decription = myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field6_Decription] as string,
                    Multiplier = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field7_Multiplier]),
                    UpgradeLevel = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field8_Level]),
                    AbilityValue = Convert.ToDouble(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field9_AbilityValue]),
                    UpgradeCoin = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field10_UpgradeCoin]),
                    LifeEssence = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field11_LifeEssence]),
                    NeedSmile = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field12_NeedSmile]),
                    UnlockLevel = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field13_UnlockLevel]),
                    ServerUpgradeid = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field14_server_upgradeid]),
                };
                // Rows are appended, so the caller's existing items stay in the list.
                outValue.Add(tt);
            }

            myConnection.Close();

            return ReturnResult.SUCCESSFUL;
        }
        #endregion

        #region 玩家設定檔案 一般操作

        /// <summary>
        ///     讀取特定鍵值的數值
        /// </summary>
        /// <param name="core">一般的數值查詢</param>
        /// <param name="keyName">欲回傳的鍵值名稱</param>
        /// <param name="returnValue">回傳數值</param>
        public ReturnResult Query(QueryCore core, string keyName, ref double returnValue)
        {
            if (IsODBCReady() == false) return ReturnResult.FAILURE;

            //當只有指定鍵值時
            if (string.CompareOrdinal(FangsAbilitySettingParams.DatabaseField.Field1_UpgradeID, keyName) == 0)
            {
                var myConnection = new OdbcConnection(ConnectionString);
                try
                {
                    myConnection.Open();
                }
                catch (Exception)
                {
                    Debug.LogError("Error:open excel file...");
                    myConnection.Close();
                    return (ReturnResult)(-1);
                }
                var myCommand = new OdbcCommand();
                // Any QueryCore value other than MAX runs MIN.
                if (core == QueryCore.MAX)
                    myCommand.CommandText = "SELECT MAX(" + keyName + ") FROM " + TableName;
                else
                    myCommand.CommandText = "SELECT MIN(" + keyName + ") FROM " + TableName;
                myCommand.Connection = myConnection;

                returnValue = Convert.ToDouble(myCommand.ExecuteScalar());
                myConnection.Close();

                return ReturnResult.SUCCESSFUL;
            }
            return (ReturnResult)(-1);
        }

        /// <summary>
        ///     查詢指定關鍵值的鍵值
        /// </summary>
        /// <param name="core">一般的數值查詢</param>
        /// <param name="keyName">欲查詢的鍵值</param>
        /// <param name="returnValue">回傳數值</param>
        /// <param name="condition1KeyName">條件 1 欲查詢的鍵值</param>
        /// <param name="condition1Value">條件 1 查詢鍵值數值</param>
        public ReturnResult Query(QueryCore core, string keyName, ref double returnValue, string condition1KeyName, string condition1Value)
        {
            if (IsODBCReady() == false) return ReturnResult.FAILURE;

            // The only supported pairing is level as the value with upgrade id as the condition.
            // For example, MAX returns the highest level stored for one upgrade id.
            if (string.CompareOrdinal(FangsAbilitySettingParams.DatabaseField.Field8_Level, keyName) == 0 &&
                string.CompareOrdinal(FangsAbilitySettingParams.DatabaseField.Field1_UpgradeID, condition1KeyName) == 0)
            {
                var myConnection = new OdbcConnection(ConnectionString);
                try
                {
                    myConnection.Open();
                }
                catch (Exception)
                {
                    Debug.LogError("Error:open excel file...");
                    myConnection.Close();
                    return (ReturnResult)(-1);
                }
                var myCommand = new OdbcCommand();
                if (core == QueryCore.MAX)
                {
                    myCommand.CommandText = "SELECT MAX(" + keyName + ") FROM " + TableName + " WHERE " + condition1KeyName + " = " +
                                            Convert.ToDouble(condition1Value);
                    myCommand.Connection = myConnection;
                }
                else
                {
                    myCommand.CommandText = "SELECT MIN(" + keyName + ") FROM " + TableName + " WHERE " + condition1KeyName + " = " +
                        Convert.ToDouble(condition1Value);
                    myCommand.Connection = myConnection;
                }

                var scalar = myCommand.ExecuteScalar();
                // DBNull means no row matched the id. The method returns -1 and leaves returnValue
                // unchanged.
                if (scalar is DBNull)
                {
                    myConnection.Close();
                    return (ReturnResult)(-1);
                }
                returnValue = Convert.ToDouble(scalar);
                myConnection.Close();

                return ReturnResult.SUCCESSFUL;
            }
            return (ReturnResult)(-1);
        }
        #endregion

        #region 一般操作-設定方法

        /// <summary>
        ///     讀取特定鍵值的數值
        /// </summary>
        /// <param name="keyName">欲查詢的鍵值名稱</param>
        /// <param name="returnValue">欲輸出的結構型態數值的陣列成員 List</param>
        /// <param name="condition1KeyName">條件 1 欲查詢的鍵值</param>
        /// <param name="condition1Value">條件 1 查詢鍵值數值</param>
        public ReturnResult QueryNonCondition(string keyName, List<FangsAbilitySettingParams> returnValue, string condition1KeyName,
            string condition1Value)
        {
            if (IsODBCReady() == false) return ReturnResult.FAILURE;

            // Rows are selected only by the upgrade-id condition, and any other condition column
            // returns -1.
            if (string.CompareOrdinal(FangsAbilitySettingParams.DatabaseField.Field1_UpgradeID, condition1KeyName) == 0)
            {
                var myConnection = new OdbcConnection(ConnectionString);
                try
                {
                    myConnection.Open();
                }
                catch (Exception)
                {
                    Debug.LogError("Error:open excel file...");
                    myConnection.Close();
                    return (ReturnResult)(-1);
                }

                var myCommand = new OdbcCommand
                {
                    CommandText = "SELECT * FROM " + TableName + " WHERE " + condition1KeyName + " = " + Convert.ToInt32(condition1Value),
                    Connection = myConnection
                };

                var odbcDataAdapter = new OdbcDataAdapter(myCommand);
                var myData = new DataSet();
                odbcDataAdapter.Fill(myData);

                for (var i = 0; i < myData.Tables[0].Rows.Count; i++)
                {
                    var tt = new FangsAbilitySettingParams
                    {
                        UpgradeID = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field1_UpgradeID]),
                        UpgradeType = myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field2_Type] as string,
                        UpgradeName = myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field3_Name] as string,
                        Abbr = myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field4_Abbr] as string,
                        Icon = myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field5_Icon] as string,
                        Decription = myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field6_Decription] as string,
                        Multiplier = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field7_Multiplier]),
                        UpgradeLevel = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field8_Level]),
                        AbilityValue = Convert.ToDouble(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field9_AbilityValue]),
                        UpgradeCoin = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field10_UpgradeCoin]),
                        LifeEssence = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field11_LifeEssence]),
                        NeedSmile = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field12_NeedSmile]),
                        UnlockLevel = Convert.ToInt32(myData.Tables[0].Rows[i][FangsAbilitySettingParams.DatabaseField.Field13_UnlockLevel]),
                    };
                    // Matching rows are appended to the caller's list. When no rows match, the
                    // list is unchanged and the method still returns SUCCESSFUL.
                    returnValue.Add(tt);
                }
                myConnection.Close();

                return ReturnResult.SUCCESSFUL;
            }
            return (ReturnResult)(-1);
        }
        #endregion
    }
}
