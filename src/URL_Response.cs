/*
 * Carries the outcome of a server request: a success flag, error code and message, the payload in
 * several parsed forms, and string key-value data. Each static factory builds a failure and leaves
 * Success false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class URL_Response {

	public bool Success;
	public int ErrorCode;
	public string ErrorMessage;
	public Hashtable JSON;
	public ArrayList ARRAY;
	public FObject PObject;
	public List<FObject> PObjects;
	public long NumItems;
	public Dictionary<string, string> Data = new Dictionary<string, string> ();

	public static URL_Response GeneralError(string message)
	{
		return new URL_Response ()
		{
			ErrorCode = 1,
			ErrorMessage = message
		};
	}

	/// <summary>
	/// The argument is not read; ErrorCode is always -1.
	/// </summary>
	public static URL_Response GeneralError(int nodataerror)
	{
		return new URL_Response ()
		{
			ErrorCode = -1
		};
	}
	
	public static URL_Response Error(int errorcode)
	{
		return new URL_Response ()
		{
			ErrorCode = errorcode
		};
	}
	
	public string ErrorDescription
	{
		get
		{
			if(!string.IsNullOrEmpty(ErrorMessage))
				return ErrorMessage;
			else
				return "server can't find the data you want";
		}
	}

	public string GetValue(string s)
	{
		// Dictionary indexing throws KeyNotFoundException when the key is absent.
		return Data [s];
	}
}
