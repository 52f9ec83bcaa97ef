/*
 * Builds the support popup that checks through a VelrovoDoorResponse component for a candy reward
 * and shows the outcome. Confirming while a network is available creates a GameObject carrying
 * that component. Its three callbacks each open a result popup, and a reward leads to a second
 * popup once the candy has been granted. Every popup raises App.BlockerNoIndicator when built, and
 * its left button lowers it.
 */
using UnityEngine;

public class UIOptionSupportPopup
{
    private App App;

    public UIOptionSupportPopup ()
    {
        App = App.Instance;
    }

    public UIWindowInfo GetPopupSupport()
    {
        App.BlockerNoIndicator.SetActive(true);
        UIWindowInfo supportWindow = new UIWindowInfo()
        {
            Title = App.Lang.Word(90100007),
            Content = App.Lang.Word(90100008)

        };
        supportWindow.UseMargin = false;

        supportWindow.MBActive = false;

        supportWindow.LBActive = true;
        supportWindow.LBttnText = App.Lang.Word(90002);
        supportWindow.LBttnAction = () =>
        {
            App.BlockerNoIndicator.SetActive(false);
        };

        supportWindow.RBActive = true;
        supportWindow.RBttnText = App.Lang.Word(90100002);
        supportWindow.RBttnAction = () =>
        {

            // Without a network only a splash message is shown and the blocker is lowered; no
            // check object is created.
            if (PhoneInfo.IsEnableNetwork)
            {
                onSendVelrovoRewardCheck();
            }
            else
            {
                App.UISplash.ShowSplash(App.Lang.Word(90000031));
                App.BlockerNoIndicator.SetActive(false);
            }
        };

        supportWindow.WidthSize = 155;
        supportWindow.HeightSize = 120;

        supportWindow.BackAction = () =>
        {
            supportWindow.LBttnAction();
        };
        return supportWindow;
    }

    /// <summary>
    /// Raises App.Blocker, attaches VelrovoDoorResponse to a new GameObject and wires its
    /// callbacks. The "not yet" and error responses share one popup. Nothing in this method lowers
    /// App.Blocker or destroys the GameObject.
    /// </summary>
    void onSendVelrovoRewardCheck()
    {
        App.Blocker.SetActive(true);
        GameObject go = new GameObject("Wait For Velrovo Door Response");
        VelrovoDoorResponse obj = go.AddComponent<VelrovoDoorResponse>();
        obj.OnResponseReward = (rewardNum) =>
        {
            App.ShowPopupWindow(GetProductRewardPopup(rewardNum));
        };
        obj.OnResponseNotYet = () =>
        {
            App.ShowPopupWindow(GetNoResponsePopup());
        };
        obj.OnResponseError = () =>
        {
            App.ShowPopupWindow(GetNoResponsePopup());
        };
    }

    UIWindowInfo GetProductRewardPopup(int rewardNum)
    {
        App.BlockerNoIndicator.SetActive(true);
        UIWindowInfo rewardWindow = new UIWindowInfo()
        {
            Title = App.Lang.Word(90100003),
            Content = App.Lang.Word(90100006)

        };
        rewardWindow.UseMargin = false;

        rewardWindow.MBActive = false;

        rewardWindow.RBActive = false;

        rewardWindow.LBActive = true;
        rewardWindow.LBttnText = App.Lang.Word(90004);
        // The candy is granted and saved only when the player presses this button or the back key.
        // A popup reporting the amount follows.
        rewardWindow.LBttnAction = () =>
        {
            App.ForceInsertCandy(rewardNum);
            App.UserProperty.SaveAllData(false);
            App.BlockerNoIndicator.SetActive(false);
            // 사탕 지급 했다는 팝업이 떠야 한다.
            App.ShowPopupWindow(GetCandyPaybackPopup(rewardNum));
        };

        rewardWindow.WidthSize = 155;
        rewardWindow.HeightSize = 80;

        rewardWindow.BackAction = () =>
        {
            rewardWindow.LBttnAction();
        };

        return rewardWindow;
    }

    UIWindowInfo GetCandyPaybackPopup(int rewardNum)
    {
        App.BlockerNoIndicator.SetActive(true);
        UIWindowInfo rewardWindow = new UIWindowInfo()
        {
            Title = App.Lang.Word(90012),
            Content = string.Format(App.Lang.Word(1000001), rewardNum)

        };
        rewardWindow.UseMargin = false;

        rewardWindow.MBActive = false;

        rewardWindow.RBActive = false;

        rewardWindow.LBActive = true;
        rewardWindow.LBttnText = App.Lang.Word(90004);
        rewardWindow.LBttnAction = () =>
        {
            App.BlockerNoIndicator.SetActive(false);
        };

        rewardWindow.WidthSize = 155;
        rewardWindow.HeightSize = 80;

        rewardWindow.BackAction = () =>
        {
            rewardWindow.LBttnAction();
        };

        return rewardWindow;
    }

    UIWindowInfo GetNoResponsePopup()
    {
        App.BlockerNoIndicator.SetActive(true);
        UIWindowInfo noResponseWindow = new UIWindowInfo()
        {
            Title = App.Lang.Word(90100004),
            Content = App.Lang.Word(90100005)

        };
        noResponseWindow.UseMargin = false;

        noResponseWindow.MBActive = false;

        noResponseWindow.RBActive = false;

        noResponseWindow.LBActive = true;
        noResponseWindow.LBttnText = App.Lang.Word(90004);
        noResponseWindow.LBttnAction = () =>
        {
            App.BlockerNoIndicator.SetActive(false);
        };

        noResponseWindow.WidthSize = 155;
        noResponseWindow.HeightSize = 80;

        noResponseWindow.BackAction = () =>
        {
            noResponseWindow.LBttnAction();
        };

        return noResponseWindow;
    }
}
