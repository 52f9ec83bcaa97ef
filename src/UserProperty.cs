/*
 * Holds a player's progress and turns it into and back from text of key=value lines. Load starts
 * from the field defaults and overlays the save file through Read if one exists. SaveAllData
 * writes the text that GetSaveDataForCloud builds, and LoadUserPropertyFromCloud reads given text
 * and then saves it. Read replaces the zombie list and traits outright but only overwrites the
 * level, product and quest entries it finds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UniRx;

public class ZombieInfo
{
    public int ID;
}

/// <summary>
/// The player's data, kept in the save file as plain key=value lines (see README). A new player
/// starts with every mission Deactive and no zombies.
/// </summary>
public class UserProperty
{
    public string UserID;
    public int Candy;
    /// <summary>
    /// Subscribers get the current value at once and every later one; Read sets it through OnNext,
    /// so they see loaded values too.
    /// </summary>
    public BehaviorSubject<int> Gold = new BehaviorSubject<int>(0);
    public int MaxClearedStage;

    /// <summary>
    /// Quests 901 to 910, each Deactive, stored as int because states are written and parsed as
    /// numbers.
    /// </summary>
    public Dictionary<int, int> QuestStates = Enumerable.Range(901, 10).ToDictionary(id => id, id => (int)eQuestType.Deactive);
    public Dictionary<eProductFirmType, int> ProductLevelDic = new Dictionary<eProductFirmType, int>() { { eProductFirmType.MaxZombieInven, 0 } };
    public List<ZombieInfo> ZombieList = new List<ZombieInfo>();
    public Dictionary<int, int> ZombieLevelDic = new Dictionary<int, int>() { { 102, 1 }, { 103, 1 } };
    public Dictionary<int, eTraitType> ZombieTraitDic = new Dictionary<int, eTraitType>();

    /// <summary>
    /// Reads the save file, or starts a new player signed in as PhoneInfo.UserID.
    /// </summary>
    public static UserProperty Load()
    {
        var user = new UserProperty() { UserID = PhoneInfo.UserID };
        string path = PhoneInfo.GetSavePath(eFile.UserProperty);
        if (File.Exists(path))
        {
            user.Read(File.ReadAllText(path));
        }
        return user;
    }

    /// <summary>
    /// Writes the save file, and with withBackup a copy to the emergency backup path too.
    /// </summary>
    public void SaveAllData(bool withBackup = true)
    {
        string data = GetSaveDataForCloud();
        File.WriteAllText(PhoneInfo.GetSavePath(eFile.UserProperty), data);
        if (withBackup)
        {
            File.WriteAllText(PhoneInfo.GetEmergencyBackupSavePath(), data);
        }
    }

    public string GetSaveDataForCloud()
    {
        var sb = new StringBuilder();
        sb.AppendLine("UserID=" + UserID);
        sb.AppendLine("Candy=" + Candy);
        sb.AppendLine("Gold=" + Gold.Value);
        sb.AppendLine("MaxClearedStage=" + MaxClearedStage);
        // An empty list writes "Zombies=", which Read turns back into an empty list because empty
        // entries are dropped.
        sb.AppendLine("Zombies=" + string.Join(",", ZombieList.Select(z => z.ID)));
        foreach (var pair in ZombieLevelDic) sb.AppendLine("ZombieLevel." + pair.Key + "=" + pair.Value);
        foreach (var pair in ZombieTraitDic) sb.AppendLine("ZombieTrait." + pair.Key + "=" + pair.Value);
        foreach (var pair in ProductLevelDic) sb.AppendLine("ProductLevel." + pair.Key + "=" + pair.Value);
        foreach (var pair in QuestStates) sb.AppendLine("Quest." + pair.Key + "=" + pair.Value);
        return sb.ToString();
    }

    /// <summary>
    /// The cloud's copy replaces the player's data, which is then saved.
    /// </summary>
    public void LoadUserPropertyFromCloud(string data)
    {
        Read(data);
        // false leaves the emergency backup as it was before the cloud copy arrived.
        SaveAllData(false);
    }

    void Read(string data)
    {
        // Only these two are cleared: a zombie with no trait line loses an old trait, while
        // levels, products and quests keep entries the text does not mention.
        ZombieList.Clear();
        ZombieTraitDic.Clear();
        // Trim also drops a trailing '\r' from Windows line ends; lines with no '=' are skipped.
        foreach (string line in data.Split('\n').Select(l => l.Trim()).Where(l => l.Contains('=')))
        {
            // Split at the first '=': "ZombieLevel.102=3" gives key "ZombieLevel.102", parts
            // ["ZombieLevel", "102"] and value "3".
            string key = line.Substring(0, line.IndexOf('='));
            string value = line.Substring(line.IndexOf('=') + 1);
            string[] parts = key.Split('.');
            // Unknown prefixes are ignored; a malformed number or enum name throws, leaving the
            // fields read so far changed.
            switch (parts[0])
            {
                case "UserID": UserID = value; break;
                case "Candy": Candy = int.Parse(value); break;
                case "Gold": Gold.OnNext(int.Parse(value)); break;
                case "MaxClearedStage": MaxClearedStage = int.Parse(value); break;
                case "Zombies":
                    ZombieList = value.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => new ZombieInfo() { ID = int.Parse(id) }).ToList();
                    break;
                case "ZombieLevel": ZombieLevelDic[int.Parse(parts[1])] = int.Parse(value); break;
                case "ZombieTrait": ZombieTraitDic[int.Parse(parts[1])] = Enum.Parse<eTraitType>(value); break;
                case "ProductLevel": ProductLevelDic[Enum.Parse<eProductFirmType>(parts[1])] = int.Parse(value); break;
                case "Quest": QuestStates[int.Parse(parts[1])] = int.Parse(value); break;
            }
        }
    }
}
