/*
 * Turns the request into a UTF-8 JSON body, posts it to Constants.ServerUrl plus GetUrl() with the
 * headers from GetHeader, and parses the reply text into T. An Error of zero goes to onSuccess and
 * any other value goes to onError. The loading indicator and connection messages go through
 * UIController unless SetRequestInBackground(true) was called. The body's field set comes from
 * this.GetDict() unless UsingResponse has set a builder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the JSON built by a ResponseBuilder if UsingResponse was called, otherwise {"Content": its public properties, "Error": 0}.
/// </summary>
public abstract class ApiRequest : BaseModel
{
    private ResponseBuilder _responseBuilder;
    private bool _requestInBackground;
    public abstract string GetUrl();

    public void UsingResponse(ResponseBuilder responseBuilder)
    {
        _responseBuilder = responseBuilder;
    }

    protected virtual Dictionary<string, string> GetHeader()
    {
        return new Dictionary<string, string>();
    }

    /// <summary>
    /// Parses the reply as a plain ApiResponse and passes only success or the error code on to the
    /// caller.
    /// </summary>
    public void Request(Action onSuccess = null, Action<int> onError = null)
    {
        Request<ApiResponse>(response =>
        {
            if (onSuccess != null) onSuccess();
        }, onError);
    }

    /// <summary>
    /// T needs a parameterless constructor and must derive from ApiResponse, so it always carries
    /// the Error code checked below.
    /// </summary>
    public void Request<T>(Action<T> onSuccess = null, Action<int> onError = null) where T : ApiResponse, new()
    {
        //Chuyển qua ByteArray
        var dict = _responseBuilder != null ? _responseBuilder.GetDict() : new Dictionary<string, object> { { "Content", this.GetDict() }, { "Error", 0 } };
        string json = dict.ToJson();
        Debug.Log(json);
        var bytes = System.Text.Encoding.UTF8.GetBytes(json);

        Dictionary<string, string> header = GetHeader();
        var url = Constants.ServerUrl + GetUrl();
        ShowLoading();
        HttpClient.Instance.Post(url, bytes, header, data =>
        {
            //Chuyển thành String
            HideLoading();
            string txt = System.Text.Encoding.UTF8.GetString(data);

            // If the reply cannot be parsed into T, the raw text is logged and neither callback
            // runs. The loading indicator has already been hidden above.
            var response = JsonParser.FromJson<T>(txt);

            if (response == null)
            {
                Log("======== PARSE ERROR ========");
                Log(txt);
                return;
            }
            if (response.Error == 0)
            {
                if (onSuccess != null)
                    onSuccess(response);
            }
            else if (onError != null)
            {
                onError(response.Error);
            }
        }, error =>
        {
            // On a connection failure or timeout, onError is not called; the user only gets a
            // notice.
            HideLoading();
            string msg = string.Empty;
            switch (error)
            {
                case ConnectError.ConnectFailed:
                    msg = "Cannot connect to server";
                    break;
                case ConnectError.Timeout:
                    msg = "Server does not respond";
                    break;
            }
            Notify(msg);
        });
    }

    private void ShowLoading()
    {
        if (!_requestInBackground)
        {
            UIController.Instance.ShowLoading();
        }
    }

    private void HideLoading()
    {
        if(!_requestInBackground)
        {
            UIController.Instance.HideLoading();
        }
    }

    private void Notify(string msg)
    {
        if (!_requestInBackground)
        {
            UIController.Instance.Notify(msg);
        }
    }

    public void SetRequestInBackground(bool value)
    {
        _requestInBackground = value;
    }

    /// <summary>
    /// format is passed to string.Format only when param is given, so raw server replies are logged as they are.
    /// </summary>
    private void Log(string format, params object[] param)
    {
        Debug.Log("[" + System.DateTime.Now + "] " + (param.Length > 0 ? string.Format(format, param) : format));
    }
}
