/*
 * Gathers device and environment facts in one static class. It covers the screen aspect class used
 * for UI scaling, Android display metrics, OS level, model and device ID read through JNI, network
 * reachability, an EU country check and the chosen UI language. Agreement flags and the language
 * are kept as small .data files under the path built by GetSavePath, so they survive restarts.
 * Display metrics are read from Android once, by the first metric getter, and cached in
 * screenInfoDic. InitializeScreenInfo must run before ScreenRatio, ScreenMatchValue or ScreenType
 * hold meaningful values, and several members need App.Instance to be ready.
 */
using UnityEngine;
using System.Collections.Generic;

using System.IO;
using System;

using VoxelBusters.CoreLibrary;

public static class PhoneInfo
{
    /// <summary>
    /// Width divided by height as set by InitializeScreenInfo; zero until that runs.
    /// </summary>
    public static float ScreenRatio;

    /// <summary>
    /// Set by InitializeScreenInfo: 0 for the 16:9 and 18:9 bands, 1 for 16:10, and 0.75 for 3:4.
    /// </summary>
    public static float ScreenMatchValue = 0;

    /// <summary>
    /// Keeps its default value until InitializeScreenInfo assigns it.
    /// </summary>
    public static eScreenType ScreenType;

    public static bool IsEnableNetwork
    {
        //현재 와이파이나 LTE 중 하나가 연결되어 있으면 true가 반환됨.
        get
        {
            // Any reachability other than NotReachable counts as enabled, whether carrier or local
            // network; this only reports the device's reachability state.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            { return false; }
            return true;
        }
    }

    /// <summary>
    /// Keys for screenInfoDic; generateScreenInfo fills one value for each key.
    /// </summary>
    private enum ScreenInfoT
    {
        DPI, Density, DensityDPI, Height, Width, ScaledDensity, PhySize,
    }

    /// <summary>
    /// Cache of Android display metrics, empty until a metric getter first calls
    /// generateScreenInfo.
    /// </summary>
    private static Dictionary<ScreenInfoT, float> screenInfoDic = new Dictionary<ScreenInfoT, float>();

    /// <summary>
    /// Cached device ID behind UID.
    /// </summary>
    private static string uid;

    /// <summary>
    /// Cached language; Unknown means GetLanguage still has to resolve it from the saved file or
    /// the system language.
    /// </summary>
    private static eLang language = eLang.Unknown;

    /// <summary>
    /// The flag is only the existence of an empty KRAgrAccepted.data file. Setting false writes
    /// nothing and leaves an existing file in place, so once accepted it stays accepted.
    /// </summary>
    public static bool IsKRAgreementAccepted
    {
        get
        {
            if (File.Exists(GetSavePath("KRAgrAccepted")) == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        set
        {
            if (value == true)
            {
                File.WriteAllText(GetSavePath("KRAgrAccepted"), string.Empty);
            }
        }
    }

    /// <summary>
    /// Uses the same file-existence scheme as the KR flag, but setting false deletes the file, so
    /// acceptance can be revoked.
    /// </summary>
    public static bool IsEUAgreementAccepted
    {
        get
        {
            if (File.Exists(GetSavePath("EUAgrAccepted")) == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        set
        {
            if (value == true)
            {
                File.WriteAllText(GetSavePath("EUAgrAccepted"), string.Empty);
            }
            else
            {
                if (File.Exists(GetSavePath("EUAgrAccepted")))
                {
                    File.Delete(GetSavePath("EUAgrAccepted"));
                }
                else
                {
                }
            }
        }
    }
    /// <summary>
    /// Sticky EU flag, set by ForceSetToEUCountry or by the first IsEUCountry match and never
    /// cleared.
    /// </summary>
    static bool isBelongToEU = false;

    /// <summary>
    /// Reads go through GetLanguage; writes update the cache and immediately persist the value to
    /// Language.data.
    /// </summary>
    public static eLang Language
    {
        get { return GetLanguage(); }
        set
        {
            language = value;
            SetLanguage(value);
        }
    }

    /// <summary>
    /// Classifies the screen by width/height against bands of ±0.01 around 0.5625 and 0.625,
    /// checked from widest down. Example: 1440x1920 gives 0.75, which is above 0.635, so Wide3_4
    /// with match 0.75. 1600x2560 gives 0.625, not above 0.635 but above 0.5725, so Wide16_10 with
    /// match 1. 1080x2160 gives 0.5, below 0.5525, so Wide18_9.
    /// </summary>
    public static void InitializeScreenInfo(Camera mainCamera)
    {
        float wideMinValue = 0.5625f;    //16:9
        float wideMaxValue = 0.625f;      //16:10

        float width = Screen.width;
        float height = Screen.height;
        ScreenRatio = width / height;

        ScreenMatchValue = 0;
        // Default for ratios that reach none of the branches, from 0.5525 to 0.5725 inclusive,
        // such as 1080x1920 at exactly 0.5625.
        ScreenType = eScreenType.Wide16_9;
        if (ScreenRatio > wideMaxValue + 0.01f)
        {
            ScreenMatchValue = 0.75f;
            ScreenType = eScreenType.Wide3_4;
        }
        else if (ScreenRatio > wideMinValue + 0.01f)
        {
            ScreenMatchValue = 1;
            ScreenType = eScreenType.Wide16_10;
        }
        else if (ScreenRatio < wideMinValue - 0.01f)
        {
            ScreenMatchValue = 0;
            ScreenType = eScreenType.Wide18_9;
        }
    }

    public static void ForceSetToEUCountry()
    {
        isBelongToEU = true;
    }

    /// <summary>
    /// Returns true for the forced flag or for a device country code in the list below. A match is
    /// cached in isBelongToEU, but a miss is not cached, so each false answer re-reads the country
    /// code.
    /// </summary>
    public static bool IsEUCountry()
    {
        if (isBelongToEU == true)
        {
            return true;
        }

        // The country code is lowercased, so upper- and lower-case codes both match.
        switch (App.Instance.GetNativeInfo.CountryISOCode.ToLower())
        {
            case "gr": // 그리스
            case "nl": // 네덜란드
            case "dk": // 덴마크
            case "de": // 독일
            case "lv": // 라트비아
            case "ro": // 루마니아
            case "lu": // 룩셈부르크
            case "lt": // 리투아니아
            case "mt": // 몰타
            case "be": // 벨기에
            case "bg": // 불가리아
            case "se": // 스웨덴
            case "es": // 스페인
            case "sk": // 슬로바키아
            case "si": // 슬로베니아
            case "ie": // 아일랜드
            case "ee": // 에스토니아
            case "gb": // 영국
            case "at": // 오스트리아
            case "it": // 이탈리아
            case "cz": // 체코
            case "hr": // 크로아티아
            case "cy": // 키프로스
            case "pt": // 포루트갈
            case "pl": // 폴란드
            case "fr": // 프랑스
            case "fi": // 핀란드
            case "hu": // 헝가리
            case "is": // 아이슬란드
            case "no": // 노르웨이
            case "li": // 리히텐슈타인
                isBelongToEU = true;
                return true;
        }

        return false;
    }

    /// <summary>
    /// Read from the game service user info on every access; nothing is cached here.
    /// </summary>
    public static string UserID
    {
        get
        {
            return App.Instance.GameServiceMgr.GetGameServiceUserInfo().Identifier;
        }
    }

    /// <summary>
    /// Queries Build.VERSION.SDK_INT through JNI on every read, and that call overwrites the
    /// initial 99. These JNI members only work in an Android player.
    /// </summary>
    public static int OSAPI
    {
        get
        {
            int osAPI = 99;
            using (AndroidJavaClass buildVersionClass = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                osAPI = buildVersionClass.GetStatic<int>("SDK_INT");
            }

            return osAPI;
        }
    }

    /// <summary>
    /// Reads Build.MODEL through JNI on each access, without caching.
    /// </summary>
    public static string Model
    {
        get
        {
            string modelName = string.Empty;
            using (AndroidJavaClass buildClass = new AndroidJavaClass("android.os.Build"))
            {
                modelName = buildClass.GetStatic<string>("MODEL");
            }

            return modelName;
        }
    }

    /// <summary>
    /// Each metric getter follows the same pattern: return the cached entry, or else fill the whole
    /// cache once through generateScreenInfo and read from it.
    /// </summary>
    public static float DPI
    {
        get
        {
            if (screenInfoDic.ContainsKey(ScreenInfoT.DPI))
            {
                return screenInfoDic[ScreenInfoT.DPI];
            }

            generateScreenInfo();

            return screenInfoDic[ScreenInfoT.DPI];
        }
    }

    public static float Density
    {
        get
        {
            if (screenInfoDic.ContainsKey(ScreenInfoT.Density))
            {
                return screenInfoDic[ScreenInfoT.Density];
            }

            generateScreenInfo();

            return screenInfoDic[ScreenInfoT.Density];
        }
    }

    public static float DensityDPI
    {
        get
        {
            if (screenInfoDic.ContainsKey(ScreenInfoT.DensityDPI))
            {
                return screenInfoDic[ScreenInfoT.DensityDPI];
            }

            generateScreenInfo();

            return screenInfoDic[ScreenInfoT.DensityDPI];
        }
    }

    public static float ScreenHeight
    {
        get
        {
            if (screenInfoDic.ContainsKey(ScreenInfoT.Height))
            {
                return screenInfoDic[ScreenInfoT.Height];
            }

            generateScreenInfo();

            return screenInfoDic[ScreenInfoT.Height];
        }
    }

    public static float ScreenWidth
    {
        get
        {
            if (screenInfoDic.ContainsKey(ScreenInfoT.Width))
            {
                return screenInfoDic[ScreenInfoT.Width];
            }

            generateScreenInfo();

            return screenInfoDic[ScreenInfoT.Width];
        }
    }

    public static float ScaledDensity
    {
        get
        {
            if (screenInfoDic.ContainsKey(ScreenInfoT.ScaledDensity))
            {
                return screenInfoDic[ScreenInfoT.ScaledDensity];
            }

            generateScreenInfo();

            return screenInfoDic[ScreenInfoT.ScaledDensity];
        }
    }

    public static float PhySize
    {
        get
        {
            if (screenInfoDic.ContainsKey(ScreenInfoT.PhySize))
            {
                return screenInfoDic[ScreenInfoT.PhySize];
            }

            generateScreenInfo();

            return screenInfoDic[ScreenInfoT.PhySize];
        }
    }

    /// <summary>
    /// Fetches DisplayMetrics from the current activity's default display and stores every
    /// ScreenInfoT entry. It adds rather than overwrites, so it relies on running only while the
    /// cache is empty, which the getters ensure by checking their key first.
    /// </summary>
    private static void generateScreenInfo()
    {
        using (AndroidJavaObject activityObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
        {
            AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");
            activityObject.Call<AndroidJavaObject>("getWindowManager").Call<AndroidJavaObject>("getDefaultDisplay").Call("getMetrics", metrics);

            // DPI is the mean of the horizontal and vertical densities; for example, xdpi 400 and
            // ydpi 420 give 410.
            screenInfoDic.Add(ScreenInfoT.DPI, (metrics.Get<float>("xdpi") + metrics.Get<float>("ydpi")) * 0.5f);

            screenInfoDic.Add(ScreenInfoT.Density, metrics.Get<float>("density"));
            // Integer fields are widened to float when stored.
            screenInfoDic.Add(ScreenInfoT.DensityDPI, metrics.Get<int>("densityDpi"));
            screenInfoDic.Add(ScreenInfoT.Height, metrics.Get<int>("heightPixels"));
            screenInfoDic.Add(ScreenInfoT.Width, metrics.Get<int>("widthPixels"));
            screenInfoDic.Add(ScreenInfoT.ScaledDensity, metrics.Get<float>("scaledDensity"));
        }

        // Height in pixels divided by densityDpi, for example 2400 / 480 = 5, computed from the
        // values already cached above.
        screenInfoDic.Add(ScreenInfoT.PhySize, (screenInfoDic[ScreenInfoT.Height] / screenInfoDic[ScreenInfoT.DensityDPI]));
    }

    /// <summary>
    /// Uses the enum member's name as the file name.
    /// </summary>
    public static string GetSavePath(eFile type)
    {
        return GetSavePath(type.ToString());
    }

    /// <summary>
    /// Every saved file lives directly under persistentDataPath with a .data suffix; for example,
    /// "Language" becomes Language.data.
    /// </summary>
    public static string GetSavePath(string filename)
    {
        string fullname = string.Format("{0}.data", filename);
        return Path.Combine(Application.persistentDataPath, fullname);
    }

    /// <summary>
    /// The timestamped file goes directly in Backups, not in a numbered slot folder. Its name is
    /// the local time as the year followed by two-digit month, day, hour, minute and second, so two
    /// calls within the same second return the same path.
    /// </summary>
    public static string GetEmergencyBackupSavePath()
    {
        string backupFolder = Path.Combine(Application.persistentDataPath, "Backups");
        // Slot folders 0 to 9 are created only when Backups itself is missing; an existing Backups
        // folder is left as it is.
        if (Directory.Exists(backupFolder) == false)
        {
            for (int i = 0; i < 10; ++i)
            {
                string s_path = Path.Combine(backupFolder, i.ToString());
                Directory.CreateDirectory(s_path);
            }
        }

        DateTime dt = System.DateTime.Now;
        string filename = string.Format("{0}{1:00}{2:00}{3:00}{4:00}{5:00}.data", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);

        return Path.Combine(backupFolder, filename);
    }

    /// <summary>
    /// Returns a slot folder path, not a file. The slot number is used as given, and only folders 0
    /// to 9 are created here.
    /// </summary>
    public static string GetBackupSavePath(int slot)
    {
        string backupFolder = Path.Combine(Application.persistentDataPath, "Backups");
        if (Directory.Exists(backupFolder) == false)
        {
            for (int i = 0; i < 10; ++i)
            {
                string s_path = Path.Combine(backupFolder, i.ToString());
                Directory.CreateDirectory(s_path);
            }
        }

        return Path.Combine(backupFolder, slot.ToString());
    }

    /// <summary>
    /// Overwrites Language.data with the enum name, which GetLanguage later matches back by name;
    /// the cached field is not touched here.
    /// </summary>
    public static void SetLanguage(eLang _lang)
    {
        File.WriteAllText(PhoneInfo.GetSavePath("Language"), _lang.ToString());
    }

    /// <summary>
    /// Resolution order is the cached value, then the saved name if it matches a key of
    /// App.Instance.LanguageWord, then the system language. If the file is missing or matches no
    /// key, control falls through to the switch, and the result is saved so the next cold start
    /// reads it from the file.
    /// </summary>
    public static eLang GetLanguage()
    {
        //저장된 정보가 있는가?
        if (language == eLang.Unknown)
        {
            if (File.Exists(PhoneInfo.GetSavePath("Language")) == true)
            {
                string str = File.ReadAllText(PhoneInfo.GetSavePath("Language"));
                // Only languages present as keys in LanguageWord are accepted from the file, and
                // Unknown is skipped, so a saved "Unknown" never becomes the cached value.
                foreach (eLang el in App.Instance.LanguageWord.Keys)
                {
                    if (el == eLang.Unknown)
                    {
                        continue;
                    }

                    if (el.ToString() == str)
                    {
                        language = el;
                        return language;
                    }
                }
            }
        }
        else
        {
            return language;
        }

        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                {
                    language = eLang.KR;
                }
                break;
            case SystemLanguage.English:
                {
                    language = eLang.EN;
                }
                break;
            case SystemLanguage.Japanese:
                {
                    language = eLang.JP;
                }
                break;
            case SystemLanguage.ChineseTraditional:
                {
                    language = eLang.ZhHant;
                }
                break;
            // Plain Chinese is treated the same as Simplified Chinese.
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                {
                    language = eLang.ZhHans;
                }
                break;
            case SystemLanguage.German:
                {
                    language = eLang.DE;
                }
                break;
            case SystemLanguage.French:
                {
                    language = eLang.FR;
                }
                break;
            case SystemLanguage.Spanish:
                {
                    language = eLang.ES;
                }
                break;
            case SystemLanguage.Russian:
                {
                    language = eLang.RU;
                }
                break;
            case SystemLanguage.Thai:
                {
                    language = eLang.TH;
                }
                break;
            // For other system languages, the native language code decides Hindi, and anything
            // else falls back to English.
            default:
                {
                    if (App.Instance.GetNativeInfo.LangISOCode.ToUpper() == "HI")
                    {
                        language = eLang.HI;
                    }
                    else
                    {
                        language = eLang.EN;
                    }
                }
                break;
        }

        SetLanguage(language);
        return language;
    }

    /// <summary>
    /// Cached after the first non-empty result; a null or empty ID is queried again on the next
    /// read.
    /// </summary>
    public static string UID
    {
        get
        {
            if (string.IsNullOrEmpty(uid))
            {
                uid = GetUID();
            }

            return uid;
        }
    }

    /// <summary>
    /// Reads the Settings.Secure android_id string through the activity's content resolver; UID
    /// does the caching, not this method.
    /// </summary>
    public static string GetUID()
    {
        using (AndroidJavaObject activityObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
        {
            AndroidJavaObject resolver = activityObject.Call<AndroidJavaObject>("getContentResolver");
            AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
            string deviceID = secure.CallStatic<string>("getString", resolver, "android_id");
            return deviceID;
        }
    }

    /// <summary>
    /// 현재 단말이 개발실 와이파이를 잡아서 접속해있는지.
    /// </summary>
    /// <returns></returns>
    public static bool IsInDeveloperZone()
    {
        bool zone = false;
        string ssid = string.Empty;

        // On every other platform the result is false.
        if (Application.platform == RuntimePlatform.Android)
        {
            ssid = getAndroidSSID();
            // The comparison strings include literal double quotes to match the quoted form in
            // which the SSID comes back; string.Compare here is case sensitive.
            if (string.Compare(ssid, "\"office-wifi\"") == 0
                || string.Compare(ssid, "\"wifi-office\"") == 0)
            {
                zone = true;
            }
        }

        return zone;
    }

    /// <summary>
    /// Asks the wifi system service for the current connection's SSID; the N/A default is replaced
    /// by whatever getSSID returns.
    /// </summary>
    static string getAndroidSSID()
    {
        string str = "N/A";
        using (AndroidJavaObject activityObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
        {
            AndroidJavaObject wifiManager = activityObject.Call<AndroidJavaObject>("getSystemService", "wifi");
            AndroidJavaObject connectionInfo = wifiManager.Call<AndroidJavaObject>("getConnectionInfo");
            str = connectionInfo.Call<string>("getSSID");
        }

        return str;
    }
};//end class
