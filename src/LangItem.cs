using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Holds one phrase's text per language code, keyed by its English text.
/// </summary>
class LangItem
{
	private Dictionary<string, string> _langDic = new Dictionary<string, string>();
	public string Key = string.Empty;
	public LangItem(JSONNode jdata)
	{
		Key = jdata["en"];

		// The English text is stored under itself.
		_langDic[Key] = Key;

		SetLang("zh", jdata);
		SetLang("zh-CN", jdata);
		SetLang("es", jdata);
		SetLang("de", jdata);
		SetLang("it", jdata);
		SetLang("fr", jdata);
		SetLang("pt", jdata);
		SetLang("ru", jdata);
		SetLang("ja", jdata);
		SetLang("ko", jdata);
		SetLang("uk", jdata);
		SetLang("ro", jdata);
		SetLang("id", jdata);
		SetLang("tr", jdata);


	}

	private void SetLang(string key, JSONNode data)
	{
		// A code the entry lacks is not stored, so GetTxt falls back to the English text.
		var txt = (string)data[key];
		if (!string.IsNullOrEmpty(txt))
			_langDic[key] = txt;
	}

	/// <summary>
	/// 获取对应文本
	/// </summary>
	/// <returns></returns>
	public string GetTxt(string langkey)
	{
		if (_langDic.ContainsKey(langkey))
		{
			return _langDic[langkey];
		}
		// Unknown language codes fall back to the English key.
		return Key;
	}

}
