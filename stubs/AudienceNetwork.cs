// Stand-in for the Audience Network SDK: ads load for a non-empty unit id and call their delegates from another thread.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize { BANNER_HEIGHT_50 }

    static class Sdk
    {
        internal static void Load(string kind, string unitId, Func<Action> onLoad, Func<Action<string>> onError)
        {
            Task.Run(() =>
            {
                // Success here depends only on the id being non-empty, and no network request is
                // made. The Audience Network SDK fetches ads from its servers and can report no
                // fill even for a valid placement id.
                bool ok = !string.IsNullOrEmpty(unitId);
                Debug.Log("[" + kind + "] " + (ok ? "loaded " : "failed to load ") + unitId);
                if (ok) onLoad()?.Invoke();
                else onError()?.Invoke("No fill: empty placement id");
            });
        }

        internal static bool Show(string kind, ref bool loaded, Func<Action> onImpression)
        {
            if (!loaded) return false;
            loaded = false;
            Debug.Log("[" + kind + "] Show");
            Task.Run(() => onImpression()?.Invoke());
            return true;
        }
    }

    public class InterstitialAd
    {
        readonly string _unitId;
        bool _loaded;

        public Action InterstitialAdDidLoad { get; set; }
        public Action<string> InterstitialAdDidFailWithError { get; set; }
        public Action InterstitialAdWillLogImpression { get; set; }
        public Action InterstitialAdDidClick { get; set; }

        public InterstitialAd(string unitId) { _unitId = unitId; }

        public void Register(GameObject gameObject) { }

        public void LoadAd()
        {
            Sdk.Load("InterstitialAd", _unitId, () => { _loaded = true; return InterstitialAdDidLoad; }, () => InterstitialAdDidFailWithError);
        }

        public bool Show() { return Sdk.Show("InterstitialAd", ref _loaded, () => InterstitialAdWillLogImpression); }
    }

    public class AdView
    {
        readonly string _unitId;
        bool _loaded;

        public Action AdViewDidLoad { get; set; }
        public Action<string> AdViewDidFailWithError { get; set; }
        public Action AdViewWillLogImpression { get; set; }
        public Action AdViewDidClick { get; set; }

        public AdView(string unitId, AdSize size) { _unitId = unitId; }

        public void Register(GameObject gameObject) { }

        public void LoadAd()
        {
            Sdk.Load("AdView", _unitId, () => { _loaded = true; return AdViewDidLoad; }, () => AdViewDidFailWithError);
        }

        public bool Show(double y)
        {
            // A banner stays loaded after it is shown.
            bool loaded = _loaded;
            return Sdk.Show("AdView at y " + y, ref loaded, () => AdViewWillLogImpression);
        }
    }

    public class RewardedVideoAd
    {
        readonly string _unitId;
        bool _loaded;

        public Action RewardedVideoAdDidLoad { get; set; }
        public Action<string> RewardedVideoAdDidFailWithError { get; set; }
        public Action RewardedVideoAdWillLogImpression { get; set; }
        public Action RewardedVideoAdDidClick { get; set; }

        public RewardedVideoAd(string unitId) { _unitId = unitId; }

        public void Register(GameObject gameObject) { }

        public void LoadAd()
        {
            Sdk.Load("RewardedVideoAd", _unitId, () => { _loaded = true; return RewardedVideoAdDidLoad; }, () => RewardedVideoAdDidFailWithError);
        }

        public bool Show() { return Sdk.Show("RewardedVideoAd", ref _loaded, () => RewardedVideoAdWillLogImpression); }
    }
}
