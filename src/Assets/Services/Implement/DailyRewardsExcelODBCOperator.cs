/*
 * Loads the plain and VIP daily reward tables from one Excel workbook over ODBC. Both Read
 * overloads follow the same steps: choose the sheet by setting TableName, check ODBC, open a
 * connection, select every row whose Day column is not -1, and append one parameter object per
 * row. The VIP overload looks up its columns through DailyRewardsParams.DatabaseField, so both
 * sheets must share the same column names.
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
    public sealed class DailyRewardsExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<DailyRewardsParams>, IDataDriverOperator<VipDailyRewardsParams>
    {
        public DailyRewardsExcelODBCOperator()
            : base()
        {
            // Only the file path is fixed here. TableName is assigned at the start of each Read,
            // since the two overloads read different sheets of the same file.
            FilePath = Application.dataPath + "/Excel/config_daily_reward.xls";
        }

        public ReturnResult Read(List<DailyRewardsParams> outValue)
        {
            // TableName has to be set before the query string is built below, and it stays set to
            // the last sheet read.
            TableName = "[DailyRewards$]";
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


            // The query itself filters out rows whose Day is -1; for example, sheet rows with Day
            // 1, 2 and -1 yield two entries.
            OdbcCommand odbcCommand = new OdbcCommand("SELECT * FROM " + TableName + " WHERE " + DailyRewardsParams.DatabaseField.Field1_Day + " <> -1");
            odbcCommand.Connection = conn;
            OdbcDataAdapter odbcAdpt = new OdbcDataAdapter(odbcCommand);
            DataSet dataSet = new DataSet();
            odbcAdpt.Fill(dataSet);

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; ++i)
            {
                // Day, type and count are converted to integers, while the icon name is kept as
                // the cell's string form.
                DailyRewardsParams pram = new DailyRewardsParams()
                {
                    Day = Convert.ToInt32(dataSet.Tables[0].Rows[i][DailyRewardsParams.DatabaseField.Field1_Day]),
                    RewardType = Convert.ToInt32(dataSet.Tables[0].Rows[i][DailyRewardsParams.DatabaseField.Field2_Type]),
                    Count = Convert.ToInt32(dataSet.Tables[0].Rows[i][DailyRewardsParams.DatabaseField.Field3_Count]),
                    RewardTypeIconName = dataSet.Tables[0].Rows[i][DailyRewardsParams.DatabaseField.Field4_RewardTypeIconName].ToString()
                };
                // Entries are appended, so anything already in outValue stays ahead of the new
                // rows.
                outValue.Add(pram);
            }
            conn.Close();

            return ReturnResult.SUCCESS;
        }

        public ReturnResult Read(List<VipDailyRewardsParams> outValue)
        {
            TableName = "[VipDailyRewards$]";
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


            // Applies the same Day filter as the plain overload, here to the VIP sheet.
            OdbcCommand odbcCommand = new OdbcCommand("SELECT * FROM " + TableName + " WHERE " + DailyRewardsParams.DatabaseField.Field1_Day + " <> -1");
            odbcCommand.Connection = conn;

            OdbcDataAdapter odbcAdpt = new OdbcDataAdapter(odbcCommand);
            DataSet dataSet = new DataSet();
            odbcAdpt.Fill(dataSet);

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; ++i)
            {
                VipDailyRewardsParams pram = new VipDailyRewardsParams()
                {
                    Day = Convert.ToInt32(dataSet.Tables[0].Rows[i][DailyRewardsParams.DatabaseField.Field1_Day]),
                    RewardType = Convert.ToInt32(dataSet.Tables[0].Rows[i][DailyRewardsParams.DatabaseField.Field2_Type]),
                    Count = Convert.ToInt32(dataSet.Tables[0].Rows[i][DailyRewardsParams.DatabaseField.Field3_Count]),
                    RewardTypeIconName = dataSet.Tables[0].Rows[i][DailyRewardsParams.DatabaseField.Field4_RewardTypeIconName].ToString()
                };
                outValue.Add(pram);
            }
            conn.Close();

            return ReturnResult.SUCCESS;
        }
    }
}
