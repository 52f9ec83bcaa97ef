/// <summary>
/// Value sets used across the game; LangMgr parses Words.tsv header names and Program parses the
/// lang command against eLang's names.
/// </summary>
public enum eScreenType { Wide16_9, Wide16_10, Wide18_9, Wide3_4 }

public enum eLang { Unknown, KR, EN, JP, ZhHant, ZhHans, DE, FR, ES, RU, TH, HI }

public enum eFile { UserProperty }

public enum eSFXType { UI }

public enum eQuestType { Deactive, Active, Complete, Cleared }

public enum eProductFirmType { MaxZombieInven }

public enum eTraitType { None, Attack, Speed }

public enum eAchieveItem { None }

public enum eCandyShopItem { None }
