/*
 * Holds an ingredient's enhance value with a long id. It converts to and from a comma-separated
 * "id,value" text form using the invariant culture.
 */
using UnityEngine;
using System;
using System.Globalization;

public class IngredientInfo
{
	private long id; // unique id
	
	public IngredientInfo()
	{
		// The id is the current time in DateTime ticks.
		id = DateTime.Now.Ticks;
	}

	public IngredientInfo(string strInfo)
	{
		// An empty string leaves both id and enhanceValue at zero.
		if(strInfo == string.Empty)
			return;
		
		string[] result = strInfo.Split(new string[] { "," }, System.StringSplitOptions.None);
		
		// Fewer than two fields is logged and leaves the defaults; fields past the second are
		// ignored.
		if(result.Length < 2)
		{
			Debug.LogError("init IngredientInfo error: " + strInfo);
			return;
		}
		
		// Parse throws on non-numeric text, and float.Parse uses the invariant culture.
		this.id = long.Parse(result[0]);
		this.enhanceValue = float.Parse(result[1], CultureInfo.InvariantCulture);		
	}
	
	private float enhanceValue;
	public float EnhanceValue
	{
		get
		{
			return enhanceValue;
		}
		set
		{
			enhanceValue = value;
		}
	}
		
	public override string ToString ()
	{
		// Id 42 with value 1.5 gives "42,1.50"; values are rounded to two decimals on output.
		return string.Format(CultureInfo.InvariantCulture, "{0:d},{1:f2}",
			id, enhanceValue);
	}
}
