/*
 * Maps between JSON and objects property by property, with KeyNameAttribute choosing each key.
 * FromJson reads a response envelope: a property named Error comes from the top level, and every
 * other writable property comes from the Content object. Keys that are absent or null leave the
 * property at its default. GetDict maps a BaseModel back to a dictionary using the same keys, and
 * Parser converts lists of values or models for it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// The JSON key of a property; without it the property name is used.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class KeyNameAttribute : Attribute
{
    public string Name { get; private set; }

    public KeyNameAttribute(string name)
    {
        Name = name;
    }

    public static string Of(MemberInfo member)
    {
        var attr = member.GetCustomAttribute<KeyNameAttribute>();
        // Example: a property Ranks marked [KeyName("ranks")] maps to "ranks"; without the mark it
        // maps to "Ranks".
        return attr != null ? attr.Name : member.Name;
    }
}

public static class JsonParser
{
    /// <summary>
    /// Fills T from the "Content" object and Error from the top level; null when the text does not parse.
    /// </summary>
    public static T FromJson<T>(string json) where T : new()
    {
        JObject root;
        try
        {
            root = JObject.Parse(json);
        }
        catch (JsonException)
        {
            // Only parse errors are caught here; a value that later fails to convert to its
            // property type still throws.
            return default(T);
        }
        // If Content is missing or is not an object, every property except Error stays unset.
        var content = root["Content"] as JObject;
        var obj = new T();
        foreach (var prop in typeof(T).GetProperties())
        {
            // Error is matched by property name, and any KeyName on it is ignored.
            var token = prop.Name == "Error" ? root["Error"] : content == null ? null : content[KeyNameAttribute.Of(prop)];
            if (token != null && token.Type != JTokenType.Null && prop.CanWrite)
            {
                prop.SetValue(obj, token.ToObject(prop.PropertyType));
            }
        }
        return obj;
    }
}

public static class Parser
{
    public static List<object> ConvertListValue<T>(List<T> list)
    {
        return list.ConvertAll(x => (object)x);
    }

    public static List<Dictionary<string, object>> ConvertListModel<T>(List<T> list) where T : BaseModel
    {
        return list.ConvertAll(x => x.GetDict());
    }
}

public static class JsonExtension
{
    public static string ToJson(this object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }

    public static Dictionary<string, object> GetDict(this BaseModel model)
    {
        var dict = new Dictionary<string, object>();
        foreach (var prop in model.GetType().GetProperties())
        {
            // Two properties with the same key leave the later one's value.
            dict[KeyNameAttribute.Of(prop)] = prop.GetValue(model, null);
        }
        return dict;
    }
}
