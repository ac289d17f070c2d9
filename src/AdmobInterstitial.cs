/*
 * Loads and shows one interstitial ad at a time and reports each outcome through callbacks.
 * Request replaces any existing ad and keeps its callback, which the load or failure event later
 * completes on the main thread. Show keeps its own callback, which completes with false at once if
 * no ad is loaded, or with true when the shown ad closes.
 */
using System;
using GoogleMobileAds.Api;

public class AdmobInterstitial : AdmobComponent, IAdUnit
{
    private InterstitialAd _interstitial;
    private Action<bool> _requestCallback;
    private Action<bool> _showCallback;

    #region IAd methods

    public void Request(Action<bool> callback)
    {
        String unitId = GetUnitId();
        if (string.IsNullOrEmpty(unitId))
        {
            // With no unit id nothing can load, so the request fails at once.
            callback.Execute(false);
            return;
        }

        // Stored before loading so the load events can report back to this caller.
        _requestCallback = callback;

        // Unhooks and destroys any previous ad so its events cannot complete this request's
        // callback.
        DestroyCurrentInterstitial();

        _interstitial = new InterstitialAd(unitId);

        _interstitial.OnAdLoaded += OnAdLoaded;
        _interstitial.OnAdFailedToLoad += OnAdFailedToLoad;
        _interstitial.OnAdClosed += OnAdClosed;

        AdRequest.Builder builder = new AdRequest.Builder();
        AdUtil.AddTestDevice(builder);

        _interstitial.LoadAd(builder.Build());
    }

    private bool IsLoaded()
    {
        return null != _interstitial && _interstitial.IsLoaded();
    }

    public void Show(Action<bool> callback)
    {
        _showCallback = callback;

        if (IsLoaded())
        {
            _interstitial.Show();
        }
        else
        {
            // No ad is loaded, so the show fails immediately with false.
            ActionUtil.ExecuteOnce(ref _showCallback, false);
        }
    }

    public void Hide()
    {
    }

    #endregion IAd methods

    #region Ad callbacks

    private void OnAdLoaded(object sender, EventArgs e)
    {
        // The callback is handed to the main thread instead of running on the thread that raised
        // the event.
        AdUtil.RunOnMainThread(delegate ()
        {
            ActionUtil.ExecuteOnce(ref _requestCallback, true);
        });
    }

    private void OnAdFailedToLoad(object sender, EventArgs e)
    {
        AdUtil.RunOnMainThread(delegate ()
        {
            ActionUtil.ExecuteOnce(ref _requestCallback, false);
        });
    }

    private void OnAdClosed(object sender, EventArgs e)
    {
        AdUtil.RunOnMainThread(delegate ()
        {
            ActionUtil.ExecuteOnce(ref _showCallback, true);
        });
    }
    #endregion

    private void DestroyCurrentInterstitial()
    {
        if (null != _interstitial)
        {
            _interstitial.OnAdLoaded -= OnAdLoaded;
            _interstitial.OnAdFailedToLoad -= OnAdFailedToLoad;
            _interstitial.OnAdClosed -= OnAdClosed;

            _interstitial.Destroy();
            // Cleared so IsLoaded reports false until the next Request.
            _interstitial = null;
        }
    }

    /// <summary>
    /// Unity calls this when the component is destroyed, which releases the current ad.
    /// </summary>
    public void OnDestroy()
    {
        DestroyCurrentInterstitial();
    }
}
