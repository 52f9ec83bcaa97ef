// Stand-in for the native plug-in's sign-in service and cloud key-value store, written from the
// project's callers. The signed-in player is the settings' playerId. The cloud keeps its copy in
// the folder named by cloudFolder, so a backup from one data folder can be restored into another;
// cloudOffline, cloudFull and cloudQuota (bytes) each make a synchronisation fail its own way.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace VoxelBusters.CoreLibrary
{
    public class LocalPlayer
    {
        public string Identifier { get; private set; }
        public static LocalPlayer SignedIn => new LocalPlayer { Identifier = Settings.Get("playerId", "player") };
    }
}

namespace VoxelBusters.NativePlugins
{
    public enum eCloudDataStoreValueChangeReason { INSUFFICIENT_STORAGE, QUOTA_VIOLATION, NETWORK_UNAVAILABLE }

    public static class CloudKeyValueStore
    {
        static readonly Dictionary<string, string> unsent = new Dictionary<string, string>();

        static string Folder => Settings.Get("cloudFolder");
        static string PathOf(string key) => Path.Combine(Folder, key + ".txt");

        public static void SetString(string key, string value) => unsent[key] = value;

        /// <summary>The cloud's copy; null when there is none or the cloud can't be reached.</summary>
        public static string GetString(string key) =>
            Settings.GetBool("cloudOffline") || Folder.Length == 0 || !File.Exists(PathOf(key)) ? null : File.ReadAllText(PathOf(key));

        /// <summary>Sends what was set: true once the cloud holds it, false when it could not write.</summary>
        public static void Synchronise(Action<bool> onDone, Action<eCloudDataStoreValueChangeReason, string> onFail)
        {
            long quota = (long)Settings.GetFloat("cloudQuota", 0);
            if (Settings.GetBool("cloudOffline")) { onFail(eCloudDataStoreValueChangeReason.NETWORK_UNAVAILABLE, "offline"); return; }
            if (Settings.GetBool("cloudFull")) { onFail(eCloudDataStoreValueChangeReason.INSUFFICIENT_STORAGE, "cloud storage full"); return; }
            if (quota > 0 && unsent.Values.Sum(v => (long)v.Length) > quota) { onFail(eCloudDataStoreValueChangeReason.QUOTA_VIOLATION, "over quota"); return; }
            try
            {
                if (Folder.Length == 0) throw new IOException("no cloud folder set");
                Directory.CreateDirectory(Folder);
                foreach (var pair in unsent) File.WriteAllText(PathOf(pair.Key), pair.Value);
                unsent.Clear();
                onDone(true);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                onDone(false);
            }
        }
    }
}
