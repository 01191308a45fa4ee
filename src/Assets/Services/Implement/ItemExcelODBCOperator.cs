/*
 * Reads item definitions from the Item worksheet of an Excel workbook in the Unity data folder,
 * through ODBC. The constructor points the base class at the sheet and the file, and IsODBCReady
 * and ConnectionString are built from those values. Read opens a connection, loads the whole sheet
 * into a DataSet, and maps each row to an ItemParams. Cell values are converted to int, float or
 * string, and the items are appended to the caller's list in sheet order.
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
    /// 道具 - 资料读写
    /// </summary>
    public sealed class ItemExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<ItemParams>
    {
        /// <summary>
        /// 建构式
        /// </summary>
        public ItemExcelODBCOperator()
        {
            // Brackets with a trailing $ are the Excel ODBC form for naming a worksheet as a
            // table.
            TableName = "[Item$]";

            FilePath = Application.dataPath + "/Excel/config_item.xls";
        }

        /// <summary>
        /// 读取 - 复合资料（以游标方式）
        /// </summary>
        public ReturnResult Read(List<ItemParams> outValue)
        {
            // When the base class reports ODBC as not ready, the method returns NoExisted and adds
            // nothing.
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
                // read.
                Debug.LogError("Error:open excel file...");
                conn.Close();
                return ReturnResult.ReadingFailure;
            }

            OdbcCommand cmd = new OdbcCommand();
            cmd.CommandText = "SELECT * FROM " + TableName;
            cmd.Connection = conn;

            OdbcDataAdapter adapter = new OdbcDataAdapter(cmd);
            DataSet ds = new DataSet();
            adapter.Fill(ds);

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                ItemParams cache = new ItemParams
                {
                    type = Convert.ToInt32(ds.Tables[0].Rows[i][ItemParams.ExcelField.Field1_type].ToString()),
                    itemNumber = Convert.ToInt32(ds.Tables[0].Rows[i][ItemParams.ExcelField.Field2_itemNumber]),
                    itemValue = (float) Convert.ToDouble(ds.Tables[0].Rows[i][ItemParams.ExcelField.Field3_itemValue]),
                    delayTimer =
                        (float) Convert.ToDouble(ds.Tables[0].Rows[i][ItemParams.ExcelField.Field4_delayTimer]),
                    name = ds.Tables[0].Rows[i][ItemParams.ExcelField.Field5_name].ToString(),
                    description = ds.Tables[0].Rows[i][ItemParams.ExcelField.Field6_desc].ToString(),
                    icon = ds.Tables[0].Rows[i][ItemParams.ExcelField.Field7_icon].ToString(),
                    priceCoin = Convert.ToInt32(ds.Tables[0].Rows[i][ItemParams.ExcelField.Field8_priceCoin]),
                    priceLifeEssence =
                        Convert.ToInt32(ds.Tables[0].Rows[i][ItemParams.ExcelField.Field9_priceLifeEssence]),
                    unlockAfterLevel =
                        Convert.ToInt32(ds.Tables[0].Rows[i][ItemParams.ExcelField.Field10_unlockAfterLevel]),
                    ServerItemType =
                        Convert.ToInt32(ds.Tables[0].Rows[i][ItemParams.ExcelField.Field11_server_item_type]),
                    ServerValue =
                        Convert.ToInt32(ds.Tables[0].Rows[i][ItemParams.ExcelField.Field12_server_value])
                };
                // Each item is appended as soon as its row is mapped, so an exception on a later
                // row leaves the earlier items in outValue.
                outValue.Add(cache);
            }

            // The connection is closed after all rows have been mapped, and the method then
            // returns Success.
            conn.Close();
            return ReturnResult.Success;
        }
    }
}
