using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// The game's words by id, from Words.tsv: a header "id" followed by one column per eLang, and a
/// line per word. A word missing in the current language falls back to English.
/// </summary>
public class LangMgr
{
    readonly Dictionary<int, Dictionary<eLang, string>> words = new Dictionary<int, Dictionary<eLang, string>>();
    readonly OnceEvent<eLang> onChangeLang;
    eLang current = eLang.EN;

    public LangMgr(OnceEvent<eLang> onChangeLang)
    {
        this.onChangeLang = onChangeLang;

        string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Words.tsv"));
        eLang[] columns = lines[0].Split('\t').Skip(1).Select(Enum.Parse<eLang>).ToArray();
        foreach (string line in lines.Skip(1).Where(l => l.Length > 0))
        {
            string[] cells = line.Split('\t');
            var texts = new Dictionary<eLang, string>();
            for (int i = 1; i < cells.Length; i++)
            {
                texts[columns[i - 1]] = cells[i].Replace("\\n", "\n");
            }
            words[int.Parse(cells[0])] = texts;
        }
    }

    /// <summary>
    /// Setting it saves the language through PhoneInfo.Language and fires App.OnChangeLang.
    /// </summary>
    public eLang Current
    {
        get { return current; }
        set
        {
            current = value;
            PhoneInfo.Language = value;
            onChangeLang.Fire(value);
        }
    }

    public string Word(int id)
    {
        if (!words.TryGetValue(id, out var texts))
        {
            return id.ToString();
        }
        return texts.TryGetValue(current, out var text) ? text : texts[eLang.EN];
    }
}
