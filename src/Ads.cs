/*
 * Central ad manager, kept as one instance across scenes. Start trims the configured ids and
 * initializes Google Mobile Ads and UniRx's dispatcher; InitAd then loads a banner and collects
 * interstitial and reward video units from components on the same GameObject. Each ad type is
 * loaded by trying its units in turn until one reports success, and the whole list is retried
 * after a delay when all of them fail. Closing a shown interstitial or reward video requests the
 * next one. A PlayerPrefs key turns off the banner and interstitials, and the Audience Network
 * methods with the input panel are manual test tools.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Ads : MonoBehaviour, IAds
{

    static IAds _instance;
    const string DisableAdKey = "DisableAd";

    public string iOSAdmobAppId;
    public string AndroidAdmobAppId;
    public string iOSAdmobBanner;
    public string AndroidAdmobBanner;
    public bool EnableBanner = true;
    public bool EnableInterstitial = true;
    public bool EnableRewardVideo = true;

    public GameObject Canvas;
    public GameObject InputPanel;
    public InputField InputField;

    /// <summary>
    /// Set by GetInput and called by HideInput; it is not cleared after use, so a later HideInput
    /// with text runs the last callback again.
    /// </summary>
    Action<string> _inputCallback;
    /// <summary>
    /// Candidate units, tried in list order; InitAd adds at most one of each kind, taken from this
    /// GameObject.
    /// </summary>
    List<IAdUnit> _interstitials = new List<IAdUnit>();
    List<IAdUnit> _rewardVideos = new List<IAdUnit>();
    /// <summary>
    /// Set only when a unit reports a successful load and cleared before each new request, so it
    /// serves as the loaded flag.
    /// </summary>
    IAdUnit _currentInterstitial;
    IAdUnit _currentRewardVideo;
    BannerView _banner;

    public static IAds Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // Only the first instance becomes the singleton and survives scene loads; later copies
        // are destroyed.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        AdUtil.Trim(ref iOSAdmobAppId);
        AdUtil.Trim(ref AndroidAdmobAppId);
        AdUtil.Trim(ref iOSAdmobBanner);
        AdUtil.Trim(ref AndroidAdmobBanner);

        string adUnitId = GetAdmobAppId();
        // An empty app id skips MobileAds.Initialize, but units are still requested later by
        // InitAd.
        if (!string.IsNullOrEmpty(adUnitId))
        {
            MobileAds.Initialize(adUnitId);
        }

        MainThreadDispatcher.Initialize();

        // InitAd runs through AdUtil.Delay with 1, after the setup above.
        AdUtil.Delay(1f, InitAd);
    }

    void OnDestroy()
    {
        DestroyBanner();
    }

    void DestroyBanner()
    {
        if (_banner != null)
        {
            _banner.Destroy();
            _banner = null;
            Log("DestroyBanner");
        }
    }

    void InitAd()
    {
        // DisableAd blocks the banner and interstitials only; reward videos depend on
        // EnableRewardVideo alone.
        if (EnableBanner && !DisableAd)
        {
            InitBanner();
        }
        if (EnableInterstitial && !DisableAd)
        {
            AdmobInterstitial interstitial = GetComponent<AdmobInterstitial>();
            if (interstitial != null)
            {
                _interstitials.Add(interstitial);
            }
            // This runs even when no component was found: an empty list fails at once and
            // schedules a retry, which repeats in the same way.
            RequestInterstitial();
        }

        if (EnableRewardVideo)
        {
            AdmobRewardVideo rewardVideo = GetComponent<AdmobRewardVideo>();
            if (rewardVideo != null)
            {
                _rewardVideos.Add(rewardVideo);
            }
            RequestRewardVideo();
        }
    }

    void RequestInterstitial()
    {
        Log("RequestInterstitial");
        // Clearing first keeps IsInterstitialLoaded false until a unit reports a new load.
        _currentInterstitial = null;
        RequestUnitList("interstitial", _interstitials, (IAdUnit adUnit) =>
        {
            Log("Request interstitial success");
            _currentInterstitial = adUnit;
        });
    }

    void RequestRewardVideo()
    {
        Log("RequestRewardVideo");
        _currentRewardVideo = null;
        RequestUnitList("RewardVideo", _rewardVideos, (IAdUnit adUnit) =>
        {
            Log("Request RewardVideo success");
            _currentRewardVideo = adUnit;
        });
    }

    void RequestUnitList(string type, List<IAdUnit> list, Action<IAdUnit> onSuccess)
    {
        // A fresh queue is built on each attempt, so a retry starts again from the first unit.
        Queue<IAdUnit> queue = new Queue<IAdUnit>();
        foreach (IAdUnit adUnit in list)
        {
            queue.Enqueue(adUnit);
        }

        RequestUnitQueue(queue, onSuccess, () =>
        {
            Log(string.Format("Request {0} error", type));
            // Once every unit has failed, the whole list is tried again after AdUtil.Delay(15,
            // ...), and this repeats until one succeeds.
            AdUtil.Delay(15, () =>
            {
                Log("Retry " + type);
                RequestUnitList(type, list, onSuccess);
            });
        });
    }

    /// <summary>
    /// Tries units one at a time: a failure moves on to the next unit, the first success stops the
    /// chain, and an empty queue calls onError. Example: with [A, B], if A fails and B succeeds,
    /// onSuccess gets B; if both fail, onError runs.
    /// </summary>
    void RequestUnitQueue(Queue<IAdUnit> queue, Action<IAdUnit> onSuccess, Action onError)
    {
        if (queue.Count > 0)
        {
            IAdUnit unit = queue.Dequeue();
            unit.Request((bool success) =>
            {
                if (success)
                {
                    onSuccess.Execute(unit);
                }
                else
                {
                    RequestUnitQueue(queue, onSuccess, onError);
                }
            });
        }
        else
        {
            onError.Execute();
        }
    }

    /// <summary>
    /// because some plugin has no check interstitial
    /// we check by ourself
    /// </summary>
    /// <returns></returns>
    public bool IsInterstitialLoaded()
    {
        return _currentInterstitial != null;
    }

    public bool IsRewardVideoLoaded()
    {
        return _currentRewardVideo != null;
    }

    public void ShowInterstitial()
    {
        if (IsInterstitialLoaded())
        {
            Log("Show interstitial");
            // The success flag is ignored; closing the ad starts a new interstitial request.
            _currentInterstitial.Show((bool success) =>
            {
                Log("Interstitial close");
                RequestInterstitial();
            });
        }
    }

    public void ShowRewardVideo(Action onSuccess, Action<VideoErrorType> onError)
    {
        if (IsRewardVideoLoaded())
        {
            Log("Show RewardVideo");
            _currentRewardVideo.Show((bool success) =>
            {
                Log("RewardVideo close");
                // _currentRewardVideo is cleared and the next request is started before the
                // caller's callbacks run.
                RequestRewardVideo();
                if (success)
                {
                    onSuccess.Execute();
                }
                else
                {
                    onError.Execute(VideoErrorType.NotSuccess);
                }
            });
        }
        else
        {
            // When no video is loaded, onError gets NotAvailable right away and no unit is shown.
            onError.Execute(VideoErrorType.NotAvailable);
        }
    }

    void Log(object msg)
    {
        Debug.Log(msg);
    }

    void InitBanner()
    {
        string unitId = GetAdmobBannerId();

        if (!string.IsNullOrEmpty(unitId))
        {
            // A smart banner at the bottom; ShowBanner and HideBanner do nothing until this has
            // created it.
            _banner = new BannerView(unitId, AdSize.SmartBanner, AdPosition.Bottom);
            AdRequest.Builder builder = new AdRequest.Builder();
            AdUtil.AddTestDevice(builder);
            _banner.LoadAd(builder.Build());
        }
    }

    public void ShowBanner()
    {
        if (_banner != null)
        {
            _banner.Show();
        }
    }

    public void HideBanner()
    {
        if (_banner != null)
        {
            _banner.Hide();
        }
    }

    /// <summary>
    /// Both getters return the Android fields; the iOS fields are trimmed in Start but not read
    /// here.
    /// </summary>
    protected string GetAdmobBannerId()
    {
        return AndroidAdmobBanner;
    }

    protected string GetAdmobAppId()
    {
        return AndroidAdmobAppId;
    }

    public bool DisableAd
    {
        get
        {
            // Ads count as disabled whenever the key exists, whatever value is stored under it.
            return PlayerPrefs.HasKey(DisableAdKey);
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt(DisableAdKey, 1);
                // Only the banner is torn down here; an interstitial that is already loaded stays
                // current.
                DestroyBanner();
            }
            else
            {
                // Clearing the key does not recreate the banner; only InitAd creates it.
                PlayerPrefs.DeleteKey(DisableAdKey);
            }
        }
    }

    public void FacebookInterstitial()
    {
        // Each Audience Network test method asks for a unit id through the input panel. Once
        // HideInput supplies the id, it loads the ad and shows it as soon as it loads.
        GetInput((string unitId) =>
        {
            AudienceNetwork.InterstitialAd interstitialAd = new AudienceNetwork.InterstitialAd(unitId);
            // Register OnLoad delegate
            interstitialAd.Register(gameObject);
            interstitialAd.InterstitialAdDidLoad = delegate ()
            {
                Debug.Log("Interstitial ad loaded.");
                interstitialAd.Show();
            };

            // Register OnFail delegate
            interstitialAd.InterstitialAdDidFailWithError = delegate (string error)
            {
                Debug.Log("Interstitial ad failed to load with error: " + error);
            };

            // Register OnImpression delegate
            interstitialAd.InterstitialAdWillLogImpression = delegate ()
            {
                Debug.Log("Interstitial ad logged impression.");
            };

            // Register OnClick delegate
            interstitialAd.InterstitialAdDidClick = delegate ()
            {
                Debug.Log("Interstitial ad clicked.");
            };

            interstitialAd.LoadAd();
        });
    }

    public void FacebookBanner()
    {
        GetInput((string unitId) =>
        {
            AudienceNetwork.AdView adView = new AudienceNetwork.AdView(unitId, AudienceNetwork.AdSize.BANNER_HEIGHT_50);
            adView.Register(gameObject);
            adView.AdViewDidLoad = delegate ()
            {
                Debug.Log("Ad view loaded.");
                adView.Show(100);
            };

            adView.AdViewDidFailWithError = delegate (string error)
            {
                Debug.Log("Ad view failed to load with error: " + error);
            };

            adView.AdViewWillLogImpression = delegate ()
            {
                Debug.Log("Ad view logged impression.");
            };

            adView.AdViewDidClick = delegate ()
            {
                Debug.Log("Ad view clicked.");
            };
            adView.LoadAd();
        });
    }

    public void FacebookReward()
    {
        GetInput((string unitId) =>
        {
            AudienceNetwork.RewardedVideoAd rewardedVideoAd = new AudienceNetwork.RewardedVideoAd(unitId);
            rewardedVideoAd.Register(gameObject);
            rewardedVideoAd.RewardedVideoAdDidLoad = delegate ()
            {
                Debug.Log("RewardedVideo ad loaded.");
                rewardedVideoAd.Show();
            };

            rewardedVideoAd.RewardedVideoAdDidFailWithError = delegate (string error)
            {
                Debug.Log("RewardedVideo ad failed to load with error: " + error);
            };

            rewardedVideoAd.RewardedVideoAdWillLogImpression = delegate ()
            {
                Debug.Log("RewardedVideo ad logged impression.");
            };

            rewardedVideoAd.RewardedVideoAdDidClick = delegate ()
            {
                Debug.Log("RewardedVideo ad clicked.");
            };

            rewardedVideoAd.LoadAd();

        });
    }

    void GetInput(Action<string> callback)
    {
        // The field is emptied so that HideInput fires only after a new id is typed.
        InputField.text = string.Empty;
        InputPanel.SetActive(true);
        _inputCallback = callback;
    }

    public void HideInput()
    {
        InputPanel.SetActive(false);
        // Closing the panel with an empty field hides it without calling back.
        if (_inputCallback != null && !string.IsNullOrEmpty(InputField.text))
        {
            _inputCallback(InputField.text);
        }
    }

    public void ShowTest(bool isShow)
    {
        Canvas.SetActive(isShow);
    }
}
