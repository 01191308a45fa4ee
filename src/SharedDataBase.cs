/*
 * Keeps one persistent SharedDataBase that finds its data components among its children and
 * exposes them to the game through the static Instance. Awake binds every component and then runs
 * initialization. InitFromXml first reads each data table through a ServiceFactory operator and
 * converts the rows into the bound components, then runs the same initialization again. Most
 * loaders log an error and skip their converter when a read fails, and the sequence carries on
 * with the next loader. SoundData, also here, reads its clips back through Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using System.Xml;
using Assets.Scripts._SharedData;
using Assets.Scripts._SharedData.MissionSystem;
using Assets.Services;
using Assets.Services.Convertor;
using Assets.Services.Parameter;
using Assets.Services.Implement;
using Assets.Services.Interface;
using Assets.Scripts.Utility;

public class SharedDataBase : MonoBehaviour {
	//和lastlevel无关，主要用于OnLevelWasLoaded中判断是否为游戏场景
	public static string gLastLevel = string.Empty;
    public string testLevelInEditor;

    //纪录类型变量
    public LevelData levelData { get; set; }
    public FangAbilitySettings fangAbilitySettings { get; set; }
    public RatingData ratingData { get; set; }
    public TutorialData tutorialData { get; set; }
    public ScoreData scoreData { get; set; }
    public SurvivalRewardItemData survivalReward { get; set; }
    public SoundData soundData { get; set; }
    public PurchaseData gemsShop { get; set; }
    public RevivalCost revivalCost { get; set; }
    public MissionSystemData tasks { get; set; }
    public LifeSystem lives { get; set; }
    public Encylopedia wiki { get; set; }
    public DailyRewards dailyRewards { get; set; }
    public LocalizationData localizationData { get; set; }
    public LevelHintData LevelHint { get; set; }
    public FangLevelUpSetting fangLevelUp { get; set; }
    public FreeCoin FreeCoinData { get; set; }
    public AssetBundlesDataBase assetBundlesDataBase { get; set; }
    public SpecialParamData SpecialParam { get; set; }
    public UploadSaveData UploadSave { get; set; }
    public GetTop1Data GetTop1 { get; set; }
    public IOSPushNotification IOSAPN { get; set; }  

    /// <summary>
    /// Set only by the first Awake and null until then, so SoundData.GetClip depends on that Awake
    /// having run.
    /// </summary>
    public static SharedDataBase Instance { get; private set; }



    #region 生命周期
	/// <summary>
	/// The first instance claims Instance and survives scene loads. Any later copy destroys its own
	/// GameObject and returns before binding, so the first instance's components stay the ones in
	/// use. Binding must precede InitDatas, which dereferences the bound properties.
	/// </summary>
	void Awake () {
		if (Instance == null)
		{
			Instance = this;
			// DontDestroyOnLoad is given the component, and Unity keeps the whole GameObject it
			// belongs to alive across scene loads, children included.
			DontDestroyOnLoad(this);
		}
		else if (Instance != null)
		{			
			Destroy(gameObject);
			return;
		}
		
        BindDatas();
        InitDatas();
	}

	// Update is called once per frame
	void Update () {

    }
	
    /// <summary>
    /// Pattern shared by the list loaders below: fill an empty list from the operator's Read, hand
    /// it to the matching converter only on Success, then clear the list. On any other result, log
    /// a tag naming the table.
    /// </summary>
    private void LoadSpecailParam()
    {
        List<SpecialParams> query = new List<SpecialParams>();
        ReturnResult result = ServiceFactory.Query<SpecialParamsXmlOperator, IDataDriverOperator<SpecialParams>>().Read(query);
        if (result == ReturnResult.Success)
        {
            SpecialParamConverter.ToComponent(query, ref SpecialParam.Data);
            query.Clear();
        }
        else
        {
            Debug.LogError("[Error Xml]:SpecialParamData");
        }
    }

    /// <summary>
    /// Reads a single parameter object rather than a list, and writes both revival fields of the
    /// bound RevivalCost through ref.
    /// </summary>
    private void LoadRevivalCost()
    {
        RevivalCost component = this.revivalCost;
        //从database中加载revival
        RevivalCostParams para = new RevivalCostParams();
        ReturnResult result = ServiceFactory.Query<RevivalCostXmlOperator, IDataDriverOperator<RevivalCostParams>>().Read(ref para);
        if (result == ReturnResult.Success)
        {
            RevivalCostConverter.ConvertBack(ref para, ref component.revivalA, ref component.revivalB);
        }
        else
        {
            Debug.LogError("[Error Xml]:RevivalCost");
        }
    }

    private void LoadWiki()
    {
        List<WikiTutorialInfoParams> query = new List<WikiTutorialInfoParams>();
        ReturnResult result = ServiceFactory.Query<WikiXmlOperator, IDataDriverOperator<WikiTutorialInfoParams>>().Read(query);
        if (result == ReturnResult.Success)
        {
            WikiConverter.ToComponent(query, ref this.wiki.TutorialInfo);
           
            query.Clear();
        }
        else
        {
            Debug.LogError("[Error Xml]:Wiki Tut");
        }
    }

    /// <summary>
    /// One table feeds two components, the rating night info and levelData.levels, so levelData
    /// must be bound before this runs.
    /// </summary>
    private void LoadRatingData()
    {
        var query = new List<VitaeSettingParams>();
        ReturnResult result = ServiceFactory.Query<VitaeSettingXmlOperator, IDataDriverOperator<VitaeSettingParams>>().Read(query);
        if (result == ReturnResult.Success)
        {
            VitaeSettingConverter.ToComponent(query, ref this.ratingData.nightInfo, ref this.levelData.levels);
            
            query.Clear();
        }
        else
        {
            Debug.LogError("[Error Xml]:RatingData");
        }
    }

    /// <summary>
    /// Writes only levelData.arenaLevels, which is separate from the levels field set in
    /// LoadRatingData.
    /// </summary>
    private void LoadSurvivalData()
    {
        var query = new List<SurvivalLevelParams>();
        ReturnResult result = ServiceFactory.Query<SurvivalLevelXmlOperator, IDataDriverOperator<SurvivalLevelParams>>().Read(query);
        if (result == ReturnResult.Success)
        {
            SurvivalLevelConverter.ToComponent(query, ref this.levelData.arenaLevels);

            query.Clear();
        }
        else
        {
            Debug.LogError("[Error Xml]:SurvivalData");
        }
    }

    /// <summary>
    /// Writes into the ConsumeItemService held by fangAbilitySettings, so that service must already
    /// exist on the bound settings.
    /// </summary>
    private void LoadItem()
    {
        var mFangAbilitySetting = this.fangAbilitySettings.ConsumeItemService;
        var query = new List<ItemParams>();
        ReturnResult result = ServiceFactory.Query<ItemXmlOperator, IDataDriverOperator<ItemParams>>().Read(query);
        if (result == ReturnResult.Success)
        {
            ItemConverter.ToComponent(query, ref mFangAbilitySetting.infoList);

            query.Clear();
        }
        else
        {
            Debug.LogError("[Error Xml]:Item");
        }
    }

    /// <summary>
    /// InitMatrix must succeed before any import. The loop then imports one setting per slot of
    /// abilitySettings, using the array length as it stands when the loop runs.
    /// </summary>
    private void LoadFangsAbility()
    {
        bool result = FangsAbilitySetting<FangsAbilitySettingXmlOperator>.InitMatrix(this.fangAbilitySettings);
        if(result)
        {
            for (int index = 0; index < fangAbilitySettings.abilitySettings.Length; ++index)
            {
                FangsAbilitySetting<FangsAbilitySettingXmlOperator>.ImportAbilitySetting(this.fangAbilitySettings, index);
            }  
        }
        else
        {
            Debug.LogError("[Error Xml]:FangsAbility");   
        }
    }

    private void LoadLocalization()
    {
        List<LocalizationParams> query = new List<LocalizationParams>();
        ReturnResult result = ServiceFactory.Query<LocalizationXmlOperator, IDataDriverOperator<LocalizationParams>>().Read(query);
        if (result == ReturnResult.Success)
        {
            LocalizationConverter.ToComponent(query, ref this.localizationData.mListLocalization);

            query.Clear();
        }
        else
        {
            Debug.LogError("[Error Xml]:Localization");
        }
    }

    private void LoadFreeCoins()
    {
        List<FreeCoinParams> query = new List<FreeCoinParams>();
        ReturnResult result = ServiceFactory.Query<FreeCoinsXmlOperator, IDataDriverOperator<FreeCoinParams>>().Read(query);
        if (result == ReturnResult.Success)
        {
            FreeCoinsConverter.ToComponent(query, ref this.FreeCoinData.FreeCoins);

            query.Clear();
        }
        else
        {
            Debug.LogError("[Error Xml]:FreeCoins");
        }
    }

    private void LoadObjective()
    {
        var component = this.tasks;
        var query = new List<MissionSystemParams>();
        ReturnResult result = ServiceFactory.Query<MissionSystemXmlOperator, IDataDriverOperator<MissionSystemParams>>().Read(query);
        if (result == ReturnResult.Success)
        {
            MissionSystemConverter.ToComponent(ref query,ref component.Objectives);

            query.Clear();
        }
        else
        {
            Debug.LogError("[Error Xml]:Objective");
        }
    }

    /// <summary>
    /// Builds a three-level structure of arenas, reward waves per arena and items per wave, sized
    /// by counting queries before any rows are converted. IDs in the data are 1-based, so index
    /// Stage is queried as Stage + 1. E.g. with 2 arenas where arena 1 has 3 waves, those waves are
    /// fetched with arena "1" and reward IDs "1" to "3".
    /// </summary>
    private void LoadSurvivalReward()
    {
        var component = this.survivalReward;
        int ArenaStage = 0;//有几关奖励表
        // The number of distinct arena IDs sets how many stages are built; if it comes back 0,
        // rewardLists stays empty.
        ServiceFactory.Query<SurvivalRewardXmlOperator, IDataDriverOperator2<int>>().Query(QueryCore.Counting, SurvivalRewardParams.DatabaseField.Field1_ArenaID, ref ArenaStage);   
        // The list is recreated on every call, so earlier reward data is discarded before any
        // query below can fail.
        component.rewardLists = new List<SurvivalRewardItemData.SurvivalRewardShell>();

        //扩展关数
        for (int Stage = 0; Stage < ArenaStage; ++Stage)
        {
            component.rewardLists.Add(new SurvivalRewardItemData.SurvivalRewardShell());
            int RewardStage = 0;//每关有几波奖励
            // A failed wave count returns at once, leaving rewardLists with the stages built so
            // far and the current shell with its content still unset.
            if (ServiceFactory.Query<SurvivalRewardXmlOperator, IDataDriverOperator2<int>>().Query(QueryCore.Counting, SurvivalRewardParams.XMLField.Attr2_RewardID, ref RewardStage, SurvivalRewardParams.XMLField.Attr1_ArenaID, (Stage + 1).ToString(CultureInfo.InvariantCulture)) != ReturnResult.Success)
            {
                Debug.LogError("[Error Xml]:SurvivalReward_1");
                return;
            }

            // Zero waves yields a null content array rather than an empty one, so readers must
            // check for null.
            component.rewardLists[Stage].content = RewardStage == 0 ? null : new SurvivalRewardItemData.SurvivalRewardSystemAttribute[RewardStage];

            //扩展每一关的奖励波数
            for (int RStage = 0; RStage < RewardStage; ++RStage)
            {
                component.rewardLists[Stage].content[RStage] = new SurvivalRewardItemData.SurvivalRewardSystemAttribute();
            }

            //循环设置每一波要扩展的物品个数
            for (int RStage = 0; RStage < RewardStage; ++RStage)
            {
                int ItemStage = 0;
                // Counts the item rows that match both this arena and this wave. InvariantCulture
                // keeps the ID strings as plain digits whatever the device locale.
                ServiceFactory.Query<SurvivalRewardXmlOperator, IDataDriverOperator2<int>>().Query(QueryCore.Counting, SurvivalRewardParams.XMLField.Attr6_ItemID, ref ItemStage, SurvivalRewardParams.XMLField.Attr1_ArenaID, (Stage + 1).ToString(CultureInfo.InvariantCulture), SurvivalRewardParams.XMLField.Attr2_RewardID, (RStage + 1).ToString(CultureInfo.InvariantCulture));
                // Same rule as for content: a wave with no items gets a null itemList.
                component.rewardLists[Stage].content[RStage].itemList = ItemStage == 0 ? null : new SurvivalRewardItemData.SurvivalRewardItemAttribute[ItemStage];

                for (int IStage = 0; IStage < ItemStage; ++IStage)
                {
                    component.rewardLists[Stage].content[RStage].itemList[IStage] = new SurvivalRewardItemData.SurvivalRewardItemAttribute();
                }
            }

            //加载
            for (int RStage = 0; RStage < RewardStage; ++RStage)
            {
                var query = new List<SurvivalRewardParams>();
                // Loads the rows of one arena and wave. A failure here also returns, after the
                // earlier waves of this stage have already been converted.
                if (ServiceFactory.Query<SurvivalRewardXmlOperator, IDataDriverOperator2<SurvivalRewardParams>>().QueryNonCondition(string.Empty, query, SurvivalRewardParams.XMLField.Attr1_ArenaID, (Stage + 1).ToString(CultureInfo.InvariantCulture), SurvivalRewardParams.XMLField.Attr2_RewardID, (RStage + 1).ToString(CultureInfo.InvariantCulture)) != ReturnResult.Success)
                {
                    Debug.LogError("[Error Xml]:SurvivalReward_2");
                    return;
                }
                
                // The converter receives the element created above, whose itemList was already
                // sized from the item count.
                SurvivalRewardConverter.ToComponent(query, ref component.rewardLists[Stage].content[RStage]);

                query.Clear();
            }
        }
    }

    /// <summary>
    /// The VIP table is read only if the normal table loaded, because a failed first read returns
    /// early.
    /// </summary>
    private void LoadDailyRewards()
    {
        var query = new List<DailyRewardsParams>();
        ReturnResult result = ServiceFactory.Query<DailyRewardsXmlOperator, IDataDriverOperator<DailyRewardsParams>>().Read(query);
        if (result == ReturnResult.Success)
        {
            DailyRewardsConverter.ToComponent(query, ref this.dailyRewards.Rewards);
        }
        else
        {
            Debug.LogError("[Error Xml]:DailyRewards");
            return;
        }

        var queryVip = new List<VipDailyRewardsParams>();
        ReturnResult resultVip = ServiceFactory.Query<DailyRewardsXmlOperator, IDataDriverOperator<VipDailyRewardsParams>>().Read(queryVip);
        if (resultVip == ReturnResult.Success)
        {
            DailyRewardsConverter.ToComponent(queryVip, ref this.dailyRewards.VipRewards);

            queryVip.Clear();
        }
        else
        {
            Debug.LogError("[Error Xml]:VipDailyRewards");
        }

    }

    private void LoadCurrencyExchange()
    {
        var component = this.gemsShop;
        var query = new List<PurchaseDataParams>();
        ReturnResult result = ServiceFactory.Query<PurchaseDataXmlOperator, IDataDriverOperator<PurchaseDataParams>>().Read(query);
        if (result == ReturnResult.Success)
        {
            PurchaseDataConverter.ToComponent(query, ref component.Info);

            query.Clear();
        }
        else
        {
            Debug.LogError("[Error Xml]:CurrencyExchange");
        }
    }

    /// <summary>
    /// The per-kill coin table is converted first. Only when that read succeeded is the single
    /// record keyed "FeedCombo" read into feedDropCoin. feedDropCoin must already exist, since only
    /// its two values are overwritten.
    /// </summary>
    private void LoadComboReward()
    {
        var component = this.scoreData;
        var query = new List<ComboRewardParams>();
        ReturnResult result = ServiceFactory.Query<ComboRewardXmlOperator, IDataDriverOperator<ComboRewardParams>>().Read(query);
        if (result == ReturnResult.Success)
        {
            ComboRewardConverter.ConvertBack(ref query, ref component.killComboDropCoin);

            var query2 = new ComboRewardParams();
            ReturnResult result2 = ServiceFactory.Query<ComboRewardXmlOperator, IDataDriverOperator<ComboRewardParams>>().Read("FeedCombo", query2);
            if (result2 == ReturnResult.Success)
            {
                component.feedDropCoin.basicScore = query2.basicScore;
                component.feedDropCoin.comboScore = query2.comboScore;
            }
            else
            {
                Debug.LogError("[Error Xml]:FeedCombo");
            }

            query.Clear();
        }
        else
        {
            Debug.LogError("[Error Xml]:ComboReward");
        }
    }

    private void LoadScoreData()
    {

        var query = new List<ScoreDataParams>();
        ReturnResult result = ServiceFactory.Query<ScoreDataXmlOperator, IDataDriverOperator<ScoreDataParams>>().Read(query);
        if (result == ReturnResult.Success)
        {
            ScoreData component = this.scoreData;
            // The local copy, not this.scoreData, is passed by ref, so a reassignment inside the
            // converter would only change the local; changes made to the object itself are kept.
            ScoreDataConverter.ToComponent(query, ref component);
            query.Clear();
        }
        else
        {
            Debug.LogError("[Error Xml]:ScoreData");
        }
    }

    /// <summary>
    /// Rereads the item table instead of reusing LoadItem's rows and passes priceLifeEssence of the
    /// first entry whose type is 502 to the converter. If no entry matches, the loop ends and the
    /// LifeSystem error is logged.
    /// </summary>
    private void LoadLifeSystem()
    {
        var component = this.lives;
        var query = new List<ItemParams>();
        ReturnResult result = ServiceFactory.Query<ItemXmlOperator, IDataDriverOperator<ItemParams>>().Read(query);
        if (result != ReturnResult.Success)
        {
            Debug.LogError("[Error Xml]:Item");
            return;
        }

        foreach(var item in query)
        {
            if (item.type == 502)
            {
                LifeSystemConverter.ToComponent(item.priceLifeEssence, ref component);
                return;
            }
        }
        
        Debug.LogError("[Error Xml]:LifeSystem");
    }

    private void LoadLevelHints()
    {
        var query = new List<LevelHintParams>();
        ReturnResult result = ServiceFactory.Query<LevelHintXmlOperator, IDataDriverOperator<LevelHintParams>>().Read(query);
        if (result == ReturnResult.Success)
        {
            LevelHintConverter.ToComponent(query, ref this.LevelHint.HintList);
        }
        else
        {
            Debug.LogError("[Error Xml]:LevelHints");
        }
    }

    /// <summary>
    /// 各个类投数据初始化时调用InitFromXml
    /// </summary>
    public void InitFromXml()
    {
        // Loading must come first so that InitDatas works on the converted data. When this is
        // called after Awake, InitDatas therefore runs a second time.
        LoadFromXml();
        this.InitDatas();
    }

    /// <summary>
    /// 从Xml中读取数据
    /// </summary>
    private void LoadFromXml()
    {
        // Runs every loader in a fixed sequence. A failing loader only logs, so later loaders
        // still run on whatever the earlier ones left in the components.
        LoadRevivalCost();
        LoadRatingData();
        LoadWiki();
        LoadItem();
        LoadFangsAbility();
        LoadObjective();
        LoadSurvivalReward();
        LoadCurrencyExchange();
        LoadComboReward();
        LoadScoreData();
        LoadSurvivalData();
        LoadDailyRewards();
        LoadLifeSystem();
        LoadLocalization();
        LoadLevelHints();
        LoadFreeCoins();
        LoadSpecailParam();
    }

    private void InitDatas()
    {
        //礼包在初始化时需知道平台
        //ConfigAccordingToPlatform 方法不依赖其他数据层
        this.gemsShop.ConfigAccordingToPlatform();
        //对有些IAP的Item需要手动创建，所以要调用这个方法
        this.fangAbilitySettings.ConsumeItemService.hackDorsalioIapItem();
        this.localizationData.InitData();
        this.levelData.InitData();
        this.fangAbilitySettings.InitData();
        this.tutorialData.InitData();
        this.tasks.InitData();
        this.fangLevelUp.InitData();
        // GetComponentInChildren returns the first match it finds, so only that ConsumeItemService
        // is registered.
        GameService.RegistConsumeItemService(this.GetComponentInChildren<ConsumeItemService>());//必须单实例

        assetBundlesDataBase.InitData();

        InitOtherService();
        InitSomeSmallThing();
    }

    //初始化其他服务
    private void InitOtherService()
    {
        GameConfiguration.GetGameSaveInfo(false);
        //评分服务评分参数初始化
        AppleRateManager appRateMgr = AppleRateManager.Instance;
        appRateMgr.InitMyParameters();

    }

    /// <summary>
    /// 初始化一些设置或者参数
    /// </summary>
    private void InitSomeSmallThing()
    {
        //支持多点触控
        Input.multiTouchEnabled = true;
        
		// Copies the saved audio preferences into the runtime flags, calling GetGameSaveInfo once
		// for each flag.
		GameConfiguration.enableAudioBgm = GameConfiguration.GetGameSaveInfo(false).enableSoundBgm;
		GameConfiguration.enableAudioEffect = GameConfiguration.GetGameSaveInfo(false).enableSoundEffect;
    }

    // Bind data means data is accessable but not init yet
    private void BindDatas()
    {
        // Every data property is assigned here, so no loader and no InitDatas call may run before
        // this. soundData, UploadSave, GetTop1 and IOSAPN are only bound, with no loader or
        // InitData call in this class.
        this.levelData = BindData<LevelData>();
        this.fangAbilitySettings = BindData<FangAbilitySettings>();
        this.ratingData = BindData<RatingData>();
        this.tutorialData = BindData<TutorialData>();
        this.scoreData = BindData<ScoreData>();
        this.survivalReward = BindData<SurvivalRewardItemData>();
        this.soundData = BindData<SoundData>();
        this.gemsShop = BindData<PurchaseData>();
        this.revivalCost = BindData<RevivalCost>();
        this.tasks = BindData<MissionSystemData>();
        this.lives = BindData<LifeSystem>();
        this.wiki = BindData<Encylopedia>();
        this.dailyRewards = BindData<DailyRewards>();
        this.localizationData = BindData<LocalizationData>();
        this.FreeCoinData = BindData<FreeCoin>();
        this.assetBundlesDataBase = BindData<AssetBundlesDataBase>();
        this.LevelHint = BindData<LevelHintData>();
        this.fangLevelUp = BindData<FangLevelUpSetting>();
        this.SpecialParam = BindData<SpecialParamData>();
        this.UploadSave = BindData<UploadSaveData>();
        this.GetTop1 = BindData<GetTop1Data>();
        this.IOSAPN = BindData<IOSPushNotification>();
    }

    /// <summary>
    /// Searches this transform and its children for the first T. A missing component is logged, yet
    /// null is still returned and stored in the property.
    /// </summary>
    private T BindData<T>() where T : IData
    {
        var component = transform.GetComponentInChildren<T>();
        if (component == null)
        {
            Debug.LogError(typeof(T) + " is losed in database");
        }
        return component;
    }

    #endregion

}

/// <summary>
/// Holds inspector-assigned UI and music clips plus the combo-score settings used for switching
/// background music. Static helpers look clips up on the SharedDataBase instance.
/// </summary>
public class SoundData : IData 
{
	[System.Serializable]
	public class HighMusicTransitionData
	{
		[System.Serializable]
        public class ComboScorePair
        {
            public int killCount;
            public float score;
        }
		public List<ComboScorePair> dashComboScoreInfos;
        public List<ComboScorePair> FeedComboScoreInfos;
        public float scoreForHigh = 100;
        public float scoreForLow = 50;
        public float scoreDecreaseSpeedHigh = 5;
        public float scoreDecreaseSpeedLow = 1;
        public float transtitionLowestTimeLimit = 10;//保证播放切换音乐音效不乱切换的最小时间限制

        /// <summary>
        /// Same threshold rule as ScoreData.GetKillComboScore: an exact killCount match wins,
        /// otherwise the highest score among lower thresholds, otherwise 0. E.g. pairs {2:5, 4:15}
        /// with killCount 3 give 5.
        /// </summary>
        public float GetDashComboImprovementScore(int killCount)
        {
            float score = 0;
            foreach (ComboScorePair pair in dashComboScoreInfos)
            {
                if (killCount == pair.killCount)
                {
                    score = pair.score;
                    break;
                }
                if (killCount > pair.killCount)
                {
                    score = Mathf.Max(score, pair.score);
                }
            }
            return score;
        }
        /// <summary>
        /// Applies the identical rule to FeedComboScoreInfos.
        /// </summary>
        public float GetFeedComboImprovementScore(int killCount)
        {
            float score = 0;
            foreach (ComboScorePair pair in FeedComboScoreInfos)
            {
                if (killCount == pair.killCount)
                {
                    score = pair.score;
                    break;
                }
                if (killCount > pair.killCount)
                {
                    score = Mathf.Max(score, pair.score);
                }
            }
            return score;
        }
    }
	
	//音效类型
    public enum SoundType
    {
        Default,
        Popup,
        Popdown,
        ItemBuy,
        ItemSelect,
        Warning,
        BgmHighEmotion,
        BgmNormalEmotion,
        UpgradeBuy
    }
	
	//播放默认音效
    public static void Play(SoundType type)
    {
        // A type whose clip is unassigned plays nothing; otherwise the clip is handed to
        // NGUITools.PlaySound.
        AudioClip newClip = GetClip(type);
        if (newClip == null)
        {
            return;
        }

        NGUITools.PlaySound(newClip);
    }


   
    //根据类型获取音效
    public static AudioClip GetClip(SoundType type)
    {
        // Instance must be set and its soundData bound before this is used, since the clips are
        // read from them. Every SoundType member has a case, so the default branch is reached only
        // by values outside the enum, and those return null.
        AudioClip clip = null;
        SoundData database = SharedDataBase.Instance.soundData;

        switch (type)
        {
            case SoundType.Popup: clip = database.clipPopUp; break;
            case SoundType.Popdown: clip = database.clipPopDown; break;
            case SoundType.Default: clip = database.clipDefault; break;
            case SoundType.ItemBuy: clip = database.clipItemBuy; break;
            case SoundType.ItemSelect: clip = database.clipItemSelect; break;
            case SoundType.Warning: clip = database.clipWarning; break;
            case SoundType.BgmHighEmotion: clip = database.clipBgmHighEmotion; break;
            case SoundType.UpgradeBuy: clip = database.clipUpgradeBuy; break;
            case SoundType.BgmNormalEmotion: clip = database.clipBgmNormalEmotion; break;
            default:
                break;
        }

        return clip;
    }


    public HighMusicTransitionData highMusicTransitionData;
    public AudioClip clipPopUp;
    public AudioClip clipPopDown;
    public AudioClip clipDefault;
    public AudioClip clipWarning;
    public AudioClip clipItemBuy;
    public AudioClip clipItemSelect;

    public AudioClip clipBgmHighEmotion;
	public AudioClip clipBgmNormalEmotion;

	public AudioClip clipUpgradeBuy;
    
}
