using System;
using UnityEngine;
using VoxelBusters.CoreLibrary;
using VoxelBusters.NativePlugins;

/// <summary>
/// The device's locale codes, read from the Java side.
/// </summary>
public class NativeInfo
{
    public string CountryISOCode { get; private set; }
    public string LangISOCode { get; private set; }

    public NativeInfo()
    {
        using (AndroidJavaObject locale = new AndroidJavaClass("java.util.Locale").CallStatic<AndroidJavaObject>("getDefault"))
        {
            CountryISOCode = locale.Call<string>("getCountry");
            LangISOCode = locale.Call<string>("getLanguage");
        }
    }
}

/// <summary>
/// The platform's game service; its user is the signed-in player.
/// </summary>
public class GameServiceMgr
{
    public LocalPlayer GetGameServiceUserInfo()
    {
        return LocalPlayer.SignedIn;
    }
}

/// <summary>
/// Keeps the player's data in the cloud key-value store under one key.
/// </summary>
public class CloudSaveMgr
{
    const string key = "UserProperty";

    Action<bool> onSynchronised = delegate { };
    Action<eCloudDataStoreValueChangeReason, string> onFailed = delegate { };

    public void SetSynchroniseCallback(Action<bool> onSynchronised, Action<eCloudDataStoreValueChangeReason, string> onFailed)
    {
        this.onSynchronised = onSynchronised;
        this.onFailed = onFailed;
    }

    public void SetString(string value)
    {
        CloudKeyValueStore.SetString(key, value);
    }

    public void SynchroniseManually()
    {
        CloudKeyValueStore.Synchronise(onSynchronised, onFailed);
    }

    public string GetString()
    {
        return CloudKeyValueStore.GetString(key);
    }
}

/// <summary>
/// The ad network's banner: whether it is loaded, and an event when it loads.
/// </summary>
public class ADs
{
    public OnceEvent OnLoadBanner = new OnceEvent();

    public ADs()
    {
        AdNetwork.BannerLoaded += OnLoadBanner.Fire;
    }

    public bool IsBannerLoaded
    {
        get { return AdNetwork.IsBannerLoaded; }
    }
}
