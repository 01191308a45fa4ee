using System;
using UnityEngine;
using Xunit;
using static Host.Scenes;

/// <summary>
/// Friends on the social platform, each a start of the game whose player the social stand-in signs in as
/// the settings name him (SOCIAL_USER_ID, SOCIAL_USER_NAME, SOCIAL_FRIENDS), against one server stand-in:
/// the friends' leaderboard, a life sent to a friend and the friend's mail box.
/// </summary>
public class SocialTests : ServerWorld
{
    FaceBookLeadboardScript board;
    CheckMail mail;
    MailBoxScript mailBox;
    GameObject mailButton, acceptButton;

    public override void Dispose()
    {
        foreach (string setting in new[] { "SOCIAL_USER_ID", "SOCIAL_USER_NAME", "SOCIAL_FRIENDS" })
            Environment.SetEnvironmentVariable(setting, null);
        SShareSDK.Instance.Logout();
        base.Dispose();
    }

    // A start of the game by the player the settings name, with his score of the first night in his save: the
    // sign-in dialog, the friends' leaderboard of that night (closed), the mail notice and the mail box.
    void Start(string id, string name, string friends, int score)
    {
        Environment.SetEnvironmentVariable("SOCIAL_USER_ID", id);
        Environment.SetEnvironmentVariable("SOCIAL_USER_NAME", name);
        Environment.SetEnvironmentVariable("SOCIAL_FRIENDS", friends);
        EnsurePersistent();
        GameConfiguration.isSurvivalMode = false;
        GameConfiguration.nightIndexGlobal = 1;
        DataDictionary.Instance.LevelScore[1] = score;
        Engine.SceneLoader = level =>
        {
            var login = Obj<FacebooklLogin>("FacebookLogin");
            login.PanelConnect = Obj("Connect", login.transform);
            login.PanelMask = Obj("Mask", login.transform);
            login.PopBox.Target = Obj("PopBox", login.transform);

            board = Obj<FaceBookLeadboardScript>("FriendsBoard");
            board.gameObject.SetActive(false);
            board.LoginButton = Button(Obj("LoginButton", board.transform), board.gameObject, "LoginClicked").gameObject;
            board.LoadingPanel = Obj("Loading", board.transform);
            board.LoadingFailed = Obj("Failed", board.transform);
            var list = board.FriendsListPanel = Obj<Assets.FriendListScript>("Friends", board.transform);
            list.InviteFriendsButton = Obj("Invite", list.transform);
            list.LineElement = Obj<UISprite>("Line", list.transform);
            list.UserElements = new System.Collections.Generic.List<Assets.FriendListScript.LeadBoardUserElement>();
            for (int i = 0; i < 6; i++)
            {
                var row = Obj("Row" + (i + 1), list.transform);
                list.UserElements.Add(new Assets.FriendListScript.LeadBoardUserElement
                {
                    ElementObject = row,
                    Number = Obj<UILabel>("Number", row.transform),
                    UserName = Obj<UILabel>("Name", row.transform),
                    UserScore = Obj<UILabel>("Score", row.transform),
                    LifeHeart = Button(Obj("Heart", row.transform), board.gameObject, "SendLife0" + (i + 1)).gameObject,
                    IconDefault = Obj("IconDefault", row.transform),
                    IconTexture = Obj<UITexture>("Icon", row.transform).gameObject,
                });
            }

            mail = Obj<CheckMail>("CheckMail");
            mail.MailInfoHint = new CheckMail.HintStruct { ParentTarget = Obj("Hint", mail.transform) };
            mail.MailInfoHint.Target = Obj("Badge", mail.MailInfoHint.ParentTarget.transform);
            mail.MailInfoHint.Count = Obj<UILabel>("Count", mail.MailInfoHint.Target.transform);
            mailButton = Button(Obj("MailButton"), mail.gameObject, "OnShowMail").gameObject;

            mailBox = Obj<MailBoxScript>("MailBox");
            mailBox.BackgroundObject = Obj("Background", mailBox.transform);
            mailBox.TargetObject = Obj("Box", mailBox.transform);
            mailBox.BackgroundObject.SetActive(false);
            mailBox.TargetObject.SetActive(false);
            mailBox.CheckAllObject = Obj<UICheckbox>("CheckAll", mailBox.TargetObject.transform);
            acceptButton = Button(Obj("Accept", mailBox.TargetObject.transform), mailBox.gameObject, "OnAccept").gameObject;
            mailBox.Items = new System.Collections.Generic.List<MailItem>();
            for (int i = 0; i < 6; i++)
            {
                var item = Obj<MailItem>("Mail" + (i + 1), mailBox.TargetObject.transform);
                item.CheckedBox = Obj<UICheckbox>("Check", item.transform);
                item.CheckedBox.startsChecked = false;
                item.CheckedBox.eventReceiver = item.gameObject;
                item.CheckedBox.functionName = "OnChecked";
                item.Description = Obj<UILabel>("Description", item.transform);
                item.Icon = Obj<UITexture>("Icon", item.transform);
                item.Name = Obj<UILabel>("Name", item.transform);
                mailBox.Items.Add(item);
            }
        };
        Application.LoadLevel("Friends");
        Engine.Step();
    }

    // Opens the friends' leaderboard: a player not signed in signs in from it (the sign-in dialog), then it lists.
    void OpenBoard()
    {
        board.gameObject.SetActive(true);
        if (!FacebooklLogin.Instance.IsLogin) UICamera.Click(board.LoginButton);
        StepUntil(() => board.FriendsListPanel.gameObject.activeSelf);
        Engine.Step();
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void LifeSentToAFriendIsMailInHisBoxAndAcceptingItAddsIt()
    {
        // The friend plays first: signed in from the board, his score of the night goes to the server.
        Start("2002", "Carmilla", "1001", 800);
        OpenBoard();

        // The player of another device, his friend, sees it on the friends' leaderboard and sends him a life.
        Start("1001", "Vlad", "2002", 500);
        OpenBoard();
        var rows = board.FriendsListPanel.UserElements;
        Assert.Equal(new[] { "Carmilla", "800", "1" }, new[] { rows[0].UserName.text, rows[0].UserScore.text, rows[0].Number.text });
        Assert.Equal(new[] { "Vlad", "500", "2" }, new[] { rows[1].UserName.text, rows[1].UserScore.text, rows[1].Number.text });
        Assert.False(rows[1].LifeHeart.activeSelf);
        UICamera.Click(rows[0].LifeHeart);
        StepUntil(() => !rows[0].LifeHeart.activeSelf);

        // The friend's next start: signed in (here from the options), his mail notice counts the life, and
        // the life taken in the mail box adds to his lives.
        Start("2002", "Carmilla", "1001", 800);
        FacebooklLogin.Instance.Run(null);
        StepUntil(() => CheckMail.Instance.IsIdling);
        Assert.Equal("1", mail.MailInfoHint.Count.text);
        UICamera.Click(mailButton);
        Engine.Step();
        var gift = mailBox.Items[0];
        Assert.True(gift.gameObject.activeInHierarchy);
        Assert.Equal("Vlad", gift.Name.text);
        Assert.Equal(GameLocalization.instance.Get("LOC_UI_SEND_LIFE"), gift.Description.text);
        Assert.False(mailBox.Items[1].gameObject.activeSelf);
        int lives = DataDictionary.Instance.LifeSystemLeftLives;
        UICamera.Click(gift.CheckedBox.gameObject);
        UICamera.Click(acceptButton);
        StepUntil(() => !gift.gameObject.activeSelf);
        Assert.Equal(lives + 1, (int)DataDictionary.Instance.LifeSystemLeftLives);
        ReloadSaves();
        Assert.Equal(lives + 1, (int)DataDictionary.Instance.LifeSystemLeftLives);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
