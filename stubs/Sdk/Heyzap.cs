// Stands in for the Heyzap ads SDK: HeyzapAds, HZInterstitialAd, HZIncentivizedAd, HZBannerAd, HZBannerShowOptions.
namespace Heyzap
{
    /// <summary>SDK start and the mediation test screen (logged only).</summary>
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int options)
        {
            StandIn.Log("Heyzap", "Start " + publisherId + " options " + options);
        }

        public static void ShowMediationTestSuite()
        {
            StandIn.Log("Heyzap", "ShowMediationTestSuite");
        }
    }

    /// <summary>
    /// Interstitial ads. Availability is set by the host (SetAvailable, default true); the listener
    /// hears "available" on Fetch and "show"/"hide" on Show ("failed" when none is available).
    /// </summary>
    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private const string DefaultTag = "default";
        private static AdDisplayListener _listener;
        private static bool _isAvailable = true;

        static HZInterstitialAd()
        {
            StandIn.Resetting += () =>
            {
                _listener = null;
                _isAvailable = true;
            };
        }

        /// <summary>Host/test hook: whether an ad can be fetched and shown.</summary>
        public static void SetAvailable(bool isAvailable)
        {
            _isAvailable = isAvailable;
        }

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            _listener = listener;
        }

        public static void Fetch()
        {
            StandIn.Log("Heyzap", "Interstitial Fetch -> " + (_isAvailable ? "available" : "none"));
            if (_isAvailable)
            {
                Notify("available");
            }
        }

        public static bool IsAvailable()
        {
            return _isAvailable;
        }

        public static void Show()
        {
            StandIn.Log("Heyzap", "Interstitial Show" + (_isAvailable ? string.Empty : " -> failed"));
            if (_isAvailable)
            {
                Notify("show");
                Notify("hide");
            }
            else
            {
                Notify("failed");
            }
        }

        private static void Notify(string adState)
        {
            if (null != _listener)
            {
                _listener(adState, DefaultTag);
            }
        }
    }

    /// <summary>
    /// Rewarded video ads. Availability is set by the host (SetAvailable, default true); Show
    /// answers with NextResult.
    /// </summary>
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        public const string ResultComplete = "incentivized_result_complete";
        public const string ResultIncomplete = "incentivized_result_incomplete";
        public const string ResultFailed = "failed";

        private const string DefaultTag = "default";
        private static AdDisplayListener _listener;
        private static bool _isAvailable = true;

        /// <summary>
        /// Host/test hook: what the next Show reports: ResultComplete (the default), ResultIncomplete
        /// or ResultFailed. Used once, then back to ResultComplete.
        /// </summary>
        public static string NextResult = ResultComplete;

        static HZIncentivizedAd()
        {
            StandIn.Resetting += () =>
            {
                _listener = null;
                _isAvailable = true;
                NextResult = ResultComplete;
            };
        }

        /// <summary>Host/test hook: whether a video can be fetched and shown.</summary>
        public static void SetAvailable(bool isAvailable)
        {
            _isAvailable = isAvailable;
        }

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            _listener = listener;
        }

        public static void Fetch()
        {
            StandIn.Log("Heyzap", "Incentivized Fetch -> " + (_isAvailable ? "available" : "none"));
            if (_isAvailable)
            {
                Notify("available");
            }
        }

        public static bool IsAvailable()
        {
            return _isAvailable;
        }

        /// <summary>Reports "show", NextResult, "hide"; only "failed" when failing or unavailable.</summary>
        public static void Show()
        {
            string result = _isAvailable ? NextResult : ResultFailed;
            NextResult = ResultComplete;
            StandIn.Log("Heyzap", "Incentivized Show -> " + result);
            if (ResultFailed == result)
            {
                Notify(ResultFailed);
                return;
            }
            Notify("show");
            Notify(result);
            Notify("hide");
        }

        private static void Notify(string adState)
        {
            if (null != _listener)
            {
                _listener(adState, DefaultTag);
            }
        }
    }

    /// <summary>Banner ads: shown or hidden.</summary>
    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions showOptions)
        {
            StandIn.Log("Heyzap", "Banner ShowWithOptions " + (null != showOptions ? showOptions.Position : "null"));
        }

        public static void Hide()
        {
            StandIn.Log("Heyzap", "Banner Hide");
        }
    }

    /// <summary>Where a banner is shown.</summary>
    public class HZBannerShowOptions
    {
        public const string POSITION_TOP = "top";

        public string Position;
    }
}
