/*
 * Checks the EU and Korean consent screens shown at launch and from the options menu, and the
 * files that record acceptance. The locale setting decides EU membership, and the Korean system
 * language with a Korean locale brings up the Korean terms. Acceptance is expected to persist as a
 * file in the data folder, so a second Start with the same settings skips the screen. Each Start
 * goes through Settle, which clears PhoneInfo's cached device facts, so a country found in one
 * start does not carry into the next.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ConsentTests : GameTest
{
    /// <summary>
    /// The launch window lives under App. The options copy lives under Options and has its own
    /// quit-alert and final windows.
    /// </summary>
    const string LaunchEU = "App/AgreementEU/AgreeWindow/";
    const string OptionsEU = "Options/AgreementEU/";
    const string KRWindow = "App/AgreementKR/Window";

    /// <summary>
    /// Consent is recorded by whether NAME.data exists in the data folder, not by its contents.
    /// </summary>
    string ConsentFile(string name) => Path.Combine(DataPath, name + ".data");

    [Fact]
    public void EUAtLaunchAgreeSavesConsentAndCloses()
    {
        Start("locale=de_DE");
        Click(LaunchEU + "Agree");

        Assert.True(App.IsAgreedEU);
        Assert.True(File.Exists(ConsentFile("EUAgrAccepted")));
        Assert.False(Shown("App/AgreementEU"));
        Assert.False(Engine.QuitRequested);

        Engine.Reset();
        Start("locale=de_DE");
        Assert.False(Shown("App/AgreementEU"));
    }

    [Fact]
    public void EUAtLaunchLearnMoreOpensThePlatformPageAndCloseOrBackQuits()
    {
        // The mixed-case locale FR_fr is still expected to show the EU window, since its LearnMore
        // button has to be found.
        Start("locale=FR_fr", "platform=IPhonePlayer");
        Click(LaunchEU + "LearnMore");
        // With the IPhonePlayer platform, the page opened is expected to be the iOS description,
        // recorded as an OpenURL line in the engine's log.
        Assert.Contains("OpenURL: http://gdprinfo.example:33364/GdprServer/iosdesc.html", Engine.Log);

        Back();
        Assert.True(Engine.QuitRequested);
        Assert.False(File.Exists(ConsentFile("EUAgrAccepted")));

        Engine.Reset();
        Start("locale=fr_FR");
        Click(LaunchEU + "Close");
        Assert.True(Engine.QuitRequested);
    }

    /// <summary>
    /// The game's country list is expected to include the United Kingdom and Norway, which are
    /// outside the EU, and to leave out the United States and Korea.
    /// </summary>
    [Theory]
    [InlineData("us_US", false)]
    [InlineData("en_GB", true)]
    [InlineData("no_NO", true)]
    [InlineData("ko_KR", false)]
    public void EUCountryListDecidesTheLaunchScreen(string locale, bool shown)
    {
        Start("locale=" + locale);

        Assert.Equal(shown, PhoneInfo.IsEUCountry());
        Assert.Equal(shown, Shown("App/AgreementEU"));
    }

    [Fact]
    public void EUFromOptionsDisagreeYesWithdrawsConsentAndLocksTheBackKey()
    {
        Start("locale=de_DE");
        Click(LaunchEU + "Agree");
        Do("eu");
        Frames(30);
        Click(OptionsEU + "AgreeWindow/Disagree");
        Assert.True(Shown(OptionsEU + "QuitAlertWindow"));
        Assert.False(Shown(OptionsEU + "AgreeWindow"));

        Click(OptionsEU + "QuitAlertWindow/QuitYes");
        Assert.False(File.Exists(ConsentFile("EUAgrAccepted")));
        Assert.True(Shown(OptionsEU + "QuitFinalWindow"));

        // Once consent is withdrawn, the back key is locked and the final window stays in place.
        Back();
        Assert.True(Shown(OptionsEU + "QuitFinalWindow"));
    }

    [Fact]
    public void EUFromOptionsNoBackAndCloseCloseIt()
    {
        Start();
        // Runs the same open-and-disagree sequence twice, once closing the quit alert with QuitNo
        // and once with the back key. Each time the window must close and BackKeyExecute must be
        // left empty, so no back-key handler stays registered.
        foreach (var close in new[] { "No", "Back" })
        {
            Do("eu");
            Frames(30);
            Click(OptionsEU + "AgreeWindow/Disagree");
            if (close == "No") Click(OptionsEU + "QuitAlertWindow/QuitNo"); else Back();
            Assert.False(Shown("Options/AgreementEU"));
            Assert.Empty(App.BackKeyExecute);
        }

        // Closing the options window by back key or by Close button must not quit, even though
        // closing the launch window does.
        Do("eu");
        Frames(30);
        Back();
        Assert.False(Shown("Options/AgreementEU"));
        Do("eu");
        Frames(30);
        Click(OptionsEU + "AgreeWindow/Close");
        Assert.False(Shown("Options/AgreementEU"));
        Assert.Empty(App.BackKeyExecute);
        Assert.False(Engine.QuitRequested);
    }

    [Fact]
    public void KoreanTermsAgreeNeedsBothTogglesAndSavesConsent()
    {
        Start("systemLanguage=Korean", "locale=ko_KR");
        var agree = App.AgreementKR.AgreeFinal;
        Assert.False(agree.enabled);

        // Toggles are flipped directly, without the 30 frames that Click adds. One frame is enough
        // for the window to update the agree button.
        Do("toggle", KRWindow + "/TermsToggle");
        Frames(1);
        Assert.False(agree.enabled);
        Do("toggle", KRWindow + "/PrivacyToggle");
        Frames(1);
        Assert.True(agree.enabled);
        // An enabled agree button is expected to show the selectable's normal colour on its image,
        // and a disabled one its disabledColor.
        Assert.Equal(agree.colors.normalColor, agree.image.color);
        Do("toggle", KRWindow + "/TermsToggle");
        Frames(1);
        Assert.False(agree.enabled);
        Assert.Equal(agree.colors.disabledColor, agree.image.color);

        Do("toggle", KRWindow + "/TermsToggle");
        Frames(1);
        Click(KRWindow + "/AgreeFinal");
        Assert.True(App.IsAgreedKR);
        Assert.True(File.Exists(ConsentFile("KRAgrAccepted")));
        // Accepting is expected to remove the Korean window, leaving App.AgreementKR null.
        Assert.True(App.AgreementKR == null);

        Engine.Reset();
        Start("systemLanguage=Korean", "locale=ko_KR");
        Assert.False(Shown("App/AgreementKR"));
    }

    [Fact]
    public void KoreanTermsBackKeyShowsTheExitWindowAndCancelBringsThemBack()
    {
        Start("systemLanguage=Korean", "locale=ko_KR");
        Back();
        Assert.False(Shown(KRWindow));
        // The back key hides the terms and opens the exit popup.
        Assert.Equal("게임 종료", TextAt(Popup + "/Title"));

        // A second press of the back key closes the exit popup and brings the terms back. After
        // that, LButton cancels and RButton quits.
        Back();
        Assert.True(Shown(KRWindow));
        Assert.False(Shown(Popup));

        Back();
        Click(Popup + "/LButton");
        Assert.True(Shown(KRWindow));
        Assert.False(Engine.QuitRequested);

        Back();
        Click(Popup + "/RButton");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ConsentFilesFollowTheirSetAndClearRules()
    {
        // Only settings are loaded, with no scene, so the consent properties are exercised on
        // their own against the data folder.
        Settle();
        Directory.CreateDirectory(DataPath);
        // Korean consent is expected to stick: clearing it after setting it leaves it accepted. EU
        // consent, by contrast, can be withdrawn.
        PhoneInfo.IsKRAgreementAccepted = true;
        PhoneInfo.IsKRAgreementAccepted = false;
        Assert.True(PhoneInfo.IsKRAgreementAccepted);

        PhoneInfo.IsEUAgreementAccepted = true;
        Assert.True(PhoneInfo.IsEUAgreementAccepted);
        PhoneInfo.IsEUAgreementAccepted = false;
        Assert.False(PhoneInfo.IsEUAgreementAccepted);
        // Clearing EU consent again, when its file is already gone, must not throw.
        PhoneInfo.IsEUAgreementAccepted = false;
    }
}
