/*
 * Covers view pieces after startup: stacked toasts that hide after a length-based delay, a splash
 * that stops counting once destroyed, and a banner backdrop that fades when the banner loads. It
 * also covers a spinner driven by the blocker, a refund notice that switches for Korean players,
 * and the user ID label. Tutorial links place a dummy copy of a real button on the tutorial layer.
 * A colour button and the CreateSimple helper are checked last.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ViewTests : GameTest
{
    /// <summary>
    /// Collects active splash children ordered by y from low to high, so index 0 is the lowest
    /// toast.
    /// </summary>
    UISplashElement[] Toasts() =>
        Enumerable.Range(0, App.UISplash.transform.childCount).Select(i => App.UISplash.transform.GetChild(i).GetComponent<UISplashElement>())
            .Where(e => e.gameObject.activeSelf).OrderBy(e => e.transform.localPosition.y).ToArray();

    [Fact]
    public void ToastsStackThirtyApartAndHideAfterTheirLengthsDelay()
    {
        Start();
        Do("toast", new string('a', 50));
        Do("toast", new string('b', 10));
        Do("toast", "ccc");
        Do("toast", "dddd");
        // The second and third toasts sit at 30 and 60, while the fourth is expected back at 0
        // beside the first.
        Assert.Equal(new[] { 0f, 0f, 30f, 60f }, Toasts().Select(t => t.transform.localPosition.y));
        // The two toasts at y 0 are the fourth and the first, sorted by text length for a stable
        // comparison.
        Assert.Equal(new[] { "dddd", new string('a', 50) }, Toasts().Take(2).Select(t => t.Text.text).OrderBy(t => t.Length));

        // The delay runs on the frame loop but counts the clock's time, as in the engine.
        Do("wait", "0.6");
        // After 0.6 s the short toasts are gone but the 50-character one remains. By 1.3 s in
        // total it is gone too.
        Assert.Equal(new[] { new string('a', 50) }, Toasts().Select(t => t.Text.text));
        Do("wait", "0.7");
        Assert.Empty(Toasts());

        Do("toast", "eeee");
        // With every toast hidden, stacking starts again from 0.
        Assert.Equal(0f, Toasts().Single().transform.localPosition.y);
    }

    [Fact]
    public void ToastsOfADestroyedSplashNoLongerCount()
    {
        Start();
        var splash = App.UISplash;
        Do("toast", new string('a', 50));
        Assert.True(splash.IsActive);

        Object.Destroy(splash.gameObject);
        Frames(1);
        // The old splash reference reports inactive one frame after its object is destroyed.
        Assert.False(splash.IsActive);

        // Once the old toast's delay has run, the next scene's splash counts from nothing.
        Do("wait", "1.2");
        Start();
        Do("toast", "ccc");
        Assert.True(App.UISplash.IsActive);
    }

    [Fact]
    public void KoreanToastsWaitLongerPerCharacter()
    {
        Start("systemLanguage=Korean", "locale=ko_KR");
        Do("toast", new string('가', 20));
        // Twenty Korean characters are still shown after 0.7 s, whereas ten Latin characters were
        // gone by 0.6 s. They are gone by 1.3 s.
        Do("wait", "0.7");
        Assert.Single(Toasts());
        Do("wait", "0.6");
        Assert.Empty(Toasts());
    }

    [Fact]
    public void BannerBackdropShowsUntilTheBannerLoadsThenFadesOut()
    {
        Start();
        var backdrop = Program.Find("Lobby/BannerBack").GetComponent<UIBannerBackImage>();
        Assert.Contains(backdrop.BackImage.sprite, backdrop.BackSet.Select(s => s.Sprite));
        // The initial backdrop uses a sprite from BackSet together with the colour paired with
        // that sprite.
        Assert.Equal(backdrop.BackSet.Single(s => s.Sprite == backdrop.BackImage.sprite).Color, backdrop.BackColor.color);

        Do("banner");
        Frames(20);
        Assert.True(backdrop.gameObject.activeSelf);
        // After 20 frames the image is partly transparent, meaning the fade has begun. After 300
        // more frames the backdrop is inactive and its colour is reset to white.
        Assert.True(backdrop.BackImage.color.a < 1f);
        Frames(300);
        Assert.False(backdrop.gameObject.activeSelf);
        Assert.Equal(new Color(1, 1, 1), backdrop.BackColor.color);

        Engine.Reset();
        // A banner already loaded at startup means the backdrop never shows.
        Start("bannerLoaded=true");
        Assert.False(Shown("Lobby/BannerBack"));
    }

    [Fact]
    public void SpinnerTurnsWhileTheBlockerIsUp()
    {
        Start();
        Do("blocker", "on");
        var indicator = App.Blocker.GetComponent<UIBlockerIndicator>().Indicator;
        Engine.Frame(0.03f);
        Assert.Equal(0f, indicator.localRotation.eulerAngles.z, 2);
        for (int i = 0; i < 5; i++) Engine.Frame(0.03f);
        // eulerAngles wraps into 0 to 360, so 270 is read here after five more 0.03 s frames.
        // Comparison is to 2 decimals.
        Assert.Equal(270f, indicator.localRotation.eulerAngles.z, 2);

        Do("blocker", "off");
        Frames(10);
        // While the blocker is off the spinner holds its angle, and turning the blocker on resets
        // it to 0.
        Assert.Equal(270f, indicator.localRotation.eulerAngles.z, 2);
        Do("blocker", "on");
        Assert.Equal(0f, indicator.localRotation.eulerAngles.z, 2);
    }

    [Fact]
    public void RefundNoticeIsKoreanForKoreanPlayersAndOpensTheRefundPage()
    {
        Start("systemLanguage=English");
        string original = TextAt("CandyShop/RefundNotice/InfoText");
        Click("CandyShop/RefundNotice/InfoButton");
        // For non-Korean players the button opens no page.
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("OpenURL"));

        Engine.Reset();
        // A Korean system language with a non-Korean locale still gets the Korean notice, so the
        // system language decides.
        Start("systemLanguage=Korean", "locale=us_US");
        Assert.NotEqual(original, TextAt("CandyShop/RefundNotice/InfoText"));
        Assert.Equal("상세정보", TextAt("CandyShop/RefundNotice/InfoButton/Text"));
        Click("CandyShop/RefundNotice/InfoButton");
        Assert.Contains("OpenURL: http://www.refund.example/refundkr.html", Engine.Log);
    }

    [Fact]
    public void UserIDLabelShowsTheDevicesLastTwelveCharactersInUpperCase()
    {
        Start("androidId=0123456789abcdef");
        // Of the 16-character id only the last 12 are kept and upper-cased: "456789ABCDEF".
        Assert.Equal("456789ABCDEF", TextAt("Options/UserID"));
    }

    [Theory]
    [InlineData("NewbieButton", true)]
    [InlineData("NewbieButtonDummy", false)]
    public void TutorialLinkShowsACopyAtTheRealButtonThatRunsItWhenAllowed(string linkName, bool allowed)
    {
        Start();
        // The link is read from Scene.Tutorial by field name through reflection.
        var link = (TutorialElement.Link)typeof(TutorialElement).GetField(linkName).GetValue(Scene.Tutorial);
        Do("tutorial", "prepare " + linkName + (allowed ? " allow" : " deny"));
        Assert.False(link.Target.gameObject.activeSelf);
        Assert.True(Scene.Lobby.QuestButton.transform.GetChild(1).gameObject.activeSelf);

        Scene.Lobby.QuestButton.transform.localPosition = new Vector3(10, 20, 0);
        // The dummy is placed at the real button's position (10,20), moved under TutorialLayer and
        // sized 120x120.
        Vector2 at = link.ShowDummyWithSize();
        Assert.Equal(new Vector2(10, 20), at);
        Assert.Same(Scene.TutorialLayer, link.Target.transform.parent);
        Assert.Equal(new Vector2(120, 120), link.Target.GetComponent<RectTransform>().sizeDelta);
        // Only NewbieButton's copy has exactly two children with the second hidden, although that
        // child is active on the real button.
        Assert.Equal(linkName == "NewbieButton", link.Target.transform.childCount == 2 && !link.Target.transform.GetChild(1).gameObject.activeSelf);

        link.Target.onClick.Invoke();
        Frames(30);
        // Clicking the copy opens Quest only when the link was prepared with allow.
        Assert.Equal(allowed, Shown("Quest"));

        Do("tutorial", "clear " + linkName);
        Frames(1);
        // Clearing the link leaves TutorialLayer empty after one frame.
        Assert.Equal(0, Scene.TutorialLayer.childCount);
    }

    [Fact]
    public void ColourButtonAppliesItsColour()
    {
        Start();
        Click("ColorButton");
        Assert.Equal(new Color(0.2f, 0.8f, 0.2f), Scene.ColorButton.Target.color);
    }

    [Fact]
    public void CreateSimpleMakesANamedObjectUnderTheParent()
    {
        Start();
        var label = UnityExtensions.CreateSimple<Text>(Scene.Lobby.transform);

        // The new object is named after the component type and parented under Lobby, so it can be
        // found by path.
        Assert.Equal("Text", label.gameObject.name);
        Assert.Same(Scene.Lobby.transform, label.transform.parent);
        Assert.Same(label, Program.Find("Lobby/Text").GetComponent<Text>());
    }
}
