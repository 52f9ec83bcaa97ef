// The host example's scene: what the game's prefabs would hold, built with
// UnityExtensions.CreateSimple and wired as the prefabs would wire it.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds every object the host needs, root by root, and keeps the ones Program's commands reach in
/// its fields. Each part is wired by assigning the fields the game's components read.
/// </summary>
public class SceneBuilder
{
    public App App;
    public LobbyPage Lobby;
    public UIAgreementEU OptionsAgreementEU;
    public UIOptionUserID UserID;
    public UIChangeInfoByCountry RefundNotice;
    public TutorialElement Tutorial;
    /// <summary>
    /// The "tutorial prepare" command passes this to Link.PrepareDummy as the parent.
    /// </summary>
    public Transform TutorialLayer;
    public UIApplyColor ColorButton;

    /// <summary>Starts the player afresh and loads the scene; its objects wake once it is all built.</summary>
    public static SceneBuilder Load()
    {
        Engine.Reset();
        var scene = new SceneBuilder();
        // The fields are set only inside Build, which is handed to LoadScene as a callback instead
        // of being called here.
        Engine.LoadScene(scene.Build);
        return scene;
    }

    /// <summary>
    /// A null parent makes a root object. Passing false for active creates the object and then
    /// deactivates it, so windows and templates stay hidden until something activates them.
    /// </summary>
    static T Make<T>(string name, Component parent, bool active = true) where T : Component
    {
        var component = UnityExtensions.CreateSimple<T>(name, parent == null ? null : parent.transform);
        component.gameObject.SetActive(active);
        return component;
    }

    static Text Label(string name, Component parent, string text = "")
    {
        var label = Make<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The button's own Image becomes its graphic. Non-null text adds a child label named "Text" as
    /// child 0, which is the child GetComponentInChild reads; null adds no label.
    /// </summary>
    static Button MakeButton(string name, Component parent, string text = null)
    {
        var button = Make<Button>(name, parent);
        button.image = button.gameObject.AddComponent<Image>();
        if (text != null) Label("Text", button, text);
        return button;
    }

    void Build()
    {
        App = Make<App>("App", null);
        App.MainCamera = Make<Camera>("MainCamera", App);
        // The blocker starts hidden, and the "blocker" command toggles it.
        var blocker = Make<UIBlockerIndicator>("Blocker", App, false);
        blocker.Indicator = Make<RectTransform>("Indicator", blocker);
        App.Blocker = blocker.gameObject;
        App.BlockerNoIndicator = Make<Image>("BlockerNoIndicator", App, false).gameObject;
        App.BlockMsg = Make<UIBlockMsg>("BlockMsg", App, false);
        App.BlockMsg.Text = Label("Text", App.BlockMsg);

        // The popup view is an inactive template. App.ShowPopupWindow instantiates copies beside
        // it under App, and each copy turns active in UIPopupWindow.Show.
        var popup = App.PopupWindow = Make<UIPopupWindow>("PopupWindow", App, false);
        popup.Title = Label("Title", popup);
        popup.Content = Label("Content", popup);
        // The text is empty rather than null, so each popup button gets the child label that
        // GetComponentInChild reads just below.
        popup.LButton = MakeButton("LButton", popup, "");
        popup.MButton = MakeButton("MButton", popup, "");
        popup.RButton = MakeButton("RButton", popup, "");
        popup.LText = popup.LButton.GetComponentInChild();
        popup.MText = popup.MButton.GetComponentInChild();
        popup.RText = popup.RButton.GetComponentInChild();

        App.UISplash = Make<UISplash>("Splash", App);
        App.UISplash.RefSplashObj = Make<UISplashElement>("SplashElement", App.UISplash);
        App.UISplash.RefSplashObj.Text = Label("Text", App.UISplash.RefSplashObj);

        // It starts hidden. App.Start activates it in an EU country when the agreement is not yet
        // accepted.
        App.AgreementEU = BuildAgreementEU("AgreementEU", App, false);
        // It also starts hidden. App.Start activates it when the language is Korean and the terms
        // are not accepted, and destroys it otherwise.
        App.AgreementKR = BuildAgreementKR();

        Lobby = Make<LobbyPage>("Lobby", null);
        Lobby.CandyText = Label("Candy", Lobby);
        Lobby.QuestButton = MakeButton("QuestButton", Lobby, "Missions");
        // The badge becomes the button's child 1, after the "Text" label at child 0. The
        // NewbieButton link takes GetChild(1) as the object to hide, so this order matters.
        Make<Image>("Badge", Lobby.QuestButton);
        Lobby.QuestButton.transform.localPosition = new Vector3(-400, 800, 0);
        Lobby.QuestButton.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
        // The quest window is a separate inactive root, and LobbyPage.Start hooks QuestButton to
        // it.
        Lobby.Quest = BuildQuest();
        var banner = Make<UIBannerBackImage>("BannerBack", Lobby);
        banner.BackColor = Make<Image>("BackColor", banner);
        banner.BackImage = Make<Image>("BackImage", banner);
        banner.BackSet = new[]
        {
            new UIBannerBackImage.SpriteColorSet { Sprite = new Sprite { name = "BannerBackA" }, Color = new Color(0.9f, 0.4f, 0.3f) },
            new UIBannerBackImage.SpriteColorSet { Sprite = new Sprite { name = "BannerBackB" }, Color = new Color(0.3f, 0.5f, 0.9f) },
        };

        var options = Make<RectTransform>("Options", null);
        UserID = Make<UIOptionUserID>("UserID", options);
        UserID.gameObject.AddComponent<Text>();
        // The options copy includes the quit alert and stays hidden until the "eu" command.
        // App.AgreementEU is a separate copy without the alert.
        OptionsAgreementEU = BuildAgreementEU("AgreementEU", options, true);

        var shop = Make<RectTransform>("CandyShop", null);
        RefundNotice = Make<UIChangeInfoByCountry>("RefundNotice", shop);
        RefundNotice.InfoText = Label("InfoText", RefundNotice, "Purchases can be refunded under the store's policy.");
        RefundNotice.InfoButton = MakeButton("InfoButton", RefundNotice, "Info");
        // The info button's label is its child 0.
        RefundNotice.InfoBttnText = RefundNotice.InfoButton.GetComponentInChild();

        Tutorial = Make<TutorialElement>("Tutorial", null);
        TutorialLayer = Make<RectTransform>("Layer", Tutorial).transform;
        // MakeButton leaves it active, so it is deactivated after it gets NewbieLaunchDummy.
        var dummy = MakeButton("NewbieLaunchDummy", Tutorial, "Missions");
        dummy.gameObject.AddComponent<NewbieLaunchDummy>();
        dummy.gameObject.SetActive(false);
        // Program's tutorial command finds these two links by field name through reflection, so
        // renaming NewbieButton or NewbieButtonDummy changes the names the command accepts.
        Tutorial.NewbieButton = new TutorialElement.Link { Origin = Lobby.QuestButton, HideObj = Lobby.QuestButton.transform.GetChild(1).gameObject };
        Tutorial.NewbieButtonDummy = new TutorialElement.Link { Origin = Lobby.QuestButton, Dummy = dummy };

        ColorButton = Make<UIApplyColor>("ColorButton", null);
        // The Button and the Image sit on one object, and the same Image serves as both the
        // button's graphic and UIApplyColor's Target.
        var colorButton = ColorButton.gameObject.AddComponent<Button>();
        ColorButton.Target = colorButton.image = ColorButton.gameObject.AddComponent<Image>();
        ColorButton.ApplyColor = new Color(0.2f, 0.8f, 0.2f);
        // A click calls ChangeColor.
        colorButton.onClick.AddListener(ColorButton.ChangeColor);
    }

    /// <summary>
    /// The root is hidden and gets its own Canvas and CanvasScaler. The window, its text and the
    /// Agree, LearnMore and Close buttons are built for both copies.
    /// </summary>
    UIAgreementEU BuildAgreementEU(string name, Component parent, bool withQuitAlert)
    {
        var eu = Make<UIAgreementEU>(name, parent, false);
        eu.gameObject.AddComponent<Canvas>();
        eu.Scaler = eu.gameObject.AddComponent<CanvasScaler>();
        var window = Make<RectTransform>("AgreeWindow", eu);
        eu.AgreeWindowObj = window.gameObject;
        Label("Text", window, "We and our partners use data to personalise ads. Do you agree?");
        eu.Agree = MakeButton("Agree", window, "Agree");
        eu.LearnMore = MakeButton("LearnMore", window, "Learn more");
        eu.Close = MakeButton("Close", window, "Close");
        // Without the quit alert, Disagree and the quit windows and buttons stay unassigned.
        if (!withQuitAlert) return eu;

        eu.Disagree = MakeButton("Disagree", window, "Disagree");
        var alert = Make<RectTransform>("QuitAlertWindow", eu);
        eu.QuitAlertWindowObj = alert.gameObject;
        Label("Text", alert, "Withdraw your consent? The game will stop serving you.");
        eu.QuitLearnMore = MakeButton("QuitLearnMore", alert, "Learn more");
        eu.QuitYes = MakeButton("QuitYes", alert, "Yes");
        eu.QuitNo = MakeButton("QuitNo", alert, "No");
        eu.QuitFinalWindowObj = Make<RectTransform>("QuitFinalWindow", eu).gameObject;
        // Label takes a Component, so the final window's transform is passed.
        Label("Text", eu.QuitFinalWindowObj.transform, "Your consent is withdrawn. Please close the game.");
        return eu;
    }

    UIAgreementKR BuildAgreementKR()
    {
        var kr = Make<UIAgreementKR>("AgreementKR", App, false);
        kr.gameObject.AddComponent<Canvas>();
        kr.Scaler = kr.gameObject.AddComponent<CanvasScaler>();
        var window = Make<RectTransform>("Window", kr);
        kr.WindowObj = window.gameObject;
        kr.CheckToggleA = Make<Toggle>("TermsToggle", window);
        kr.CheckToggleB = Make<Toggle>("PrivacyToggle", window);
        kr.AgreeFinal = MakeButton("AgreeFinal", window, "동의");
        return kr;
    }

    UIQuest BuildQuest()
    {
        // It is an inactive root with no parent, though Lobby.Quest refers to it.
        var quest = Make<UIQuest>("Quest", null, false);
        quest.Background = MakeButton("Background", quest);
        quest.ItemParent = Make<RectTransform>("Items", quest).transform;
        var item = quest.BaseItem = Make<UIQuestItem>("Item", quest);
        item.Title = Label("Title", item);
        item.Descript = Label("Descript", item);
        item.ProcessCount = Label("ProcessCount", item);
        item.ProcessGauge = Make<Slider>("ProcessGauge", item);
        item.GetButton = MakeButton("GetButton", item);
        // GetButton was made without text, so the Reward label is its only child.
        item.Reward = Label("Reward", item.GetButton);
        item.UIFX = Make<RectTransform>("UIFX", item).gameObject;
        item.FinishMask = Make<RectTransform>("FinishMask", item).gameObject;
        return quest;
    }
}

static class ComponentExtensions
{
    /// <summary>
    /// Only child 0 is taken, so the Text label must be the first child, as MakeButton makes it. A
    /// component with no children makes GetChild throw.
    /// </summary>
    public static Text GetComponentInChild(this Component component) => component.transform.GetChild(0).GetComponent<Text>();
}
