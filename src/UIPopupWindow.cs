/*
 * Fills a popup copy from a UIWindowInfo and shows it: title, content, size, then each of the
 * three buttons. Hidden buttons still get their text and click handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup view that App.ShowPopupWindow copies for each popup.
/// </summary>
public class UIPopupWindow : MonoBehaviour
{
    public Text Title;
    public Text Content;
    public Button LButton;
    public Button MButton;
    public Button RButton;
    public Text LText;
    public Text MText;
    public Text RText;

    public void Show(UIWindowInfo info, Action close)
    {
        Title.text = info.Title;
        Content.text = info.Content;
        GetComponent<RectTransform>().sizeDelta = new Vector2(info.WidthSize, info.HeightSize);

        SetButton(LButton, LText, info.LBActive, info.LBttnText, info.LBttnAction, close);
        SetButton(MButton, MText, info.MBActive, info.MBttnText, info.MBttnAction, close);
        SetButton(RButton, RText, info.RBActive, info.RBttnText, info.RBttnAction, close);

        gameObject.SetActive(true);
    }

    void SetButton(Button button, Text label, bool active, string text, Action action, Action close)
    {
        button.gameObject.SetActive(active);
        label.text = text;
        // Close runs first and drops this popup's back-key entry; then comes the action, which may
        // be null.
        button.onClick.AddListener(() =>
        {
            close();
            action?.Invoke();
        });
    }
}
