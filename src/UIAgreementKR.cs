/*
 * Shows a two-checkbox consent window whose final button is usable only while both toggles are on.
 * Pressing the button records acceptance in App and PhoneInfo and destroys the object. Escape
 * hides the window behind the app's exit prompt, and that prompt's callback shows the window
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAgreementKR : MonoBehaviour
{
    public Button AgreeFinal;
    public Toggle CheckToggleA;
    public Toggle CheckToggleB;
    public CanvasScaler Scaler;

    public GameObject WindowObj;

    private void Awake()
    {
        Scaler.matchWidthOrHeight = PhoneInfo.ScreenMatchValue;
        Canvas canvas = GetComponent<Canvas>();
        canvas.worldCamera = App.Instance.MainCamera;
    }

    void Start()
    {
        App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");

        // Disabling the Button component does not apply its transition tint, so the disabled color
        // is set on the image by hand.
        AgreeFinal.enabled = false;

        AgreeFinal.image.color = AgreeFinal.colors.disabledColor;

        AgreeFinal.onClick.AddListener(() =>
        {
            App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
            App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");

            AgreeFinal.enabled = false;

            App.Instance.IsAgreedKR = true;
            PhoneInfo.IsKRAgreementAccepted = true;
            
            gameObject.SetActive(false);

            Destroy(gameObject);
        });
    }

    void Update()
    {
        // Enables the button only on the change to both toggles being on, and disables it whenever
        // either toggle is off, so the color is rewritten once per change rather than every frame.
        if(!AgreeFinal.enabled && CheckToggleA.isOn && CheckToggleB.isOn)
        {
            AgreeFinal.enabled = true;
            AgreeFinal.image.color = AgreeFinal.colors.normalColor;
        }
        else if(!CheckToggleA.isOn || !CheckToggleB.isOn)
        {
            if(AgreeFinal.enabled)
            {
                AgreeFinal.enabled = false;
                AgreeFinal.image.color = AgreeFinal.colors.disabledColor;
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // A visible window is hidden while the exit prompt is open. If the window is already
            // hidden, the top BackKeyExecute handler is popped and run instead.
            if (WindowObj.activeSelf)
            {
                WindowObj.SetActive(false);

                App.Instance.ShowGameExitWindow(() => {
                    WindowObj.SetActive(true);
                }, false);
            }
            else
            {
                App.Instance.BackKeyExecute.Pop()();
            }
        }
    }   
}
