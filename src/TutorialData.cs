/*
 * Holds tutorial script data: a list of entries keyed by TutorialInfoType, each a sequence of talk
 * lines with a speaker and display settings for the dialog box, a hint finger, a highlight area
 * and a background mask. InitData builds a blank one-talk fallback and gives each entry that has
 * no talks a blank talk with the mask hidden, so callers can always read talks[0].
 * FindTutorialDataInfo returns the first entry of a type or that fallback. FindADisplayInfo works
 * out what to show for one talk: box, finger and highlight settings each come from the latest talk
 * at or before it that sets the matching useNew flag, so a setting carries forward until a later
 * talk replaces it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialData : IData
{
	#region 參數
	/// <summary>
	/// Fallback entry shared by every lookup miss; InitData gives it one blank talk with the mask
	/// hidden, and a caller that edits it changes what all later misses return.
	/// </summary>
	private TutorialDataInfo empty = new TutorialDataInfo();
	/// 教學清單
	public List<TutorialDataInfo> tutorialList;

	public Vector3 feedEnemyPositionOfUseItem;
	public Vector3 fingerPosOfTutorialFeed = new Vector3(-77, 252, 0);

    /// <summary>
    /// Checks the dead three times.
    /// </summary>
    public int checkDeadThreeTimes = 3;

    /// <summary>
    /// Checks the half hp tutorial times.
    /// </summary>
    public int checkHalfHpTutorialTimes = 3;
    /// <summary>
    /// Feed裡使用道具的夜晚
    /// </summary>
    public int nightOfUseItem = 2;

    /// <summary>
    /// 道具的教學計時器
    /// </summary>
    public float timeOfItemTutorial = 1;

    public ConsumeItemType itemTypeOfUseItem = ConsumeItemType.AddTime;

    public float tutorialStepWaitTime = 1.5f;
    #endregion

    #region 屬性
    /// <summary>
    /// The same fallback instance that FindTutorialDataInfo hands out for a missing type.
    /// </summary>
    public TutorialDataInfo Empty
    {
        get { return this.empty; }
    }
    #endregion

    #region 教學文字類型
    public enum CharanterType
	{
		None = -1,
		Bat,
		Fang,
	}
    #endregion

    #region 教學流程類型
    /// <summary>
    /// Unity stores enum fields as integers in serialized data, so renumbering this or
    /// HighLightType would change what existing tutorial assets mean.
    /// </summary>
    public enum TutorialFingerType
    {
        None = 0,
        Click = 1,
        Drag = 2,
    }
    #endregion

    #region 反光區域類型
    public enum HighLightType
    {
        None = 0,
        Circle = 1,
        Wide = 2,
        Tall = 3,
    }
    #endregion
    
    #region 個別資料
    [System.Serializable]
    public class TutorialTalkInfo
    {
        public string word;
        public CharanterType characterType;
        public TutorialDisplayInfo displayInfo;

        /// <summary>
        /// Creating displayInfo here lets InitData set talks[0].displayInfo.showBackGroundMark
        /// without a null check.
        /// </summary>
        public TutorialTalkInfo()
        {
            this.word = string.Empty;
            this.characterType = CharanterType.Bat;
            this.displayInfo = new TutorialDisplayInfo();
        }
    }
    #region 教學展示資訊
    /// <summary>
    /// 教學展示資訊
    /// </summary>
    [System.Serializable]
    public class TutorialDisplayInfo
    {
        /// <summary>
        /// When true, FindADisplayInfo takes boxPos from this talk for it and for the talks after
        /// it until another talk sets the flag; useNewFinger and useNewBackGround do the same for
        /// the finger and highlight fields.
        /// </summary>
        public bool useNewBoxPos;
        public Vector3 boxPos;

        public bool useNewFinger;
        public TutorialFingerType fingerType;
        /// <summary>
        /// 拖曳用
        /// 代表手會出現在 pos1 左滑到 pos2
        /// </summary>
        public Vector3 fingerPos1;
        /// <summary>
        /// 拖曳用
        /// 代表手會出現在 pos1 左滑到 pos2
        /// </summary>
        public Vector3 fingerPos2;
        /// <summary>
        /// 手點擊的部分
        /// </summary>
        public UIAnchor.Side fingerClickAnchor;
        /// <summary>
        /// 手指的錨點會因為手指的體積而有不同的座標
        /// 勾選此按鈕可根據手指體積重新排版
        /// </summary>
        public bool fingerClickAnchorResize;

        public bool useNewBackGround;
        /// <summary>
        /// 當反光區域不等於遮幕黑時，是否選擇使用遮幕
        /// 可用來當做透明選項
        /// </summary>
        public bool showBackGroundMark = true;
        /// <summary>
        /// 反光的類型
        /// </summary>
        public HighLightType highLightType;
        /// <summary>
        /// 圖片轉換成Ｘ長的方型
        /// </summary>
        public float highLightScaleX;
        /// <summary>
        /// 圖片轉換成Ｙ長的方型
        /// </summary>
        public float highLightScaleY;
        /// <summary>
        /// 反光區塊的 Pos
        /// </summary>
        public Vector3 highLightPos;
        public UIAnchor.Side highLightAnchor;
        /// <summary>
        /// 反光的錨點會因為反光區塊的大小而有不同的座標
        /// 勾選此按鈕可根據反光區塊大小重新排版
        /// </summary>
        public bool highLightAnchorResize;

        public string ____sep1 = "__________________";
        public string ____sep2 = "__________________";
        public string ____sep3 = "__________________";

        /// <summary>
        /// Defaults set no new box, finger or background, so a fresh talk takes all three from
        /// earlier talks; the highlight is Circle with the mask shown.
        /// </summary>
        public TutorialDisplayInfo()
        {
            this.useNewBoxPos = false;
            this.boxPos = Vector3.zero;

            this.useNewFinger = false;
            this.fingerType = TutorialFingerType.None;
            this.fingerPos1 = Vector3.zero;
            this.fingerPos2 = Vector3.zero;
            this.fingerClickAnchor = UIAnchor.Side.Center;
            this.fingerClickAnchorResize = false;

            this.useNewBackGround = false;
            this.showBackGroundMark = true;
            this.highLightType = HighLightType.Circle;
            this.highLightScaleX = 1.0f;
            this.highLightScaleY = -1.0f;
            this.highLightPos = Vector3.zero;
        }
    }
    #endregion
    /// <summary>
    /// 教學包內容
    /// </summary>
    [System.Serializable]
    public class TutorialDataInfo
    {
        /// <summary>
        /// Tutorial 觸發條件
        /// </summary>
        public string tutorialName;
        public TutorialInfoType tutorialType;
        /// <summary>
        /// 原本 对话，首先有文字信息，还有头像信息
        /// 新作的高亮实际上指引的是整个面板，不光是一个按钮。
        /// 与此同时，方框、高亮、手都是连在一起移动的。
        /// </summary>
        public TutorialTalkInfo[] talks;

        /// <summary>
        /// An entry made here has no talks; InitData later replaces such empty arrays with one
        /// blank talk.
        /// </summary>
        public TutorialDataInfo()
        {
            this.tutorialName = "type a name here";
            this.tutorialType = TutorialInfoType.None;
            this.talks = new TutorialTalkInfo[0];
        }
    }
    #endregion

    #region 函式
    public override void InitData()
    {
        this.empty.talks = new TutorialTalkInfo[1];
        this.empty.talks[0] = new TutorialTalkInfo();
        this.empty.talks[0].word = string.Empty;
        this.empty.talks[0].displayInfo.showBackGroundMark = false;

        if (this.tutorialList != null)
        {
            foreach (TutorialDataInfo info in this.tutorialList)
            {
                // Covers both a null array and an empty one, so after InitData every listed entry
                // has at least one talk.
                if (info.talks == null || info.talks.Length == 0)
                {
                    info.talks = new TutorialTalkInfo[1];
                    info.talks[0] = new TutorialTalkInfo();
                    info.talks[0].word = string.Empty;
                    info.talks[0].displayInfo.showBackGroundMark = false;
                }
            }
        }
    }
    public void ConvertData()
    {
    }

    /// <summary>
    /// 查詢並回傳 TutorialType 資料，如果找不到，回傳空的教學資料。
    /// </summary>
    public TutorialDataInfo FindTutorialDataInfo(TutorialInfoType type)
	{
        // The if guards the foreach without braces, so a null list skips the search; the first
        // entry of the type wins, and later duplicates are never returned.
        if (this.tutorialList != null)
        foreach (TutorialData.TutorialDataInfo info in this.tutorialList)
        {
            if (info.tutorialType == type)
            {
                return info;
            }
        }


        // Asking for TutorialInfoType.Empty returns the fallback quietly; any other miss is logged
        // as an error.
        if (type != TutorialInfoType.Empty)
        {
            UnityEngine.Debug.LogError("can't find tutorial type " + type.ToString());
        }
        return this.empty;
	}
    
    /// <summary>
    /// 回傳指定 某則對話 的演出資訊
    /// </summary>
    public bool FindADisplayInfo(TutorialDataInfo info, int talkIndex, out TutorialDisplayInfo oBox, out TutorialDisplayInfo oFinger, out TutorialDisplayInfo oHighLight)
    {
        // The outputs get fresh defaults first so they are non-null even when the method returns
        // false.
        oBox = new TutorialDisplayInfo();
        oFinger = new TutorialDisplayInfo();
        oHighLight = new TutorialDisplayInfo();

        // 沒進去一次應該一定會是一個 info 包為單位
        if (info == null)
        {
            Debug.Log("tutorial FindADisplayInfo error");
            return false;
        }

        // 沒有這個對話
        if (info.talks == null )
        {
            Debug.Log("tutorial FindADisplayInfo error");
            return false;
        }

        // 找不到
        if (talkIndex < 0 || talkIndex >= info.talks.Length)
        {
            return false;
        }

        // 初始化為第一個對話的演出資訊
        oBox = info.talks[0].displayInfo;
        oFinger = info.talks[0].displayInfo;
        oHighLight = info.talks[0].displayInfo;



        // 找出 希望指定 小框框 的演出資訊
        for (int i = talkIndex; i >= 0; i--)
        {
            if (info.talks[i].displayInfo.useNewBoxPos)
            {
                oBox = info.talks[i].displayInfo;
                break;
            }
        }

        // 找出 希望指定 小手 的演出資訊
        for (int i = talkIndex; i >= 0; i--)
        {
            if (info.talks[i].displayInfo.useNewFinger)
            {
                oFinger = info.talks[i].displayInfo;
                break;
            }
        }

        // 找出 希望指定 背景幕 的演出資訊
        for (int i = talkIndex; i >= 0; i--)
        {
            if (info.talks[i].displayInfo.useNewBackGround)
            {
                oHighLight = info.talks[i].displayInfo;
                break;
            }
        }

        return true;
    }
    #endregion
}
