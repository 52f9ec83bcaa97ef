/*
 * Startup is driven through the harness with key=value device settings, and the tests check what
 * it derives. The screen type and match value come from the resolution ratio. The current language
 * comes from a saved Language.data file, or else from the system language and locale code. The
 * player profile is read from a save file or created fresh. The chosen language is also persisted
 * and can be changed later.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartPicksScreenTypeAndLanguageAndCreatesThePlayer()
    {
        // 1080x2160 is a 1:2 ratio, which is expected to be classed as Wide18_9. Japanese with
        // ja_JP is expected to give JP.
        Start("screenWidth=1080", "screenHeight=2160", "systemLanguage=Japanese", "locale=ja_JP");

        Assert.Same(App, App.Instance);
        Assert.Equal(eScreenType.Wide18_9, PhoneInfo.ScreenType);
        Assert.Equal(eLang.JP, App.Lang.Current);
        // With no saved choice, the detected language is written back under DataPath as its plain
        // code.
        Assert.Equal("JP", File.ReadAllText(Path.Combine(DataPath, "Language.data")));
        Assert.Equal("P-1", App.UserProperty.UserID);
        // A fresh profile starts quest 901 as Active, stored as the enum's int value.
        Assert.Equal((int)eQuestType.Active, App.UserProperty.QuestStates[901]);
        Assert.True(Shown("Lobby/QuestButton"));
        Assert.False(Shown("App/AgreementEU"));
        Assert.False(Shown("App/AgreementKR"));
    }

    [Fact]
    public void StartLoadsTheSaveFileAndKeepsTheSavedLanguage()
    {
        SaveFile("UserID=P-1", "Candy=250");
        Directory.CreateDirectory(DataPath);
        // The file is written before Start, so the saved "DE" must win over the English system
        // language.
        File.WriteAllText(Path.Combine(DataPath, "Language.data"), "DE");
        Start("systemLanguage=English");

        Assert.Equal(eLang.DE, App.Lang.Current);
        Assert.Equal(250, App.UserProperty.Candy);
        Assert.Equal("250", TextAt("Lobby/Candy"));
    }

    /// <summary>
    /// The last row, 1070x1920, is slightly off 16:9 yet still expects Wide16_9. Only Wide16_10 and
    /// Wide3_4 expect a non-zero match value.
    /// </summary>
    [Theory]
    [InlineData(1080, 1920, eScreenType.Wide16_9, 0f)]
    [InlineData(1200, 1920, eScreenType.Wide16_10, 1f)]
    [InlineData(1080, 2340, eScreenType.Wide18_9, 0f)]
    [InlineData(1536, 2048, eScreenType.Wide3_4, 0.75f)]
    [InlineData(1070, 1920, eScreenType.Wide16_9, 0f)]
    public void ScreenTypeComesFromTheRatio(int width, int height, eScreenType type, float match)
    {
        Settle("screenWidth=" + width, "screenHeight=" + height);
        // Settle applies the settings without a full start, so screen info is initialised directly
        // here.
        PhoneInfo.InitializeScreenInfo(null);

        Assert.Equal(type, PhoneInfo.ScreenType);
        Assert.Equal(match, PhoneInfo.ScreenMatchValue);
    }

    /// <summary>
    /// An unknown system language with an unlisted locale falls back to EN.
    /// </summary>
    [Theory]
    [InlineData("Korean", "ko_KR", eLang.KR)]
    [InlineData("ChineseSimplified", "zh_CN", eLang.ZhHans)]
    [InlineData("Hindi", "hi_IN", eLang.HI)]
    [InlineData("Unknown", "sw_KE", eLang.EN)]
    public void LanguageFallsBackFromTheSystemLanguageAndTheNativeCode(string system, string locale, eLang expected)
    {
        Start("systemLanguage=" + system, "locale=" + locale);

        Assert.Equal(expected, PhoneInfo.Language);
    }

    [Fact]
    public void ChangingTheLanguageSavesItAndFallsBackToEnglishWords()
    {
        Start();
        Do("lang", "FR");

        Assert.Equal("FR", File.ReadAllText(Path.Combine(DataPath, "Language.data")));
        // FR has no own word for 90002, so the English "Cancel" is expected.
        Assert.Equal("Cancel", App.Lang.Word(90002));
    }
}
