/*
 * Builds the dictionary {"Content": {...}, "Error": n} that ApiRequest serializes. The Add methods
 * put entries under Content and return the builder for chaining. SetError overwrites the top-level
 * Error, which starts at 0. GetDict returns the live dictionary, so changes after it is read still
 * appear in it.
 */
using System.Collections.Generic;

/// <summary>
/// used to build http post in json format
/// </summary>
public class ResponseBuilder
{
    private readonly Dictionary<string, object> _responseDict = new Dictionary<string, object>();
    private readonly Dictionary<string, object> _contentDict = new Dictionary<string, object>();

    public ResponseBuilder()
    {
        // The content dictionary is stored by reference, so later Adds appear under Content.
        _responseDict["Content"] = _contentDict;
        _responseDict["Error"] = 0;
    }

    public ResponseBuilder AddValue(string key, object value)
    {
        if (CheckKey(key))
        {
            _contentDict.Add(key, value);
        }
        return this;
    }

    public ResponseBuilder AddListValue<T>(string key, List<T> list)
    {
        if (CheckKey(key))
        {
            _contentDict.Add(key, Parser.ConvertListValue(list));
        }
        return this;
    }

    public ResponseBuilder AddModel(string key, BaseModel obj)
    {
        if (CheckKey(key))
        {
            _contentDict.Add(key, obj.GetDict());
        }
        return this;
    }

    public ResponseBuilder AddListModel<T>(string key, List<T> listObj) where T : BaseModel
    {
        if (CheckKey(key))
        {
            _contentDict.Add(key, Parser.ConvertListModel(listObj));
        }
        return this;
    }

    public ResponseBuilder SetError(int error)
    {
        _responseDict["Error"] = error;
        return this;
    }

    private bool CheckKey(string key)
    {
        if (_contentDict.ContainsKey(key))
        {
            UnityEngine.Debug.Log("Key existed " + key);
            // On a duplicate key the first value is kept and the new one is dropped.
            return false;
        }
        return true;
    }

    public Dictionary<string, object> GetDict()
    {
        return _responseDict;
    }
}
