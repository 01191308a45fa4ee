/*
 * Loads wiki entries for enemies and tutorials from worksheets of an Excel workbook through ODBC,
 * turning each spreadsheet row into a parameter object. Each Read overload first stores its
 * worksheet name in the inherited TableName. It then checks IsODBCReady, opens a connection built
 * from the inherited ConnectionString, fills a DataSet with a SELECT on that sheet and copies five
 * columns per row into the caller's list. TableName is instance state shared by both overloads, so
 * each call must set it before the readiness check and the query. A missing source or a failed
 * open is reported as a ReturnResult value rather than an exception.
 */
namespace Assets.Services.Implement
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Odbc;
    using Assets.Services.Interface;
    using Assets.Services.Parameter;
    using UnityEngine;
    
    #endregion

    /// <summary>
    /// Implements only the read side of the data-driver interface for both wiki parameter types:
    /// the workbook path is fixed at construction and the worksheet is chosen per call.
    /// </summary>
    public sealed class WikiExcelODBCOperator : WrapperExcelODBCOperation,
                                                IDataDriverOperator<WikiTutorialInfoParams>,
                                                IDataDriverOperator<WikiEnemyInfoParams>
    {
        public WikiExcelODBCOperator()
        {
            // Application.dataPath is Unity's data folder, so the workbook is looked up in its
            // Excel subfolder.
            FilePath = Application.dataPath + "/Excel/Encylopedia.xls";
        }

        public ReturnResult Read(List<WikiEnemyInfoParams> outValue)
        {
            // A bracketed name ending in $ is how the Excel ODBC driver addresses a whole
            // worksheet; the query below reads TableName, so it targets the Enemies sheet.
            TableName = "[Enemies$]";

            // When the readiness check fails, the method returns before touching outValue, so the
            // caller's list keeps its contents.
            if (!IsODBCReady())
            {
                return ReturnResult.FileNotExisted;
            }
            //連線Excel         --取出//格的資料   --設定搜尋條件      --連線      --讀取       --存至DataSet
            OdbcConnection myConn = new OdbcConnection(ConnectionString);
            try
            {
                myConn.Open();
            }
            catch (Exception)
            {
                // A failed open is logged and mapped to UnknowError, again with outValue
                // unchanged; ADO.NET allows Close on a connection that never opened.
                Debug.LogError("Error:open excel file...");
                myConn.Close();
                return ReturnResult.UnknowError;
            }
            // The driver filters out rows whose LevelID column equals -1; for example, a sheet
            // with LevelID values 2, -1 and 7 yields two rows.
            OdbcCommand myCommand = new OdbcCommand
                                        {
                                            CommandText = "SELECT * FROM " + TableName + " WHERE " +
                                                          WikiInfoParams.DatabaseField.Field1_LevelID + " <> -1",
                                            Connection = myConn
                                        };
            OdbcDataAdapter cmdadap = new OdbcDataAdapter(myCommand);
            DataSet dataBook = new DataSet();
            cmdadap.Fill(dataBook);
            for (int i = 0; i < dataBook.Tables[0].Rows.Count; i++)
            {
                // Cells are read by the names in WikiInfoParams.DatabaseField. LevelID goes
                // through Convert.ToInt32, so a cell it cannot convert throws out of Read; the
                // text columns use ToString.
                WikiEnemyInfoParams temp = new WikiEnemyInfoParams
                                               {
                                                   LevelID =
                                                       Convert.ToInt32(
                                                           dataBook.Tables[0].Rows[i][
                                                               WikiInfoParams.DatabaseField.Field1_LevelID]),
                                                   Title =
                                                       dataBook.Tables[0].Rows[i][
                                                           WikiInfoParams.DatabaseField.Field2_Title].ToString(),
                                                   ImageName =
                                                       dataBook.Tables[0].Rows[i][
                                                           WikiInfoParams.DatabaseField.Field3_ImageName].ToString(),
                                                   Description =
                                                       dataBook.Tables[0].Rows[i][
                                                           WikiInfoParams.DatabaseField.Field4_Description].ToString(),
                                                   DescriptionForUnlock =
                                                       dataBook.Tables[0].Rows[i][
                                                           WikiInfoParams.DatabaseField.Field5_UnlockDescription].
                                                       ToString(),
                                               };

                // Rows are appended, so calling Read twice with the same list leaves both result
                // sets in it.
                outValue.Add(temp);
            }
            // The connection is closed only after every row is copied, and the status is
            // Successful even when no row matched.
            myConn.Close();
            return ReturnResult.Successful;
        }

        public ReturnResult Read(List<WikiTutorialInfoParams> outValue)
        {
            // Same flow as the enemy overload, pointed at the Tutorials worksheet; because
            // TableName is shared, this assignment replaces the one an earlier enemy read left.
            TableName = "[Tutorials$]";

            if (!IsODBCReady())
            {
                return ReturnResult.FileNotExisted;
            }
            //連線Excel         --取出//格的資料   --設定搜尋條件      --連線      --讀取       --存至DataSet
            OdbcConnection myConn = new OdbcConnection(ConnectionString);
            try
            {
                myConn.Open();
            }
            catch (Exception)
            {
                Debug.LogError("Error:open excel file...");
                myConn.Close();
                return ReturnResult.UnknowError;
            }
            // Uses the same DatabaseField column names and the same -1 filter as the enemy query,
            // so both worksheets need the same column headers.
            OdbcCommand myCommand = new OdbcCommand
                                        {
                                            CommandText = "SELECT * FROM " + TableName + " WHERE " +
                                                          WikiInfoParams.DatabaseField.Field1_LevelID + " <> -1",
                                            Connection = myConn
                                        };
            OdbcDataAdapter cmdadap = new OdbcDataAdapter(myCommand);
            DataSet dataBook = new DataSet();
            cmdadap.Fill(dataBook);
            for (int i = 0; i < dataBook.Tables[0].Rows.Count; i++)
            {
                WikiTutorialInfoParams temp = new WikiTutorialInfoParams
                                                  {
                                                      LevelID =
                                                          Convert.ToInt32(
                                                              dataBook.Tables[0].Rows[i][
                                                                  WikiInfoParams.DatabaseField.
                                                                      Field1_LevelID]),
                                                      Title =
                                                          dataBook.Tables[0].Rows[i][
                                                              WikiInfoParams.DatabaseField.Field2_Title].ToString(),
                                                      ImageName =
                                                          dataBook.Tables[0].Rows[i][
                                                              WikiInfoParams.DatabaseField.Field3_ImageName].ToString
                                                          (),
                                                      Description =
                                                          dataBook.Tables[0].Rows[i][
                                                              WikiInfoParams.DatabaseField.
                                                                  Field4_Description].ToString(),
                                                      DescriptionForUnlock =
                                                          dataBook.Tables[0].Rows[i][
                                                              WikiInfoParams.DatabaseField.
                                                                  Field5_UnlockDescription].
                                                          ToString(),
                                                  };
                outValue.Add(temp);
            }
            myConn.Close();
            return ReturnResult.Successful;
        }
    }
}
