using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LocalizeInfo
{
	public string LangID;
	public string EnglishContent;
	public string ChineseContent;
}

public class LocalizationData : IData
{
	public List<LocalizeInfo> mListLocalization;

	public GameObject ChineseFontPrefab;
	public GameObject EnglishFontPrefab;

	// Use this for initialization
	public override void InitData()
	{
		// English is added first and Chinese second; the order may have to match
		// GameLocalization's font indexing.
		var list = new List<GameObject>();
		list.Add(EnglishFontPrefab);
		list.Add(ChineseFontPrefab);
		GameLocalization.instance.AddToLocalization(mListLocalization, list);
	}
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	// Awake is called when the script instance is being loaded.
	void Awake()
	{

	}
}
