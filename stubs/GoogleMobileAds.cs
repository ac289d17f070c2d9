// Stand-in for the Google Mobile Ads SDK: ads load for a non-empty unit id and raise their events from another thread.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("[MobileAds] Initialize " + appId);
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class InterstitialAd
    {
        readonly string _unitId;
        volatile bool _loaded, _destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string unitId)
        {
            _unitId = unitId;
        }

        public void LoadAd(AdRequest request)
        {
            Task.Run(() =>
            {
                // Unlike the real SDK, nothing is fetched: the load succeeds exactly when the unit
                // id is non-empty and Destroy has not been called.
                _loaded = !string.IsNullOrEmpty(_unitId) && !_destroyed;
                Debug.Log("[InterstitialAd] " + (_loaded ? "loaded " : "failed to load ") + _unitId);
                Raise(_loaded ? OnAdLoaded : OnAdFailedToLoad);
            });
        }

        public bool IsLoaded() { return _loaded; }

        public void Show()
        {
            if (!_loaded) return;
            _loaded = false;
            Debug.Log("[InterstitialAd] Show " + _unitId);
            Task.Run(() =>
            {
                Debug.Log("[InterstitialAd] closed " + _unitId);
                Raise(OnAdClosed);
            });
        }

        public void Destroy()
        {
            _destroyed = true;
            _loaded = false;
        }

        void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null && !_destroyed) handler(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        volatile bool _loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string unitId)
        {
            Task.Run(() =>
            {
                _loaded = !string.IsNullOrEmpty(unitId);
                Debug.Log("[RewardBasedVideoAd] " + (_loaded ? "loaded " : "failed to load ") + unitId);
                Raise(_loaded ? OnAdLoaded : OnAdFailedToLoad);
            });
        }

        public bool IsLoaded() { return _loaded; }

        /// <summary>
        /// Nothing is displayed here, and the reward always comes before the close, whereas a real
        /// viewer who closes the video early gets no reward.
        /// </summary>
        public void Show()
        {
            if (!_loaded) return;
            _loaded = false;
            Debug.Log("[RewardBasedVideoAd] Show");
            Task.Run(() =>
            {
                Debug.Log("[RewardBasedVideoAd] watched to the end: rewarded, closed");
                Raise(OnAdRewarded);
                Raise(OnAdClosed);
            });
        }

        void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }

    public class BannerView
    {
        readonly string _unitId;

        public BannerView(string unitId, AdSize size, AdPosition position)
        {
            _unitId = unitId;
        }

        /// <summary>
        /// This only logs: no ad is fetched or drawn, and no load event is raised.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Debug.Log("[BannerView] " + (string.IsNullOrEmpty(_unitId) ? "failed to load " : "loaded ") + _unitId);
        }

        public void Show() { Debug.Log("[BannerView] Show"); }

        public void Hide() { Debug.Log("[BannerView] Hide"); }

        public void Destroy() { Debug.Log("[BannerView] Destroy"); }
    }
}
