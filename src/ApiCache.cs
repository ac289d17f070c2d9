/*
 * Keeps the last successful response for each URL in memory and hands it straight to onSuccess
 * while it is newer than cacheTime; otherwise it sends a new Api request and stores the reply only
 * when that reply succeeds. No onError is passed, so a server error code or a failed connection
 * leaves the entry unchanged and onSuccess uncalled.
 */
using System;
using Google.Protobuf;

/// <summary>
/// Sử dụng khi gọi các API ít cập nhật. Để hạn chế spam request lên server
/// </summary>
public class ApiCache
{
    public class CacheInfo
    {
        public object Response;
        public long LastUpdated;

        public void Update(object response)
        {
            Response = response;
            LastUpdated = TimeHelper.GetTimestamp();
        }
    }

    private readonly System.Collections.Generic.Dictionary<string, CacheInfo> _cache = new System.Collections.Generic.Dictionary<string, CacheInfo>();

    public void Request(string url, IMessage request, Action onSuccess, float cacheTime)
    {
        Request<DefaultResponse>(url, request, response =>
        {
            if (onSuccess != null) onSuccess();
        }, cacheTime);
    }
    
    public void Request<T>(string url, IMessage request, Action<T> onSuccess, float cacheTime)
    {
        CacheInfo data = null;
        // The URL alone is the key, so requests to the same URL with different messages share one
        // cached response.
        if (_cache.ContainsKey(url))
        {
            data = _cache[url];
        }
        else
        {
            data = new CacheInfo();
            _cache[url] = data;
        }
        // cacheTime is multiplied by 1000 and added to LastUpdated, so 2.5 gives LastUpdated +
        // 2500. A new entry has LastUpdated 0 and a null Response, so it always requests.
        var cachePeriod = data.LastUpdated + (long)(cacheTime * 1000);
        var now = TimeHelper.GetTimestamp();
        if (data.Response != null && now < cachePeriod)
        {
            if (onSuccess != null)
                onSuccess((T)data.Response);
        }
        else
        {
            Api a = new Api();
            a.SetUrl(url);
            a.Request<T>(request, response =>
            {
                data.Update(response);
                if (onSuccess != null)
                    onSuccess(response);
            });
        }
    }
}
