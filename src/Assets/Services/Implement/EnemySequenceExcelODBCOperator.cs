/*
 * Reads and writes enemy spawn sequence rows in the Spawn_sequence sheet of an Excel workbook
 * under the Unity data folder, through an ODBC connection built from the base class's
 * ConnectionString. Each public method checks IsODBCReady first, opens its own connection, and
 * closes it on its normal and handled-error returns. The keyed Read loads one NightID's rows,
 * turns the per-row SpawnTime gaps into running totals and composes a label for each row. Add does
 * the reverse: it blanks that NightID's rows and inserts the list with times turned back into
 * gaps. The unkeyed Read returns every row with its stored values unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data;
using Assets.Services.Interface;
using Assets.Services.Parameter;

namespace Assets.Services.Implement
{
    /// <summary>
    /// 包裝了ODBC的對Excel檔進行操作的簡便類別
    /// </summary>
    public sealed class EnemySequenceExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<EnemySequenceParams>
    {
        /// <summary>
        /// 簡單的構造器
        /// </summary>
        public EnemySequenceExcelODBCOperator()
        {
            // 設定本操作者的實際操作對象之類型
            TableName = "[Spawn_sequence$]";
            
            // 設定Excel檔的路徑
            FilePath = UnityEngine.Application.dataPath + @"/Excel/Spawn_sequence.xls";

            // 這些操作都是為了減少些許添加資料表的工作
        }
        /// <summary>
        /// Returns R01_ODBCNotExist when no ODBC driver is ready, and R99_SystemError when the file
        /// will not open or a row holds a value that cannot be converted. On such a row error,
        /// outValueList keeps the rows already added for earlier indexes. Rows are appended in
        /// sheet order, and nothing already in the list is removed.
        /// </summary>
        public Assets.Services.ReturnResult Read(string keyValue, List<EnemySequenceParams> outValueList)
        {
            if (!IsODBCReady())
                return Assets.Services.ReturnResult.R01_ODBCNotExist;

            // Closing a connection that never opened does nothing, so the open-failure branch
            // below can call Close without checking.
            OdbcConnection conn = new OdbcConnection(ConnectionString);
            try
            {
                conn.Open();
            }
            catch (Exception)
            {
                UnityEngine.Debug.LogError("Error:open excel file...");
                conn.Close();
                return Assets.Services.ReturnResult.R99_SystemError;
            }
            OdbcCommand sqlCmd = new OdbcCommand() {
                CommandText = "SELECT * FROM " + base.TableName + " WHERE " +
                               Parameter.EnemySequenceParams.DatabaseField.Field1_NightID + " = ?",
                Connection = conn
            };
            // The key is bound to the single ? marker; ODBC matches parameters by position, so the
            // @NightID name is only a label. A null key is sent as an empty string.
            sqlCmd.Parameters.AddWithValue("@NightID", keyValue ?? string.Empty);
            OdbcDataAdapter oddaInfo = new OdbcDataAdapter(sqlCmd);
            System.Data.DataSet dsInfo = new DataSet();
            // Fill puts the result in Tables[0]. With no matching rows the loop does nothing, and
            // the method returns R01_Success with outValueList unchanged.
            oddaInfo.Fill(dsInfo);

            // Running total of the SpawnTime column, where each stored value is the gap since the
            // previous row: gaps 0, 5 and 3 give absolute times 0, 5 and 8.
            double spawnTimeCount = 0.0; // 用來存放出生時間的

            for (int i = 0; i < dsInfo.Tables[0].Rows.Count; ++i)
            {
                try
                {
                    // The cell is cast straight to double, so an empty (DBNull) or non-double cell
                    // throws and is reported as a row error. The total is updated before the row
                    // is built, so this row's time includes its own gap.
                    spawnTimeCount += (double)dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field10_SpawnTime]; // 每行的出生時間是從上一行開始
                }
                catch (Exception)
                {
                    UnityEngine.Debug.LogError("Sequence List Error:@" + i);
                    conn.Close();
                    return Assets.Services.ReturnResult.R99_SystemError;
                }

                // Each nested catch logs the offending cell's text and rethrows, and the outer
                // catch then logs the row index and returns R99_SystemError. String columns use as
                // string, so an empty or non-text cell gives null instead of throwing.
                EnemySequenceParams sequenceInfo = new EnemySequenceParams();
                try
                {
                    sequenceInfo.NightID = dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field1_NightID] as string;
                    try
                    {
                        sequenceInfo.WaveID = Convert.ToInt32(dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field2_WaveID]);
                    }
                    catch (Exception)
                    {
                        UnityEngine.Debug.LogError("@WaveID:" + dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field2_WaveID].ToString());
                        throw;
                    }
                    sequenceInfo.SeqName = dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field3_SequenceName] as string;
                    try
                    {
                        // Flag columns are read as integers and only values above zero count as
                        // true.
                        sequenceInfo.TypeFlag = (Convert.ToInt32(dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field4_TypeFlag]) > 0 ? true : false);
                    }
                    catch (Exception)
                    {
                        UnityEngine.Debug.LogError("@TypeFlag:" + dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field4_TypeFlag].ToString());
                        throw;
                    }
                    sequenceInfo.EnID = dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field5_EnemyID] as string;
                    sequenceInfo.SpawnLoc = dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field6_SpawnLocation] as string;
                    sequenceInfo.RoutinePath = dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field7_RoutinePath] as string;
                    try
                    {
                        sequenceInfo.SpawnNumber = Convert.ToInt32(dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field8_SpawnNumber]);
                    }
                    catch (Exception)
                    {
                        UnityEngine.Debug.LogError("@SpawnNumber:" + dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field8_SpawnNumber].ToString());
                        throw;
                    }
                    try
                    {
                        sequenceInfo.SpawnIntervals = Convert.ToDouble(dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field9_SpawnIntervals]);
                    }
                    catch (Exception)
                    {
                        UnityEngine.Debug.LogError("@SpawnIntervals:" + dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field9_SpawnIntervals].ToString());
                        throw;
                    }
                    // SpawnTime gets the accumulated absolute time rather than the cell's own gap.
                    sequenceInfo.SpawnTime = spawnTimeCount;
                    try
                    {
                        sequenceInfo.IsMoveUp = (Convert.ToInt32(dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field11_IsMoveUp]) > 0 ? true : false);
                    }
                    catch (Exception)
                    {
                        UnityEngine.Debug.LogError("@IsMoveUp:" + dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field11_IsMoveUp].ToString());
                        throw;
                    }
                    try
                    {
                        sequenceInfo.MoveUpNum = Convert.ToInt32(dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field12_MoveUpNumber]);
                    }
                    catch (Exception)
                    {
                        UnityEngine.Debug.LogError("@MoveUpNum:" + dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field12_MoveUpNumber].ToString());
                        throw;
                    }
                    try
                    {
                        sequenceInfo.LoopMark = (Convert.ToInt32(dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field13_LoopMark]) > 0 ? true : false);
                    }
                    catch (Exception)
                    {
                        UnityEngine.Debug.LogError("@LoopMark:" + dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field13_LoopMark].ToString());
                        throw;
                    }
                }
                catch (Exception)
                {
                    UnityEngine.Debug.LogError("Sequence List Error:@" + i);
                    conn.Close();
                    return Assets.Services.ReturnResult.R99_SystemError;
                }

                // ★ 需要這兩行的原因是怪物序列資料表存在一個BUG，
                //    即當"出生位置"為空時，字段會被寫為null，十分麻煩
                //    這樣的話讀取時紀錄的實際上已經變成了"null"字串
                if (sequenceInfo.SpawnLoc == null || sequenceInfo.SpawnLoc == "null")
                    sequenceInfo.SpawnLoc = string.Empty;
                if (sequenceInfo.RoutinePath == null || sequenceInfo.RoutinePath == "null")
                    sequenceInfo.RoutinePath = string.Empty;

                // s takes the trimmed segment after the first underscore of SpawnLoc: "Enemy_00"
                // gives "00". A location without an underscore leaves s empty, and the label below
                // shows it as x.
                string s = string.Empty; // 提取怪物型號

                // 從 Enemy_00 的部份來得
                if (sequenceInfo.SpawnLoc.Split('_').Length > 1)
                {
                    s = sequenceInfo.SpawnLoc.Trim().Split('_')[1].Trim(); // 取第一項
                }

                // The SeqName read from the sheet is replaced by a composed label: row index, ">",
                // SpawnTime rounded to an integer, then "Pattern" when TypeFlag is set or else the
                // trimmed EnID, the location segment and the trimmed RoutinePath, with each empty
                // part written as x. Row 2 at time 8.0 with EnID E1, SpawnLoc Enemy_00 and no path
                // gives 2>8_E1_00_x. Convert.ToInt32 rounds halves to the even neighbour, so 8.5
                // shows as 8 and 9.5 as 10.
                sequenceInfo.SeqName
                    = i.ToString().Trim()
                    + ">"
                    + (Convert.ToInt32(sequenceInfo.SpawnTime)).ToString().Trim() // 防止因浮點數帶來的BUG
                    + "_"
                    + (sequenceInfo.TypeFlag ? "Pattern" : (sequenceInfo.EnID ?? string.Empty).Trim())
                    + "_"
                    + (string.IsNullOrEmpty(s) ? "x" : s)
                    + "_"
                    + (string.IsNullOrEmpty(sequenceInfo.RoutinePath.Trim()) ? "x" : sequenceInfo.RoutinePath.Trim());
                outValueList.Add(sequenceInfo);
            }
            // The connection is closed on the success path and on every error return.
            conn.Close();
            return Assets.Services.ReturnResult.R01_Success;
        }
        /// <summary>
        /// Replaces the rows stored for keyValue with the given list. Nothing is deleted: an UPDATE
        /// first sets every column of the matching rows to null, and then one row is inserted per
        /// list entry, so the blanked rows stay in the sheet. SpawnTime values in the list are
        /// taken as absolute and written as gaps, the inverse of the keyed Read. keyValue is
        /// written as every new row's NightID in place of each entry's own. Errors from the UPDATE
        /// or an INSERT are not caught here.
        /// </summary>
        public Assets.Services.ReturnResult Add(string keyValue, List<EnemySequenceParams> inValue)
        {
            if (!IsODBCReady())
                return Assets.Services.ReturnResult.R01_ODBCNotExist;

            OdbcConnection conn = new OdbcConnection(ConnectionString);
            try
            {
                conn.Open();
            }
            catch (Exception)
            {
                UnityEngine.Debug.LogError("Error:open excel file...");
                conn.Close();
                return Assets.Services.ReturnResult.R99_SystemError;
            }
            // 首删
            string val = Parameter.EnemySequenceParams.DatabaseField.Field1_NightID + "=null, " +   // 關卡Night的i碼
                    Parameter.EnemySequenceParams.DatabaseField.Field2_WaveID + "=null, " +   // Wave的i碼
                    Parameter.EnemySequenceParams.DatabaseField.Field3_SequenceName + "=null, " +   // 序列名稱
                    Parameter.EnemySequenceParams.DatabaseField.Field4_TypeFlag + "=null, " +   // 類型標記
                    Parameter.EnemySequenceParams.DatabaseField.Field5_EnemyID + "=null, " +   // 出生敵機i碼
                    Parameter.EnemySequenceParams.DatabaseField.Field6_SpawnLocation + "=null, " +   // 出生敵機的出生區標誌
                    Parameter.EnemySequenceParams.DatabaseField.Field7_RoutinePath + "=null, " +   // 敵機出生時遵循的敵機軌道
                    Parameter.EnemySequenceParams.DatabaseField.Field8_SpawnNumber + "=null, " +   // 出生數量
                    Parameter.EnemySequenceParams.DatabaseField.Field9_SpawnIntervals + "=null, " +   // 每架敵機出生的間隔時間
                    Parameter.EnemySequenceParams.DatabaseField.Field10_SpawnTime + "=null, " +   // 這行指令的完成時間
                    Parameter.EnemySequenceParams.DatabaseField.Field11_IsMoveUp + "=null, " +   // 是否進入向上穿梭模式
                    Parameter.EnemySequenceParams.DatabaseField.Field12_MoveUpNumber + "=null, " +   // 進入向上穿梭模式時支力完成的次數
                    Parameter.EnemySequenceParams.DatabaseField.Field13_LoopMark + "=null";   // 是否需要循環
            // NightID itself is among the nulled columns, so the blanked rows no longer match any
            // key in later keyed reads.
            string cmd = "UPDATE " + TableName + " SET " + val + " WHERE " +
                        Parameter.EnemySequenceParams.DatabaseField.Field1_NightID + " = ?";

            OdbcCommand odc = new OdbcCommand() {
                CommandText = cmd,
                Connection = conn
            };
            odc.Parameters.AddWithValue("@NightID", keyValue ?? string.Empty);
            odc.ExecuteNonQuery();

            // 逐一寫入
            double timeCounter = 0.0; // 出生時間計數器·讓每筆的出生时间為絕對時間，不是相對時間
            foreach (var sequenceInfo in inValue)
            {
                double spawnTime = sequenceInfo.SpawnTime;
                // Converts absolute times to gaps: for times 0, 5 and 8 the counter moves 0, 5, 8,
                // and the values written are 0, 5 and 3.
                if (spawnTime >= timeCounter) // 即是下一行的時間已經改變
                {
                    spawnTime -= timeCounter; // 寫入當前時間減去上一行時間之差
                    timeCounter = sequenceInfo.SpawnTime; // 并保存當前時間，變为下一行之上行時間
                }
                // The INSERT names no columns, so the thirteen values must be added in the sheet's
                // column order; ODBC binds them by position and ignores the @ names.
                cmd = "INSERT INTO " + TableName + " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)"; // 格式化
                
                odc.CommandText = cmd;
                odc.Connection = conn;
                // The same command object is reused for every row, so its parameters from the
                // UPDATE or the previous row are cleared before this row's values are added.
                odc.Parameters.Clear();
                odc.Parameters.AddWithValue("@NightID", keyValue ?? string.Empty);
                odc.Parameters.AddWithValue("@WaveID", sequenceInfo.WaveID);
                odc.Parameters.AddWithValue("@SeqName", sequenceInfo.SeqName ?? string.Empty);
                // Booleans are stored as 1 or 0, which both reads turn back into true only when
                // the value is above zero.
                odc.Parameters.AddWithValue("@TypeFlag", Convert.ToInt32(sequenceInfo.TypeFlag));
                odc.Parameters.AddWithValue("@EnID", sequenceInfo.EnID ?? string.Empty);
                odc.Parameters.AddWithValue("@SpawnLoc", sequenceInfo.SpawnLoc ?? string.Empty);
                odc.Parameters.AddWithValue("@RoutinePath", sequenceInfo.RoutinePath ?? string.Empty);
                odc.Parameters.AddWithValue("@SpawnNumber", sequenceInfo.SpawnNumber);
                odc.Parameters.AddWithValue("@SpawnIntervals", sequenceInfo.SpawnIntervals);
                odc.Parameters.AddWithValue("@SpawnTime", spawnTime);
                odc.Parameters.AddWithValue("@IsMoveUp", Convert.ToInt32(sequenceInfo.IsMoveUp));
                odc.Parameters.AddWithValue("@MoveUpNum", sequenceInfo.MoveUpNum);
                odc.Parameters.AddWithValue("@LoopMark", Convert.ToInt32(sequenceInfo.LoopMark));
                odc.ExecuteNonQuery();
            }
            conn.Close();
            return Assets.Services.ReturnResult.R01_Success;
        }
        /// <summary>
        /// Returns every row of the sheet except those whose NightID is startstring, appending them
        /// to outValue in sheet order. Unlike the keyed Read, SeqName is left at its default,
        /// SpawnTime is the stored per-row gap rather than a running total, and null SpawnLoc or
        /// RoutinePath values are not replaced. Conversions are not wrapped in try blocks, so an
        /// empty or non-numeric cell throws out of the method instead of producing R99_SystemError.
        /// </summary>
        public Assets.Services.ReturnResult Read(System.Collections.Generic.List<EnemySequenceParams> outValue)
        {
            if (!IsODBCReady())
                return Assets.Services.ReturnResult.R01_ODBCNotExist;

            OdbcConnection conn = new OdbcConnection(ConnectionString);
            try
            {
                conn.Open();
            }
            catch (Exception)
            {
                UnityEngine.Debug.LogError("Error:open excel file...");
                conn.Close();
                return Assets.Services.ReturnResult.R99_SystemError;
            }
            // Under SQL comparison rules a null NightID does not satisfy <>, so the rows blanked
            // by Add are left out as well.
            OdbcCommand sqlCmd = new OdbcCommand() {
                CommandText = "SELECT * FROM " + base.TableName + " WHERE " +
                               Parameter.EnemySequenceParams.DatabaseField.Field1_NightID + " <> 'startstring'",
                Connection = conn
            };// 只要第一欄不是”startstring“的
            OdbcDataAdapter oddaInfo = new OdbcDataAdapter(sqlCmd);
            System.Data.DataSet dsInfo = new DataSet();
            oddaInfo.Fill(dsInfo);
            
            for (int i = 0; i < dsInfo.Tables[0].Rows.Count; ++i)
            {
                // 依表的格式讀取每列資料，基本上全部都要讀
                EnemySequenceParams sequenceInfo = new EnemySequenceParams
                {
                    NightID = dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field1_NightID] as string,
                    WaveID = Convert.ToInt32(dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field2_WaveID]),
                    // 略過第三攔 - 序列名稱
                    TypeFlag = (Convert.ToInt32(dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field4_TypeFlag]) > 0 ? true : false),
                    EnID = dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field5_EnemyID] as string,
                    SpawnLoc = dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field6_SpawnLocation] as string,
                    RoutinePath = dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field7_RoutinePath] as string,
                    SpawnNumber = Convert.ToInt32(dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field8_SpawnNumber]),
                    SpawnIntervals = (double)dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field9_SpawnIntervals],
                    SpawnTime = (double)dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field10_SpawnTime],
                    IsMoveUp = (Convert.ToInt32(dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field11_IsMoveUp]) > 0 ? true : false),
                    MoveUpNum = Convert.ToInt32(dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field12_MoveUpNumber]),
                    LoopMark = (Convert.ToInt32(dsInfo.Tables[0].Rows[i]
                        [Parameter.EnemySequenceParams.DatabaseField.Field13_LoopMark]) > 0 ? true : false)
                };
                outValue.Add(sequenceInfo);
            }
            conn.Close();
            return Assets.Services.ReturnResult.R01_Success;
        }
    }
}
