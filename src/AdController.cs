/*
 * Wraps the Heyzap SDK for interstitial, banner and rewarded video ads, and decides when an
 * interstitial or a revive video may be offered. Awake starts the SDK, and Start registers display
 * listeners and prefetches both ad types. Two counters drive the decisions: _loseCount paces
 * interstitials, and _dieCount gates the revive video. Rewarded video outcomes are forwarded to
 * the three public Action fields.
 */
using System;
using Assets._Scripts.Data;
using Assets._Scripts.Popup;
using UnityEngine;
using Heyzap;

public class AdController : MonoBehaviour
{
    [SerializeField]
    private string _publisherId;
    [SerializeField]
    private int _attemptCountForAd;
    [SerializeField]
    private int _dieCountForVideo;

    private int _loseCount;

    // events
    public Action RewardedVideoWatchedAction;
    public Action RewardedVideoWatchedFailedAction;
    public Action RewardedVideoNotWatchedAction;

    private UserData _userData;
    private PopupController _popupController;
    private int _dieCount;
    private bool _showIntroAd;

    private Heyzap.HZBannerShowOptions _showOptions;


    #region Unity lifecycle
    void Awake()
    {
        HeyzapAds.Start(_publisherId, HeyzapAds.FLAG_NO_OPTIONS);
        DontDestroyOnLoad (this);

        _userData = FindObjectOfType<UserData>();
        _popupController = FindObjectOfType<PopupController>();
    }
    #endregion

    void Start()
    {
        _showIntroAd = false;

        _showOptions = new HZBannerShowOptions ();
        _showOptions.Position = HZBannerShowOptions.POSITION_TOP;

        // Maps the SDK's rewarded video state strings to the three dispatch methods; any other
        // state is ignored.
        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag) {
            if (adState.Equals ("failed")) {
                DispatchRewardVideoWatchedFailedAction ();
            } else if (adState.Equals ("incentivized_result_incomplete")) {
                DispatchRewardVideoNotWatchedAction ();
            } else if (adState.Equals ("incentivized_result_complete")) {
                DispatchRewardVideoWatchedAction ();
            }
        };

        // The intro interstitial is shown only when a fetch reports it available while
        // _showIntroAd is set; clearing the flag keeps later fetches from showing it again.
        HZInterstitialAd.AdDisplayListener interstitialAdListener = delegate (string adState, string adTag) {
            if(adState.Equals("available")){
                if(_showIntroAd){
                    HZInterstitialAd.Show();
                    _showIntroAd = false;
                }
            }
        };


        HZIncentivizedAd.SetDisplayListener(listener);
        HZIncentivizedAd.Fetch();

        HZInterstitialAd.SetDisplayListener (interstitialAdListener);
        HZInterstitialAd.Fetch();

        _dieCount = _dieCountForVideo;
    }

    public void ShowIntroAd(){

        if (_userData.NoAdsBought)
            return;

        _showIntroAd = true;
        HZInterstitialAd.Fetch();
    }

    public void ShowAd(bool IsCanCantinue)
    {
        _dieCount ++;

        // _dieCount counts every call, but _loseCount grows only when no-ads is not bought,
        // because || stops early. With _attemptCountForAd at 3, calls one and two return. The
        // third call shows an ad if one is loaded and continuing is allowed, then resets the
        // count. If no ad is loaded, the count is kept, so the next call tries again.
        if (_userData.NoAdsBought || ++_loseCount < _attemptCountForAd || !IsCanCantinue)
            return;

        if (HZInterstitialAd.IsAvailable ()) {
            HZInterstitialAd.Show();
            _loseCount = 0;
        }
        HZInterstitialAd.Fetch();
    }

    public void ShowBanner()
    {
        HZBannerAd.ShowWithOptions(_showOptions);
    }

    public void HideBanner()
    {
        HZBannerAd.Hide();
    }

    public void ShowMediationTestSuite()
    {
        HeyzapAds.ShowMediationTestSuite();
    }

    public bool IsPopupReviveButtonVideoAvailable(){
        // True once at least _dieCountForVideo ShowAd calls have passed since the last video.
        // _dieCount starts at that threshold, so the first revive can offer a video. After
        // ShowRewardedVideo sets it to 0, a threshold of 3 needs three more calls.
        return IsVideoAvailable () && ! (_dieCount < _dieCountForVideo);
    }

    public bool IsVideoAvailable(){
        return HZIncentivizedAd.IsAvailable ();
    }

    public void ShowRewardedVideo()
    {
        _dieCount = 0;
        HZIncentivizedAd.Show();
        HZIncentivizedAd.Fetch();
    }

    private void DispatchRewardVideoWatchedAction(){
        if (RewardedVideoWatchedAction != null) {
            RewardedVideoWatchedAction ();
        }
    }

    private void DispatchRewardVideoNotWatchedAction(){
        if (RewardedVideoNotWatchedAction != null) {
            RewardedVideoNotWatchedAction ();
        }
    }

    private void DispatchRewardVideoWatchedFailedAction(){
        if (RewardedVideoWatchedFailedAction != null) {
            RewardedVideoWatchedFailedAction ();
        }
    }
}
