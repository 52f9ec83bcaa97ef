using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

/// <summary>
/// The game's root: it holds the shared views (camera, blockers, popups, messages, toasts) and
/// services, starts the game, and runs the back key through the BackKeyExecute stack.
/// </summary>
public class App : MonoBehaviour
{
    public static App Instance;

    public Camera MainCamera;
    public GameObject Blocker;
    public GameObject BlockerNoIndicator;
    public UISplash UISplash;
    public UIBlockMsg BlockMsg;
    public UIPopupWindow PopupWindow;
    public UIAgreementEU AgreementEU;
    public UIAgreementKR AgreementKR;

    public SoundMgr Sound;
    public LangMgr Lang;
    public OnceEvent<eLang> OnChangeLang = new OnceEvent<eLang>();
    public GameServiceMgr GameServiceMgr = new GameServiceMgr();
    public CloudSaveMgr CloudSaveMgr = new CloudSaveMgr();
    public ADs ADs = new ADs();
    public UserProperty UserProperty;

    public bool IsAgreedEU;
    public bool IsAgreedKR;
    public bool IsZombieTouchEnabled { get; private set; } = true;

    /// <summary>
    /// The back key pops and runs the top action, unless RequestWaitBackkey is above 0.
    /// </summary>
    public Stack<Action> BackKeyExecute = new Stack<Action>();
    public int RequestWaitBackkey;

    public Dictionary<eLang, string> LanguageWord = new Dictionary<eLang, string>()
    {
        { eLang.KR, "한국어" }, { eLang.EN, "English" }, { eLang.JP, "日本語" }, { eLang.ZhHant, "繁體中文" },
        { eLang.ZhHans, "简体中文" }, { eLang.DE, "Deutsch" }, { eLang.FR, "Français" }, { eLang.ES, "Español" },
        { eLang.RU, "Русский" }, { eLang.TH, "ไทย" }, { eLang.HI, "हिन्दी" },
    };

    NativeInfo nativeInfo;
    public NativeInfo GetNativeInfo
    {
        get { return nativeInfo ?? (nativeInfo = new NativeInfo()); }
    }

    void Awake()
    {
        Instance = this;
        Sound = new SoundMgr(gameObject.AddComponent<AudioSource>());
        Lang = new LangMgr(OnChangeLang);
    }

    void Start()
    {
        PhoneInfo.InitializeScreenInfo(MainCamera);
        Lang.Current = PhoneInfo.Language;
        UserProperty = UserProperty.Load();

        IsAgreedEU = PhoneInfo.IsEUAgreementAccepted;
        IsAgreedKR = PhoneInfo.IsKRAgreementAccepted;

        if (PhoneInfo.IsEUCountry() && !IsAgreedEU)
        {
            AgreementEU.gameObject.SetActive(true);
        }

        if (PhoneInfo.Language == eLang.KR && !IsAgreedKR)
        {
            AgreementKR.gameObject.SetActive(true);
        }
        else
        {
            Destroy(AgreementKR.gameObject);
        }
    }

    void Update()
    {
        // The Korean terms read the back key themselves while they stand.
        bool termsOwnBackKey = AgreementKR != null && AgreementKR.gameObject.activeInHierarchy;

        if (Input.GetKeyDown(KeyCode.Escape) && RequestWaitBackkey <= 0 && !termsOwnBackKey && BackKeyExecute.Count > 0)
        {
            BackKeyExecute.Pop()();
        }
    }

    public IObservable<Unit> FadeInWindow(GameObject window, float speed, bool isCreateBackkey = false)
    {
        return Fade(window, speed, 1f);
    }

    public IObservable<Unit> FadeOutWindow(GameObject window, float speed, bool isCreateBackkey = false)
    {
        return Fade(window, speed, 0f);
    }

    /// <summary>
    /// Moves the window's alpha toward the target by speed per second, hides it at 0, and emits
    /// once when done.
    /// </summary>
    IObservable<Unit> Fade(GameObject window, float speed, float target)
    {
        var done = new AsyncSubject<Unit>();
        var group = window.GetComponent<CanvasGroup>() ?? window.AddComponent<CanvasGroup>();
        if (target > 0f)
        {
            group.alpha = 0f;
            window.SetActive(true);
        }
        StartCoroutine(Fading(window, group, speed, target, done));
        return done;
    }

    IEnumerator Fading(GameObject window, CanvasGroup group, float speed, float target, AsyncSubject<Unit> done)
    {
        while (group.alpha != target)
        {
            yield return null;
            float step = speed * Time.deltaTime;
            group.alpha = target > group.alpha ? Math.Min(target, group.alpha + step) : Math.Max(target, group.alpha - step);
        }

        if (target == 0f)
        {
            window.SetActive(false);
        }
        done.OnNext(Unit.Default);
        done.OnCompleted();
    }

    /// <summary>
    /// Shows a copy of the popup view for the info. A button closes it and runs its action; the
    /// back key runs BackAction and then closes it.
    /// </summary>
    public void ShowPopupWindow(UIWindowInfo info)
    {
        var popup = Instantiate(PopupWindow);
        popup.transform.SetParent(PopupWindow.transform.parent);

        Action back = null;
        back = () =>
        {
            info.BackAction?.Invoke();
            Destroy(popup.gameObject);
        };
        BackKeyExecute.Push(back);

        popup.Show(info, () =>
        {
            BackKeyExecute = new Stack<Action>(BackKeyExecute.Where(action => action != back).Reverse());
            Destroy(popup.gameObject);
        });
    }

    public void ShowOneButtonPopup(string title, string content, string buttonText, Action action, bool useMargin, int height)
    {
        ShowPopupWindow(new UIWindowInfo()
        {
            Title = title,
            Content = content,
            UseMargin = useMargin,
            MBActive = true,
            MBttnText = buttonText,
            MBttnAction = action,
            WidthSize = 155,
            HeightSize = height,
            BackAction = action,
        });
    }

    /// <summary>
    /// Asks whether to quit: confirming quits, cancelling (or the back key) runs onCancel.
    /// </summary>
    public void ShowGameExitWindow(Action onCancel, bool useMargin)
    {
        ShowPopupWindow(new UIWindowInfo()
        {
            Title = Lang.Word(90000003),
            UseMargin = useMargin,
            LBActive = true,
            LBttnText = Lang.Word(90002),
            LBttnAction = onCancel,
            RBActive = true,
            RBttnText = Lang.Word(90000),
            RBttnAction = Application.Quit,
            WidthSize = 155,
            HeightSize = 120,
            BackAction = onCancel,
        });
    }

    public void ForceInsertCandy(int candy)
    {
        UserProperty.Candy += candy;
    }

    public void SetZombieDisableTouch()
    {
        IsZombieTouchEnabled = false;
    }

    public void SetZombieEnableTouch()
    {
        IsZombieTouchEnabled = true;
    }
}
