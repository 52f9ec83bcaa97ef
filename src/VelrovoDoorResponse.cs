using System;
using System.Collections;
using UnityEngine;

public class VelrovoDoorResponse : MonoBehaviour
{
	App App;

    public Action OnResponseNotYet = () => { };
    public Action<int> OnResponseReward = (int rewardNum) => { };
    public Action OnReponseError = () => { };

    const int velrovoGameID = 1279; 

    private void Awake()
    {
        App = App.Instance;
    }

    void Start()
    {
        // get data
        var deviceID = PhoneInfo.UID;
        var fourByteID = deviceID.Substring(deviceID.Length - 12, 12);
        fourByteID = fourByteID.ToUpper();

        WWWForm form = new WWWForm();
        form.AddField("idx", fourByteID);
        form.AddField("gameid", velrovoGameID);

        WWW www = new WWW("http://rewards.example:33364/GameData/GameReward.aspx", form);

        StartCoroutine(WaitForRequest(www));
    }

    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            var rewardGem = int.Parse(www.text);

            if (rewardGem <= 0)
            {
                OnResponseNotYet();
            }
            else
            {
                var reward = int.Parse(www.text);
                OnResponseReward(reward);
            }
        }
        else
        {
            OnReponseError();
        }

        www.Dispose();

        App.Blocker.SetActive(false);
        Destroy(gameObject);
    }
}
