/*
 * Loads the survival-mode level settings from the Survival level worksheet of config_level.xls
 * into SurvivalLevelParams objects over ODBC. The constructor fixes the sheet and workbook.
 * Read(List) checks IsODBCReady and opens a connection from the inherited ConnectionString. It
 * selects the rows whose ID is not -1 and appends one object per row to the caller's list. Each
 * object has fourteen fields converted from the row's cells, and the game mode is resolved from
 * text by LevelData.GetGameModeFromStr.
 */
using System;
using Assets.Services.Interface;
using System.Data;
using System.Data.Odbc;
using Assets.Services.Parameter;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Services.Implement
{
    /// <summary>
    /// 生存模式的关卡详细参数
    /// </summary>
    public sealed class SurvivalLevelExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<SurvivalLevelParams>
    {
        /// <summary>
        /// The sheet name contains a space, and the square brackets let ODBC read it as one
        /// worksheet name. The trailing $ marks it as a sheet.
        /// </summary>
        public SurvivalLevelExcelODBCOperator()
        {
            this.TableName = "[Survival level$]";
            this.FilePath = Application.dataPath + "/Excel/config_level.xls";
        }

        #region IDataDriverOperator<SurvivalLevelParams> 成员

        public ReturnResult Read(int keyValue, SurvivalLevelParams outValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(string keyValue, SurvivalLevelParams outValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(int keyValue, List<SurvivalLevelParams> outValueList)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(string keyValue, List<SurvivalLevelParams> outValueList)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(ref SurvivalLevelParams outValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(int keyValue, SurvivalLevelParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(string keyValue, SurvivalLevelParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(SurvivalLevelParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(int keyValue, List<SurvivalLevelParams> inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(string keyValue, List<SurvivalLevelParams> inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(List<SurvivalLevelParams> inValue)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Returns Failure when IsODBCReady is false and Error when the workbook cannot be opened.
        /// Otherwise it returns Success, even if no row passes the filter. Rows are appended after
        /// any entries the list already holds.
        /// </summary>
        public ReturnResult Read(List<SurvivalLevelParams> outValue)
        {
            if (!IsODBCReady())
                return ReturnResult.Failure;

            OdbcConnection myConn = new OdbcConnection(ConnectionString);

            try
            {
                myConn.Open();
            }
            catch (Exception)
            {
                Debug.LogError("Error:open excel file...");
                // The connection that failed to open is closed before Error is returned.
                myConn.Close();
                return ReturnResult.Error;
            }

            OdbcCommand myCommand = new OdbcCommand();
            // The condition uses the ID column named by ExcelField.Field1_ID. A row with ID -1
            // stays in the sheet but never reaches the DataSet or the list.
            myCommand.CommandText = "SELECT * FROM " + this.TableName + "WHERE " + SurvivalLevelParams.ExcelField.Field1_ID + "<>-1";
            myCommand.Connection = myConn;

            OdbcDataAdapter adapter = new OdbcDataAdapter(myCommand);
            DataSet dataset = new DataSet();
            adapter.Fill(dataset);
            for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
            {
                // Holding the row in dtrow avoids repeating the table and index lookup for each of
                // the fourteen columns read below.
                DataRow dtrow = dataset.Tables[0].Rows[i];
                // The whole-number fields go through Convert.ToInt32, which rounds to even, so 2.5
                // becomes 2. The float fields are read as double and narrowed to float. Name and
                // scene keep the cell text as is. Unlock level goes through ToString first, so
                // Convert.ToInt32 parses text: "3" gives 3, while "3.5" or a blank cell throws
                // FormatException. A blank cell in any other numeric column arrives as DBNull and
                // throws InvalidCastException.
                SurvivalLevelParams outValueObject = new SurvivalLevelParams
                {
                    id = Convert.ToInt32(dtrow[SurvivalLevelParams.ExcelField.Field1_ID]),
                    name = dtrow[SurvivalLevelParams.ExcelField.Field2_Name].ToString(),
                    scene = dtrow[SurvivalLevelParams.ExcelField.Field3_Scene].ToString(),
                    unlockAfterLv = Convert.ToInt32(dtrow[SurvivalLevelParams.ExcelField.Field4_UnlockLv].ToString()),
                    Mode = LevelData.GetGameModeFromStr(dtrow[SurvivalLevelParams.ExcelField.Field5_Mode].ToString()),
                    PoisonDamage = (float)Convert.ToDouble(dtrow[SurvivalLevelParams.ExcelField.Field6_PoisonDamage]),
                    PoisonReward = Convert.ToInt32(dtrow[SurvivalLevelParams.ExcelField.Field7_PoisonReward]),
                    LimitedHp = Convert.ToInt32(dtrow[SurvivalLevelParams.ExcelField.Field8_LimitedHp]),
                    LimitedHpReward = Convert.ToInt32(dtrow[SurvivalLevelParams.ExcelField.Field9_LimitedHpReward]),
                    LighteningCD = (float)Convert.ToDouble(dtrow[SurvivalLevelParams.ExcelField.Field10_LighteningCD]),
                    LighteningDamage = (float)Convert.ToDouble(dtrow[SurvivalLevelParams.ExcelField.Field11_LighteningDamage]),
                    LighteningReward = Convert.ToInt32(dtrow[SurvivalLevelParams.ExcelField.Field12_LighteningReward]),
                    LighteningPrepareTime = (float)Convert.ToDouble(dtrow[SurvivalLevelParams.ExcelField.Field13_LighteningPrepareTime]),
                    LighteningLifeTime = (float)Convert.ToDouble(dtrow[SurvivalLevelParams.ExcelField.Field14_LighteningLifeTime])
                };

                outValue.Add(outValueObject);
            }
            // Closing after the loop releases the workbook; the rows were already copied into the
            // DataSet by Fill.
            myConn.Close();
            return ReturnResult.Success;
        }
    }
}
