/*
 * Translates text keys into the device's language using a bundled JSON resource. Instance builds
 * one shared object on first access, and its constructor picks a language code from the system
 * language. Init parses the "Language" text asset into a dictionary of LangItem entries that
 * GetLang searches. Until Init runs, the dictionary is empty and every lookup returns its key
 * unchanged.
 */
using UnityEngine;
using System.IO;
using System.Text;
using SimpleJSON;
using System.Collections.Generic;

public class MultiLanguage
{
    #region --------------UI数据--------------
    private static MultiLanguage _instance = null;
    private readonly string _langFile = "Language";

    /// <summary>
    /// Keyed by each LangItem's own Key, not by the JSON member name, and filled only by
    /// LoadJsonFile.
    /// </summary>
    private Dictionary<string, LangItem> langDic = new Dictionary<string, LangItem>();
    /// <summary>
    /// Code used by the one-argument GetLang; starts as "en" and is set in the constructor.
    /// </summary>
    private string _lanType = "en";

    private MultiLanguage()
    {
        FindLang();
    }

    public static MultiLanguage Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MultiLanguage();
            }

            return _instance;
        }
    }

    void FindLang()
    {
        _lanType = GetLangKey(Application.systemLanguage);
    }
    #endregion


    public void Init()
    {
        LoadJsonFile();
    }

    private void LoadJsonFile()
    {
        // Loaded from a Resources folder under the name held in _langFile.
        var txt = Resources.Load<TextAsset>(_langFile);
        byte[] buffer = txt.bytes;

        using (var reader = new StreamReader(new MemoryStream(buffer), Encoding.UTF8))
        {
            string content = reader.ReadToEnd();
            JSONNode node = JSON.Parse(content);
            JSONClass obj = node.AsObject;
            // Each member's value becomes one entry. Entries with an empty Key are dropped, and a
            // repeated Key keeps the last one read. Calling Init again adds over existing entries
            // without clearing them.
            foreach (KeyValuePair<string, JSONNode> keyNode in obj)
            {
                LangItem item = new LangItem(keyNode.Value);
                if (!string.IsNullOrEmpty(item.Key))
                {
                    langDic[item.Key] = item;
                }
            }
        }
    }

    string GetLangKey(SystemLanguage slang)
    {
        // Unlisted languages, English included, give "en". Chinese and ChineseSimplified both give
        // "zh-CN", while ChineseTraditional gives "zh".
        string result = "en";
        switch (slang)
        {
            case SystemLanguage.ChineseSimplified:
                result = "zh-CN";
                break;
            case SystemLanguage.French:
                result = "fr";
                break;
            case SystemLanguage.German:
                result = "de";
                break;
            case SystemLanguage.Italian:
                result = "it";
                break;
            case SystemLanguage.Japanese:
                result = "ja";
                break;
            case SystemLanguage.Korean:
                result = "ko";
                break;
            case SystemLanguage.Russian:
                result = "ru";
                break;
            case SystemLanguage.Spanish:
                result = "es";
                break;
            case SystemLanguage.Portuguese:
                result = "pt";
                break;
            case SystemLanguage.Romanian:
                result = "ro";
                break;
            case SystemLanguage.Ukrainian:
                result = "uk";
                break;
            case SystemLanguage.Chinese:
                result = "zh-CN";
                break;
            case SystemLanguage.ChineseTraditional:
                result = "zh";
                break;
            case SystemLanguage.Indonesian:
                result = "id";
                break;
            case SystemLanguage.Turkish:
                result = "tr";
                break;
        }
        return result;
    }

    public string GetLang(string key)
    {
        return GetLang(key, _lanType);
    }

    public string GetLang(string key, string langkey)
    {
        // A missing key is returned as is, so GetLang("btn_ok") with no "btn_ok" entry yields
        // "btn_ok".
        if (langDic.ContainsKey(key))
        {
            key = langDic[key].GetTxt(langkey);
        }

        return key;
    }
}
