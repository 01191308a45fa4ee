// The survival arena S1_GY_Arena: a night as Night builds it, made a survival level (the scene's
// level type; a wave group named as a survival group, whose waves loop, without the reward wave),
// with the survival result page that the result logic puts up when Fang has died.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void Survival()
        {
            Night(false);
            ((SceneConfigure)Object.FindObjectOfType(typeof(SceneConfigure))).levelType = LevelSetting.LevelType.Survival;
            var group = (WaveGroup)Object.FindObjectOfType(typeof(WaveGroup));
            group.name = "NightSurvival1";
            Object.DestroyImmediate(group.transform.Find("Wave04_reward").gameObject);
            var result = (IG_ResultPage2_MenuLogic)Object.FindObjectOfType(typeof(IG_ResultPage2_MenuLogic));
            result.prefabPanelMainSurvival = SurvivalResultPrefab(result);
        }

        // The survival result page: the score and the best score, the gems won, the chest (tapped to
        // open) with the items won, the leaderboard and the buttons; it takes the story page's
        // leaderboard and flying coins.
        static GameObject SurvivalResultPrefab(IG_ResultPage2_MenuLogic result)
        {
            var story = result.prefabPanelMainStory.GetComponent<IG_ResultPage2_mainStory_RatingWin>();
            var page = Panel<IG_ResultPage2_mainSurvive>("Result_Panel_result_main_Survive", null);
            page.gameObject.AddComponent<PlayNGUI_Action>();
            Clips(page.gameObject.AddComponent<Animation>(), "resultSurvival_MoveIn");
            page.pageCommon = Obj("PageCommon", page.transform);
            Obj("AnchorCenterResizeUniform", page.pageCommon.transform);
            Wire(page, "page1", "page2", "labelVitae", "labelEssence", "page1TitleObj", "newRecordObj", "bestScoreObj", "infoObj", "rewardObj", "reward2Obj",
                "chestFX", "page2ItemObj", "ChestBoxObject", "HighLightFinalScore", "ExternalLeaderBoardPanel", "buttons", "smokeSucFx");
            Clips(page.page1TitleObj.AddComponent<Animation>(), "Survival_result_YouBestScore");
            Clips(page.infoObj.AddComponent<Animation>(), "Survival_result_bg");
            Wire(page.bestScoreObj, "label1");
            Wire(page.ChestBoxObject, "label1", "label2", "object1", "object2");
            Clips(page.ChestBoxObject.object1.AddComponent<Animation>(), "open");
            Button(page.ChestBoxObject.object1, result.gameObject, "OnClickScreen");
            // A tap anywhere on the page goes on as well (the chest is hidden when no item was won).
            Button(Obj("ScreenButton", page.transform), result.gameObject, "OnClickScreen");
            // The numbers that jump to their value when the page plays them.
            page.ChestBoxObject.label1.gameObject.AddComponent<JumpingNumberLabel>().enabled = false;
            foreach (var reward in new[] { page.rewardObj, page.reward2Obj })
            {
                var widgets = reward.AddComponent<Result_WidgetList>();
                Wire(widgets, "label1");
                widgets.label1.gameObject.AddComponent<JumpingNumberLabel>().enabled = false;
            }
            page.page2Items = new Result_WidgetList[3];
            for (int i = 0; i < page.page2Items.Length; i++)
                Wire(page.page2Items[i] = Obj<Result_WidgetList>("Item" + i, page.page2ItemObj.transform), "label1", "sprite1");
            page.HighLightFinalScore.Target = Obj("Target", page.HighLightFinalScore.transform);
            Clips(page.HighLightFinalScore.gameObject.AddComponent<Animation>(), "result_highlightscore", "arena_result_highlightscore");
            page.InnerLeaderBoardPanel = story.InnerLeaderBoardPanel;
            var storyCoin = story.rewardCoin.GetComponent<coinFlowUI>();
            var coin = Obj<coinFlowUI>("SurvivalRewardCoin");
            coin.enabled = false;
            coin.coinModel = storyCoin.coinModel;
            coin.lifeEssenceModel = storyCoin.lifeEssenceModel;
            coin.startPosition = page.transform;
            coin.coinIconPos = page.labelVitae.transform;
            Engine.RegisterResource("UI/SurvivalRewardCoin", coin.gameObject);
            page.rewardCoinPrefab = coin.gameObject;
            page.buttonReplay = Button(Obj("ButtonReplay", page.buttons.transform), page.gameObject, "OnClickReplay").gameObject;
            page.buttonUpgrade = Button(Obj("ButtonUpgrade", page.buttons.transform), page.gameObject, "OnClickUpgrade").gameObject;
            page.buttonNext = Button(Obj("ButtonNext", page.buttons.transform), page.gameObject, "OnClickNextLevel").gameObject;
            Engine.RegisterResource("UI/Result_Panel_result_main_Survive", page.gameObject);
            return page.gameObject;
        }
    }
}
