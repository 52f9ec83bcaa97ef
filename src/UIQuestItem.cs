/*
 * Row view for one quest in the UIQuest list. SetQuestID fills the title, the optional description
 * and the reward text for ids 901–910 from localized strings. It runs again on a language change
 * through an App.OnChangeLang subscription, which is cancelled in OnDestroy. SetButtonEnable and
 * SetButtonDisable switch the claim button, its colour, the finish mask and the effect object
 * together.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UIQuestItem : MonoBehaviour
{
    public Text Title;
    public Text Descript;
    public Text ProcessCount;
    public Slider ProcessGauge;
    public Button GetButton;
    public Text Reward;

    public GameObject UIFX;
    public GameObject FinishMask;

    public int QuestID { get; set; }

    /// <summary>
    /// Starts as an empty delegate so OnDestroy can call it even if SetQuestID never ran.
    /// </summary>
    System.Action changeLangCancel = delegate { };

    public void SetQuestID(int id)
    {
        QuestID = id;
        App app = App.Instance;

        // Hidden first so that ids without a description do not keep text from an earlier call.
        Descript.gameObject.SetActive(false);
        // Every quest shows 300 except 910, which overrides it with 500, the same amounts UIQuest
        // pays.
        Reward.text = "300";
        //901 : 신규 토끼 좀비 4마리 합성
        if (id == 901)
        {
            Title.text = string.Format(app.Lang.Word(98000111), app.Lang.Word(102), 4);
        }
        //902 : 신규 토끼 좀비가 25레벨 달성
        else if (id == 902)
        {
            Title.text = string.Format(app.Lang.Word(98000121), app.Lang.Word(102), 25);
            Descript.text = app.Lang.Word(98000122);
            Descript.gameObject.SetActive(true);
        }
        //903 : 25스테이지 클리어
        else if (id == 903)
        {
            Title.text = string.Format(app.Lang.Word(98000131), 25);
        }
        //904 : 좀비 수용 한계량 증가 업그레이드 레벨 7레벨 달성
        else if (id == 904)
        {
            Title.text = string.Format(app.Lang.Word(98000141), 7);
            Descript.text = app.Lang.Word(98000142);
            Descript.gameObject.SetActive(true);
        }
        //905 : 신규 악어 좀비 5마리 합성
        else if (id == 905)
        {
            Title.text = string.Format(app.Lang.Word(98000111), app.Lang.Word(103), 5);
        }
        //906 : 40스테이지 클리어
        else if (id == 906)
        {
            Title.text = string.Format(app.Lang.Word(98000131), 40);
        }
        //907 : 신규 악어 좀비가 50레벨 달성
        else if (id == 907)
        {
            Title.text = string.Format(app.Lang.Word(98000121), app.Lang.Word(103), 50);
            Descript.text = app.Lang.Word(98000122);
            Descript.gameObject.SetActive(true);
        }
        //908 : 케주 20.000개 보유 
        else if (id == 908)
        {
            Title.text = string.Format(app.Lang.Word(98000151), 20000);
        }
        //909 : 하나의 특성 좀비에게 적용
        else if (id == 909)
        {
            Title.text = app.Lang.Word(98000161);
            Descript.text = app.Lang.Word(98000162);
            Descript.gameObject.SetActive(true);
        }
        //910 : 51스테이지 클리어
        else if (id == 910)
        {
            Title.text = string.Format(app.Lang.Word(98000131), 51);
            Reward.text = "500";
        }

        // Running SetQuestID again on a language change refreshes the texts and stores a new
        // cancel delegate for OnDestroy.
        changeLangCancel = app.OnChangeLang.SubscribeOnce(lang =>
        {
            SetQuestID(id);
        });
    }

    public void SetButtonEnable()
    {
        GetButton.enabled = true;
        GetButton.image.color = GetButton.colors.normalColor;
        // FinishMask and UIFX are shown only while the reward can be claimed.
        FinishMask.SetActive(true);
        UIFX.SetActive(true);
    }
    public void SetButtonDisable()
    {
        GetButton.enabled = false;
        GetButton.image.color = GetButton.colors.disabledColor;
        FinishMask.SetActive(false);
        UIFX.SetActive(false);
    }

    void OnDestroy()
    {
        changeLangCancel();
    }
}
