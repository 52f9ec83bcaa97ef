/*
 * Localizes a notice by system language. The constructor builds the InfoSet list, and Start copies
 * the first entry matching Application.systemLanguage into the texts and the button. With no
 * match, the UI keeps its existing content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIChangeInfoByCountry : MonoBehaviour
{
    public Text InfoText;
    public Text InfoBttnText;
    public Button InfoButton;

    public class InfoSet
    {
        public SystemLanguage Lang;
        public string Text;
        public string BttnText;
        public Action BttnAction;
    }

    public List<InfoSet> SetList;

    /// <summary>
    /// Only a Korean entry is defined, so on any other system language Start changes nothing.
    /// </summary>
    public UIChangeInfoByCountry()
    {
        var krSet = new InfoSet() {
            Lang = SystemLanguage.Korean,
            Text = "구매 후 7일이 경과되었거나 우편함에서 상품 수령,\n혹은 사용 시 청약철회가 불가능한 상품입니다.",
            BttnText = "상세정보",
            BttnAction = () => {
                Application.OpenURL("http://www.refund.example/refundkr.html");
            }
        };

        SetList = new List<InfoSet> { krSet };
    }

    void Start()
    {
        var sysLang = Application.systemLanguage;
        for (int i = 0; i < SetList.Count; ++i)
        {
            if(SetList[i].Lang == sysLang)
            {
                InfoText.text = SetList[i].Text;
                InfoBttnText.text = SetList[i].BttnText;
                // The lambda captures the loop variable i. The break right after the registration
                // keeps i at the matched index, so the listener runs that entry's action.
                InfoButton.onClick.AddListener(() => {
                    SetList[i].BttnAction();
                });
                break;
            }
        }
    }
}
