/*
 * IAds is the game-facing contract for interstitials, rewarded videos and banners, with DisableAd
 * as a settable flag. IAdUnit is one ad source that can be requested, shown and hidden.
 * VideoErrorType separates a video that is not available from a showing that did not succeed.
 */
using System;

public interface IAds
{
    bool IsInterstitialLoaded();
    bool IsRewardVideoLoaded();
    void ShowInterstitial();
    void ShowRewardVideo(Action onSuccess, Action<VideoErrorType> onError);
    void ShowBanner();
    void HideBanner();
    bool DisableAd { get; set; }
    void FacebookInterstitial();
    void FacebookBanner();
    void FacebookReward();
    void HideInput();
    void ShowTest(bool isShow);
}

/// <summary>
/// One ad source; each callback reports success as a bool.
/// </summary>
public interface IAdUnit
{
    void Request(Action<bool> callback);
    void Show(Action<bool> callback);
    void Hide();
}

public enum VideoErrorType
{
    NotAvailable,
    NotSuccess
}
