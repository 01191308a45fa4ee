/*
 * Loads the special configuration parameters from the SpecialParam worksheet of Special_table.xls
 * into SpecialParams objects over ODBC. The constructor fixes the sheet and workbook. Read(List)
 * checks IsODBCReady, opens a connection from the inherited ConnectionString and selects every
 * row. It then appends one object per row to the caller's list, and each object holds four strings
 * cut from that row's cells.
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
    /// 特殊配置参数
    /// </summary>
    public sealed class SpecialParamsExcelODBCOperator : WrapperExcelODBCOperation
                                                         , IDataDriverOperator<SpecialParams>
    {
        /// <summary>
        /// These two values are the only per-class settings. Every read on an instance uses this
        /// sheet of this workbook, found under Unity's Application.dataPath.
        /// </summary>
        public SpecialParamsExcelODBCOperator()
        {
            this.TableName = "[SpecialParam$]";
            this.FilePath = Application.dataPath + "/Excel/Special_table.xls";
        }

        #region IDataDriverOperator<SpecialParams> 成员

        public ReturnResult Read(int keyValue, SpecialParams outValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(string keyValue, SpecialParams outValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(int keyValue, List<SpecialParams> outValueList)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(string keyValue, List<SpecialParams> outValueList)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(ref SpecialParams outValue)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns Failure when IsODBCReady is false, Error when the workbook cannot be opened, and
        /// Success otherwise, even for an empty sheet. New objects are added after whatever the
        /// caller's list already holds, and nothing checks for duplicates.
        /// </summary>
        public ReturnResult Read(List<SpecialParams> outValue)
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
                // The failed connection is closed before Error is returned.
                myConn.Close();
                return ReturnResult.Error;
            }

            OdbcCommand myCommand = new OdbcCommand();
            myCommand.CommandText = "SELECT * FROM " + this.TableName + " ";
            myCommand.Connection = myConn;

            OdbcDataAdapter adapter = new OdbcDataAdapter(myCommand);
            DataSet dataset = new DataSet();
            // After Fill, the query result is the DataSet's first table, and the loop walks its
            // rows by index.
            adapter.Fill(dataset);
            for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
            {
                // Each field is the cell's text with its first character removed by Substring(1),
                // so a cell reading x12 yields 12. A blank cell reads as DBNull, whose ToString is
                // an empty string, and Substring(1) on an empty string throws
                // ArgumentOutOfRangeException.
                SpecialParams outValueObject = new SpecialParams
                {
                    ParamType = dataset.Tables[0].Rows[i][SpecialParams.DatabaseField.Field1_ParamType].ToString().Substring(1),
                    Param1 = dataset.Tables[0].Rows[i][SpecialParams.DatabaseField.Field2_Param1].ToString().Substring(1),
                    Param2 = dataset.Tables[0].Rows[i][SpecialParams.DatabaseField.Field3_Param2].ToString().Substring(1),
                    Param3 = dataset.Tables[0].Rows[i][SpecialParams.DatabaseField.Field4_Param3].ToString().Substring(1),
                };

                outValue.Add(outValueObject);
            }
            // The DataSet holds all rows once filled, so the connection can be closed before
            // returning.
            myConn.Close();
            return ReturnResult.Success;
        }

        public ReturnResult Add(int keyValue, SpecialParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(string keyValue, SpecialParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(SpecialParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(int keyValue, List<SpecialParams> inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(string keyValue, List<SpecialParams> inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(List<SpecialParams> inValue)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
