/*
 * Holds purchase orders awaiting server verification, keyed by order ID, in four parallel
 * dictionaries: item type, last-touch time in Unix seconds, pay type, and an optional count taken
 * from DataDictionary. AddOrder records an order and saves, and UpdateOrderAtPayPluginSuccess
 * refreshes its time and pay type. RemoveOrder drops the order from every map and saves, while
 * RemoveOrderOutOfDate drops it only once it is too old or has no time. Each map is written to and
 * read back from its own JSON string by a matching ToSaveString/FromSaveString pair.
 */
using System.Collections.Generic;
using System;
using Prime31;

public class PaymentsReVerifyData 
{
	private Dictionary<string, int> paymentsData = new Dictionary<string, int>();
	private Dictionary<string, long> paymentsTime = new Dictionary<string, long>();
	private Dictionary<string, int> paymentsWakingNed = new Dictionary<string, int>();
	private Dictionary<string, string> paymentsPayType = new Dictionary<string, string>();
	private readonly long timeBeforeOutOfDate = 259200;	//最多3天（发送一次认证得到错误后保存，（24 * 60 * 60 * 3））
	
	public PaymentsReVerifyData() { }

	//---------------------------------------------------------------------
	public Dictionary<string, int> GetPaymentsData()
	{
		return paymentsData;
	}
	
	public void AddOrder(string orderID, int consumeItemType)
	{
		// Indexer assignment lets a repeated order ID overwrite its earlier entries instead of
		// throwing; the pay type stays empty until the plugin reports one.
		paymentsData[orderID] = consumeItemType;
		paymentsTime[orderID] = CurrentTime();
		paymentsPayType[orderID] = string.Empty;
		// The extra count is stored only when the flag is 1 and the item type has an entry;
		// otherwise GetWakingNed returns 0 for this order.
		if (DataDictionary.Instance.EnableWakingNed == 1 && DataDictionary.Instance.WakingNedInfo.ContainsKey(consumeItemType))
		{
			paymentsWakingNed[orderID] = (int)DataDictionary.Instance.WakingNedInfo[consumeItemType];
		}
        UnityEngine.Debug.Log("AddOrder " + orderID + " " + paymentsData[orderID] + " " + paymentsTime[orderID]);
		SaveAndLoad.DoSave();
	}

	public void UpdateOrderAtPayPluginSuccess(string orderID, string payType = "")
	{
		// Does not call DoSave, so this change is written only with the next save; the indexers
		// also create entries for an order ID that was never added.
		paymentsTime[orderID] = CurrentTime();	//更新时间
		paymentsPayType[orderID] = payType;
	}

	public int GetWakingNed(string orderID)
	{
		if (!string.IsNullOrEmpty(orderID) && paymentsWakingNed.ContainsKey(orderID))
		{
			return paymentsWakingNed[orderID];
		}
		return 0;
	}

	public void RemoveOrder(string orderID, bool paySuccess = false)
	{
		if (paymentsData.ContainsKey(orderID))
		{
			paymentsData.Remove(orderID);
		}
		if (paymentsTime.ContainsKey(orderID))
		{
			paymentsTime.Remove(orderID);
		}
		if (paymentsPayType.ContainsKey(orderID))
		{
			// The pay type must equal the string "1" exactly, and paySuccess must be true, for the
			// tag to be set.
			if (paySuccess && string.Compare(paymentsPayType[orderID], 1.ToString()) == 0)
			{
				PaymentsUtility.SetAutoPayTag(1);	//用户购买成功后，主动清起算自动支付标记
			}
			paymentsPayType.Remove(orderID);
		}
		if (paymentsWakingNed.ContainsKey(orderID))
		{
			paymentsWakingNed.Remove(orderID);
		}
		SaveAndLoad.DoSave();
	}

	public void RemoveOrderOutOfDate(string orderID)
	{
		// Example: a stored time of 1,000,000 keeps the order until 1,259,199; from 1,259,200 on,
		// or with no stored time, the order is removed.
		if (paymentsTime.ContainsKey(orderID) && CurrentTime() < paymentsTime[orderID] + timeBeforeOutOfDate)	//! 24 * 60 * 60 * 3
		{
			return;
		}
		RemoveOrder(orderID);	//超过最长保存时间，移除订单
	}
	//---------------------------------------------------------------------
	public bool HaveOrder(string orderID)
	{
		return paymentsData.ContainsKey(orderID);
	}

	//---------------------------------------------------------------------
	public string ToSaveString()
	{
		return paymentsData.toJson();
	}
	
	public void FromSaveString(string save)
	{
		// Each load replaces the map, and values that don't parse as integers are dropped, so a
		// bad entry loses only that order.
		Dictionary<string, object> saveDictionary = save.dictionaryFromJson();
		paymentsData = new Dictionary<string, int>();
		foreach (KeyValuePair<string, object> var in saveDictionary)
		{
			int iConsumeItemType;
			if (int.TryParse(var.Value.ToString(), out iConsumeItemType))
			{
				paymentsData[var.Key] = int.Parse(var.Value.ToString());
			}
		}
	}

	public string ToSaveStringTime()
	{
		return paymentsTime.toJson();
	}
	
	public void FromSaveStringTime(string save)
	{
		Dictionary<string, object> saveDictionary = save.dictionaryFromJson();
		paymentsTime = new Dictionary<string, long>();
		foreach (KeyValuePair<string, object> var in saveDictionary)
		{
			long iConsumeItemType;
			if (long.TryParse(var.Value.ToString(), out iConsumeItemType))
			{
				paymentsTime[var.Key] = long.Parse(var.Value.ToString());
			}
		}
	}

	public string ToSaveStringPayType()
	{
		return paymentsPayType.toJson();
	}
	
	public void FromSaveStringPayType(string save)
	{
		Dictionary<string, object> saveDictionary = save.dictionaryFromJson();
		paymentsPayType = new Dictionary<string, string>();
		foreach (KeyValuePair<string, object> var in saveDictionary)
		{
			paymentsPayType[var.Key] = var.Value.ToString();
		}
	}
	
	public string ToSaveStringWakingNed()
	{
		return paymentsWakingNed.toJson();
	}
	
	public void FromSaveStringWakingNed(string save)
	{
		Dictionary<string, object> saveDictionary = save.dictionaryFromJson();
		paymentsWakingNed = new Dictionary<string, int>();
		foreach (KeyValuePair<string, object> var in saveDictionary)
		{
			int iCount;
			if (int.TryParse(var.Value.ToString(), out iCount))
			{
				paymentsWakingNed[var.Key] = iCount;
			}
		}
	}
	//---------------------------------------------------------------

	public static long CurrentTime()
	{
		// Seconds since the Unix epoch in UTC, truncated toward zero by the cast.
		TimeSpan nowSpan = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
		return (long)nowSpan.TotalSeconds;
	}
}
