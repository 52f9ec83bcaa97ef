// The host example: loads the settings, builds the scene and runs frames, reading commands from
// standard input (see README for the list).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the scene from standard input: Main sets things up and loops, Run carries out one
/// command, and Find and Show read the object tree by slash-separated name paths.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame at 60 frames per second, about 0.0167 s, is the step for every wait.
    /// </summary>
    const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: Host SETTINGS_FILE");
            // Exit code 2 means a wrong argument count, and a normal run returns 0.
            return 2;
        }
        Settings.Load(args[0]);
        var scene = SceneBuilder.Load();
        // One second passes in FrameTime steps before any command is read, so the first command
        // sees the scene after some frames, not straight after loading.
        Engine.Wait(1f, FrameTime);

        string line;
        // The loop ends when the engine requests a quit, at end of input, or when Run returns
        // false for "quit".
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // This splits the line into at most two parts, the command and the rest of the line:
            // "tutorial prepare NewbieButton allow" gives "tutorial" and "prepare NewbieButton
            // allow". A blank line gives no parts and is skipped.
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // A failing command prints its message, and the loop goes on with the next line.
            try
            {
                if (!Run(scene, words[0], words.Length > 1 ? words[1] : "")) break;
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        return 0;
    }

    /// <summary>Runs one command; false ends the host.</summary>
    public static bool Run(SceneBuilder scene, string command, string arg)
    {
        var app = scene.App;
        switch (command)
        {
            // This waits half a frame less than N frames, so the total falls between N−1 and N
            // frame times rather than on a frame boundary: "frames 3" waits 3/60 − 1/120 = 5/120
            // s.
            case "frames": Engine.Wait(int.Parse(arg) * FrameTime - FrameTime / 2, FrameTime); break;
            // Seconds are parsed with the invariant culture, so "0.5" reads the same under any
            // machine locale.
            case "wait": Engine.Wait(float.Parse(arg, CultureInfo.InvariantCulture), FrameTime); break;
            case "click":
                var button = Find(arg).GetComponent<Button>();
                // A missing or disabled Button is an error. The click invokes the listeners
                // directly.
                if (button == null || !button.enabled) throw new InvalidOperationException(arg + " is no enabled button");
                button.onClick.Invoke();
                break;
            // This flips isOn. An object without a Toggle gives a null reference, which Main
            // prints as an error.
            case "toggle": Find(arg).GetComponent<Toggle>().isOn ^= true; break;
            // Only "escape" is known. After the press, one frame of FrameTime runs.
            case "key": Engine.PressKey(arg == "escape" ? KeyCode.Escape : throw new ArgumentException("unknown key " + arg)); Engine.Frame(FrameTime); break;
            case "show": Show(); break;
            case "quit": return false;
            // This shows the options copy of the EU agreement, the one built with the quit alert.
            case "eu": scene.OptionsAgreementEU.gameObject.SetActive(true); break;
            case "backup":
            case "restore":
                var cloud = new UIOptionCloudPopup();
                // Nothing is shown when CheckSameGameID is false. Otherwise backup and restore
                // differ only in which popup info is shown.
                if (cloud.CheckSameGameID()) app.ShowPopupWindow(command == "backup" ? cloud.GetPopupFirstCloudUpload() : cloud.GetPopupFirstCloudDownload());
                break;
            case "support": app.ShowPopupWindow(new UIOptionSupportPopup().GetPopupSupport()); break;
            // The argument must be an eLang name as written, e.g. "lang JP". Setting Current saves
            // it and fires App.OnChangeLang, and an unknown name throws and is printed.
            case "lang": app.Lang.Current = Enum.Parse<eLang>(arg); break;
            case "toast": app.UISplash.ShowSplash(arg); break;
            case "banner": AdNetwork.ServeBanner(); break;
            // Any argument other than "on" hides the blocker.
            case "blocker": app.Blocker.SetActive(arg == "on"); break;
            // The rest is split again on single spaces, unlike the two-way split in Main.
            case "tutorial": Tutorial(scene, arg.Split(' ')); break;
            case "phone": Phone(); break;
            default: throw new ArgumentException("unknown command " + command);
        }
        return true;
    }

    // tutorial prepare LINK allow|deny, tutorial show|showsize|clear LINK
    static void Tutorial(SceneBuilder scene, string[] words)
    {
        // words[1] names a public field of TutorialElement, such as NewbieButton or
        // NewbieButtonDummy, and the field is read by reflection. An unknown name gives a null
        // field and then a null reference error.
        var link = (TutorialElement.Link)typeof(TutorialElement).GetField(words[1]).GetValue(scene.Tutorial);
        switch (words[0])
        {
            // The predicate reads words[2] each time it is called, so a missing allow/deny word
            // fails then and not at prepare. Any word other than "allow" counts as deny.
            case "prepare": link.PrepareDummy(scene.TutorialLayer, () => words[2] == "allow"); break;
            case "show": Console.WriteLine("dummy at " + link.ShowDummy()); break;
            case "showsize": Console.WriteLine("dummy at " + link.ShowDummyWithSize()); break;
            case "clear": link.ClearDummy(); break;
            default: throw new ArgumentException("unknown tutorial command " + words[0]);
        }
    }

    static void Phone()
    {
        Console.WriteLine($"OSAPI={PhoneInfo.OSAPI} Model={PhoneInfo.Model} DPI={PhoneInfo.DPI} Density={PhoneInfo.Density} DensityDPI={PhoneInfo.DensityDPI}");
        Console.WriteLine($"ScreenWidth={PhoneInfo.ScreenWidth} ScreenHeight={PhoneInfo.ScreenHeight} ScaledDensity={PhoneInfo.ScaledDensity} PhySize={PhoneInfo.PhySize}");
        Console.WriteLine($"UID={PhoneInfo.UID} UserID={PhoneInfo.UserID} IsInDeveloperZone={PhoneInfo.IsInDeveloperZone()} IsEnableNetwork={PhoneInfo.IsEnableNetwork}");
        Console.WriteLine($"IsEUCountry={PhoneInfo.IsEUCountry()} Language={PhoneInfo.Language} ScreenType={PhoneInfo.ScreenType} ScreenRatio={PhoneInfo.ScreenRatio}");
        Console.WriteLine($"SavePath={PhoneInfo.GetSavePath(eFile.UserProperty)} EmergencyBackup={PhoneInfo.GetEmergencyBackupSavePath()} Backup0={PhoneInfo.GetBackupSavePath(0)}");
    }

    /// <summary>The last active object at a path of names from a root, such as App/PopupWindow(Clone)/LButton.</summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        // This matches active roots by the first name. For each further name it keeps the active
        // children with that name, across every branch matched so far.
        var found = Engine.RootObjects.Where(go => go.name == names[0] && go.activeInHierarchy).Select(go => go.transform);
        foreach (var name in names.Skip(1))
            found = found.SelectMany(t => Enumerable.Range(0, t.childCount).Select(t.GetChild)).Where(t => t.name == name && t.gameObject.activeInHierarchy);
        // The last match wins. With two popup copies open, "App/PopupWindow(Clone)/LButton" finds
        // the later sibling, which is the copy SetParent placed under App most recently.
        return found.LastOrDefault()?.gameObject ?? throw new ArgumentException("no active object at " + path);
    }

    static void Show()
    {
        foreach (var root in Engine.RootObjects) Show(root.transform, root.name);
    }

    static void Show(Transform t, string path)
    {
        var go = t.gameObject;
        // An inactive object and its whole subtree are left out, which matches Find, since Find
        // only reaches active objects.
        if (!go.activeSelf) return;
        var parts = new System.Collections.Generic.List<string>();
        var text = go.GetComponent<Text>();
        // Newlines become \n so each object stays on one output line.
        if (text != null) parts.Add("\"" + (text.text ?? "").Replace("\n", "\\n") + "\"");
        var toggle = go.GetComponent<Toggle>();
        if (toggle != null) parts.Add("isOn=" + toggle.isOn);
        var slider = go.GetComponent<Slider>();
        // "0.##" prints at most two decimals and drops trailing zeros: 0.5 prints "0.5" and 1
        // prints "1".
        if (slider != null) parts.Add("value=" + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
        var button = go.GetComponent<Button>();
        // Enabled buttons add nothing; only disabled ones are marked.
        if (button != null && !button.enabled) parts.Add("disabled");
        var image = go.GetComponent<Image>();
        if (image != null) parts.Add("color=" + image.color + (image.sprite != null ? " sprite=" + image.sprite.name : ""));
        var group = go.GetComponent<CanvasGroup>();
        // Full opacity is left out.
        if (group != null && group.alpha < 1f) parts.Add("alpha=" + group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
        // Only x and y are printed. An object at its parent's origin prints no position.
        if (t.localPosition.x != 0 || t.localPosition.y != 0) parts.Add("pos=" + (Vector2)t.localPosition);
        // The w of a unit quaternion is the cosine of half the angle, so |w| < 0.99999 skips
        // rotations under about 0.5 degrees, since cos(0.0045 rad) ≈ 0.99999.
        if (Math.Abs(t.localRotation.w) < 0.99999f) parts.Add("rotation=" + t.localRotation.eulerAngles);
        Console.WriteLine(path + (parts.Count > 0 ? "  " + string.Join(" ", parts) : ""));
        // Child paths join names with "/", the same form Find accepts.
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), path + "/" + t.GetChild(i).name);
    }
}
