/*
 * Builds the confirmation popups for copying the player's saved data to and from cloud storage,
 * and runs the transfer once the player agrees. Each getter returns a UIWindowInfo for
 * App.ShowPopupWindow. The right button of each step opens the next step, so an upload passes two
 * confirmations and a download passes three before the transfer starts. Every confirmation raises
 * App.BlockerNoIndicator when built, and either of its buttons lowers it. The transfers raise
 * App.Blocker and then watch for their result from a per-frame UniRx subscription on a temporary
 * GameObject, which destroys itself once it has acted.
 */
using UnityEngine;
using System;
using System.Text;
using UniRx.Triggers;
using UniRx;
using VoxelBusters.NativePlugins;

public class UIOptionCloudPopup
{
    /// <summary>
    /// Singleton captured once at construction; every popup builder and both transfers go through
    /// it.
    /// </summary>
    private App App;
    
    public UIOptionCloudPopup()
    {
        App = App.Instance;
    }
    /// <summary>
    /// Returns true when the device's PhoneInfo.UserID equals the UserID stored in UserProperty.
    /// The comparison is ordinal, and two nulls count as equal. On a mismatch it shows the no-match
    /// popup itself before returning false, so callers only have to stop on false.
    /// </summary>
    public bool CheckSameGameID()
    {
        string strGameID = PhoneInfo.UserID;
        string strUserID = App.UserProperty.UserID;

        bool isSameGameID = string.Equals(strGameID, strUserID);
        if (isSameGameID)
        {
            return true;
        }
        else
        {
            App.ShowPopupWindow(GetPopupNoMatchID());
            return false;
        }

    }

    /// <summary>
    /// Raises App.Blocker, which nothing in this method lowers, so the game stays blocked behind
    /// this popup. The popup has a button only on Android, and that button quits the app.
    /// </summary>
    public UIWindowInfo GetPopupNoMatchID()
    {
        App.Blocker.SetActive(true);
        UIWindowInfo errorWindow = new UIWindowInfo()
        {
            Title = App.Lang.Word(90090040),
            Content = App.Lang.Word(90090041)
        };
        errorWindow.UseMargin = false;
        
        errorWindow.MBActive = false;
        errorWindow.RBActive = false;

        if (Application.platform == RuntimePlatform.Android)
        {
            errorWindow.LBActive = true;
            errorWindow.LBttnText = App.Lang.Word(90000003);
            errorWindow.LBttnAction = () =>
            {
                Application.Quit();
            };
        }
        else
        {
            errorWindow.LBActive = false;
        }
        
        errorWindow.WidthSize = 155;
        errorWindow.HeightSize = 120;
        // The back key runs the same action as the left button.
        errorWindow.BackAction = () =>
        {
            errorWindow.LBttnAction();
        };
        return errorWindow;
    }
    /// <summary>
    /// First upload step. The left button only cancels by dropping the blocker, and the right one
    /// opens the second confirmation. The blocker is dropped before the next popup is built, and
    /// the next builder raises it again at once.
    /// </summary>
    public UIWindowInfo GetPopupFirstCloudUpload()
    {
        App.BlockerNoIndicator.SetActive(true);
        UIWindowInfo confirmWindow = new UIWindowInfo()
        {
            Title = App.Lang.Word(90090000),
            Content = App.Lang.Word(90090001)

        };
        confirmWindow.UseMargin = false;

        confirmWindow.MBActive = false;

        confirmWindow.LBActive = true;
        confirmWindow.LBttnText = App.Lang.Word(90002);
        confirmWindow.LBttnAction = () =>
        {
            App.BlockerNoIndicator.SetActive(false);
        };

        confirmWindow.RBActive = true;
        confirmWindow.RBttnText = App.Lang.Word(90090002);
        confirmWindow.RBttnAction = () =>
        {
            App.BlockerNoIndicator.SetActive(false);
            App.ShowPopupWindow(GetPopupSecondCloudUpload());
        };

        confirmWindow.WidthSize = 155;
        confirmWindow.HeightSize = 120;

        // As in every confirmation here, the back key acts as the left (cancel) button.
        confirmWindow.BackAction = () =>
        {
            confirmWindow.LBttnAction();
        };

        return confirmWindow;
    }
    /// <summary>
    /// Second and last upload confirmation; its right button starts the upload itself.
    /// </summary>
    UIWindowInfo GetPopupSecondCloudUpload()
    {
        App.BlockerNoIndicator.SetActive(true);
        UIWindowInfo confirmWindow = new UIWindowInfo()
        {
            Title = App.Lang.Word(90090030),
            Content = App.Lang.Word(90090031)

        };
        confirmWindow.UseMargin = false;

        confirmWindow.MBActive = false;

        confirmWindow.LBActive = true;
        confirmWindow.LBttnText = App.Lang.Word(90002);
        confirmWindow.LBttnAction = () =>
        {
            App.BlockerNoIndicator.SetActive(false);
        };

        confirmWindow.RBActive = true;
        confirmWindow.RBttnText = App.Lang.Word(90090032);
        confirmWindow.RBttnAction = () =>
        {
            App.BlockerNoIndicator.SetActive(false);
            uploadToCloudUserProperty();
        };

        confirmWindow.WidthSize = 155;
        confirmWindow.HeightSize = 120;

        confirmWindow.BackAction = () =>
        {
            confirmWindow.LBttnAction();
        };

        return confirmWindow;
    }


    /// <summary>
    /// Start of the download chain: First, Second and Third each open the next one from their right
    /// button, and only the third starts downloadToCloudUserProperty.
    /// </summary>
    public UIWindowInfo GetPopupFirstCloudDownload()
    {
        App.BlockerNoIndicator.SetActive(true);
        UIWindowInfo confirmWindow = new UIWindowInfo()
        {
            Title = App.Lang.Word(90091000),
            Content = App.Lang.Word(90091001)

        };
        confirmWindow.UseMargin = false;

        confirmWindow.MBActive = false;

        confirmWindow.LBActive = true;
        confirmWindow.LBttnText = App.Lang.Word(90002);
        confirmWindow.LBttnAction = () =>
        {
            App.BlockerNoIndicator.SetActive(false);
        };

        confirmWindow.RBActive = true;
        confirmWindow.RBttnText = App.Lang.Word(90090002);
        confirmWindow.RBttnAction = () =>
        {
            App.BlockerNoIndicator.SetActive(false);
            App.ShowPopupWindow(GetPopupSecondCloudDownload());

        };

        confirmWindow.WidthSize = 155;
        confirmWindow.HeightSize = 120;

        confirmWindow.BackAction = () =>
        {
            confirmWindow.LBttnAction();
        };

        return confirmWindow;
    }


    UIWindowInfo GetPopupSecondCloudDownload()
    {
        App.BlockerNoIndicator.SetActive(true);
        UIWindowInfo confirmWindow = new UIWindowInfo()
        {
            Title = App.Lang.Word(90091002),
            Content = App.Lang.Word(90091003)

        };
        confirmWindow.UseMargin = false;

        confirmWindow.MBActive = false;

        confirmWindow.LBActive = true;
        confirmWindow.LBttnText = App.Lang.Word(90002);
        confirmWindow.LBttnAction = () =>
        {
            App.BlockerNoIndicator.SetActive(false);
        };

        confirmWindow.RBActive = true;
        confirmWindow.RBttnText = App.Lang.Word(90091004);
        confirmWindow.RBttnAction = () =>
        {
            App.BlockerNoIndicator.SetActive(false);
            App.ShowPopupWindow(GetPopupThirdCloudDownload());
        };

        confirmWindow.WidthSize = 155;
        confirmWindow.HeightSize = 120;

        confirmWindow.BackAction = () =>
        {
            confirmWindow.LBttnAction();
        };

        return confirmWindow;
    }

    UIWindowInfo GetPopupThirdCloudDownload()
    {
        App.BlockerNoIndicator.SetActive(true);
        UIWindowInfo confirmWindow = new UIWindowInfo()
        {
            Title = App.Lang.Word(90091005),
            Content = App.Lang.Word(90091006)

        };
        confirmWindow.UseMargin = false;

        confirmWindow.MBActive = false;

        confirmWindow.LBActive = true;
        confirmWindow.LBttnText = App.Lang.Word(90002);
        confirmWindow.LBttnAction = () =>
        {
            App.BlockerNoIndicator.SetActive(false);
        };

        confirmWindow.RBActive = true;
        confirmWindow.RBttnText = App.Lang.Word(90091007);
        confirmWindow.RBttnAction = () =>
        {
            App.BlockerNoIndicator.SetActive(false);
            downloadToCloudUserProperty();
        };

        confirmWindow.WidthSize = 155;
        confirmWindow.HeightSize = 120;

        confirmWindow.BackAction = () =>
        {
            confirmWindow.LBttnAction();
        };

        return confirmWindow;
    }

    /// <summary>
    /// Saves locally, takes the cloud payload string from UserProperty and pushes it through
    /// CloudSaveMgr. The callbacks are registered before SynchroniseManually so that its result
    /// reaches them. Both callbacks set isFinished, which the polling object below reads.
    /// </summary>
    void uploadToCloudUserProperty()
    {
        App.Blocker.SetActive(true);

        App.UserProperty.SaveAllData(false);
        string strSave = App.UserProperty.GetSaveDataForCloud();
        bool isFinished = false;
        // 클라우드로 데이터 전송 
        App.CloudSaveMgr.SetSynchroniseCallback(
            ( (bool isSuccess) => // success
            {
                isFinished = true;
                // On success the only button of the result popup quits the app. RequestWaitBackkey
                // is incremented and BlockerNoIndicator is raised while that popup is up.
                if (isSuccess)
                {
                    App.ShowOneButtonPopup(App.Lang.Word(90090010), App.Lang.Word(90090011), App.Lang.Word(90000), () =>
                    {
                        Application.Quit();
                    }, false, 120);

                    App.RequestWaitBackkey++;
                    App.BlockerNoIndicator.SetActive(true);
                }
                else // No Success
                {
                    // A reported failure only shows an error popup whose button does nothing more.
                    App.ShowOneButtonPopup(App.Lang.Word(90090020), App.Lang.Word(90090021), App.Lang.Word(90000), () =>
                    {
                        
                    }, false, 120);
                }
            } ),
            ( (eCloudDataStoreValueChangeReason errorCode, string msg) => // fail
            {
                isFinished = true;
                // Insufficient storage and quota violation each get their own message; every other
                // reason shares one text.
                if (errorCode == eCloudDataStoreValueChangeReason.INSUFFICIENT_STORAGE)
                {
                    App.ShowOneButtonPopup(App.Lang.Word(90090020), App.Lang.Word(90090023), App.Lang.Word(90000), () =>
                    {
                       
                    }, false, 120);

                }
                else if (errorCode == eCloudDataStoreValueChangeReason.QUOTA_VIOLATION)
                {
                    App.ShowOneButtonPopup(App.Lang.Word(90090020), App.Lang.Word(90090024), App.Lang.Word(90000), () =>
                    {
                       
                    }, false, 120);
                }
                else
                {
                    App.ShowOneButtonPopup(App.Lang.Word(90090020), App.Lang.Word(90090025), App.Lang.Word(90000), () =>
                    {

                    }, false, 120);
                }
            }
            ));

        App.CloudSaveMgr.SetString(strSave);


        App.CloudSaveMgr.SynchroniseManually();

        // Keeps App.Blocker up for at least 0.5 s and until a callback has set isFinished.
        // Example: if the callback fires after 0.2 s, the blocker drops at 0.5 s; if it fires
        // after 3 s, it drops on the next frame.
        float elapsed = 0f;
        GameObject waitObj = new GameObject("Fake Wait UI");
        waitObj.UpdateAsObservable().Subscribe(_ =>
        {
            elapsed += Time.deltaTime;
            if (elapsed >= 0.5f && isFinished)
            {
                
                App.Blocker.SetActive(false);
                GameObject.Destroy(waitObj);
            }
        });
       
    }

    /// <summary>
    /// Reads the cloud string and, rather than loading it at once, cycles loading messages through
    /// App.BlockMsg before applying it with LoadUserPropertyFromCloud. A null, empty or "Empty"
    /// value ends the loop with a no-data popup whose button lowers App.Blocker.
    /// </summary>
    void downloadToCloudUserProperty()
    {
        App.Blocker.SetActive(true);
        // Placeholder value: while the read value still equals it, the per-frame tick returns
        // early and the timer does not advance.
        string initString = "WaitForCloudData";
        string FullStringFromCloud = initString;
       

        FullStringFromCloud = App.CloudSaveMgr.GetString();

        string[] messages =
        {
           App.Lang.Word(90091008),
           App.Lang.Word(90091009),
           App.Lang.Word(90091010),
           App.Lang.Word(90091011)
        };

        // Order in which the messages appear, as indices into messages. Index 2 stays for 0.4 s
        // and the others for 1 s. The second ShowMsg argument is 8 minus the index.
        int[] strIndex = { 0, 1, 2, 0, 1 };

        float elapsed = 0f;
        int i = 0;
        float waitTime = 1f;
        App.BlockMsg.ShowMsg(messages[strIndex[i]], 8, 0f);



        GameObject waitObj = new GameObject("Fake Wait UI");
        waitObj.UpdateAsObservable().Subscribe(_ =>
        {
            if (FullStringFromCloud == initString) return;
            elapsed += Time.deltaTime;
            // Checked every frame before the timer, so a missing save ends the loop on the first
            // counted tick.
            if (string.IsNullOrEmpty(FullStringFromCloud) || FullStringFromCloud == "Empty")
            {
                App.BlockMsg.StopMsg();
                App.Instance.ShowOneButtonPopup(App.Instance.Lang.Word(90091020), App.Instance.Lang.Word(90091050), App.Instance.Lang.Word(90004), () =>
                    {
                        App.Blocker.SetActive(false);
                    }, false, 120);

                GameObject.Destroy(waitObj);
                return;
            }
            // 시간이 다 지나면 문구를 바꿔 준다.
            if (elapsed > waitTime)
            {
                // 또한 시간이 다 지나면 elapsetime을 초기화해준다
                elapsed = 0;
                i++;
                // Trace: i becomes 1, 2, 3 and 4 after 1, 1, 0.4 and 1 s, and reaches 5 after one
                // more second. That totals about 4.4 s plus frame overshoot, because elapsed is
                // reset to 0 and not reduced. The no-data case has already returned by then, so
                // the string is loaded here.
                if (i == strIndex.Length)
                {
                    if (!string.IsNullOrEmpty(FullStringFromCloud) && FullStringFromCloud != "Empty")
                    {
                        App.UserProperty.LoadUserPropertyFromCloud(FullStringFromCloud);
                        App.BlockMsg.StopMsg();
                        GameObject.Destroy(waitObj);
                        return;
                    }
                    i = 0;
                }

                waitTime = strIndex[i] == 2 ? 0.4f : 1f;    // 여기가 그나마 그럴싸 하게 해주는 부분
                App.BlockMsg.ShowMsg(messages[strIndex[i]], 8 - strIndex[i], 0f);
            }
        }
        );
    }

}
