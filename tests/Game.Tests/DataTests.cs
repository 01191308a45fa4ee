/*
 * Tests the game's data tables. The XML operators read their shipped files, rewrite them and read
 * back the same rows. Decimals must parse the same under a comma culture, and single columns must
 * survive conversion and writing. A workbook built through ODBC must import and then write into
 * the item table. Rows are compared as the JSON text from Json, so any difference in a public
 * field or property fails. Tests that read shipped tables call XmlWrapper.ExtractFromResouce
 * first, and each rewrite deletes the table's file before Add, so the next Read sees only what Add
 * wrote.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Assets.Services;
using Assets.Services.Implement;
using Assets.Services.Interface;
using Assets.Services.Parameter;
using Xunit;

/// <summary>The XML tables through their operators, and the designers' workbooks through the ODBC import.</summary>
public class DataTests : World
{
    /// <summary>
    /// IncludeFields makes public fields serialize alongside properties, so row types that keep
    /// their columns in fields are still compared column by column. System.Text.Json writes numbers
    /// without regard to CurrentCulture, so the text is the same under any culture.
    /// </summary>
    static string Json(object value) => JsonSerializer.Serialize(value, new JsonSerializerOptions { IncludeFields = true });

    // Through IDataDriverOperator<T>, as SharedDataBase reads the tables: the shipped table, written
    // again by Add into a new file, reads back the same.
    [Theory]
    [InlineData(typeof(ComboRewardXmlOperator), typeof(ComboRewardParams))]
    [InlineData(typeof(DailyRewardsXmlOperator), typeof(DailyRewardsParams))]
    [InlineData(typeof(DailyRewardsXmlOperator), typeof(VipDailyRewardsParams))]
    [InlineData(typeof(EnemyPropertyXmlOperator), typeof(EnemyPropertyParams))]
    [InlineData(typeof(FreeCoinsXmlOperator), typeof(FreeCoinParams))]
    [InlineData(typeof(ItemXmlOperator), typeof(ItemParams))]
    [InlineData(typeof(LevelHintXmlOperator), typeof(LevelHintParams))]
    [InlineData(typeof(LocalizationXmlOperator), typeof(LocalizationParams))]
    [InlineData(typeof(MissionSystemXmlOperator), typeof(MissionSystemParams))]
    [InlineData(typeof(PurchaseDataXmlOperator), typeof(PurchaseDataParams))]
    [InlineData(typeof(ScoreDataXmlOperator), typeof(ScoreDataParams))]
    [InlineData(typeof(SpecialParamsXmlOperator), typeof(SpecialParams))]
    [InlineData(typeof(SurvivalLevelXmlOperator), typeof(SurvivalLevelParams))]
    [InlineData(typeof(VitaeSettingXmlOperator), typeof(VitaeSettingParams))]
    [InlineData(typeof(WikiXmlOperator), typeof(WikiEnemyInfoParams))]
    [InlineData(typeof(WikiXmlOperator), typeof(WikiTutorialInfoParams))]
    public void TableWrittenByAddReadsBackTheSame(Type operatorType, Type rowType)
    {
        XmlWrapper.ExtractFromResouce();
        // The row type comes from InlineData at run time, so RoundTrip is bound to it through
        // MakeGenericMethod. A failing assertion inside reaches xUnit wrapped in a
        // TargetInvocationException.
        typeof(DataTests).GetMethod(nameof(RoundTrip), BindingFlags.NonPublic | BindingFlags.Static)
            .MakeGenericMethod(rowType).Invoke(null, new[] { Activator.CreateInstance(operatorType) });
    }

    static void RoundTrip<T>(XmlWrapper table)
    {
        // The cast throws if the operator does not implement the interface for this row type.
        // WikiXmlOperator and DailyRewardsXmlOperator appear twice above, once for each row type
        // they are cast to.
        var rows = (IDataDriverOperator<T>)table;
        var shipped = new List<T>();
        Assert.Equal(ReturnResult.Success, rows.Read(shipped));
        // Without this check, an empty shipped table would round-trip trivially and pass.
        Assert.NotEmpty(shipped);
        File.Delete(table.FilePath);
        Assert.Equal(ReturnResult.Success, rows.Add(shipped));
        var back = new List<T>();
        Assert.Equal(ReturnResult.Success, rows.Read(back));
        Assert.Equal(Json(shipped), Json(back));
    }

    // A device whose culture writes decimals with a comma reads the tables' decimals as they are written:
    // night 3's half-second spawns, an ability's values, an arena reward's chances and the wings' fractions.
    [Fact]
    public void TablesReadTheirDecimalsAlikeOnADeviceThatWritesThemWithAComma()
    {
        XmlWrapper.ExtractFromResouce();
        // Reads one night sequence by name and filtered rows from three more tables, then returns
        // them all as one JSON string, so a single comparison covers every decimal.
        string Read()
        {
            var night = new List<EnemySequenceParams>();
            var ability = new List<FangsAbilitySettingParams>();
            var reward = new List<SurvivalRewardParams>();
            var vitae = new List<VitaeSettingParams>();
            Assert.Equal(ReturnResult.Success, new EnemySequenceXmlOperator().Read("08_VL_Night3", night));
            Assert.Equal(ReturnResult.Success, new FangsAbilitySettingXmlOperator().QueryNonCondition(string.Empty, ability, FangsAbilitySettingParams.ElementAttribute.ElementAttr1_UpgradeID, "3"));
            Assert.Equal(ReturnResult.Success, new SurvivalRewardXmlOperator().QueryNonCondition(string.Empty, reward, SurvivalRewardParams.XMLField.Attr1_ArenaID, "1", SurvivalRewardParams.XMLField.Attr2_RewardID, "1"));
            Assert.Equal(ReturnResult.Success, new VitaeSettingXmlOperator().Read(vitae));
            return Json(new object[] { night, ability, reward, vitae });
        }
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // The invariant culture gives the baseline, with a period as the decimal separator.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string written = Read();
            // de-DE writes decimals with a comma, so any parse that used the current culture would
            // read a value like 0.5 differently, and the two strings would then differ.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Assert.Equal(written, Read());
        }
        finally
        {
            // Restoring the culture in finally keeps a failed assertion from leaving de-DE set for
            // tests that run later on this thread.
            CultureInfo.CurrentCulture = culture;
        }
    }

    // The feed combo column is the feed combo score, read into the score data and written back from it.
    [Fact]
    public void FeedComboScoreGoesToAndFromItsOwnColumn()
    {
        var score = new UnityEngine.GameObject().AddComponent<ScoreData>();
        score.feedScore = new ScoreData.FeedScoreAttribute();
        // The two values differ (2 and 300), so a converter that swapped or merged the feed and
        // feed combo columns would fail one of the checks below.
        Assets.Services.Convertor.ScoreDataConverter.ToComponent(new List<ScoreDataParams> { new ScoreDataParams { feed = 2, feedCombo = 300 } }, ref score);
        Assert.Equal(2f, score.feedScore.basicScore);
        Assert.Equal(300, score.feedScore.comboScore);
        var back = new List<ScoreDataParams>();
        Assets.Services.Convertor.ScoreDataConverter.ToParam(ref score, back);
        Assert.Equal(300f, back[0].feedCombo);
        Assert.Equal(2f, back[0].feed);
    }

    // Each ability row keeps its own server upgrade id when the table is written.
    [Fact]
    public void AbilityTableWritesEachRowsServerUpgradeId()
    {
        XmlWrapper.ExtractFromResouce();
        // As the game reads an ability's rows (FangsAbilitySetting.ImportAbilitySetting).
        var table = new FangsAbilitySettingXmlOperator();
        var rows = (IDataDriverOperator2<FangsAbilitySettingParams>)table;
        var shipped = new List<FangsAbilitySettingParams>();
        rows.QueryNonCondition(string.Empty, shipped, FangsAbilitySettingParams.ElementAttribute.ElementAttr1_UpgradeID, "0");
        Assert.NotEmpty(shipped);
        // The ids 100, 101, 102 and so on make every row's value unique, so writing one row's id
        // for all rows, or writing them in another order, fails the comparison below.
        for (int i = 0; i < shipped.Count; i++) shipped[i].ServerUpgradeid = 100 + i;
        File.Delete(table.FilePath);
        Assert.Equal(ReturnResult.Success, table.Add(shipped));
        // Descendants come in document order, so the written ids are compared with the rows in the
        // order Add received them.
        var written = System.Xml.Linq.XDocument.Load(table.FilePath).Descendants().Where(e => e.Attribute("server_upgradeid") != null);
        Assert.Equal(shipped.Select(r => r.ServerUpgradeid.ToString()), written.Select(e => e.Attribute("server_upgradeid").Value));
    }

    [Fact]
    public void WorkbookGoesThroughTheImportIntoTheXmlTable()
    {
        // The ODBC driver named by WrapperExcelODBCOperation must be installed for Open to
        // succeed. The CREATE TABLE below creates the workbook's Item sheet.
        string workbook = Path.Combine(UnityEngine.Application.persistentDataPath, "config_item.xls");
        using (var connection = new OdbcConnection("Driver={" + WrapperExcelODBCOperation.DriverName + "};Database=" + workbook + ";"))
        {
            connection.Open();
            new OdbcCommand("CREATE TABLE [Item$] (type INTEGER, itemNumber INTEGER, itemValue REAL, delayTimer REAL, name TEXT, desc TEXT, icon TEXT, " +
                "priceCoin INTEGER, priceLifeEssence INTEGER, unlockAfterLevel INTEGER, server_item_type INTEGER, server_value INTEGER)", connection).ExecuteNonQuery();
            // Each row holds the twelve columns in their declared order, from type to
            // server_value.
            foreach (object[] row in new[]
            {
                new object[] { 0, 1, 30.0, 0.0, "Blood Potion", "Restores 30% of your health.", "item_gain", 200, 1, 0, 1, 1 },
                new object[] { 5, 3, 0.5, 2.5, "Magnet", "Pulls coins & gems.", "item_magnet", 150, 2, 4, 6, 3 },
            })
            {
                var insert = new OdbcCommand("INSERT INTO [Item$] VALUES (?,?,?,?,?,?,?,?,?,?,?,?)", connection);
                // ODBC binds ? placeholders by position, so the empty parameter names are ignored
                // and the values must follow the column order.
                foreach (object value in row) insert.Parameters.AddWithValue("", value);
                insert.ExecuteNonQuery();
            }
        }

        var import = new ItemExcelODBCOperator { FilePath = workbook };
        var rows = new List<ItemParams>();
        Assert.Equal(ReturnResult.Success, import.Read(rows));
        Assert.Equal(new[] { "Blood Potion", "Magnet" }, rows.Select(r => r.name));
        // The second row checks each column's mapping: desc lands in description, server_item_type
        // in ServerItemType, server_value in ServerValue, and the REAL columns come back as the
        // floats 0.5f and 2.5f.
        Assert.Equal(new object[] { 5, 3, 0.5f, 2.5f, "Pulls coins & gems.", "item_magnet", 150, 2, 4, 6, 3 },
            new object[] { rows[1].type, rows[1].itemNumber, rows[1].itemValue, rows[1].delayTimer, rows[1].description, rows[1].icon,
                rows[1].priceCoin, rows[1].priceLifeEssence, rows[1].unlockAfterLevel, rows[1].ServerItemType, rows[1].ServerValue });

        var table = new ItemXmlOperator();
        Assert.Equal(ReturnResult.Success, table.Add(rows));
        // The item's name is written as a Name attribute.
        Assert.Contains("Name=\"Magnet\"", File.ReadAllText(table.FilePath));
        var back = new List<ItemParams>();
        Assert.Equal(ReturnResult.Success, table.Read(back));
        Assert.Equal(Json(rows), Json(back));

        // A workbook path that does not exist gives NoExisted, which the last theory shows equals
        // FileNotExisted.
        Assert.Equal(ReturnResult.NoExisted, new ItemExcelODBCOperator { FilePath = workbook + ".missing" }.Read(rows));
    }

    // The operators name one outcome differently; their callers compare with one name.
    [Theory]
    [InlineData("NO_ERROR", "Success")]
    [InlineData("SR_SUCCESS", "Success")]
    [InlineData("SUCCESS", "Success")]
    [InlineData("OK", "Success")]
    [InlineData("READ_FAIL", "ReadingFailure")]
    [InlineData("ST_DATA_INIT_FAIL", "ReadingFailure")]
    [InlineData("NoExisted", "FileNotExisted")]
    [InlineData("COULD_NOT_OPEN_XLS", "ConnectionError")]
    public void NamesOfOneOutcomeCompareEqual(string name, string outcome)
    {
        // Enum.Parse returns the member's value, so two names compare equal only when the enum
        // gives them the same underlying number; for example, READ_FAIL and ReadingFailure must
        // share one value.
        Assert.Equal(Enum.Parse<ReturnResult>(outcome), Enum.Parse<ReturnResult>(name));
    }
}
