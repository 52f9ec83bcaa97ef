// Stand-in for the device's Java side: only the Java classes and members that the project calls,
// answering from the settings (see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        /// <summary>
        /// The arguments are ignored and no Java object is made, unlike Unity, which constructs the
        /// Java object with them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public FieldType Get<FieldType>(string fieldName) => (FieldType)Convert.ChangeType(fields[fieldName], typeof(FieldType));

        /// <summary>
        /// Only Display.getMetrics is answered, filling fields from the settings; any other call
        /// throws NotSupportedException, whereas Unity invokes the Java method.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            if (className == "android.view.Display" && methodName == "getMetrics" && args[0] is AndroidJavaObject metrics)
            {
                foreach (var (key, fallback) in new[] { ("xdpi", 420f), ("ydpi", 420f), ("density", 2.625f), ("scaledDensity", 2.625f) })
                    metrics.fields[key] = Settings.GetFloat(key, fallback);
                metrics.fields["densityDpi"] = (int)Settings.GetFloat("densityDpi", 420);
                metrics.fields["widthPixels"] = Screen.width;
                metrics.fields["heightPixels"] = Screen.height;
                return;
            }
            throw new NotSupportedException(className + "." + methodName);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) => (ReturnType)Answer(className + "." + methodName, args);

        protected static object Answer(string member, object[] args)
        {
            var locale = Settings.Get("locale", "en_US").Split('_', '-');
            switch (member)
            {
                case "android.os.Build$VERSION.SDK_INT": return (int)Settings.GetFloat("sdkInt", 30);
                case "android.os.Build.MODEL": return Settings.Get("model", "Phone");
                case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("android.app.Activity");
                case "android.app.Activity.getWindowManager": return new AndroidJavaObject("android.view.WindowManager");
                case "android.view.WindowManager.getDefaultDisplay": return new AndroidJavaObject("android.view.Display");
                case "android.app.Activity.getContentResolver": return new AndroidJavaObject("android.content.ContentResolver");
                case "android.provider.Settings$Secure.getString" when (string)args[1] == "android_id": return Settings.Get("androidId", "0000000000000000");
                case "android.app.Activity.getSystemService" when (string)args[0] == "wifi": return new AndroidJavaObject("android.net.wifi.WifiManager");
                case "android.net.wifi.WifiManager.getConnectionInfo": return new AndroidJavaObject("android.net.wifi.WifiInfo");
                case "android.net.wifi.WifiInfo.getSSID": return "\"" + Settings.Get("ssid", "<unknown ssid>") + "\"";
                case "java.util.Locale.getDefault": return new AndroidJavaObject("java.util.Locale");
                case "java.util.Locale.getLanguage": return locale[0];
                case "java.util.Locale.getCountry": return locale.Length > 1 ? locale[1] : "";
            }
            throw new NotSupportedException(member);
        }

        /// <summary>
        /// Does nothing, where Unity releases the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public FieldType GetStatic<FieldType>(string fieldName) => (FieldType)Answer(className + "." + fieldName, null);
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => (ReturnType)Answer(className + "." + methodName, args);
    }
}
