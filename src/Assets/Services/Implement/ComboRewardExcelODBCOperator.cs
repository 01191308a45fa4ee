/*
 * Reads combo reward settings from an Excel workbook over ODBC. One sheet gives a list of
 * kill-count and coin pairs, and a second sheet gives a single basic score and combo score. Both
 * queries run on the one connection opened in ReadRecords, which is closed after both sheets are
 * read.
 */
using Assets.Services.Interface;
using Assets.Services.Parameter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using UnityEngine;

namespace Assets.Services.Implement
{
    public sealed class ComboRewardExcelODBCOperator : WrapperExcelODBCOperation, IComboReward
    {
        public ComboRewardExcelODBCOperator()
            : base()
        {
            TableName = "[KillComboDropCoin$]";
            FilePath = Application.dataPath + "/Excel/ComboDropCoin.xls";
        }

        /// <summary>
        /// Results are appended to param, and basicScore and comboScore are overwritten only when
        /// the second sheet has a row; otherwise they keep the caller's values. Returns READ_FAIL
        /// before touching the file when ODBC is not ready, and COULD_NOT_OPEN_XLS when opening the
        /// connection throws.
        /// </summary>
        public ReturnResult ReadRecords(ref List<ComboRewardParams> param, ref int basicScore, ref int comboScore)
        {
            if (!IsODBCReady())
                return ReturnResult.READ_FAIL;


            OdbcConnection conn = new OdbcConnection(ConnectionString);

            try
            {
                conn.Open();
            }
            catch (Exception)
            {
                Debug.LogError("Error:open excel file...");
                conn.Close();
                return ReturnResult.COULD_NOT_OPEN_XLS;
            }
            OdbcCommand odbcCommand = new OdbcCommand("SELECT * FROM " + TableName);
            odbcCommand.Connection = conn;

            OdbcDataAdapter odbcAdpt = new OdbcDataAdapter(odbcCommand);
            DataSet dataSet = new DataSet();
            odbcAdpt.Fill(dataSet);

            // Rows map one to one, in sheet order, to ComboRewardParams, with killCount and score
            // converted to integers.
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; ++i)
            {
                DataRow dataRow = dataSet.Tables[0].Rows[i];
                ComboRewardParams pram = new ComboRewardParams();
                pram.killCount = Convert.ToInt32(dataRow[ComboRewardParams.ExcelField.Field1_KillCount]);
                pram.score = Convert.ToInt32(dataRow[ComboRewardParams.ExcelField.Field2_DropCoin]);
                param.Add(pram);
            }

            OdbcCommand odbcCommand1 = new OdbcCommand("SELECT * FROM [FeedDropCoin$]");
            odbcCommand1.Connection = conn;
            OdbcDataAdapter odbcAdpt1 = new OdbcDataAdapter(odbcCommand1);
            DataSet dataSet1 = new DataSet();
            odbcAdpt1.Fill(dataSet1);
            // Only the first row of the second sheet is used; any further rows are ignored.
            if (dataSet1.Tables[0].Rows.Count > 0)
            {
                DataRow dataRow = dataSet1.Tables[0].Rows[0];
                basicScore = Convert.ToInt32(dataRow["BasicScore"]);
                comboScore = Convert.ToInt32(dataRow["ComboScore"]);
            }
            conn.Close();

            return ReturnResult.SUCCESS;
        }

        public ReturnResult AddRecords(ref List<ComboRewardParams> param, ref int a, ref int b)
        {
            return ReturnResult.SUCCESS;
        }
    }
}
