/*
 * Drives the lobby quest panel. Quest states live in UserProperty.QuestStates as id-to-state ints,
 * and this component turns the active ones into UIQuestItem rows, updates their progress and pays
 * out candy when a row is claimed. Initialize must run first: it caches App and the lobby objects,
 * and it builds rows if any quest is not yet cleared. Quests 901–910 unlock in fixed groups, and
 * when none is Active or Complete, MakeQuest activates the group that begins at the first
 * uncleared id. CheckQuestComplete marks finished quests Complete and, after initialization, plays
 * a sound and opens the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

public class UIQuest : MonoBehaviour
{
    public Button Background;
    public UIQuestItem BaseItem;
    public Transform ItemParent;

    private App App;
    private LobbyPage lobbyPage;
    /// <summary>
    /// Stays false during Initialize's own first scan, so building the initial list neither plays
    /// the sound nor opens the window.
    /// </summary>
    private bool initialized = false;

    /// <summary>
    /// Rows keyed by quest id. CheckQuestComplete indexes it for every Active or Complete quest, so
    /// it must hold a row for each of them.
    /// </summary>
    private Dictionary<int, UIQuestItem> itemList = new Dictionary<int, UIQuestItem>();

    private GameObject questButton { get; set; }

    /// <summary>
    /// True while at least one quest row exists.
    /// </summary>
    public bool IsEnableQuest {
        get {
            if (itemList.Count > 0)
                return true;

            return false;
        }
    }
    public void Initialize(LobbyPage _lobbyPage, GameObject _questButton)
    {
        App = App.Instance;
        lobbyPage = _lobbyPage;
        questButton = _questButton; 

        BaseItem.gameObject.SetActive(false);
        questButton.gameObject.SetActive(false);

        // 만약 남아있는 퀘스트가 있을 경우 
        if (IsRemainQuest())
        {
            MakeQuest();
            questButton.gameObject.SetActive(true);
        }

        initialized = true;
    }

    /// <summary>
    /// Does nothing if the panel is already open. The close action is pushed on App.BackKeyExecute
    /// only after the fade-in emits. A background click pops it before running it, which keeps the
    /// back-key stack and the click in step.
    /// </summary>
    public void OpenWindow()
    {
        if (gameObject.activeSelf)
            return;

        App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
        App.SetZombieDisableTouch();

        System.Action closeAction = () =>
        {
            App.UserProperty.SaveAllData();
            App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
            App.SetZombieEnableTouch();
            Background.onClick.RemoveAllListeners();
            gameObject.SetActive(false);
        };
         

        App.FadeInWindow(gameObject, 16f).Subscribe( next =>
        {
            App.BackKeyExecute.Push(closeAction);
            Background.onClick.AddListener(() =>
            {
                App.BackKeyExecute.Pop();
                closeAction();
            });
        });
    }

    //퀘스트 리스트 만들기
    void MakeQuest()
    {
        if (!IsRemainQuest())
            return;

        questButton.SetActive(true);

        UserProperty userProperty = App.UserProperty;

        // 진행중인 퀘스트가 존재하면 해당 퀘스트 목록 보여주고 
        if (HasActiveQuest())
        {
            GenerateQuestUI();
            return;
        }

        // 해당되는 퀘스트 셋을 등록한다.
        int nextID = 0;
        // Finds the first uncleared id in 901..910; nextID stays 0 only if all ten are cleared.
        for (int i = 901; i < 911; i++)
        {
            if (IsClearedQuest(i))
                continue;

            nextID = i;
            break;
        }

        List<int> questIDs = new List<int>();
        // 다음으로 깰 퀘스트 아이디를 찾는다. 
        if (nextID == 901)
        {
            questIDs.Add(901);
        }
        else if (nextID == 902)
        {
            questIDs.Add(902);
            questIDs.Add(903);
        }
        else if (nextID == 904)
        {
            questIDs.Add(904);
            questIDs.Add(905);

        }
        else if (nextID == 906)
        {
            questIDs.Add(906);
            questIDs.Add(907);
        }
        else if (nextID == 908)
        {
            questIDs.Add(908);
        }
        else if (nextID == 909)
        {
            questIDs.Add(909);
            questIDs.Add(910);

        }

        if (questIDs.Count > 0)
        {
            foreach (int id in questIDs)
            {
                userProperty.QuestStates[id] = (int)eQuestType.Active;
            }
            GenerateQuestUI();
        }

    }

    //퀘스트 UI만들기
    void GenerateQuestUI()
    {
        // Previous rows are hidden and dropped from the dictionary before the list is rebuilt from
        // QuestStates.
        if (itemList.Count > 0)
        {
            foreach (UIQuestItem item in itemList.Values)
            {
                item.gameObject.SetActive(false);
            }
            itemList.Clear();
        }

        UserProperty userProperty = App.UserProperty;
        // Only quests that are neither Deactive nor Cleared get a row, cloned from the hidden
        // BaseItem template. The listener captures this iteration's pair and item, so each button
        // claims its own quest.
        foreach (KeyValuePair<int, int> pair in userProperty.QuestStates)
        {
            if (pair.Value == (int)eQuestType.Deactive || pair.Value == (int)eQuestType.Cleared)
                continue;

            GameObject go = Instantiate(BaseItem.gameObject);
            go.transform.SetParent(ItemParent);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.SetActive(true);
            UIQuestItem item = go.GetComponent<UIQuestItem>();

            item.FinishMask.SetActive(false);
            item.GetButton.onClick.AddListener(() =>
            {
                CompleteQuestUI(pair.Key, item);
            });

            item.SetQuestID(pair.Key);
            itemList.Add(pair.Key, item);
        }

        // Run at once so new rows show current progress and the right button state.
        CheckQuestComplete();
    }

    /// <summary>
    /// True when any stored state is not Cleared, Deactive included.
    /// </summary>
    static public bool IsRemainQuest()
    {
        UserProperty userProperty = App.Instance.UserProperty;
        foreach (int state in userProperty.QuestStates.Values)
        {
            if (state != (int)eQuestType.Cleared)
                return true;
        }

        return false;
    }

    static public bool IsClearedQuest(int id)
    {
        UserProperty userProperty = App.Instance.UserProperty;

        if (userProperty.QuestStates[id] == (int)eQuestType.Cleared)
            return true;

        return false;
    }

    static public bool HasActiveQuest()
    {
        UserProperty userProperty = App.Instance.UserProperty;
        foreach (int state in userProperty.QuestStates.Values)
        {
            if (state == (int)eQuestType.Active || state == (int)eQuestType.Complete)
                return true;
        }

        return false;
    }

    static public List<int> GetActiveQuests()
    {
        List<int> questIds = new List<int>();
        UserProperty userProperty = App.Instance.UserProperty;
        foreach(KeyValuePair<int,int> pair in userProperty.QuestStates)
        {
            int id = pair.Key;
            int state = pair.Value;
            if (state == (int)eQuestType.Active || state == (int)eQuestType.Complete)
                questIds.Add(id);
        }

        return questIds;
    }


    public void CheckQuestComplete()
    {
        if (!IsRemainQuest())
            return;

        bool newQuest = false;
        UserProperty userProperty = App.UserProperty;
        
        // Iterates over a copy because the loop writes Complete back into QuestStates, which would
        // break enumeration of the original dictionary.
        Dictionary<int, int> questStates = new Dictionary<int, int>(userProperty.QuestStates);      
        foreach (KeyValuePair<int, int> pair in questStates)
        {
            bool complete = false;
            int questID = pair.Key;
            int state = pair.Value;
            if (state == (int)eQuestType.Active)
            {   
                if (questID == 901)
                {
                    complete = HasQuestZombies(102, 4, itemList[questID]);
                }
                else if (questID == 902)
                {
                    complete = HasQuestZombieLevel(102, 25, itemList[questID]);
                }
                else if(questID == 903)
                {
                    complete = userProperty.MaxClearedStage >= 25;
                    itemList[questID].ProcessCount.text = string.Format("{0} / {1}", userProperty.MaxClearedStage, 25);
                    itemList[questID].ProcessGauge.value = (float)userProperty.MaxClearedStage / 25f;
                }
                else if(questID == 904)
                {
                    // The stored upgrade level is offset by 5 before it is compared with 7. For
                    // example, a stored 2 shows as "7 / 7" and completes.
                    int lv = userProperty.ProductLevelDic[eProductFirmType.MaxZombieInven] + 5;
                    complete = lv >= 7;
                    itemList[questID].ProcessCount.text = string.Format("{0} / {1}", lv, 7);
                    itemList[questID].ProcessGauge.value = (float)lv / 7f;
                }
                else if(questID == 905)
                {
                    complete = HasQuestZombies(103, 5, itemList[questID]);
                }
                else if(questID == 906)
                {
                    complete = userProperty.MaxClearedStage >= 40;
                    itemList[questID].ProcessCount.text = string.Format("{0} / {1}", userProperty.MaxClearedStage, 40);
                    itemList[questID].ProcessGauge.value = (float)userProperty.MaxClearedStage / 40f;
                }
                else if(questID == 907)
                {
                    complete = HasQuestZombieLevel(103, 50, itemList[questID]);
                }
                else if(questID == 908)
                {
                    complete = userProperty.Gold.Value >= 20000;
                    itemList[questID].ProcessCount.text = string.Format("{0} / {1}", userProperty.Gold.Value, 20000);
                    itemList[questID].ProcessGauge.value = (float)userProperty.Gold.Value / 20000f;
                }
                else if (questID == 909)
                {
                    // Complete as soon as any zombie in ZombieTraitDic has a trait other than
                    // None. There is no count, so the gauge is only 0 or 1.
                    foreach(eTraitType traitType in userProperty.ZombieTraitDic.Values)
                    {
                        if(traitType != eTraitType.None)
                        {
                            complete = true;
                            break;
                        }
                    }

                    itemList[questID].ProcessCount.text = "-";
                    itemList[questID].ProcessGauge.value = complete ? 1f : 0f;
                }
                else if(questID == 910)
                {
                    complete = userProperty.MaxClearedStage >= 51;
                    itemList[questID].ProcessCount.text = string.Format("{0} / {1}", userProperty.MaxClearedStage, 51);
                    itemList[questID].ProcessGauge.value = (float)userProperty.MaxClearedStage / 51f;
                }

                // A newly finished quest is written as Complete at once; rows that were already
                // Complete only keep their claim button enabled.
                if (complete)
                {
                    userProperty.QuestStates[questID] = (int)eQuestType.Complete;
                    itemList[questID].SetButtonEnable();
                    newQuest = true;
                }
                else
                    itemList[questID].SetButtonDisable();
            }
            else if(state == (int)eQuestType.Complete)
            {
                itemList[questID].SetButtonEnable();
            }
        }

        // Returns during Initialize, so the first scan neither plays the sound nor opens the
        // window.
        if (!initialized)
            return;

        if (newQuest)
        {
            App.Sound.Fx.Play(eSFXType.UI, "UI_ShowdownComplete");
        }

        // 열려 있는 상태가 아닐 때 
        if (!gameObject.activeSelf && newQuest)
        {
            OpenWindow();
        }
    }

    /// <summary>
    /// Counts owned zombies with the given ID and shows count against target. Example: 3 of 4 gives
    /// "3 / 4" and a 0.75 gauge.
    /// </summary>
    bool HasQuestZombies(int id, int count, UIQuestItem item)
    {
        UserProperty user = App.UserProperty;
        int countZombie = 0;
        for (int i = 0; i < user.ZombieList.Count; i++ )
        {
            if (user.ZombieList[i].ID == id)
                countZombie++;
        }

        item.ProcessCount.text = string.Format("{0} / {1}", countZombie, count);
        item.ProcessGauge.value = (float)countZombie / count;

        if (countZombie >= count)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reads the level from ZombieLevelDic and shows it against the target. Example: level 10 of 25
    /// gives a 0.4 gauge.
    /// </summary>
    bool HasQuestZombieLevel(int id, int lv, UIQuestItem item)
    {
        UserProperty user = App.UserProperty;
        int questZombieLevel = user.ZombieLevelDic[id] ;

        item.ProcessCount.text = string.Format("{0} / {1}", questZombieLevel, lv);
        item.ProcessGauge.value = (float)questZombieLevel / lv;

        if (questZombieLevel >= lv)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Claims a quest. Ids 901–909 pay 300 candy and 910 pays 500, matching the reward text in
    /// UIQuestItem. The row is then hidden and the quest marked Cleared. When nothing is left
    /// Active or Complete, either the next group is activated or, if every quest is cleared, the
    /// window and quest button close.
    /// </summary>
    void CompleteQuestUI(int id, UIQuestItem item)
    {
        int reward = 0;
        if (id < 910)
            reward = 300;
        else
            reward = 500;

        lobbyPage.AddCandy(reward, true, true);

        item.GetButton.enabled = false;
        item.gameObject.SetActive(false);
        itemList.Remove(id);

        App.UserProperty.QuestStates[id] = (int)eQuestType.Cleared;

        // 모든 퀘스트가 완료 됐는가? 
        if (HasActiveQuest() == false)
        {
            // 진행중인 목록에 보이지 않을 때
            if (IsRemainQuest())
            {
                MakeQuest();
                return;
            }

            // Pops the close action that OpenWindow pushed, since the window is closed here and
            // not through that action.
            App.BackKeyExecute.Pop();
            gameObject.SetActive(false);
            questButton.SetActive(false);

            App.UserProperty.SaveAllData();
            App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
            App.SetZombieEnableTouch();
            Background.onClick.RemoveAllListeners();
        }
    }
}
