/*
 * Posts a shortened device id and a fixed game id to a reward endpoint on Start. It reports the
 * outcome through one of three callbacks: a positive integer reply goes to OnResponseReward, zero
 * or a negative reply to OnResponseNotYet, and an error or non-integer reply to OnResponseError.
 * Afterwards it hides App.Blocker and destroys itself, and OnDestroy disposes the request.
 */
using System;
using System.Collections;
using UnityEngine;

public class VelrovoDoorResponse : MonoBehaviour
{
	App App;

    /// <summary>
    /// The callbacks default to no-ops, so they can be invoked without null checks.
    /// </summary>
    public Action OnResponseNotYet = () => { };
    public Action<int> OnResponseReward = (int rewardNum) => { };
    public Action OnResponseError = () => { };

    const int velrovoGameID = 1279; 

    WWW www;

    private void Awake()
    {
        App = App.Instance;
    }

    void Start()
    {
        // get data
        var deviceID = PhoneInfo.UID;
        // Uses the last 12 characters of PhoneInfo.UID, uppercased, which requires a UID of at
        // least 12 characters.
        var shortDeviceID = deviceID.Substring(deviceID.Length - 12, 12);
        shortDeviceID = shortDeviceID.ToUpper();

        WWWForm form = new WWWForm();
        form.AddField("idx", shortDeviceID);
        form.AddField("gameid", velrovoGameID);

        www = new WWW("http://rewards.example:33364/GameData/GameReward.aspx", form);

        StartCoroutine(WaitForRequest(www));
    }

    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        int rewardGem;
        if (www.error == null && int.TryParse(www.text, out rewardGem))
        {
            if (rewardGem <= 0)
            {
                OnResponseNotYet();
            }
            else
            {
                OnResponseReward(rewardGem);
            }
        }
        else
        {
            OnResponseError();
        }

        App.Blocker.SetActive(false);
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (www != null)
            www.Dispose();
    }
}
