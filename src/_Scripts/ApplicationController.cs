using UnityEngine;

namespace Assets._Scripts
{
    /// <summary>
    /// Feature switches set in the inspector, and the flag that sends IntroScene to the locked level.
    /// </summary>
    public class ApplicationController : MonoBehaviour
    {
        [SerializeField]
        private bool _isTestMode;
        [SerializeField]
        private bool _isPopupReviveAvailable;
        [SerializeField]
        private bool _isCoinsAvailable;
        [SerializeField]
        private bool _isPremiumVersionAvailable;
        [SerializeField]
        private bool _isPurchaseAvailable;
        [SerializeField]
        private bool _isPurchaseUnlockKeyAvailable;

        /// <summary>
        /// Set when the next level is locked; IntroScene selects that level and clears it.
        /// </summary>
        public bool GoToLockedLevel { get; set; }

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        public bool IsTestMode()
        {
            return _isTestMode;
        }

        public bool IsPopupReviveAvailable()
        {
            return _isPopupReviveAvailable;
        }

        public bool IsCoinsAvailable()
        {
            return _isCoinsAvailable;
        }

        public bool IsPremiumVersionAvailable()
        {
            return _isPremiumVersionAvailable;
        }

        public bool IsPurchaseAvailable()
        {
            return _isPurchaseAvailable;
        }

        public bool IsPurchaseUnlockKeyAvailable()
        {
            return _isPurchaseUnlockKeyAvailable;
        }
    }
}
