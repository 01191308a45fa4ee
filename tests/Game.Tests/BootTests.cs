using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

/// <summary>The start: the scenes as the start program builds them, against the server stand-in.</summary>
public class BootTests : ServerWorld
{
    /// <summary>Boots as the start program does, until the boot has loaded the level after FE_PlayMovie; returns the log.</summary>
    static string Boot()
    {
        var log = new StringWriter();
        TextWriter error = Console.Error;
        Console.SetError(log);
        try
        {
            Scenes.Register();
            Application.LoadLevel("FE_BootUp");
            StepUntil(() => Application.loadedLevelName == "FE_Loading");
        }
        finally
        {
            Console.SetError(error);
        }
        Assert.Equal(0, Engine.ExceptionCount);
        return log.ToString();
    }

    [Fact]
    public void FirstStartLoadsTheTablesAndBootsIntoTheTutorialAndTheNextStartKeepsThePlayer()
    {
        Assert.DoesNotContain("[Error Xml]", Boot());
        Assert.NotEmpty(SharedDataBase.Instance.levelData.levels);
        Assert.NotEmpty(SharedDataBase.Instance.localizationData.mListLocalization);
        string playerId = DataDictionary.Instance.PlayerID;
        Assert.Single(server.State.Players);

        Engine.Reset();
        ReloadSaves();
        Boot();
        Assert.Equal(playerId, (string)DataDictionary.Instance.PlayerID);
        Assert.Single(server.State.Players);
    }

    [Fact]
    public void TheBootShowsTheTextsOfItsTableBeforeReadingTheWorkingTables()
    {
        server.AppVersion = "99999";
        server.AppUrl = server.Url + "app";
        Scenes.Register();
        Application.LoadLevel("FE_BootUp");
        string shown = null;
        StepUntil(() =>
        {
            foreach (MessageBox box in UnityEngine.Object.FindObjectsOfType(typeof(MessageBox)))
                if (box.MainUI.Target.activeInHierarchy) shown = box.MainUI.Description.text + box.MainUI.Button01.Text.text + box.MainUI.Button02.Text.text;
            return shown != null;
        });
        Assert.DoesNotContain("LOC_", shown);
        Assert.Equal("6", StoreInfoScript.ProductIdentifierList["GreenGem6"]);
    }

    // A table from the server that is not the one it names is refused; the message's button boots again at
    // the game's own fixed step.
    [Fact]
    public void BootThatRefusesTheServersTableBootsAgainAtTheGamesFixedStep()
    {
        server.DataFile = Path.Combine(Application.persistentDataPath, "newer.xml");
        File.WriteAllText(server.DataFile, "<GameData><Item /></GameData>");
        server.DataFingerprint = "0123456789abcdef";
        Scenes.Register();
        Application.LoadLevel("FE_BootUp");
        StepUntil(() => GameObject.Find("MessageBox/MainUI/Button01") != null);
        UICamera.Click(GameObject.Find("MessageBox/MainUI/Button01"));
        Engine.Step();
        Assert.Equal("FE_BootUp", Application.loadedLevelName);
        Assert.Equal(GameConfiguration.fixedDeltaTime, Time.fixedDeltaTime);
    }
}
