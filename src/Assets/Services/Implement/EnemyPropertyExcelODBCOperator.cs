/*
 * Reads and rewrites enemy property rows in one Excel worksheet through ODBC, using the table name
 * and file path set in the constructor and the inherited ConnectionString. Add and Read both check
 * IsODBCReady first, returning Failed if it is not ready. Each then opens its own connection,
 * returning Error if that fails. Add blanks every existing row with an UPDATE and then inserts one
 * row per item. Read selects rows whose EnemyID differs from 'startstring' and converts each
 * column into an EnemyPropertyParams. Under SQL null comparison, rows blanked by Add have a null
 * EnemyID and so are skipped by Read.
 */
using Assets.Services.Parameter;
using Assets.Services.Interface;
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.Odbc;
using UnityEngine;

namespace Assets.Services.Implement
{
    public sealed class EnemyPropertyExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<EnemyPropertyParams>
    {
        /// <summary>
        /// The bracketed name ending in $ is the ODBC Excel form for a whole worksheet. The file is
        /// resolved under Application.dataPath, so its location follows the Unity data folder.
        /// </summary>
        public EnemyPropertyExcelODBCOperator()
        {
            this.TableName = @"[Enemys_table$]"; ;
            this.FilePath = Application.dataPath + "/Excel/Enemys_table.xls";
        }

        /// <summary>
        /// 为excel表格添加多行值
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        public ReturnResult Add(List<EnemyPropertyParams> inValue)
        {
            //odbc可用才允许使用
            if (!this.IsODBCReady())
            {
                return ReturnResult.Failed;
            }

            // A connection failure is logged and reported as Error; Failed is reserved for ODBC
            // not being ready.
            OdbcConnection conn = new OdbcConnection(ConnectionString);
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

            //所有字段都置为"null"
            string querySet = EnemyPropertyParams.DatabaseField.Field1_EnemyID + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field2_EnemyName + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field3_AttackValue + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field4_ADDAttack + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field5_AttackRange + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field6_ChargeSpeed + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field7_ADDCharge + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field8_WalkSpeed + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field9_ADDWalk + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field10_EnemyHP + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field11_ADDHP + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field12_score + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field13_AttactBeginRadius + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field14_AttactEndRadius + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field15_NormalShowRadius + "=null, "
                              + EnemyPropertyParams.DatabaseField.Field16_AngleOfView + "=null ";
            // Rows are emptied with UPDATE rather than deleted, so after Add the sheet holds the
            // new rows alongside blank ones, which Read's filter skips. The WHERE clause leaves
            // the 'startstring' row and rows with a null EnemyID unchanged.
            string updataExcel = "UPDATE " + TableName + " SET " + querySet + " WHERE "
                                 + EnemyPropertyParams.DatabaseField.Field1_EnemyID + " <> 'startstring'";

            OdbcCommand updataSouce = new OdbcCommand()// 操作命令：
            {
                CommandText = updataExcel,
                Connection = conn,
            };
            updataSouce.ExecuteNonQuery();

            foreach (EnemyPropertyParams value in inValue)
            {
                // Placeholders are positional: the sixteen values bind in the order they are added
                // below, and that order must match the worksheet's column order. The @ names play
                // no part in matching.
                updataExcel = "INSERT INTO " + TableName + " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

                updataSouce.CommandText = updataExcel;
                updataSouce.Connection = conn;
                // The same command object is reused for every row, so the previous row's
                // parameters are cleared before the new ones are added.
                updataSouce.Parameters.Clear();
                // A null ID or name is stored as an empty string, which still passes Read's
                // EnemyID filter, since an empty string differs from 'startstring'.
                updataSouce.Parameters.AddWithValue("@EnemyID", value.EnemyID ?? string.Empty);
                updataSouce.Parameters.AddWithValue("@EnemyName", value.EnemyName ?? string.Empty);
                updataSouce.Parameters.AddWithValue("@Attack", value.Attack);
                updataSouce.Parameters.AddWithValue("@ADDAttack", value.ADDAttack);
                updataSouce.Parameters.AddWithValue("@AttackRange", value.AttackRange);
                updataSouce.Parameters.AddWithValue("@ChargeSpeed", value.ChargeSpeed);
                updataSouce.Parameters.AddWithValue("@ADDCharge", value.ADDCharge);
                updataSouce.Parameters.AddWithValue("@WalkSpeed", value.WalkSpeed);
                updataSouce.Parameters.AddWithValue("@ADDWalk", value.ADDWalk);
                updataSouce.Parameters.AddWithValue("@EnemyHP", value.EnemyHP);
                updataSouce.Parameters.AddWithValue("@ADDHP", value.ADDHP);
                updataSouce.Parameters.AddWithValue("@score", value.score);
                updataSouce.Parameters.AddWithValue("@AttactBeginRadius", value.AttactBeginRadius);
                updataSouce.Parameters.AddWithValue("@AttactEndRadius", value.AttactEndRadius);
                updataSouce.Parameters.AddWithValue("@NormalShowRadius", value.NormalShowRadius);
                updataSouce.Parameters.AddWithValue("@AngleOfView", value.AngleOfView);
                updataSouce.ExecuteNonQuery();
            }

            conn.Close();

            return ReturnResult.Success;
        }
        /// <summary>
        /// 读取所有数据
        /// </summary>
        /// <param name="outValue">输出参数</param>
        /// <returns>返回值</returns>
        public ReturnResult Read(List<EnemyPropertyParams> outValue)
        {
            //odbc可用才允许使用
            if (!this.IsODBCReady())
            {
                return ReturnResult.Failed;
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
                return ReturnResult.Error;
            }

            // The filter drops the 'startstring' row and every row whose EnemyID is null, which
            // includes rows blanked by Add.
            OdbcCommand queryAllCell = new OdbcCommand()// 操作命令：
            {
                CommandText = "SELECT * FROM " + TableName + " WHERE " + //查询所有单元格所有字段
                              EnemyPropertyParams.DatabaseField.Field1_EnemyID + " <> 'startstring'",
                Connection = conn,
            };

            OdbcDataAdapter myReader = new OdbcDataAdapter(queryAllCell); // 数据阅读器;
            DataSet ds = new DataSet(); // 数据集;
            // Fill loads every matching row into memory as the DataSet's first table, which is
            // read below as Tables[0].
            myReader.Fill(ds); // 数据填充;

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                //读取所有（ ds.Tables[0].Rows.Count ）行数据
                EnemyPropertyParams enemy = new EnemyPropertyParams()
                {
                    EnemyID = ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field1_EnemyID] as string,
                    EnemyName = ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field2_EnemyName] as string,
                    Attack = Convert.ToDouble(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field3_AttackValue]),
                    ADDAttack = Convert.ToDouble(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field4_ADDAttack]),
                    AttackRange = Convert.ToDouble(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field5_AttackRange]),
                    ChargeSpeed = Convert.ToDouble(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field6_ChargeSpeed]),
                    ADDCharge = Convert.ToDouble(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field7_ADDCharge]),
                    WalkSpeed = Convert.ToDouble(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field8_WalkSpeed]),
                    ADDWalk = Convert.ToDouble(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field9_ADDWalk]),
                    EnemyHP = Convert.ToInt32(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field10_EnemyHP]),
                    ADDHP = Convert.ToInt32(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field11_ADDHP]),
                    score = Convert.ToInt32(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field12_score]),
                    AttactBeginRadius = Convert.ToDouble(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field13_AttactBeginRadius]),
                    AttactEndRadius = Convert.ToDouble(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field14_AttactEndRadius]),
                    NormalShowRadius = Convert.ToDouble(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field15_NormalShowRadius]),
                    AngleOfView = Convert.ToDouble(ds.Tables[0].Rows[i][EnemyPropertyParams.DatabaseField.Field16_AngleOfView])
                };

                // Rows go straight into outValue, so if a later row throws during conversion, the
                // earlier rows are already added. Items already in outValue are kept.
                outValue.Add(enemy);
            }

            conn.Close();

            // Success covers an empty result too: a sheet with no matching rows adds nothing.
            return ReturnResult.Success;
        }
    }
}
