using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Google.Protobuf;

/// <summary>
/// API sử dụng Protobuf cho việc gửi dữ liệu và nhận kết quả
/// </summary>
public class Api
{
    private string _url;
    private bool _requestInBackground;

    /// <param name="request">Tham số gửi đi kèm</param>
    /// <param name="onSuccess">Nếu request thành công sẽ trả về kết quả, nếu thất bại sẽ ko trả về</param>
    /// <param name="onError">server trả về error code nếu thất bại</param>
    public void Request(IMessage request, Action onSuccess = null, Action<int> onError = null)
    {
        // The untyped overload parses every reply as DefaultResponse and only reports success,
        // without passing the body on.
        Request<DefaultResponse>(request, response =>
        {
            if (onSuccess != null) onSuccess();
        }, onError);
    }
    
    public void Request<T>(IMessage request, Action<T> onSuccess = null, Action<int> onError = null)
    {
        // _url is appended to Constants.ServerUrl, so it must begin with the path separator.
        var url = Constants.ServerUrl + _url;

        var header = new Dictionary<string, string>();

        // Every ShowLoading is matched by exactly one HideLoading, on either the success path or
        // the error path.
        ShowLoading();

        using (MemoryStream stream = new MemoryStream())
        {
            request.WriteTo(stream); // Hàm của Google
            HttpClient.Instance.Post(url, stream.ToArray(), header, data =>
            {
                HideLoading();
                var t = typeof(T);
                // T must expose a static Parser property whose ParseFrom(byte[]) method exists;
                // otherwise reflection fails at run time.
                var parserProp = t.GetProperty("Parser");
                var parser = parserProp.GetValue(null, null);
                var parserType = parser.GetType();
                var convertMethod = parserType.GetMethod("ParseFrom", new Type[] { typeof(byte[]) });
                var response = (T)convertMethod.Invoke(parser, new object[] { data });
                // T must also have an int Error property; zero means success and any other value
                // goes to onError.
                var errorProp = t.GetProperty("Error");
                var error = (int)errorProp.GetValue(response, null);
                if (error == 0)
                {
                    if (onSuccess != null) onSuccess(response);
                }
                else if (onError != null)
                {
                    onError(error);
                }
            }, error =>
            {
                HideLoading();
                string msg = string.Empty;
                // Any error other than these two produces an empty message, which is still passed
                // to Notify.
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
        if (!_requestInBackground)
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

    #region Getter & Setter

    public Api SetUrl(string value)
    {
        _url = value;
        return this;
    }

    public Api SetRequestInBackground(bool value)
    {
        _requestInBackground = value;
        return this;
    }

    #endregion
}
