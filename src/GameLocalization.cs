/*
 * Keeps one shared localization table that maps each text key to its English and Chinese strings
 * and serves lookups for the current language. Other components reach it through the instance
 * property, which finds an existing component in the scene or creates a persistent one.
 * AddToLocalization fills the table and records the two fonts that labels fall back to. Get and
 * Localize return the text for a key, or the key itself when it has none. Changing currentLanguage
 * broadcasts OnLocalize through UIRoot so listening components can refresh. CheckSpecialSymbol
 * localizes a string and then fills its @var placeholders.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameLocalization : MonoBehaviour {

    #region singleton
    static GameLocalization mInstance = null;
    public static GameLocalization instance {
        get {
            if(mInstance == null) {
                // Looks for a component already in the scene first; only if there is none does it
                // create a new object that survives scene loads.
                mInstance = GameObject.FindObjectOfType(typeof(GameLocalization)) as GameLocalization;
                if(mInstance==null) {
                    var obj = new GameObject("_GameLocalization");
                    DontDestroyOnLoad(obj);
                    mInstance = obj.AddComponent<GameLocalization>();
                }
            }
            return mInstance;
        }
    }

    #endregion

    private string mLanguage = "english";
    Dictionary<string, Dictionary<string, string>> mDictionary = new Dictionary<string, Dictionary<string, string>>();
    public bool GetSuccess = false;
    [HideInInspector]
    public bool bStoreUp = true;

    public string currentLanguage {
        get {
            return mLanguage;
        }
        set {
            // The broadcast only happens on a real change, so setting the same language again does
            // not refresh any listener.
            if (mLanguage != value) {
                mLanguage = value;
                UIRoot.Broadcast("OnLocalize", this);
            }
        }
    }

    void Update() {
        
    }
    void Awake() {
        mDictionary.Clear();
        // A second copy destroys its own GameObject, so the first registered instance keeps the
        // table and the language.
        if (mInstance == null) {
            mInstance = this;
            DontDestroyOnLoad(gameObject);
            SetDefaultLanguage();
        } else {
            Destroy(gameObject);
        }
    }

	[HideInInspector]
	public GameObject ChineseFont;
	[HideInInspector]
	public GameObject EnglishFont;

    /// <summary>
    /// tFonts needs at least two entries: index 0 is the English font and index 1 the Chinese font.
    /// A null list returns before the fonts are touched. A LangID that is already present has both
    /// of its texts overwritten, so the last entry for a key wins.
    /// </summary>
    public void AddToLocalization(List<LocalizeInfo> mInfoList, List<GameObject> tFonts)
    {//获取数据，加入字典
        if (mInfoList == null)
            return;

        ChineseFont = tFonts[1];
        EnglishFont = tFonts[0];

        foreach (var item in mInfoList)
		{
			if(!mDictionary.ContainsKey(item.LangID))
            {
                var dic = new Dictionary<string, string>();
                dic.Add("english", item.EnglishContent);
                dic.Add("chinese", item.ChineseContent);
                mDictionary.Add(item.LangID, dic);
			}
			else
            {
                Dictionary<string, string> dic = mDictionary[item.LangID];
                dic["english"] = item.EnglishContent;
                dic["chinese"] = item.ChineseContent;
                mDictionary[item.LangID] = dic;
			}
		}
	}

	void OnEnable() {
        if (mInstance == null) mInstance = this;
    }

    void OnDestroy() {
        if (mInstance == this) mInstance = null;
    }

    /// <summary>
    /// Get the specified localized value for the current language.
    /// </summary>

    public string Get(string key) {
        // GetSuccess is reset on every call and becomes true only when the key has text for the
        // current language.
        GetSuccess = false;
        // Trailing carriage returns and newlines are stripped so keys read with line endings still
        // match.
        key = key.TrimEnd('\r', '\n');
        if (mDictionary.ContainsKey(key)) {
            string val;

            // If the dictionary contains a value for the current language, use it
            if (mDictionary[key].TryGetValue(currentLanguage, out val)) {
                GetSuccess = true;
                return val;
            } else {
                Debug.LogWarning("key " + key + "have no " + currentLanguage);
            }
        }
        // An unknown key, or one with no text for the current language, comes back unchanged.
        return key;
    }

    /// <summary>
    /// Localize the specified value.
    /// </summary>

    static public string Localize(string key) {
        return (instance != null) ? instance.Get(key) : key;
    }
    public string CheckSpecialSymbol(string strText, List<string> varList)
    {
        strText  = Get(strText); 
        if (varList == null)
            return strText; 
        foreach (var str in varList)
        {
            string tString = "@var";

            int i = strText.ToLower().IndexOf(tString, System.StringComparison.Ordinal);
            if(i <0) continue;
            strText = strText.Remove(i, tString.Length);
            strText =  strText.Insert(i, str);
        }
        return strText; 

    }

    public string CheckSpecialSymbol(string strText, Dictionary<int,string> varList)
    {
        strText  = Get(strText); 
        if (varList == null)
            return strText; 
        foreach (var item in varList)
        {
            // Each entry targets a numbered placeholder, so key 1 replaces the first "@var1" in
            // the text.
            string tString = "@var" + item.Key;

            int i = strText.ToLower().IndexOf(tString, System.StringComparison.Ordinal);
            if (i < 0)
                continue;
            strText = strText.Remove(i, tString.Length);
            strText = strText.Insert(i, item.Value);
        }
        return strText; 

    }

    void SetDefaultLanguage() {
        // The switch has only a default case, so every system language starts as Chinese.
        switch (Application.systemLanguage) {
            default:
                mLanguage = "chinese";
                break;
        }
    }
}
