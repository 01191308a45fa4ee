// The front end's social and reward objects that the map and its panels hold: the social sign-in
// dialog, the friends' mail box with its button, the friends' scores in the preparation, the debris
// counter with its phone-credit exchange, the billboard, the free gems panel of the upgrade page, and
// the labels that follow the language.
using Assets.Scripts;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>A label under parent that shows the text of key in the language of the moment.</summary>
        static UILabel Caption(Transform parent, string key)
        {
            var label = Obj<UILabel>("Label", parent);
            label.gameObject.AddComponent<IGameUILocalization>().key = key;
            return label;
        }

        // The social sign-in dialog, hidden until a sign-in: the connecting note, the mask, and the box that
        // tells the outcome with its button (retry, or confirm the sign-out) and its close button.
        static void LoginDialog(Transform parent)
        {
            var login = Obj<FacebooklLogin>("FacebookLogin", parent);
            login.PanelConnect = Obj("Connect", login.transform);
            login.PanelMask = Obj("Mask", login.transform);
            var box = login.PopBox;
            box.Target = Obj("PopBox", login.transform);
            box.Description = Obj<UILabel>("Description", box.Target.transform);
            box.Button = Button(Obj("Button", box.Target.transform), login.gameObject, "OnClickConnectFacebook").gameObject;
            box.ButtonLabel = Obj<UILabel>("Label", box.Button.transform);
            Button(Obj("CloseButton", box.Target.transform), login.gameObject, "OnClickClose");
        }

        // The map's mail button with the count of unanswered mail, and the mail box it opens: a row for each
        // mail (its check box, the friend's name, icon and request), the box that checks them all, accept and close.
        static void MailBox(Transform parent)
        {
            var check = Obj<CheckMail>("MailButton", parent);
            Button(check.gameObject, check.gameObject, "OnShowMail");
            var hint = check.MailInfoHint;
            hint.ParentTarget = Obj("Hint", check.transform);
            hint.Target = Obj("Badge", hint.ParentTarget.transform);
            hint.Count = Obj<UILabel>("Count", hint.Target.transform);

            var mailBox = Obj<MailBoxScript>("Panel_MailBox", parent);
            mailBox.BackgroundObject = Obj("Background", mailBox.transform);
            mailBox.TargetObject = Obj("Box", mailBox.transform);
            var box = mailBox.TargetObject.transform;
            mailBox.CheckAllObject = CheckBox("CheckAll", box, mailBox.gameObject, "OnCheckAll");
            var accept = Obj("AcceptButton", box);
            Button(accept, mailBox.gameObject, "OnAccept");
            Caption(accept.transform, "LOC_MESSAGEBOX_ACCEPT_TEXT");
            Button(Obj("CloseButton", box), mailBox.gameObject, "OnClickClose");
            for (int i = 1; i <= 6; i++)
            {
                var item = Obj<MailItem>("Mail" + i, box);
                item.CheckedBox = CheckBox("Check", item.transform, item.gameObject, "OnChecked");
                item.Name = Obj<UILabel>("Name", item.transform);
                item.Icon = Obj<UITexture>("Icon", item.transform);
                item.Description = Obj<UILabel>("Description", item.transform);
                mailBox.Items.Add(item);
            }
            mailBox.BackgroundObject.SetActive(false);
            mailBox.TargetObject.SetActive(false);
        }

        static UICheckbox CheckBox(string name, Transform parent, GameObject receiver, string function)
        {
            var box = Obj<UICheckbox>(name, parent);
            box.gameObject.AddComponent<BoxCollider>();
            box.checkSprite = Obj<UISprite>("Checkmark", box.transform);
            box.eventReceiver = receiver;
            box.functionName = function;
            return box;
        }

        // The debris counter (collected of the number that an exchange takes) with its exchange button, and the
        // exchange panel it makes: the phone number typed twice and submitted, or the note that there are too few.
        static void DebrisCounter(Transform parent, GameObject messageBox)
        {
            var debris = Obj<DebrisUIScript>("Debris", parent);
            debris.MessageBoxObject = messageBox;
            debris.ParentObject = debris.gameObject;
            debris.CurrentCount = Obj<UILabel>("CurrentCount", debris.transform);
            debris.MaxCount = Obj<UILabel>("MaxCount", debris.transform);
            Button(Obj("ExchangeButton", debris.transform), debris.gameObject, "OnClickExchange");

            var exchange = Obj<CellPhoneDebrisPanelScript>("Panel_CellPhoneDebris");
            exchange.MessageBoxObject = messageBox;
            Caption(exchange.transform, "LOC_UI_PHONEBILL_TITLE");
            exchange.Core = Obj("Core", exchange.transform);
            exchange.PhoneNumber01 = PhoneInput("PhoneNumber01", exchange.Core.transform);
            exchange.PhoneNumber02 = PhoneInput("PhoneNumber02", exchange.Core.transform);
            Button(Obj("SubmitButton", exchange.Core.transform), exchange.gameObject, "OnSubmit");
            Button(Obj("CloseButton", exchange.Core.transform), exchange.gameObject, "OnDefaultClose");
            exchange.Hint = Obj("Hint", exchange.transform);
            Obj<UILabel>("Text", exchange.Hint.transform);
            Button(Obj("CloseButton", exchange.Hint.transform), exchange.gameObject, "OnDefaultClose");
            debris.ExchangePanel = MapPrefab(exchange);
        }

        // A text input whose label holds what is typed.
        static UILabel PhoneInput(string name, Transform parent)
        {
            var input = Obj<UIInput>(name, parent);
            input.gameObject.AddComponent<BoxCollider>();
            return input.label = Obj<UILabel>("Label", input.transform);
        }

        // The friends' scores of the chosen night (in the preparation): the sign-in button, the loading and
        // failed notes (with retry), a row for each friend with the heart that sends him a life, and the invite.
        static void FriendsBoard(Transform parent)
        {
            var board = Obj<FaceBookLeadboardScript>("FriendsBoard", parent);
            var go = board.gameObject;
            board.LoginButton = Button(Obj("LoginButton", board.transform), go, "LoginClicked").gameObject;
            board.LoadingPanel = Obj("Loading", board.transform);
            board.LoadingFailed = Obj("Failed", board.transform);
            Button(Obj("RetryButton", board.LoadingFailed.transform), go, "OnReload");
            var list = board.FriendsListPanel = Obj<Assets.FriendListScript>("Friends", board.transform);
            list.InviteFriendsButton = Button(Obj("InviteButton", list.transform), go, "InviteFriends").gameObject;
            list.LineElement = Obj<UISprite>("Line", list.transform);
            for (int i = 1; i <= 6; i++)
            {
                var row = Obj("Friend" + i, list.transform);
                list.UserElements.Add(new Assets.FriendListScript.LeadBoardUserElement
                {
                    ElementObject = row, Number = Obj<UILabel>("Number", row.transform), UserName = Obj<UILabel>("Name", row.transform),
                    UserScore = Obj<UILabel>("Score", row.transform), LifeHeart = Button(Obj("Heart", row.transform), go, "SendLife0" + i).gameObject,
                    IconDefault = Obj("IconDefault", row.transform), IconTexture = Obj<UITexture>("Icon", row.transform).gameObject,
                });
            }
        }

        // The map's billboard, opened from its button while the boot's billboard has pictures: the picture, the
        // buttons that page through them (their "core" takes the tap) and close.
        static void Billboard(Transform parent, FE_MainMap map, GameObject messageBox)
        {
            var billboard = map.BillboardInstance = Obj<BillboardScript>("Billboard", parent);
            billboard.MessageBoxObject = messageBox;
            billboard.CoreUI = Obj("CoreUI", billboard.transform);
            billboard.AdUI = Obj<UITexture>("AdUI", billboard.CoreUI.transform);
            billboard.WaitingPanel = Obj("WaitingPanel", billboard.transform);
            billboard.BackwardButton = Obj("BackwardButton", billboard.CoreUI.transform);
            Button(Obj<UISprite>("core", billboard.BackwardButton.transform).gameObject, billboard.gameObject, "OnBackwardClicked");
            billboard.ForewardButton = Obj("ForewardButton", billboard.CoreUI.transform);
            Button(Obj<UISprite>("core", billboard.ForewardButton.transform).gameObject, billboard.gameObject, "OnForewardClicked");
            Button(Obj("CloseButton", billboard.CoreUI.transform), billboard.gameObject, "OnCloseButton");
            Button(map.BillBoardButton, map.gameObject, "OnClickBillboard");
        }

        // The upgrade page's free gems button, hidden in a night, and the panel it opens (a prefab), with the
        // row it copies for each offer (its icon, description and count; a tap takes the offer).
        static void FreeGems(MainMap_Upgrade upgrade)
        {
            Button(Obj<FreeGemButtonScript>("FreeGemsButton", upgrade.transform).gameObject, upgrade.gameObject, "OnClickFreegems");
            var freeGems = Obj<PanelFreegems>("Panel_FreeGems");
            Obj<UILabel>("Text", freeGems.transform);
            freeGems.OfferItem = Button(Obj("Offer", freeGems.transform), freeGems.gameObject, "OnClickOffer").gameObject;
            Obj<UISprite>("Icon", freeGems.OfferItem.transform);
            Obj<UILabel>("Description", freeGems.OfferItem.transform);
            Obj<UILabel>("Count", freeGems.OfferItem.transform);
            Button(Obj("CloseButton", freeGems.transform), freeGems.gameObject, "OnClickClose");
            upgrade.PrefabFreeGems = MapPrefab(freeGems);
        }
    }
}
