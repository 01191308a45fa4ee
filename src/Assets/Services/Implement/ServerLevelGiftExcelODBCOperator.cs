/*
 * Loads the level-gift rows from the params worksheet of config_level_gift.xls into
 * ServerLevelGiftParams objects over ODBC. The constructor fixes the sheet and workbook that the
 * inherited WrapperExcelODBCOperation members work from. Read(List) is the member that does the
 * work: it checks IsODBCReady, opens a connection with the inherited ConnectionString, selects the
 * sheet's rows and appends one object per row to the caller's list.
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
    /// 奖励物品
    /// </summary>
    public sealed class ServerLevelGiftExcelODBCOperator : WrapperExcelODBCOperation
                                                           , IDataDriverOperator<ServerLevelGiftParams>
    {
        /// <summary>
        /// Every read on an instance targets the sheet and file set here. The bracketed name ending
        /// in $ is how Excel ODBC refers to a worksheet. Application.dataPath is Unity's data
        /// folder.
        /// </summary>
        public ServerLevelGiftExcelODBCOperator()
        {
            this.TableName = "[params$]";
            this.FilePath = Application.dataPath + "/Excel/config_level_gift.xls";
        }

        #region IDataDriverOperator<ServerLevelGiftParams> 成员

        public ReturnResult Read(int keyValue, ServerLevelGiftParams outValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(string keyValue, ServerLevelGiftParams outValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(int keyValue, List<ServerLevelGiftParams> outValueList)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(string keyValue, List<ServerLevelGiftParams> outValueList)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(ref ServerLevelGiftParams outValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(int keyValue, ServerLevelGiftParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(string keyValue, ServerLevelGiftParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(ServerLevelGiftParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(int keyValue, List<ServerLevelGiftParams> inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(string keyValue, List<ServerLevelGiftParams> inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(List<ServerLevelGiftParams> inValue)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Returns Failure when IsODBCReady is false, Error when the workbook cannot be opened, and
        /// Success otherwise, including when the sheet has no rows. Rows are appended, so entries
        /// already in the list stay, and calling twice adds every row twice.
        /// </summary>
        public ReturnResult Read(List<ServerLevelGiftParams> outValue)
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
                // Close is still called on the connection that failed to open before Error is
                // returned.
                Debug.LogError("Error:open excel file...");
                myConn.Close();
                return ReturnResult.Error;
            }

            OdbcCommand myCommand = new OdbcCommand();
            myCommand.CommandText = "SELECT * FROM " + this.TableName;
            myCommand.Connection = myConn;

            OdbcDataAdapter adapter = new OdbcDataAdapter(myCommand);
            DataSet dataset = new DataSet();
            // Fill places the query result in the first table of the DataSet, which the loop then
            // reads by row index.
            adapter.Fill(dataset);
            for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
            {
                // Each of the three cells goes through Convert.ToInt32, which rounds a fractional
                // value to the nearest even number: 2.5 becomes 2 and 3.5 becomes 4. A blank cell
                // arrives as DBNull, and Convert.ToInt32 throws InvalidCastException on it.
                ServerLevelGiftParams outValueObject = new ServerLevelGiftParams
                {
                    level_id = Convert.ToInt32(dataset.Tables[0].Rows[i][ServerLevelGiftParams.DatabaseField.Field1_level_id]),
                    item_id = Convert.ToInt32(dataset.Tables[0].Rows[i][ServerLevelGiftParams.DatabaseField.Field2_item_id]),
                    item_number = Convert.ToInt32(dataset.Tables[0].Rows[i][ServerLevelGiftParams.DatabaseField.Field3_item_number])
                };

                outValue.Add(outValueObject);
            }
            // The filled DataSet no longer needs the connection, so closing it here releases the
            // workbook.
            myConn.Close();
            return ReturnResult.Success;
        }
    }
}
