/*
 * Checks the lobby's quest list: which group of quests is unlocked, how each quest's progress is
 * judged from the save, and how claiming pays candy, saves and opens the next group. Saves hold a
 * state per quest as Quest.ID=N, where 3 marks a claimed quest and 1 an active one. eQuestType is
 * cast from the stored number.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests : GameTest
{
    const string Rows = "Quest/Items/Item(Clone)";

    /// <summary>
    /// Only active children count, in child order, so hidden rows left in the list are skipped.
    /// </summary>
    UIQuestItem[] VisibleRows()
    {
        var items = Scene.Lobby.Quest.ItemParent;
        return Enumerable.Range(0, items.childCount).Select(i => items.GetChild(i).GetComponent<UIQuestItem>()).Where(i => i.gameObject.activeSelf).ToArray();
    }

    [Fact]
    public void ClaimingAFinishedMissionPaysAndUnlocksTheNextGroup()
    {
        // Quest 901 is claimed and 902 and 903 are active. With zombie 102 at level 25 and stage
        // 30 cleared, both active quests are expected to be complete.
        SaveFile("UserID=P-1", "Candy=100", "MaxClearedStage=30", "ZombieLevel.102=25", "Quest.901=3", "Quest.902=1", "Quest.903=1");
        Start();
        Click("Lobby/QuestButton");

        var rows = VisibleRows();
        Assert.Equal(new[] { 902, 903 }, rows.Select(r => r.QuestID));
        Assert.Equal("Raise Rabbit Zombie to level 25", rows[0].Title.text);
        Assert.Equal("25 / 25", rows[0].ProcessCount.text);
        Assert.True(rows[1].GetButton.enabled && rows[1].FinishMask.activeSelf && rows[1].UIFX.activeSelf);

        Click(Rows + "/GetButton");
        Click(Rows + "/GetButton");
        // The two claims together raise candy from 100 to 700.
        Assert.Equal("700", TextAt("Lobby/Candy"));
        Assert.Equal(new[] { 904, 905 }, VisibleRows().Select(r => r.QuestID));
        // With no ProductLevel.MaxZombieInven line, quest 904 counts 5. The theory below gives 6 /
        // 7 at level 1 and completion at level 2.
        Assert.Equal("5 / 7", VisibleRows()[0].ProcessCount.text);

        Click("Quest/Background");
        Assert.False(Shown("Quest"));
        Assert.Equal("700", SavedValue("Candy"));
        // Closing the list saves 903 as claimed and the newly unlocked 904 as active.
        Assert.Equal("3", SavedValue("Quest.903"));
        Assert.Equal("1", SavedValue("Quest.904"));

        // Switching the language is expected to retitle the visible rows at once.
        Do("lang", "KR");
        Assert.Equal("좀비 수용량 업그레이드 7레벨 달성", VisibleRows()[0].Title.text);
    }

    [Fact]
    public void BackKeyClosesTheListAndSaves()
    {
        Start();
        Click("Lobby/QuestButton");
        // An empty save starts at quest 901 with no zombie 102, so it shows 0 / 4 and its claim
        // button is disabled.
        Assert.Equal("0 / 4", VisibleRows()[0].ProcessCount.text);
        Assert.False(VisibleRows()[0].GetButton.enabled);

        Back();
        Assert.False(Shown("Quest"));
        // Back closes and saves, writing 901 as active even though the save held no quest lines.
        Assert.Equal("1", SavedValue("Quest.901"));
    }

    [Fact]
    public void TheLastClaimHidesTheListAndTheButton()
    {
        // 901 to 909 are claimed, 910 is active, and stage 51 is cleared, which reaches 910's
        // target of 51.
        SaveFile(Enumerable.Range(901, 9).Select(id => "Quest." + id + "=3").Concat(new[] { "Quest.910=1", "MaxClearedStage=51", "Candy=0" }).ToArray());
        Start();
        Click("Lobby/QuestButton");
        Assert.Equal("500", VisibleRows()[0].Reward.text);

        Click(Rows + "/GetButton");
        Assert.False(Shown("Quest"));
        Assert.False(Shown("Lobby/QuestButton"));
        Assert.Equal("500", SavedValue("Candy"));
        Assert.Equal("3", SavedValue("Quest.910"));
        // After the final claim no quest remains, so both the list and its lobby button are
        // hidden.
        Assert.False(UIQuest.IsRemainQuest());
    }

    /// <summary>
    /// Every quest from 901 up to first - 1 is saved as claimed, and the group holding first is
    /// expected to unlock. For example, first = 904 saves 901 to 903 as 3 and expects 904 and 905.
    /// For 901 the range is empty, so the save has no lines.
    /// </summary>
    [Theory]
    [InlineData(901, new[] { 901 })]
    [InlineData(902, new[] { 902, 903 })]
    [InlineData(904, new[] { 904, 905 })]
    [InlineData(906, new[] { 906, 907 })]
    [InlineData(908, new[] { 908 })]
    [InlineData(909, new[] { 909, 910 })]
    public void TheFirstGroupNotClearedIsUnlocked(int first, int[] group)
    {
        SaveFile(Enumerable.Range(901, first - 901).Select(id => "Quest." + id + "=3").ToArray());
        Start();

        Assert.Equal(group, UIQuest.GetActiveQuests());
        Assert.True(Shown("Lobby/QuestButton"));
    }

    /// <summary>
    /// Each row gives a save line that falls one short of the quest's rule and one that meets it,
    /// plus the progress text shown while short. Quest 909 checks a trait, so it shows - instead of
    /// a count.
    /// </summary>
    [Theory]
    [InlineData(901, "Zombies=102,102,102", "Zombies=102,102,102,102", "3 / 4")]
    [InlineData(902, "ZombieLevel.102=24", "ZombieLevel.102=25", "24 / 25")]
    [InlineData(903, "MaxClearedStage=24", "MaxClearedStage=25", "24 / 25")]
    [InlineData(904, "ProductLevel.MaxZombieInven=1", "ProductLevel.MaxZombieInven=2", "6 / 7")]
    [InlineData(905, "Zombies=103,103,103,103,102", "Zombies=103,103,103,103,103", "4 / 5")]
    [InlineData(906, "MaxClearedStage=39", "MaxClearedStage=40", "39 / 40")]
    [InlineData(907, "ZombieLevel.103=49", "ZombieLevel.103=50", "49 / 50")]
    [InlineData(908, "Gold=19999", "Gold=20000", "19999 / 20000")]
    [InlineData(909, "ZombieTrait.102=None", "ZombieTrait.102=Attack", "-")]
    [InlineData(910, "MaxClearedStage=50", "MaxClearedStage=51", "50 / 51")]
    public void EachMissionCompletesOnItsOwnRule(int id, string notYet, string done, string progress)
    {
        foreach (var (line, complete) in new[] { (notYet, false), (done, true) })
        {
            SaveFile("Quest." + id + "=1", line);
            Start();
            // A save one short should leave the quest active, and one that meets the rule should
            // make it complete.
            Assert.Equal(complete ? eQuestType.Complete : eQuestType.Active, (eQuestType)App.UserProperty.QuestStates[id]);
            if (!complete) Assert.Equal(progress, VisibleRows().First(r => r.QuestID == id).ProcessCount.text);
            // The reset lets the next Start load the second save from scratch.
            Engine.Reset();
        }
    }
}
