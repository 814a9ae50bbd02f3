/*
 * Keeps one persistent hub object that finds the app's controllers in Awake and exposes them as
 * read-only properties. It can also append text to a UI label. Because the GameObject survives
 * scene loads, the references are set only once. Each reference is whatever FindObjectOfType
 * returned at that Awake, or null if no active object of that type existed then.
 */
using Assets._Scripts.Data;
using Assets._Scripts.GameServices;
using Assets._Scripts.Popup;
using Assets._Scripts.Store;
using Assets._Scripts.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._Scripts
{
    public class GeneralController : MonoBehaviour
    {
        [SerializeField] private Text _text;

        /// <summary>
        /// This property is typed ApplicationController, and inside this class the name Application
        /// resolves to it instead of UnityEngine.Application.
        /// </summary>
        public ApplicationController Application { get; private set; }
        public NativesController Natives { get; private set; }
        public InAppPurchaseController InAppPurchase { get; private set; }
        public AchievementsController Achievements { get; private set; }
        public WizzoController WizzoCtrl { get; private set; }
        public LeaderboardController Leaderboard { get; private set; }
        public GooglePlaySaveController GooglePlaySave { get; private set; }
        public ICloudSaveController ICloudSave { get; private set; }
        public EconomyController Economy { get; private set; }
        public PopupController Popup { get; private set; }
        public AnalyticsController Analytics { get; private set; }
        public AudioController Audio { get; private set; }
        public AdController Ad { get; private set; }

        private void Awake()
        {
            // The object is kept across scene changes, so the lookups below run once for its whole
            // life and are not repeated in later scenes.
            DontDestroyOnLoad(gameObject);

            Application = FindObjectOfType<ApplicationController>();
            Economy = FindObjectOfType<EconomyController>();
            Popup = FindObjectOfType<PopupController>();
            Analytics = FindObjectOfType<AnalyticsController>();
            Natives = FindObjectOfType<NativesController>();
            InAppPurchase = FindObjectOfType<InAppPurchaseController>();
            Achievements = FindObjectOfType<AchievementsController>();
            Leaderboard = FindObjectOfType<LeaderboardController>();
            GooglePlaySave = FindObjectOfType<GooglePlaySaveController>();
            ICloudSave = FindObjectOfType<ICloudSaveController>();
            Audio = FindObjectOfType<AudioController>();
            Ad = FindObjectOfType<AdController>();
            WizzoCtrl = FindObjectOfType<WizzoController>();
        }

        private void Start()
        {
        }

        public void ChangeText(string txt)
        {
            // Appends rather than replaces, adding each piece followed by a fixed separator, so
            // the label text grows longer with every call.
            _text.text += txt + " /* */ ";
        }
    }
}
