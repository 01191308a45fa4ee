/*
 * Loads purchase rows from the PurchaseInfo worksheet of an Excel workbook through ODBC and turns
 * each row's six columns into PurchaseDataParams objects. The constructor sets the sheet name and
 * workbook path held by the base class. The list Read then checks ODBC readiness, opens a
 * connection, fills a DataSet with the whole sheet and appends the converted items to the caller's
 * list. Every other Read and Add overload throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using Assets.Services.Parameter;
using UnityEngine;

namespace Assets.Services.Implement
{
    public sealed class PurchaseDataExcelODBCOperator :
        WrapperExcelODBCOperation,
        Interface.IDataDriverOperator<PurchaseDataParams>
    {
        public PurchaseDataExcelODBCOperator()
        {
            // Square brackets and a trailing $ are how the Excel ODBC driver names a worksheet as
            // a table, here the sheet called PurchaseInfo.
            TableName = "[PurchaseInfo$]";
            // In the Unity editor, Application.dataPath is the project's Assets folder, so the
            // workbook is expected at Assets/Excel/Currency.xls.
            FilePath = Application.dataPath + "/Excel/Currency.xls";
        }

        //============================================================================
        public ReturnResult Read(Int32 keyValue, PurchaseDataParams outValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(string keyValue, PurchaseDataParams outValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(Int32 keyValue, List<PurchaseDataParams> outValueList)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(string keyValue, List<PurchaseDataParams> outValueList)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Read(ref PurchaseDataParams outValue)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Appends to outValue without clearing it, so any entries already there stay ahead of the
        /// new rows. Returns NotReady when ODBC is not ready and Failure when the workbook cannot
        /// be opened. Otherwise it returns Success, even when the sheet has no data rows.
        /// </summary>
        public ReturnResult Read(List<PurchaseDataParams> outValue)
        {
            if (!IsODBCReady())
                return ReturnResult.NotReady;

            //open the excel file
            OdbcConnection oData = new OdbcConnection(ConnectionString);
            try
            {
                oData.Open();
            }
            catch (Exception)
            {
                Debug.LogError("Error:open excel file...");
                oData.Close();
                return ReturnResult.Failure;
            }

            //execute sql command
            OdbcCommand cmd = new OdbcCommand
            {
                CommandText = "SELECT * FROM " + TableName + " ",
                Connection = oData
            };
            OdbcDataAdapter adapter = new OdbcDataAdapter(cmd);

            //result set
            DataSet ds = new DataSet();
            // Fill places the SELECT result in ds.Tables[0], the only table the loop reads, and
            // each column is looked up by the name held in a DatabaseField constant.
            adapter.Fill(ds);

            //read row by row for result set
            for (int row = 0; row < ds.Tables[0].Rows.Count; row++)
            {
                PurchaseDataParams tempItem = new PurchaseDataParams
                {
                    TAType = ds.Tables[0].Rows[row][PurchaseDataParams.DatabaseField.Field1_TAType].ToString(),
                    Cost = Convert.ToDouble(ds.Tables[0].Rows[row][PurchaseDataParams.DatabaseField.Field2_Cost].ToString()),
                    Reward = Convert.ToDouble(ds.Tables[0].Rows[row][PurchaseDataParams.DatabaseField.Field3_Reward].ToString()),
                    RewardAppleCn = Convert.ToDouble(ds.Tables[0].Rows[row][PurchaseDataParams.DatabaseField.Field4_RewardAppleCn].ToString()),
                    RewardAppleAu = Convert.ToDouble(ds.Tables[0].Rows[row][PurchaseDataParams.DatabaseField.Field5_RewardAppleAu].ToString()),
                    RewardAppleEnterprise = Convert.ToDouble(ds.Tables[0].Rows[row][PurchaseDataParams.DatabaseField.Field6_RewardAppleEnterprise].ToString()),
                };
                outValue.Add(tempItem);
            }

            //close excel odbc connection
            oData.Close();
            return ReturnResult.Success;
        }
        //============================================================================
        public ReturnResult Add(Int32 keyValue, PurchaseDataParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(string keyValue, PurchaseDataParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(PurchaseDataParams inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(Int32 keyValue, List<PurchaseDataParams> inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(string keyValue, List<PurchaseDataParams> inValue)
        {
            throw new NotImplementedException();
        }

        public ReturnResult Add(List<PurchaseDataParams> inValue)
        {
            throw new NotImplementedException();
        }
    }
}
