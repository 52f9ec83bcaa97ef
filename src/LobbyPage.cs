using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby: it shows the player's candy and opens the mission list from its quest button.
/// </summary>
public class LobbyPage : MonoBehaviour
{
    public Button QuestButton;
    public UIQuest Quest;
    public Text CandyText;

    void Start()
    {
        Quest.Initialize(this, QuestButton.gameObject);
        QuestButton.onClick.AddListener(Quest.OpenWindow);
        CandyText.text = App.Instance.UserProperty.Candy.ToString();
    }

    /// <summary>
    /// Adds candy to the player's data; the data is saved by whoever closes the screen.
    /// </summary>
    public void AddCandy(int amount, bool isRefresh, bool isPlaySound)
    {
        App.Instance.UserProperty.Candy += amount;

        if (isRefresh)
        {
            CandyText.text = App.Instance.UserProperty.Candy.ToString();
        }

        if (isPlaySound)
        {
            App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_GetCandy");
        }
    }
}
