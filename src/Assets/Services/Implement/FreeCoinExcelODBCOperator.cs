/*
 * Reads free coin reward rows from the Free_coin worksheet of an Excel workbook in the Unity data
 * folder, through ODBC. The constructor sets TableName and FilePath on the base class, which are
 * then used by IsODBCReady and ConnectionString. Read opens a connection, fills a DataSet with the
 * whole sheet, turns each row into a FreeCoinParams and appends it to the caller's list.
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
    /// <summary>
    /// 免费金币 - 资料读写
    /// </summary>
    public sealed class FreeCoinExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<FreeCoinParams>
    {
        /// <summary>
        /// 建构式
        /// </summary>
        public FreeCoinExcelODBCOperator()
        {
            // Brackets with a trailing $ are the Excel ODBC form for naming a worksheet as a
            // table.
            TableName = "[Free_coin$]";

            FilePath = Application.dataPath + "/Excel/Free_coin.xls";
        }

        /// <summary>
        /// 读取 - 复合资料（以游标方式）
        /// </summary>
        public ReturnResult Read(List<FreeCoinParams> outValue)
        {
            if (!IsODBCReady())
                return ReturnResult.NoExisted;

            OdbcConnection conn = new OdbcConnection(ConnectionString);
            try
            {
                conn.Open();
            }
            catch (Exception)
            {
                // An open failure is logged, and ReadingFailure is returned before any row is
                // added.
                Debug.LogError("Error:open excel file...");
                conn.Close();
                return ReturnResult.ReadingFailure;
            }

            OdbcCommand cmd = new OdbcCommand();
            cmd.CommandText = "SELECT * FROM " + TableName + " ";
            cmd.Connection = conn;

            OdbcDataAdapter adapter = new OdbcDataAdapter(cmd);
            DataSet ds = new DataSet();
            adapter.Fill(ds);

            // Rows are appended in sheet order. A blank reward count cell comes back as DBNull,
            // and Convert.ToInt32 throws on it.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                FreeCoinParams cache = new FreeCoinParams
                {
                    FreeCoinType = ds.Tables[0].Rows[i][FreeCoinParams.DatabaseField.Field1_FreeCoinType].ToString(),
                    RewardType = ds.Tables[0].Rows[i][FreeCoinParams.DatabaseField.Field2_RewardType].ToString(),
                    IconName = ds.Tables[0].Rows[i][FreeCoinParams.DatabaseField.Field3_IconName].ToString(),
                    Description = ds.Tables[0].Rows[i][FreeCoinParams.DatabaseField.Field4_Description].ToString(),
                    Count = Convert.ToInt32(ds.Tables[0].Rows[i][FreeCoinParams.DatabaseField.Field5_RewardCount])
                };
                outValue.Add(cache);
            }

            // The connection is closed only after every row has been mapped.
            conn.Close();
            return ReturnResult.Success;
        }
    }
}
