using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Texts by language (SystemLanguage names) from Resources/lang.json. The keys are the texts as
/// the code writes them, so a key with no entry in the chosen language comes back as it is.
/// </summary>
public class LanguageController : MonoBehaviour
{
    Dictionary<string, Dictionary<string, string>> table;

    public string translate(string key)
    {
        if (table == null)
        {
            table = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(Resources.Load<TextAsset>("lang").text);
        }
        string lang = PlayerPrefs.GetString("lang", Application.systemLanguage.ToString());
        Dictionary<string, string> texts;
        string text;
        if (table.TryGetValue(lang, out texts) && texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }
}
