/*
 * Reads localization strings from the Loc sheet of an Excel workbook through ODBC into
 * LocalizationParams, keeping an ID, English text and Chinese text for each row. Text cells may
 * hold escapes written as \x followed by four hex digits. These are turned into the matching
 * characters before the strings are stored.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using Assets.Services.Interface;
using Assets.Services.Parameter;
using UnityEngine;

#endregion

namespace Assets.Services.Implement
{
    public sealed class LocalizationExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator<LocalizationParams>
    {
        public LocalizationExcelODBCOperator()
        {
            TableName = "[Loc$]";

            FilePath = Application.dataPath + "/Excel/Localization.xls";
        }

        #region IDataDriverOperator<LocalizationParams> members

        /// <summary>
        /// Returns FR_ERROR when ODBC is not ready and ERROR when the workbook cannot be opened.
        /// Otherwise appends one item per selected row and returns SR_SUCCESS.
        /// </summary>
        public ReturnResult Read(List<LocalizationParams> outValue)
        {
            #region Open Connection

            if (!IsODBCReady())
            {
                return ReturnResult.FR_ERROR;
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
                return ReturnResult.ERROR;
            }

            #endregion

            #region select table

            // The row whose ID column equals 'startstring' is left out of the result.
            string cmdString = "SELECT * FROM " + TableName + " WHERE " +
                               LocalizationParams.DatabaseField.Field1_ID + " <> 'startstring'";
            OdbcCommand cmd = new OdbcCommand
                              {
                                  CommandText = cmdString,
                                  Connection = conn
                              };
            OdbcDataAdapter adapter = new OdbcDataAdapter(cmd);
            DataSet dataset = new DataSet();
            adapter.Fill(dataset);

            if (dataset.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
                {
                    LocalizationParams item = new LocalizationParams
                                              {
                                                  LangID =
                                                      dataset.Tables[0].Rows[i][
                                                          LocalizationParams.DatabaseField.Field1_ID].ToString()
                                              };

                    string tempstring =
                        dataset.Tables[0].Rows[i][LocalizationParams.DatabaseField.Field2_Eng].ToString();
                    // Each pass reads the four characters after the first \x as hex, converts that
                    // code point to a string, and replaces every occurrence of that same escape,
                    // e.g. "A\x0042C" becomes "ABC". Fewer than four characters after \x makes
                    // Substring throw, and non-hex digits or a surrogate-range value make the
                    // conversion throw; none of these are caught.
                    while (tempstring.IndexOf("\\x", StringComparison.Ordinal) >= 0)
                    {
                        string temp = tempstring.Substring(
                            tempstring.IndexOf("\\x", StringComparison.Ordinal) + 2, 4);
                        string cov = char.ConvertFromUtf32(Convert.ToInt32(temp, 16)).ToString(
                            CultureInfo.InvariantCulture);
                        tempstring = tempstring.Replace(@"\x" + temp, cov);
                    }

                    item.EnglishContent = tempstring;

                    tempstring =
                        dataset.Tables[0].Rows[i][LocalizationParams.DatabaseField.Field3_Chs].ToString();
                    // The Chinese column is decoded the same way as the English one.
                    while (tempstring.IndexOf("\\x", StringComparison.Ordinal) >= 0)
                    {
                        string temp = tempstring.Substring(
                            tempstring.IndexOf("\\x", StringComparison.Ordinal) + 2, 4);
                        string cov = char.ConvertFromUtf32(Convert.ToInt32(temp, 16)).ToString(
                            CultureInfo.InvariantCulture);
                        tempstring = tempstring.Replace(@"\x" + temp, cov);
                    }

                    item.ChineseContent = tempstring;

                    outValue.Add(item);
                }
            }

            #endregion

            #region Close Connection

            conn.Close();

            #endregion

            return ReturnResult.SR_SUCCESS;
        }

        #endregion
    }
}
