// The main menu scene FE_Mainmenu: the menu with its Play, VIP, help and about buttons, the daily-reward
// panel that Play opens, the VIP pack panel (the map's prefab), the help and about pages, and the fade
// that carries the page change to the main map.
using Assets.Scripts;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void Mainmenu()
        {
            EnsurePersistent();
            var anchor = UiRoot().transform;
            var menu = Obj<FE_Mainmenu>("FE_Mainmenu", anchor);
            menu.fadeObj = MenuFade(anchor);
            menu.playPage = FE_GUI.PAGES.LevelPage;
            menu.MainmenuPanel = Obj("MainmenuPanel", anchor);
            Button(Obj("Play", menu.MainmenuPanel.transform), menu.gameObject, "OnClickPlay");
            menu.btnVip = Obj("VipButton", menu.MainmenuPanel.transform);
            Button(menu.btnVip, menu.gameObject, "ShowUIBuyVipPack");
            Caption(menu.btnVip.transform, "LOC_UI_VIP_TITLE");
            menu.prefabPanelVip = VipPrefab(MessageBoxPrefab());
            Button(Obj("HelpButton", menu.MainmenuPanel.transform), menu.gameObject, "OpenHelp");
            Button(Obj("AboutButton", menu.MainmenuPanel.transform), menu.gameObject, "OpenAbout");
            menu.objHelp = MenuPage("Help", anchor, menu.gameObject, "CloseHelp");
            menu.objAbout = MenuPage("About", anchor, menu.gameObject, "CloseAbout");
            menu.DailyRewardPanel = DailyRewardPanel(anchor);
        }

        // A page of text over the menu, hidden until its button opens it, with the button that closes it.
        static GameObject MenuPage(string name, Transform parent, GameObject menu, string close)
        {
            var page = Obj(name, parent);
            Obj<UILabel>("Text", page.transform);
            Button(Obj("CloseButton", page.transform), menu, close);
            page.SetActive(false);
            return page;
        }

        // Seven days of daily and of VIP rewards, the claim button and the button that goes on.
        static GameObject DailyRewardPanel(Transform parent)
        {
            var daily = Obj<DailyRewardsScript>("DailyRewardPanel", parent);
            daily.MessageBoxObject = MessageBoxPrefab();
            daily.vipRootObject = Obj("VipRewards", daily.transform);
            for (int i = 1; i <= daily.MinRewardUICount; i++)
            {
                var day = Obj("Day" + i, daily.transform).transform;
                daily.DailyRewardsList.Add(new DailyRewardsUIElement
                {
                    Background = Obj("Background", day), DayIcon = Obj<UISprite>("DayIcon", day),
                    LittleAnchorCount = Obj<UILabel>("Count", day), YesHint = Obj("YesHint", day), IndexLabel = Obj<UILabel>("Index", day),
                });
                var vipDay = Obj("VipDay" + i, daily.vipRootObject.transform).transform;
                daily.VipDailyRewardsList.Add(new VipDailyRewardsUIElement
                {
                    Background = Obj("Background", vipDay), DayIcon = Obj<UISprite>("DayIcon", vipDay),
                    LittleAnchorCount = Obj<UILabel>("Count", vipDay), YesHint = Obj("YesHint", vipDay),
                });
            }
            daily.TextHint = Obj("TextHint", daily.transform);
            Obj("Tomorrow", daily.TextHint.transform);
            daily.NextHint = Obj("NextHint", daily.transform);
            daily.GetRewardButton = Obj("GetRewardButton", daily.transform);
            Button(daily.GetRewardButton, daily.gameObject, "OnClickGetReward");
            daily.NextStep = Obj("NextStep", daily.transform);
            Button(daily.NextStep, daily.gameObject, "OnClickAfterReward");
            return daily.gameObject;
        }
    }
}
