/*
 * Drives a consent window. On enable it fades in AgreeWindowObj and, once the fade finishes,
 * pushes a back-key handler onto App.Instance.BackKeyExecute that closes the window. Agreeing sets
 * consent flags in App and PhoneInfo, then calls CloseAgreeWindow, which fades the window out,
 * deactivates this object and pops that handler. When QuitAlertWindowObj is unassigned, Escape and
 * Close quit the application. Otherwise Disagree swaps to a quit-alert window with its own pushed
 * back-key handler, and QuitYes moves on to a final window.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class UIAgreementEU : MonoBehaviour
{
    public Button Agree;
    public Button Disagree;
    public Button Close;
    public Button LearnMore;
    public CanvasScaler Scaler;

    public GameObject AgreeWindowObj;
    public GameObject QuitAlertWindowObj;
    public GameObject QuitFinalWindowObj;
    public Button QuitLearnMore;
    public Button QuitYes;
    public Button QuitNo;

    IDisposable checkBackKey;

    /// <summary>
    /// Only when a CanvasScaler is assigned, applies PhoneInfo.ScreenMatchValue to it and renders
    /// the Canvas on this object through the app's main camera.
    /// </summary>
    private void Awake()
    {
        if (null != Scaler)
        {
            Scaler.matchWidthOrHeight = PhoneInfo.ScreenMatchValue;
            Canvas canvas = GetComponent<Canvas>();
            canvas.worldCamera = App.Instance.MainCamera;
        }
    }

    void Start()
    {
        Agree.onClick.AddListener(() =>
        {
            App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
            App.Instance.IsAgreedEU = true;
            PhoneInfo.IsEUAgreementAccepted = true;
            
            CloseAgreeWindow();
        });

        LearnMore.onClick.AddListener(() => {
            
            SendToLearnMore();
        });

        // Without a quit-alert window the simpler layout applies: Escape invokes Close, and Close
        // quits the application.
        if (null == QuitAlertWindowObj)
        {
            // Checks for Escape every frame until OnDisable disposes the subscription.
            checkBackKey = this.UpdateAsObservable()
                .Where(x => Input.GetKeyDown(KeyCode.Escape))
                .Subscribe(_ =>
                {
                    Close.onClick.Invoke();
                });
            
            Close.onClick.AddListener(() =>
            {
                Application.Quit();
            });
        }
        else
        {
            // Fades out the agreement window, then fades in the quit alert. Once the alert is
            // shown, pushes a handler that fades the alert out, deactivates this object and pops
            // itself off BackKeyExecute.
            Disagree.onClick.AddListener(() =>
            {
                App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_TurnOff");
                App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");

                App.Instance.FadeOutWindow(AgreeWindowObj, 24f, isCreateBackkey: true)
                    .Subscribe(_ => {
                    
                        App.Instance.FadeInWindow(QuitAlertWindowObj, 16f, isCreateBackkey: true)
                        .Subscribe(q => {
                            App.Instance.BackKeyExecute.Push(() =>
                            {
                                App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");

                                App.Instance.FadeOutWindow(QuitAlertWindowObj, 24f, isCreateBackkey:true)
                                .Subscribe(x =>
                                {
                                    gameObject.SetActive(false);
                                });

                                App.Instance.BackKeyExecute.Pop();
                            });
                        });
                });
            });

            Close.onClick.AddListener(() =>
            {
                CloseAgreeWindow();
            });

            QuitLearnMore.onClick.AddListener(() =>
            {
                SendToLearnMore();
            });

            // Pops the quit-alert handler pushed by Disagree and runs it, so No behaves like the
            // back key on that window; this relies on that handler being on top of the stack.
            QuitNo.onClick.AddListener(() =>
            {
                var removeExecute = App.Instance.BackKeyExecute.Pop();
                removeExecute();
            });

            // Raises RequestWaitBackkey and clears the stored consent before swapping the alert
            // for the final window.
            QuitYes.onClick.AddListener(() =>
            {
                App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
                App.Instance.RequestWaitBackkey += 1;

                PhoneInfo.IsEUAgreementAccepted = false;

                App.Instance.FadeOutWindow(QuitAlertWindowObj, 24f, isCreateBackkey: true)
                    .Subscribe(_ => {

                        App.Instance.FadeInWindow(QuitFinalWindowObj, 16f, isCreateBackkey: true).Subscribe();
                });
            });
        }
    }

	/// <summary>
	/// Opens the iOS info page on iPhone players and the other page on every other platform.
	/// </summary>
	void SendToLearnMore()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("http://gdprinfo.example:33364/GdprServer/iosdesc.html");
        }
        else
        {
            Application.OpenURL("http://gdprinfo.example:33364/GdprServer/aosdesc.html");
        }
	}

    /// <summary>
    /// useBackKey is true only when the handler pushed in OnEnable makes the call. Button callers
    /// pass false, and then this method pops the top of BackKeyExecute itself, which keeps pushes
    /// and pops paired.
    /// </summary>
    void CloseAgreeWindow(bool useBackKey = false)
    {
        App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");

        App.Instance.FadeOutWindow(AgreeWindowObj, 24f, isCreateBackkey: true)
            .Subscribe(_ => {

                gameObject.SetActive(false);
            });

        if (!useBackKey)
        {
            App.Instance.BackKeyExecute.Pop();
        }
    }

    /// <summary>
    /// RequestWaitBackkey stays raised while the window fades in and is lowered once the fade
    /// completes. The close handler is pushed only at that point, so it exists only once the window
    /// is fully shown.
    /// </summary>
    private void OnEnable()
    {
        App.Instance.RequestWaitBackkey += 1;
        App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");

        App.Instance.FadeInWindow(AgreeWindowObj, 16f, isCreateBackkey: true)
            .Subscribe(_ => {
                App.Instance.RequestWaitBackkey -= 1;

                App.Instance.BackKeyExecute.Push(() =>
                {
                    CloseAgreeWindow(true);
                });
            });

        // Hides both quit windows each time the agreement reopens, so the flow always restarts
        // from the agreement window.
        if (null != QuitAlertWindowObj)
        {
            QuitAlertWindowObj.SetActive(false);
            QuitFinalWindowObj.SetActive(false);
        }
    }

    /// <summary>
    /// Disposes the Escape subscription, which exists only in the no-alert layout, and hides every
    /// sub-window before the next OnEnable.
    /// </summary>
    private void OnDisable()
    {
        if (checkBackKey != null)
        {
            checkBackKey.Dispose();
        }

        AgreeWindowObj.SetActive(false);

        if (null != QuitAlertWindowObj)
        {
            QuitAlertWindowObj.SetActive(false);
            QuitFinalWindowObj.SetActive(false);
        }
    }
}
