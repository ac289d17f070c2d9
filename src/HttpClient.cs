/*
 * Lazy singleton MonoBehaviour that runs each POST as a coroutine on its own persistent
 * GameObject. With post data, WWW sends a POST with the given headers. The coroutine polls each
 * frame until the request is done or more than 15 unscaled seconds have passed. A timeout disposes
 * the request and reports Timeout. A WWW error is logged and reported as ConnectFailed. Otherwise
 * the response goes to onSuccess, as bytes for Post. Exactly one of the two callbacks runs per
 * request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HttpClient : MonoBehaviour
{
    private static HttpClient _instance;
    public static HttpClient Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject(typeof(HttpClient).Name);
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<HttpClient>();
            }
            return _instance;
        }
    }

    private IEnumerator RequestCo(string url, byte[] data, Dictionary<string, string> header, Action<string> onSuccess, Action<ConnectError> onError)
    {
        var www = new WWW(url, data, header);
        float time = 0;
        bool timeOut = false;
        while (!www.isDone)
        {
            yield return null;
            // Unscaled time keeps a Time.timeScale of 0 from stopping the timeout.
            time += Time.unscaledDeltaTime;
            if (time > 15)
            {
                timeOut = true;
                break;
            }
        }
        if (timeOut)
        {
            // Disposing the unfinished WWW ends the transfer, so a late reply never reaches
            // onSuccess.
            www.Dispose();
            onError(ConnectError.Timeout);
        }
        else
        {
            if (string.IsNullOrEmpty(www.error))
            {
                var res = www.text;
                onSuccess(res);
            }
            else
            {
                Debug.Log(www.error);
                onError(ConnectError.ConnectFailed);
            }
        }
    }

    public void Post(string url, byte[] param, Dictionary<string, string> header, Action<byte[]> onSuccess, Action<ConnectError> onError)
    {
        StartCoroutine(RequestCo(url, param, header, onSuccess, onError));
    }

    private IEnumerator RequestCo(string url, byte[] data, Dictionary<string, string> header, Action<byte[]> onSuccess, Action<ConnectError> onError)
    {
        var www = new WWW(url, data, header);
        float time = 0;
        bool timeOut = false;
        while (!www.isDone)
        {
            yield return null;
            time += Time.unscaledDeltaTime;
            if (time > 15)
            {
                timeOut = true;
                break;
            }
        }
        if (timeOut)
        {
            www.Dispose();
            onError(ConnectError.Timeout);
        }
        else
        {
            if (string.IsNullOrEmpty(www.error))
            {
                onSuccess(www.bytes);
            }
            else
            {
                Debug.Log(www.error);
                onError(ConnectError.ConnectFailed);
            }
        }
    }
}
