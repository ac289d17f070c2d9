/*
 * Wraps the shared Google Mobile Ads rewarded video as an ad unit. Start subscribes to its events
 * when a unit id is set. Request loads an ad and reports load success or failure through a
 * one-shot callback. Show plays the ad and, when it closes, reports whether a reward arrived. Load
 * and close results reach their callbacks through AdUtil.RunOnMainThread.
 */
using System;
using GoogleMobileAds.Api;

public class AdmobRewardVideo : AdmobComponent, IAdUnit
{
    RewardBasedVideoAd _rewardVideo;
    Action<bool> _requestCallback;
    Action<bool> _showCallback;
    /// <summary>
    /// Set by OnAdRewarded and reset by each Show; it is read when the ad closes to give the
    /// callback its result.
    /// </summary>
    bool _playSuccess;

    public void Start()
    {
        string unitId = GetUnitId();

        // With no unit id, _rewardVideo stays null, so Request reports false and Show reports
        // false at once.
        if (string.IsNullOrEmpty(unitId))
        {
            return;
        }

        _rewardVideo = RewardBasedVideoAd.Instance;

        _rewardVideo.OnAdLoaded += OnAdLoaded;
        _rewardVideo.OnAdFailedToLoad += OnAdFailedToLoad;
        _rewardVideo.OnAdRewarded += OnAdRewarded;
        _rewardVideo.OnAdClosed += OnAdClosed;
    }

    // The instance is shared, so its handlers go with this component.
    void OnDestroy()
    {
        if (_rewardVideo != null)
        {
            _rewardVideo.OnAdLoaded -= OnAdLoaded;
            _rewardVideo.OnAdFailedToLoad -= OnAdFailedToLoad;
            _rewardVideo.OnAdRewarded -= OnAdRewarded;
            _rewardVideo.OnAdClosed -= OnAdClosed;
        }
    }

    void OnAdRewarded(object sender, EventArgs e)
    {
        _playSuccess = true;
    }

    void OnAdLoaded(object sender, EventArgs e)
    {
        AdUtil.RunOnMainThread(() =>
        {
            // ExecuteOnce clears _requestCallback, so a second load event for the same request
            // does nothing.
            ActionUtil.ExecuteOnce(ref _requestCallback, true);
        });
    }

    void OnAdFailedToLoad(object sender, EventArgs e)
    {
        AdUtil.RunOnMainThread(() =>
        {
            ActionUtil.ExecuteOnce(ref _requestCallback, false);
        });
    }

    void OnAdClosed(object sender, EventArgs e)
    {
        AdUtil.RunOnMainThread(() =>
        {
            ActionUtil.ExecuteOnce(ref _showCallback, _playSuccess);
        });
    }

    public void Request(Action<bool> callback)
    {
        if (_rewardVideo != null)
        {
            _requestCallback = callback;
            AdRequest.Builder builder = new AdRequest.Builder();
            AdUtil.AddTestDevice(builder);
            _rewardVideo.LoadAd(builder.Build(), GetUnitId());
        }
        else
        {
            callback.Execute(false);
        }
    }

    bool IsLoaded()
    {
        return _rewardVideo != null && _rewardVideo.IsLoaded();
    }

    public void Show(Action<bool> callback)
    {
        _showCallback = callback;
        _playSuccess = false;

        if (IsLoaded())
        {
            _rewardVideo.Show();
        }
        else
        {
            // Nothing is loaded, so the callback fires at once with false.
            ActionUtil.ExecuteOnce(ref _showCallback, _playSuccess);
        }
    }

    public void Hide()
    {

    }
}
