using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Texts by key from the Resources file Strings, a JSON object, read on first access.
/// </summary>
public class Localize : Service<Localize>
{
    private Dictionary<string, string> _texts;

    public Localize()
    {
        TextAsset textAsset = Resources.Load<TextAsset>("Strings");
        _texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(textAsset.text);
    }

    /// <summary>
    /// A key with no text is returned as it is.
    /// </summary>
    public string Get(string key)
    {
        string text;
        return _texts.TryGetValue(key, out text) ? text : key;
    }
}
