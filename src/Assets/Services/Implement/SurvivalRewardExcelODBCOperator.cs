/*
 * Loads survival reward configuration from one worksheet of an Excel file through ODBC, either as
 * SurvivalRewardParams rows or as a single MAX or MIN integer over one column. Each method that
 * does work first checks IsODBCReady and then opens its own OdbcConnection from the inherited
 * ConnectionString. It builds a SQL string from TableName and the column names in
 * SurvivalRewardParams.DatabaseField, runs it, and closes the connection before returning OK. The
 * query methods accept only fixed combinations of column names. For any other combination they
 * return ConnectionError without opening the file.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Data; 
using System.Data.Odbc;
using Assets.Services.Interface;
using Assets.Services.Parameter;

namespace Assets.Services.Implement
{
	/// <summary>
	/// One class serves as both an int-valued and a SurvivalRewardParams-valued data driver, so
	/// which overload runs depends on the type of the ref or list argument the caller passes.
	/// </summary>
	public sealed class SurvivalRewardExcelODBCOperator : WrapperExcelODBCOperation, IDataDriverOperator2<int>, IDataDriverOperator2<SurvivalRewardParams>, IDataDriverOperator<SurvivalRewardParams>
	{
		/// <summary>
		/// TableName and FilePath are set here, before any call, because every SQL string below
		/// reads TableName.
		/// </summary>
		public SurvivalRewardExcelODBCOperator()
		{
			// In Excel ODBC, the trailing $ names a worksheet rather than a named range, and the
			// brackets quote that name for SQL.
			TableName = "[SurvivalReward$]";
			// Application.dataPath is the project's Assets folder in the editor, so the workbook
			// is expected under Assets/Excel.
			FilePath = Application.dataPath + "/Excel/config_survival_reward.xls";
		}
		
		#region Abstract IDataDriverOperator
		public ReturnResult Read(int keyValue, SurvivalRewardParams outValue)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult Read(string keyValue, SurvivalRewardParams outValue)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult Read(int keyValue, List<SurvivalRewardParams> outValueList)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult Read(string keyValue, List<SurvivalRewardParams> outValueList)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult Read(ref SurvivalRewardParams outValue)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult Add(int keyValue, SurvivalRewardParams inValue)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult Add(string keyValue, SurvivalRewardParams inValue)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult Add(SurvivalRewardParams inValue)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult Add(int keyValue, List<SurvivalRewardParams> inValue)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult Add(string keyValue, List<SurvivalRewardParams> inValue)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult Add(List<SurvivalRewardParams> inValue)
		{
			throw new NotImplementedException();
		}
		#endregion
		
		#region Abstract IDataDriverOperator2
		public ReturnResult QueryNonCondition(string keyName, List<int> returnValue, string condition1KeyName, string condition1Value)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult QueryNonCondition(string keyName, List<int> returnValue, string condition1KeyName, string condition1Value, string condition2KeyName, string condition2Value)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult Query(QueryCore core, string keyName, ref SurvivalRewardParams returnValue)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult Query(QueryCore core, string keyName, ref SurvivalRewardParams returnValue, string condition1KeyName, string condition1Value)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult Query(QueryCore core, string keyName, ref SurvivalRewardParams returnValue, string condition1KeyName, string condition1Value, string condition2KeyName, string condition2Value)
		{
			throw new NotImplementedException();
		}
		
		public ReturnResult QueryNonCondition(string keyName, List<SurvivalRewardParams> returnValue, string condition1KeyName, string condition1Value)
		{
			throw new NotImplementedException();
		}
		#endregion
		
		/// <summary>
		/// Results are appended to the caller's list, and any entries already in it are kept. The
		/// method returns UndefinedError when ODBC is not ready and ConnectionError when the file
		/// cannot be opened.
		/// </summary>
		public ReturnResult Read(List<SurvivalRewardParams> outValue)
		{
			if (!IsODBCReady())
				return ReturnResult.UndefinedError;
			
			OdbcConnection TheConnection = new OdbcConnection(ConnectionString);
			try
			{
				TheConnection.Open();
			}
			catch (Exception except)
			{
				// The connection is closed even though Open failed, and no rows are added on this
				// path.
				Debug.LogError("Error:open excel file...");
				TheConnection.Close();
				return ReturnResult.ConnectionError;
			}
			
			OdbcCommand TheCommand = new OdbcCommand();		
			// The filter keeps rows whose ArenaID is 0 or above, so a row with ArenaID -1 is
			// skipped. Blank ArenaID cells compare as NULL and are also excluded by SQL rules.
			string queryString = "SELECT * FROM " + TableName + " WHERE " + SurvivalRewardParams.DatabaseField.Field1_ArenaID + " > -1";
			TheCommand.CommandText = queryString;
			TheCommand.Connection = TheConnection;
			OdbcDataAdapter TheDataSet = new OdbcDataAdapter(TheCommand);
			DataSet Data = new DataSet();
			// Fill creates one DataTable for the single SELECT, which is why only Tables[0] is
			// read.
			TheDataSet.Fill(Data);
			
			for (int i = 0; i < Data.Tables[0].Rows.Count; ++i)
			{
				SurvivalRewardParams temp = new SurvivalRewardParams
				{ 
					ArenaID = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field1_ArenaID]),
					RewardID = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field2_RewardID]),	   
					ScoreCriteria = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field3_ScoreCriteria]),
					Vitae = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field4_Vitae]),
					Gem = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field5_Gem]),
					ItemID = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field6_ItemID]),
					ItemType = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field7_ItemType]),
					ItemNum = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field8_ItemNum]),
					ItemProbablity = Convert.ToDouble(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field9_ItemProbablity]),
					
					ServerSurvivalID = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field10_server_survival_id]),
					ServerRedGem = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field11_server_red_gem]),
					ServerGreenGem = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field12_server_green_gem]),
					ServerItemID = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field13_server_item_id]),
				};
				outValue.Add(temp);
			}
			TheConnection.Close();
			return ReturnResult.OK;
		}
		
		/// <summary>
		/// Only the ArenaID column is accepted as keyName. For example, with ArenaIDs 1, 2 and 5 in
		/// the sheet, Max returns 5 and any other core returns 1.
		/// </summary>
		public ReturnResult Query(QueryCore core, string keyName, ref int returnValue)
		{
			if (!IsODBCReady())
				return ReturnResult.UndefinedError;
			
			if ( String.CompareOrdinal(SurvivalRewardParams.DatabaseField.Field1_ArenaID, keyName) == 0 )
			{
				OdbcConnection TheConnection = new OdbcConnection(ConnectionString);
				try
				{
					TheConnection.Open();
				}
				catch (Exception except)
				{
					Debug.LogError("Error:open excel file...");
					TheConnection.Close();
					return ReturnResult.ConnectionError;
				}

				OdbcCommand TheCommand = new OdbcCommand();
				// Max is the only core tested, so every other QueryCore value produces MIN.
				if (core == QueryCore.Max)
				{
					TheCommand.CommandText = "SELECT MAX(" + keyName + ") FROM " + TableName;
				}
				else
				{
					TheCommand.CommandText = "SELECT MIN(" + keyName + ") FROM " + TableName;
				}
				TheCommand.Connection = TheConnection;
				// When no row matches, MAX/MIN yields DBNull, which gives 0 as the XML operator does.
				object scalar = TheCommand.ExecuteScalar();
				returnValue = Convert.IsDBNull(scalar) ? 0 : Convert.ToInt32(scalar);
				TheConnection.Close();
				return ReturnResult.OK;
			}
			// A keyName other than ArenaID ends here with ConnectionError, and returnValue keeps
			// its incoming value.
			return ReturnResult.ConnectionError;
		}
		
		/// <summary>
		/// Gives the MAX or MIN RewardID within one arena. For example, condition1Value "2" yields
		/// the highest or lowest RewardID among rows with ArenaID 2, or 0 if there are none.
		/// </summary>
		public ReturnResult Query(QueryCore core, string keyName, ref int returnValue, string condition1KeyName, string condition1Value)
		{
			if (!IsODBCReady())
				return ReturnResult.UndefinedError;
			
			// keyName must be RewardID and condition1KeyName must be ArenaID; any other pairing
			// returns ConnectionError below.
			if ( String.CompareOrdinal(SurvivalRewardParams.DatabaseField.Field2_RewardID, keyName) == 0 &&
			    String.CompareOrdinal(SurvivalRewardParams.DatabaseField.Field1_ArenaID, condition1KeyName) == 0)
			{
				OdbcConnection TheConnection = new OdbcConnection(ConnectionString);
				try
				{
					TheConnection.Open();
				}
				catch (Exception except)
				{
					Debug.LogError("Error:open excel file...");
					TheConnection.Close();
					return ReturnResult.ConnectionError;
				}

				OdbcCommand TheCommand = new OdbcCommand();
				if (core == QueryCore.Max)
				{
					// condition1Value is parsed to int before it is joined into the SQL, so it
					// becomes a bare numeric literal. A non-numeric string throws FormatException,
					// and a value outside the int range throws OverflowException, before any query
					// runs.
					TheCommand.CommandText = "SELECT MAX(" + keyName + ") FROM " + TableName + 
											" WHERE " + condition1KeyName +
											" = " + Convert.ToInt32(condition1Value);
				}
				else
				{
					TheCommand.CommandText = "SELECT MIN(" + keyName + ") FROM " + TableName + 
											" WHERE " + condition1KeyName +
											" = " + Convert.ToInt32(condition1Value);
				}
				TheCommand.Connection = TheConnection;
				object scalar = TheCommand.ExecuteScalar();
				returnValue = Convert.IsDBNull(scalar) ? 0 : Convert.ToInt32(scalar);
				TheConnection.Close();
				return ReturnResult.OK;
			}
			return ReturnResult.ConnectionError;
		}
		
		/// <summary>
		/// Gives the MAX or MIN ItemID for one arena and reward pair. For example, values "2" and
		/// "7" filter on ArenaID = 2 AND RewardID = 7, and no matching row gives 0.
		/// </summary>
		public ReturnResult Query(QueryCore core, string keyName, ref int returnValue, string condition1KeyName, string condition1Value, string condition2KeyName, string condition2Value)
		{
			if (!IsODBCReady())
				return ReturnResult.UndefinedError;
			
			if ( String.CompareOrdinal(SurvivalRewardParams.DatabaseField.Field6_ItemID, keyName) == 0 &&
			    String.CompareOrdinal(SurvivalRewardParams.DatabaseField.Field1_ArenaID, condition1KeyName) == 0 &&
			    String.CompareOrdinal(SurvivalRewardParams.DatabaseField.Field2_RewardID, condition2KeyName) == 0)
			{
				OdbcConnection TheConnection = new OdbcConnection(ConnectionString);
				try
				{
					TheConnection.Open();
				}
				catch (Exception except)
				{
					Debug.LogError("Error:open excel file...");
					TheConnection.Close();
					return ReturnResult.ConnectionError;
				}

				OdbcCommand TheCommand = new OdbcCommand();
				if (core == QueryCore.Max)
				{
					// Both condition values go through Convert.ToInt32 in the same way as the
					// one-condition overload, so either can throw before the command executes.
					TheCommand.CommandText = "SELECT MAX(" + keyName + ") FROM " + TableName + 
											" WHERE " + condition1KeyName +
											" = " + Convert.ToInt32(condition1Value) +
					                        " AND " + condition2KeyName +
											" = " + Convert.ToInt32(condition2Value);
				}
				else
				{
					TheCommand.CommandText = "SELECT MIN(" + keyName + ") FROM " + TableName + 
											" WHERE " + condition1KeyName +
											" = " + Convert.ToInt32(condition1Value) +
					                        " AND " + condition2KeyName +
											" = " + Convert.ToInt32(condition2Value);
				}
				TheCommand.Connection = TheConnection;
				object scalar = TheCommand.ExecuteScalar();
				returnValue = Convert.IsDBNull(scalar) ? 0 : Convert.ToInt32(scalar);
				TheConnection.Close();
				return ReturnResult.OK;
			}
			// Any other set of column names returns ConnectionError, and returnValue is not
			// changed.
			return ReturnResult.ConnectionError;
		}
		
		/// <summary>
		/// Returns the full reward rows for one arena and reward pair. keyName is not used in the
		/// query, and the condition names must be ArenaID then RewardID in that order.
		/// </summary>
		public ReturnResult QueryNonCondition(string keyName, List<SurvivalRewardParams> returnValue, string condition1KeyName, string condition1Value, string condition2KeyName, string condition2Value)
		{
			if (!IsODBCReady())
				return ReturnResult.UndefinedError;
			
			if ( String.CompareOrdinal(SurvivalRewardParams.DatabaseField.Field1_ArenaID, condition1KeyName) == 0 &&
			    String.CompareOrdinal(SurvivalRewardParams.DatabaseField.Field2_RewardID, condition2KeyName) == 0)
			{
				OdbcConnection TheConnection = new OdbcConnection(ConnectionString);
				try
				{
					TheConnection.Open();
				}
				catch (Exception except)
				{
					Debug.LogError("Error:open excel file...");
					TheConnection.Close();
					return ReturnResult.ConnectionError;
				}

				OdbcCommand TheCommand = new OdbcCommand();
				// The condition values are parsed to int and embedded as numeric literals. For
				// example, "3" and "1" give WHERE ArenaID = 3 AND RewardID = 1.
				TheCommand.CommandText = "SELECT * FROM " + TableName + 
										" WHERE " + condition1KeyName +
										" = " + Convert.ToInt32(condition1Value) +
				                        " AND " + condition2KeyName +
										" = " + Convert.ToInt32(condition2Value);
				TheCommand.Connection = TheConnection;
				OdbcDataAdapter TheDataSet = new OdbcDataAdapter(TheCommand);
				DataSet Data = new DataSet();
				TheDataSet.Fill(Data);
				
				for (int i = 0; i < Data.Tables[0].Rows.Count; ++i)
				{
					// Only the nine client columns are copied here. The four server fields that
					// Read(List) fills are not set by this method.
					SurvivalRewardParams temp = new SurvivalRewardParams 
					{ 
						ArenaID = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field1_ArenaID]),
						RewardID = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field2_RewardID]),	   
						ScoreCriteria = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field3_ScoreCriteria]),
						Vitae = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field4_Vitae]),
						Gem = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field5_Gem]),
						ItemID = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field6_ItemID]),
						ItemType = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field7_ItemType]),
						ItemNum = Convert.ToInt32(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field8_ItemNum]),
						ItemProbablity = Convert.ToDouble(Data.Tables[0].Rows[i][SurvivalRewardParams.DatabaseField.Field9_ItemProbablity]),
					};				
					// Matches are appended to the caller's list without clearing it first.
					returnValue.Add(temp);
				}
				TheConnection.Close();
				return ReturnResult.OK;
			}
			// Mismatched condition column names return ConnectionError and leave the list
			// untouched.
			return ReturnResult.ConnectionError;
		}
	}
}
