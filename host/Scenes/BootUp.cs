// The boot scenes FE_BootUp and FE_PlayMovie, and the persistent objects the boot scene holds for
// the rest of the game (Scenes.EnsurePersistent, which other builders and tests may call too).
using System.Collections.Generic;
using Assets.Scripts._SharedData;
using Assets.Scripts._SharedData.MissionSystem;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void BootUp()
        {
            EnsurePersistent(false);
            var bootUp = Obj<FE_BootUp>("FE_BootUp", UiRoot().transform);
            bootUp.MessageBoxObject = MessageBoxPrefab();
        }

        static void PlayMovie()
        {
            Obj<FE_PlayMovie>("FE_PlayMovie");
            var billboard = Obj<BootupBillboardScript>("Billboard", UiRoot().transform);
            billboard.MessageBoxObject = MessageBoxPrefab();
            billboard.AdUI = Obj<UITexture>("AdUI", billboard.transform);
            billboard.WaitingPanel = Obj("WaitingPanel", billboard.transform);
            billboard.BackwardButton = BillboardButton("BackwardButton", billboard, "OnBackwardClicked");
            billboard.ForewardButton = BillboardButton("ForewardButton", billboard, "OnForewardClicked");
            Button(Obj("CloseButton", billboard.transform), billboard.gameObject, "OnCloseButton");
        }

        // A page button: its "core" child takes the tap (collider) and shows the state (sprite).
        static GameObject BillboardButton(string name, BootupBillboardScript billboard, string function)
        {
            var button = Obj(name, billboard.transform);
            var core = Obj<UISprite>("core", button.transform).gameObject;
            Button(core, billboard.gameObject, function);
            return button;
        }

        /// <summary>A UI root with its camera, under which a scene's panels hang.</summary>
        public static GameObject UiRoot()
        {
            var root = Obj<UIRoot>("UI Root (2D)").gameObject;
            var camera = Obj<Camera>("Camera", root.transform);
            camera.gameObject.AddComponent<UICamera>();
            return Obj("Anchor", camera.transform);
        }

        /// <summary>A button: a collider to take the tap and a UIButtonMessage that calls function on target.</summary>
        public static UIButtonMessage Button(GameObject go, GameObject target, string function)
        {
            go.AddComponent<BoxCollider>();
            var message = go.AddComponent<UIButtonMessage>();
            message.target = target;
            message.functionName = function;
            return message;
        }

        /// <summary>A MessageBox prefab (an asset, registered as the resource "MessageBox"), as the scripts' MessageBoxObject fields take it.</summary>
        public static GameObject MessageBoxPrefab()
        {
            var box = Obj<MessageBox>("MessageBox");
            box.DefaultBackground = Obj("DefaultBackground", box.transform);
            box.DefaultCollision = Obj("DefaultCollision", box.transform);
            box.WaitingUI = Obj("WaitingUI", box.transform);
            var main = box.MainUI = new MessageBox.MainUIStruct();
            main.Target = Obj("MainUI", box.transform);
            main.Title = Obj<UILabel>("Title", main.Target.transform);
            main.Description = Obj<UILabel>("Description", main.Target.transform);
            main.DefaultCloseButton = Obj("DefaultCloseButton", main.Target.transform);
            Button(main.DefaultCloseButton, box.gameObject, "OnDefaultClose");
            main.Button01 = MessageBoxButton("Button01", main.Target, box, "OnButton1Clicked", new Vector3(-150f, -100f, 0f));
            main.Button02 = MessageBoxButton("Button02", main.Target, box, "OnButton2Clicked", new Vector3(150f, -100f, 0f));
            Engine.RegisterResource("MessageBox", box.gameObject);
            return box.gameObject;
        }

        static MessageBox.NormalButton MessageBoxButton(string name, GameObject parent, MessageBox box, string function, Vector3 position)
        {
            var button = new MessageBox.NormalButton { Target = Obj(name, parent.transform) };
            button.Target.transform.localPosition = position;
            Button(button.Target, box.gameObject, function);
            button.Text = Obj<UILabel>("Label", button.Target.transform);
            return button;
        }

        /// <summary>
        /// The objects the boot scene makes and keeps across loads (SharedDataBase with its data
        /// components and the bundles' manager, FrontendPersistent, the payment client and store
        /// info, input reset with the back key's quit confirmation, and bundle references),
        /// made once: a builder of any scene calls it so that the scene can be started directly.
        /// With loadData (not on the boot, which does it itself) the game data and the save are
        /// loaded as the boot loads them, right after SharedDataBase wakes.
        /// </summary>
        public static void EnsurePersistent(bool loadData = true)
        {
            if (SharedDataBase.Instance != null) return;
            var root = Obj("SharedDataBase");
            root.SetActive(false);
            root.AddComponent<SharedDataBase>();
            if (loadData) root.AddComponent<DirectStart>();
            var levels = Data<LevelData>(root);
            levels.levels = new LevelData.LevelInfo[0];
            levels.arenaLevels = new LevelData.ArenaLevelInfo[0];
            levels.gameObject.AddComponent<WiningConditionDataBase>();
            var abilities = Data<FangAbilitySettings>(root);
            abilities.ConsumeItemService = Obj<ConsumeItemService>("ConsumeItemService", abilities.transform);
            abilities.ConsumeItemService.infoList = new ConsumeItemService.ItemInfo[0];
            abilities.ConsumeItemService.lan1PriceType = string.Empty;
            // The item slots of the preparation: the first is open, the second is bought with red gems, the third with green.
            abilities.ConsumeItemService.lanInfoList = new[]
            {
                new ConsumeItemService.ItemLanInfo { descript = string.Empty },
                new ConsumeItemService.ItemLanInfo { isLock = true, priceCoin = 1000, descript = "Unlocks a second item slot." },
                new ConsumeItemService.ItemLanInfo { isLock = true, priceLifeEssence = 5, descript = "Unlocks a third item slot." },
            };
            // Coin drop chances in percent, without and with the double-score item.
            abilities.ConsumeItemService.doubleScoreParameter = new DoubleScoreParameters
            {
                noItem = new DoubleScoreParameter { coinProbablityOnKill = 50, coinProbablityOnKillBonus = 50, coinProbablityOnFeed = 100, coinProbablityOnFeedBonus = 100 },
                hasItem = new DoubleScoreParameter { coinProbablityOnKill = 100, coinProbablityOnKillBonus = 100, coinProbablityOnFeed = 100, coinProbablityOnFeedBonus = 100 },
            };
            abilities.ComboImprove = Obj<ComboImprovementData>("ComboImprovementData", abilities.transform);
            abilities.ComboImprove.dashComboScoreInfos = new List<ComboImprovementData.ComboScorePair>();
            abilities.ComboImprove.FeedComboScoreInfos = new List<ComboImprovementData.ComboScorePair>();
            abilities.UnlockSetting = Obj<UnlockSetting>("UnlockSetting", abilities.transform);
            Data<RatingData>(root);
            // A talk for each tutorial the scenes show; its last talk waits for the input TalkBox_Detail sets for it.
            var tutorials = Data<TutorialData>(root);
            // The item the use-item tutorial has Fang use in a night: Garlic Guard, given before the item slots open.
            tutorials.itemTypeOfUseItem = ConsumeItemType.ConsumeItem_Immunity1;
            tutorials.tutorialList = new List<TutorialData.TutorialDataInfo>();
            foreach (TutorialInfoType type in new[]
            {
                TutorialInfoType.ResultUpgrade1, TutorialInfoType.Upgrade1, TutorialInfoType.CongratulateUpgrade, TutorialInfoType.MapTutorial2,
                TutorialInfoType.MapTutorial3TapLevel, TutorialInfoType.ObjectiveStepIn, TutorialInfoType.ObjectiveStepOut, TutorialInfoType.Result1,
                TutorialInfoType.BloodingMode, TutorialInfoType.FixedHpMode, TutorialInfoType.TeachStormMode, TutorialInfoType.TutorialFlow_Feed,
                TutorialInfoType.TutorialFlow_HpBelowUseMultiKill, TutorialInfoType.UseItem_Feed, TutorialInfoType.UseItem_UseItem, TutorialInfoType.TeachScoreUi,
                TutorialInfoType.TeachWaveBarUi, TutorialInfoType.WiningCondition_DefendVip, TutorialInfoType.MouseInScene, TutorialInfoType.MouseInScene2,
                TutorialInfoType.Night2TutWhenHpIsLess50, TutorialInfoType.Night12TutAfterCameraMove, TutorialInfoType.ComboSystem_FirstTalk,
                TutorialInfoType.ComboSystem_IntroduceBar, TutorialInfoType.ComboSystem_Feed, TutorialInfoType.ComboSystem_FeedMore,
                TutorialInfoType.ComboSystem_Success, TutorialInfoType.ComboSystem_Fail, TutorialInfoType.TeachWiningCondition,
                TutorialInfoType.Boost1_Slot, TutorialInfoType.Boost1,
            })
                tutorials.tutorialList.Add(new TutorialData.TutorialDataInfo { tutorialName = type.ToString(), tutorialType = type,
                    talks = new[] { new TutorialData.TutorialTalkInfo { word = "LOC_TUTORIAL_" + type.ToString().ToUpperInvariant() } } });
            var score = Data<ScoreData>(root);
            score.feedScore = new ScoreData.FeedScoreAttribute();
            score.feedDropCoin = new ScoreData.FeedDropCoinAttribute();
            score.coinFlyDisplaySetting = new ScoreData.CoinFlyDisplaySetting();
            Data<SurvivalRewardItemData>(root);
            Data<SoundData>(root);
            Data<PurchaseData>(root);
            Data<RevivalCost>(root);
            Data<MissionSystemData>(root);
            Data<LifeSystem>(root);
            Data<Encylopedia>(root).TutorialInfo = new List<Encylopedia.BaseInfo>();
            var dailyRewards = Data<DailyRewards>(root);
            dailyRewards.Rewards = new List<DailyRewardInfo>();
            dailyRewards.VipRewards = new List<VipDailyRewardInfo>();
            var localization = Data<LocalizationData>(root);
            // The text table the scene holds as it starts: the rows of the shipped Localization.xml (the boot reads the working tables only at its end).
            localization.mListLocalization = new List<LocalizeInfo>();
            foreach (var row in System.Xml.Linq.XDocument.Load(Application.dataPath + "/Resources/Xml/Localization.xml").Descendants("Loc"))
                localization.mListLocalization.Add(new LocalizeInfo { LangID = (string)row.Attribute("ID"), EnglishContent = (string)row.Attribute("Eng"), ChineseContent = (string)row.Attribute("Chs") });
            // The fonts that the localized labels take for each language.
            localization.EnglishFontPrefab = Obj<UIFont>("EnglishFont", localization.transform).gameObject;
            localization.ChineseFontPrefab = Obj<UIFont>("ChineseFont", localization.transform).gameObject;
            Data<FreeCoin>(root);
            Data<AssetBundlesDataBase>(root);
            // The bundles' version check at boot and their download in the background.
            Obj<AssetBundlesManager>("AssetBundlesManager", root.transform);
            Data<LevelHintData>(root).HintList = new List<LevelHintData.HintData>();
            Data<FangLevelUpSetting>(root);
            Data<SpecialParamData>(root).Data = new List<SpecialParamData.ParamStruct>();
            Data<UploadSaveData>(root);
            Data<GetTop1Data>(root);
            Data<IOSPushNotification>(root);
            root.SetActive(true);

            // The menus' music and sounds, muted while the options turn music off.
            var frontend = Obj<FrontendPersistent>("FrontendPersistent").gameObject;
            frontend.AddComponent<AudioSource>();
            frontend.AddComponent<AudioSource>();
            frontend.AddComponent<AudioBgmSwitch>();
            Obj<PaymentsClientManager>("PaymentsClientManager");
            Obj<StoreInfoScript>("StoreInfoScript");
            // The device's input: the back key asks to quit (Yes quits), and the listener is silent while the options turn sound off.
            var device = Obj("AndroidButtonKey", Obj<ResetInput>("ResetInput").transform);
            device.SetActive(false);
            device.AddComponent<AndroidButtonKey>();
            device.AddComponent<AudioEffectSwitch>();
            var quit = device.AddComponent<UIQuitConfirm>();
            quit.panel = Obj("QuitConfirm", device.transform);
            Button(Obj("YesButton", quit.panel.transform), device, "OnClickYes");
            Button(Obj("NoButton", quit.panel.transform), device, "OnClickNo");
            device.SetActive(true);
            Obj<ReferenceToLoadedBundleInGame>("ReferenceToLoadedBundleInGame");
        }

        static T Data<T>(GameObject root) where T : Component
        {
            return Obj<T>(typeof(T).Name, root.transform);
        }

        // What FE_BootUp does with the save and the game data, for a scene started without the boot.
        sealed class DirectStart : MonoBehaviour
        {
            void Awake()
            {
                GameConfiguration.GetGameSaveInfo(true);
                XmlWrapper.ExtractFromResouce();
                XmlWrapper.Extract(true);
                Assets.Scripts.Utility.DataDiverInitializer.InitShareDataBase();
                TaskMng.Instance.Init();
            }
        }
    }
}
