/*
 * Reads settings rows from one worksheet of an Excel workbook over ODBC and turns each row into a
 * VitaeSettingParams object. The constructor fixes which sheet and file are used. Read(List) then
 * checks readiness, opens a connection, selects every row whose NightID column is not -1, copies
 * the columns into typed fields and appends the objects to the caller's list. Every other Read and
 * Add overload throws NotSupportedException, so Read(List) is the only way to get data out of this
 * operator.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Collections.Generic;
using Assets.Services.Interface;
using UnityEngine;
using Assets.Services.Parameter;

namespace Assets.Services.Implement {
    /// <summary>
    /// Implements the generic driver contract for VitaeSettingParams, but only bulk reading works.
    /// </summary>
    public sealed class VitaeSettingExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<VitaeSettingParams> {
        public VitaeSettingExcelODBCOperator() {
            // Square brackets quote the name, and the trailing dollar sign is how the Excel ODBC
            // driver addresses a whole worksheet as a table.
            this.TableName = "[VitaeSetting_table$]";
            // Application.dataPath points at the project's Assets folder in the editor, so the
            // workbook is expected at Assets/Excel/config_level.xls there.
            this.FilePath = Application.dataPath + "/Excel/config_level.xls";           
        }

        /// <summary>
        /// Keyed and single-row reads are not offered; callers asking for one night's settings must
        /// load the full list and search it.
        /// </summary>
        public ReturnResult Read(int keyValue, VitaeSettingParams outValue) { throw new NotSupportedException(); }
        public ReturnResult Read(string keyValue, VitaeSettingParams outValue) { throw new NotSupportedException(); }
        public ReturnResult Read(int keyValue, List<VitaeSettingParams> outValueList) { throw new NotSupportedException(); }
        public ReturnResult Read(string keyValue, List<VitaeSettingParams> outValueList) { throw new NotSupportedException(); }
        public ReturnResult Read(ref VitaeSettingParams outValue) { throw new NotSupportedException(); }

        /// <summary>
        /// Write operations are unsupported, so the worksheet is read-only through this class.
        /// </summary>
        public ReturnResult Add(int keyValue, VitaeSettingParams inValue) { throw new NotSupportedException(); }
        public ReturnResult Add(string keyValue, VitaeSettingParams inValue) { throw new NotSupportedException(); }
        public ReturnResult Add(VitaeSettingParams inValue) { throw new NotSupportedException(); }
        public ReturnResult Add(int keyValue, List<VitaeSettingParams> inValue) { throw new NotSupportedException(); }
        public ReturnResult Add(List<VitaeSettingParams> inValue) { throw new NotSupportedException(); }
        public ReturnResult Add(string keyValue, List<VitaeSettingParams> inValue) { throw new NotSupportedException(); }

        /// <summary>
        /// Appends to outValue without clearing it, so calling twice on the same list duplicates
        /// every row. It returns Failure before touching the file when ODBC is not ready, and
        /// ExceptionThrown when the connection cannot open. Exceptions raised later, by the query
        /// or a cell conversion, are not caught here.
        /// </summary>
        public ReturnResult Read(List<VitaeSettingParams> outValue)
        {
            // Checked first so that no connection object is opened when the driver setup is not
            // usable.
            if( ! IsODBCReady() )
                return ReturnResult.Failure;

            OdbcConnection queryConnection = new OdbcConnection(this.ConnectionString);
            try {
                queryConnection.Open();
            }
                catch(Exception) {
                    Debug.LogError("Error:open excel file...");
                    // Closes the connection whose Open just failed before returning.
                    queryConnection.Close();
                    return ReturnResult.ExceptionThrown;
                }
            OdbcCommand queryCommand = new OdbcCommand();
            // The column name is concatenated unquoted, so it must match the sheet header exactly.
            // A row with NightID -1 is left out, while a row with NightID 0 or 5 is kept.
            queryCommand.CommandText = "SELECT * FROM " + this.TableName + " WHERE "+VitaeSettingParams.DatabaseField.Field1_NightID+" <> -1";
            queryCommand.Connection = queryConnection;
            OdbcDataAdapter adapter = new OdbcDataAdapter(queryCommand);
            // create data holder from dataset.
            DataSet m_DataSet = new DataSet();
            // The connection is already open, so Fill runs the query on it and leaves it open, and
            // the result lands in Tables[0].
            adapter.Fill(m_DataSet);

            //read
            for(int rowIndex = 0; rowIndex < m_DataSet.Tables[0].Rows.Count; rowIndex++)
            {
                VitaeSettingParams param = new VitaeSettingParams();
                // Excel numbers usually arrive as doubles. Convert.ToInt32 rounds half to even, so
                // 2.5 becomes 2 and 3.5 becomes 4, and an empty cell (DBNull) throws
                // InvalidCastException.
                param.NightID = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field1_NightID]);
                param.KillNumber = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field4_KillNumber]);
                param.HitTimes = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field7_HitTimes]);
                param.AwesomeKill = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field6_AwesomeKill]);
                param.OneYesVitae = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field8_OneYesVitae]);
                param.TwoYesVitae = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field9_TwoYesVitae]);
                param.ThreeYesVitae = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field10_ThreeYesVitae]);
                param.ThreeYesEssence = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field11_ThreeYesEssence]);
                // Cells are converted to double first and then narrowed to float, so very precise
                // values lose digits.
                param.PoisonDamage = (float)Convert.ToDouble(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field12_PoisonDamage]);
                param.PoisonReward = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field13_PoisonReward]);
                param.LimitedHp = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field14_LimitedHp]);
                param.LimitedHpReward = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field15_LimitedHpReward]);
                param.LighteningCD = (float)Convert.ToDouble(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field16_LighteningCD]);
                param.LighteningDamage = (float)Convert.ToDouble(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field17_LighteningDamage]);
                param.LighteningReward = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field18_LighteningReward]);
                param.LighteningPrepareTime = (float)Convert.ToDouble(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field19_LighteningPrepareTime]);
                // Area and Scene use Convert.ToString, while the other text columns below call
                // ToString on the cell directly.
                param.Area = Convert.ToString(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field2_Area]);
                param.Scene = Convert.ToString(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field3_Scene]);
                // The cell's text is passed to LevelData.GetGameModeFromStr, so the Mode column
                // must contain text that method accepts.
                param.Mode = LevelData.GetGameModeFromStr(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field5_Mode].ToString());
                param.Friendsneed = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field20_Friendsneed]);
                param.TimetoWait = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field21_TimetoWait]);
                param.Price = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field22_Price]);
                // WingType is kept as the raw cell text.
                param.WingType = m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field23_WingType].ToString();
                param.WingTimeLimit = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field24_WingTimeLimit]);
                param.WingFloat1 = (float)Convert.ToDouble(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field25_WingFloat1]);
                param.WingFloat2 = (float)Convert.ToDouble(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field26_WingFloat2]);
                param.WingFloat3 = (float)Convert.ToDouble(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field27_WingFloat3]);
                param.WingFloat4 = (float)Convert.ToDouble(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field28_WingFloat4]);
                param.WingString1 = m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field29_WingString1].ToString();
                param.firstSmileScore = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field30_firstSmileScore]);
                param.secondSmileScore = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field31_secondSmileScore]);
                param.thirdSmileScore = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field32_thirdSmileScore]);
                param.ScoreForBonus = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field33_ScoreForBonus]);
                param.RegularRewardVitae = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field34_RegularRewardVitae]);
                param.SmileUnlock = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field35_SmileUnlock]);
                param.PayEssenceToUnlock = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field36_PayEssenceToUnlock]);

                // These server limits are read like every other integer column, so they must also
                // hold numbers in every selected row.
                param.server_max_collect_red_gem = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field37_server_max_collect_red_gem]);

                param.server_max_score = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field38_server_max_score]);
                param.server_max_red_gem_in_bonus_stage = Convert.ToInt32(m_DataSet.Tables[0].Rows[rowIndex][VitaeSettingParams.DatabaseField.Field39_server_max_red_gem_in_bonus_stage]);

                // Objects are appended in the order the driver returns the rows.
                outValue.Add(param);
            }
            // The connection is released only after every row has been converted.
            queryConnection.Close();
            return ReturnResult.Success;
        }
    }
}
