/*
 * Runs one level of a two-actor runner game. It connects player events, on-screen buttons,
 * gestures, popups, ads, recording and saved progress. Start waits for the level to load, then
 * LevelLoadComplete applies the level settings and enables input once the loading screen hides.
 * The first button press starts the level, and Update moves the level and backgrounds while it
 * plays. Collisions lead to fail, revive or win flows that update user data and then restart,
 * continue or change scene. The boolean flags here are the shared state that gates input and
 * movement, so every flow sets them in a specific order.
 */
using System.Collections;
using Assets._Scripts.Control;
using Assets._Scripts.Data;
using Assets._Scripts.Level;
using Assets._Scripts.Obstacles;
using Assets._Scripts.Popup;
using Assets._Scripts.Util;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets._Scripts
{
    /// <summary>
    /// Scene controller that drives the level lifecycle. External controllers are found at Awake,
    /// and their callbacks are routed back into the flag fields below.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        [SerializeField]
        private PlayerController _playerController;
        [SerializeField]
        private LevelController _levelController;

        [SerializeField]
        private Button _leftButton;
        [SerializeField]
        private Button _rightButton;

        /// <summary>
        /// Debug toggle object. Start shows it only in test mode, and pressing it flips
        /// immortality, which makes obstacle hits ignored.
        /// </summary>
        [SerializeField]
        private GameObject _immortalButton;
        [SerializeField]
        private GameObject _buttonWin;

        [SerializeField]
        private Canvas _canvas;

        /// <summary>
        /// Analytics-style hooks that receive pack id and level id. The win and lose actions also
        /// receive the passed distance percent. Each is raised only when it is non-null.
        /// </summary>
        public System.Action<int, int> LevelStartAction;
        public System.Action<int, int, int> LevelWinAction;
        public System.Action<int, int, int> LevelLoseAction;
        
        /// <summary>
        /// True while obstacle hits are ignored: toggled in test mode, and forced on for three
        /// seconds after a revive.
        /// </summary>
        private bool _isImmortalMode;
        /// <summary>
        /// Set once the first input of an attempt has started the level. Until then, both buttons
        /// start the level instead of acting.
        /// </summary>
        private bool _isGameStart;
        /// <summary>
        /// Gates Update: the level and backgrounds move only while this is true.
        /// </summary>
        private bool _isGamePlaying;
        /// <summary>
        /// Blocks jump and switch input while the player is changing state or has reached the level
        /// end.
        /// </summary>
        private bool _isBusy;
        private bool _isTutorialMode;
        private bool _isTutorialScreenShown;
        private bool _isLeftButtonDisabled;
        private bool _isRightButtonDisabled;
        /// <summary>
        /// Allows at most one revive per attempt. ContinuePlaying clears it, and RestartLevel and
        /// LevelLoadComplete set it again.
        /// </summary>
        private bool _isCanCantinue;
        /// <summary>
        /// Remembers which single button a tutorial screen accepts, so that it can be applied after
        /// the input delay.
        /// </summary>
        private bool _isRightButtonEnabled;
        /// <summary>
        /// Makes the intro tutorial popup appear only the first time StartTutorial runs after
        /// CheckTutorial enabled tutorial mode.
        /// </summary>
        private bool _isTutorialPopupCanBeShown;

        private GameObject _tutorialScreen;
        /// <summary>
        /// Speed value from the level properties. Update passes it to the level each frame, and the
        /// backgrounds receive it on load.
        /// </summary>
        private int _gameSpeed;

        private UserData _userData;
        private LevelBackgroundController _bgController;
        private ModernLevelBackgroundController _modernBgController;
        private GesturesController _gestureController;
        private AudioController _audioController;
        private AdController _adController;
        private PopupController _popupController;
        private AnalyticsController _analyticsController;
        private RecordController _recordController;
        private LoadingScreenController _loadingScreenController;
        private ApplicationController _applicationController;
        private GeneralController _controllers;

        private bool _isPausePopupShown;
        /// <summary>
        /// Set when the actor tagged Actor1 dies on a hedgehog obstacle. It decides whether the
        /// hedgehog jump hint popup replaces the revive and fail flow.
        /// </summary>
        private bool _isPlayer1HitBigHedgehog;

        private void OnApplicationPause(bool pauseStatus)
        {
            // Freezes the game when the app is backgrounded mid-play. The next left or right press
            // only restores time scale 1 and is consumed by that.
            if (pauseStatus && _isGamePlaying)
            {
                Time.timeScale = 0;
            }
        }

        private void Awake()
        {
            // Time.timeScale is global and survives scene loads, and this class sets it to 0 or
            // 0.3, so every scene entry starts from normal speed.
            Time.timeScale = 1;
            _userData = FindObjectOfType<UserData>();
            _gestureController = FindObjectOfType<GesturesController>();
            _controllers = FindObjectOfType<GeneralController>();
            _audioController = FindObjectOfType<AudioController>();
            _adController = FindObjectOfType<AdController>();
            _analyticsController = FindObjectOfType<AnalyticsController>();
            _recordController = FindObjectOfType<RecordController>();
            _loadingScreenController = FindObjectOfType<LoadingScreenController>();
            _applicationController = FindObjectOfType<ApplicationController>();

            // Popup and analytics controllers get a back-reference to this instance so they can
            // call its public flow methods.
            _popupController = FindObjectOfType<PopupController>();
            _popupController.GameController = this;
            _analyticsController.GameController = this;
        }

        /// <summary>
        /// Coroutine Start: listeners are attached and input is disabled before the level loads.
        /// Input is re-enabled only inside the loading-screen hide callback in LevelLoadComplete.
        /// </summary>
        private IEnumerator Start()
        {
            AddListeners();

            _isLeftButtonDisabled = true;
            _isRightButtonDisabled = true;

            if (_applicationController.IsTestMode())
            {
                _immortalButton.gameObject.SetActive(true);
                _buttonWin.gameObject.SetActive(true);
            }

            // Sets the half-height from the aspect ratio so the visible half-width is always 9.8
            // units. For example, on a 1080x1920 portrait screen the size is 9.8*1920/1080, about
            // 17.4.
            Camera.main.orthographicSize = 9.8f * Screen.height/Screen.width;
            yield return _levelController.LoadLevel();
            LevelLoadComplete();
            _audioController.PlayIngameMusic();
        }

        private void Update()
        {
            // Keyboard or controller Jump is handled before the playing check, so it can also
            // start the level or dismiss a tutorial screen.
            if (Input.GetButtonDown("Jump"))
            {
                LeftButtonClick();
            }

            if (!_isGamePlaying)
            {
                return;
            }

            // Either background controller may be absent from the level, so each one is moved only
            // if LevelLoadComplete found it.
            if ((null != _bgController))
            {
                _bgController.MoveBackgrounds();
            }

            if ((null != _modernBgController))
            {
                _modernBgController.MoveBackgrounds();
            }

            _levelController.Move(_gameSpeed);
        }

        /// <summary>
        /// Back-gesture handler. It restores time, stops recording and counts a death only if the
        /// attempt had started. If a popup is open, it is hidden first and the intro scene loads
        /// from the hide callback.
        /// </summary>
        private void CheckBackButtonClick()
        {
            Time.timeScale = 1;
            _recordController.StopRecording();
            _isGamePlaying = false;
            if (null != _playerController)
            {
                _playerController.StopAnimation();
            }
            if (_isGameStart)
            {
                _userData.IncrementLevelDieCount(PackId(), LevelId());
            }
            if (_popupController.IsPopupShown())
            {
                _popupController.HidePopup(LoadIntroScene);
            }
            else
            {
                LoadIntroScene();
            } 
        }

        /// <summary>
        /// True when the current popup carries either the tutorial component or the end-tutorial
        /// component.
        /// </summary>
        private bool IsTutorialPopupShown()
        {
            return _popupController.IsPopupShown() && (null != _popupController.CurrentPopup().GetComponent<PopupTutorialController>() || null != _popupController.CurrentPopup().GetComponent<PopupEndTutorialController>());
        }

        /// <summary>
        /// Uses plain assignment, so each call replaces the player's delegates instead of stacking
        /// duplicates. This is why ContinuePlaying and ReInitParamas can call it again safely.
        /// LevelFailAnimationCompleteAction is the one hook set here that RemovePlayersListeners
        /// does not clear.
        /// </summary>
        private void AddListeners()
        {
            _playerController.PlayerHitObstacleAction = PlayerHitObstacleListener;
            _playerController.PlayerHitExitAction = PlayerHitExitListener;
            _playerController.PlayerHitLevelEndAction = PlayerHitLevelEndListener;
            _playerController.PlayerHitTutorialPropertiesAction = PlayerHitTutorialActionListener;
            _playerController.PlayerHitTutorialPlayerStopLineAction = PlayerHitTutorialPlayerStopLineActionListener;
            _playerController.PlayerHitTutorialEndAction = PlayerHitTutorialEndActionListener;
            _playerController.LevelFailAnimationCompleteAction = LevelFailedAnimationCompleteListener;
            _playerController.PlayerStateChangeStartAction = PlayerStateChangeStartActionListener;
            _playerController.PlayerStateChangeEndAction = PlayerStateChangeEndActionListener;
        }

        /// <summary>
        /// Detaches gesture and player callbacks so that no further hits or swipes reach this
        /// controller while a popup or scene change is in progress.
        /// </summary>
        private void RemovePlayersListeners()
        {
            if (null != _gestureController)
            {
                _gestureController.SwipeListener -= SwipeListener;
                _gestureController.BackListener -= CheckBackButtonClick;
            }
            _playerController.PlayerHitObstacleAction -= PlayerHitObstacleListener;
            _playerController.PlayerHitExitAction -= PlayerHitExitListener;
            _playerController.PlayerHitLevelEndAction -= PlayerHitLevelEndListener;
            _playerController.PlayerHitTutorialPropertiesAction -= PlayerHitTutorialActionListener;
            _playerController.PlayerHitTutorialPlayerStopLineAction -= PlayerHitTutorialPlayerStopLineActionListener;
            _playerController.PlayerHitTutorialEndAction -= PlayerHitTutorialEndActionListener;
            _playerController.PlayerStateChangeStartAction -= PlayerStateChangeStartActionListener;
            _playerController.PlayerStateChangeEndAction -= PlayerStateChangeEndActionListener;
        }

        /// <summary>
        /// Resets per-attempt flags, so a new revive becomes available and the hedgehog hint is
        /// cleared. It then hides any popup and rebuilds the level behind the loading screen
        /// through ReInitParamas.
        /// </summary>
        public void RestartLevel()
        {
            Time.timeScale = 1;
            _recordController.StopRecording();
            _isGameStart = false;
            _isPausePopupShown = false;

            _isCanCantinue = true;
            _isPlayer1HitBigHedgehog = false;

            _popupController.HidePopup();
            _loadingScreenController.Show(ReInitParamas);
        }

        /// <summary>
        /// Runs while the loading screen covers the view. It resets the player from the level
        /// properties, calling Restart before SetState, then rewires listeners and resets the
        /// backgrounds, the level and any TutorialController.
        /// </summary>
        private void ReInitParamas()
        {
            var levelProperties = _levelController.GetLevelProperties();
            _playerController.Restart(levelProperties.GetPlayerState(), !levelProperties.IsReverseGravity());
            _playerController.IsJumpEnabled = levelProperties.IsJumpEnabled();
            _playerController.SetMovementSide(levelProperties.GetUpLevelMovementSide(), levelProperties.GetDownLevelMovementSide());
            _playerController.SetState(levelProperties.GetPlayerState(), !levelProperties.IsReverseGravity());
            
            if (null != _gestureController)
            {
                // The back gesture stays detached during the reload. It is re-attached only after
                // the loading screen has finished hiding.
                _gestureController.BackListener -= CheckBackButtonClick;
            }
            AddListeners();
            if (null != _bgController)
            {
                _bgController.Restart();
            }
            if (null != _modernBgController)
            {
                _modernBgController.Restart();
            }
            _rightButton.gameObject.SetActive(true);
            _leftButton.gameObject.SetActive(true);
            _levelController.Restart();
            TutorialController tutorialController = FindObjectOfType<TutorialController>();
            if (null != tutorialController)
            {
                tutorialController.Restart();
            }
            _loadingScreenController.Hide(() =>
            {
                if (null != _gestureController)
                {
                    _gestureController.BackListener -= CheckBackButtonClick;
                    // Removing before adding keeps repeated reloads from leaving two back-gesture
                    // subscriptions.
                    _gestureController.BackListener += CheckBackButtonClick;
                }
                
                // Clears any busy state left from the previous attempt's level end or state change
                // before input is allowed again.
                _isBusy = false;
                _isLeftButtonDisabled = false;
                _isRightButtonDisabled = false;
                if (_isTutorialMode)
                {
                    StartTutorial();
                }
            });
        }

        /// <summary>
        /// Detaches listeners first so that no collision callbacks run during the asynchronous
        /// scene load.
        /// </summary>
        public void LoadIntroScene()
        {
            RemovePlayersListeners();
            _loadingScreenController.Show(() =>
            {
                SceneManager.LoadSceneAsync("IntroScene");
            });
        }

        public void LoadCreditsScene()
        {
            RemovePlayersListeners();
            _loadingScreenController.Show(() =>
            {
                SceneManager.LoadSceneAsync("CreditsScene");
            });
        }

        /// <summary>
        /// Picks the scene after a win. At the end of pack 1 it advances the pack and returns to
        /// the intro. If no next level exists, or the next level is locked, it also returns to the
        /// intro, and a locked level sets GoToLockedLevel. Otherwise it saves the next level as
        /// last played and reloads GameScene.
        /// </summary>
        public void LoadNextScene()
        {
            var newLevel = GetNextLevel();

            // Checked before the -1 case so that finishing pack 1 moves progress to the next pack
            // and does not just return to the intro.
            if ((PackId() == 1) && (_userData.IsLastLevel(PackId(), LevelId())))
            {
                _userData.GotoNextPack();
                LoadIntroScene();
                return;
            }

            if (newLevel == -1)
            {
                LoadIntroScene();
                return;
            }

            if (!_userData.IsLevelUnlocked(PackId(), newLevel))
            {
                _applicationController.GoToLockedLevel = true;
                LoadIntroScene();
                return;
            }
            
            _userData.SetLastPlayedLevel(PackId(), newLevel);
            // Read after SetLastPlayedLevel so the loading text shows the pack and level that are
            // about to load.
            var lastPlayedPackId = _userData.LastPlayedPackId;
            RemovePlayersListeners();
            _loadingScreenController.ShowWithText(lastPlayedPackId, newLevel, () =>
            {
                SceneManager.LoadSceneAsync("GameScene");
            });
        }

        /// <summary>
        /// Returns the following level id, or -1 when the current level is the pack's last. For
        /// example, level 4 gives 5, and the last level gives -1.
        /// </summary>
        private int GetNextLevel()
        {
            return !_userData.IsLastLevel(PackId(), LevelId()) ? LevelId() + 1 : -1;
        }

        public void ImmortalButtonPressHandler()
        {
            _isImmortalMode = !_isImmortalMode;
        }

        /// <summary>
        /// Left input handler. A frozen time scale is resumed first, then the disabled flag is
        /// checked, then an open tutorial screen is dismissed with a jump. Only after all of that
        /// does the press become a jump.
        /// </summary>
        public void LeftButtonClick()
        {
            // Tolerance comparison because Time.timeScale is a float set to 0 by
            // OnApplicationPause.
            if (System.Math.Abs(Time.timeScale) < 0.00001)
            {
                Time.timeScale = 1;
                return;
            }
            if (_isLeftButtonDisabled)
            {
                return;
            }

            if (_isTutorialScreenShown)
            {
                HideTutorial(true);
                return;
            }
            JumpPlayers();
        }

        /// <summary>
        /// Right input handler, mirroring LeftButtonClick, except that it switches players and
        /// dismisses the tutorial with a switch.
        /// </summary>
        public void RightButtonClick()
        {
            if (System.Math.Abs(Time.timeScale) < 0.00001)
            {
                Time.timeScale = 1;
                return;
            }
            if (_isRightButtonDisabled)
            {
                return;
            }

            if (_isTutorialScreenShown)
            {
                HideTutorial(false);
                return;
            }

            SwitchPlayer();
        }

        /// <summary>
        /// The first input of an attempt starts the level rather than switching. After that, input
        /// is ignored in tutorial mode, where HideTutorial drives the player directly, and while
        /// _isBusy is set.
        /// </summary>
        private void SwitchPlayer()
        {
            if (!_isGameStart)
            {
                StartLevel();
                return;
            }
            if (_isTutorialMode || _isBusy)
            {
                return;
            }
            _playerController.SwitchPlayers();
        }

        /// <summary>
        /// Same gating as SwitchPlayer, but the action is a jump.
        /// </summary>
        private void JumpPlayers()
        {
            if (!_isGameStart)
            {
                StartLevel();
                return;
            }
            if (_isTutorialMode || _isBusy)
            {
                return;
            }
            _playerController.JumpPlayers();
        }

        private void ShowPopupRate()
        {
            _popupController.ShowPopupRate();
        }

        /// <summary>
        /// Player trigger for a tutorial step. It is ignored outside tutorial mode.
        /// </summary>
        private void PlayerHitTutorialActionListener(GameObject tutorialScreen, bool isRightButtonEnabled)
        {
            if (_isTutorialMode)
            {
                ShowTutorial(tutorialScreen, isRightButtonEnabled);
            }
        }

        /// <summary>
        /// Slows time to 0.3 and disables both buttons, then adds the tutorial prefab instance as
        /// the canvas's first child so it draws behind other UI.
        /// </summary>
        private void ShowTutorial(GameObject tutorialScreen, bool isRightButtonEnabled)
        {
            _isTutorialScreenShown = true;
            Time.timeScale = 0.3f;
            _isLeftButtonDisabled = true;
            _isRightButtonDisabled = true;
            _isRightButtonEnabled = isRightButtonEnabled;
            _tutorialScreen = Instantiate(tutorialScreen);

            _tutorialScreen.transform.SetParent(_canvas.transform, false);
            _tutorialScreen.transform.SetSiblingIndex(0);

            // Invoke runs on scaled time, so 0.3*0.7 = 0.21 scaled seconds is about 0.7 real
            // seconds before a button is accepted.
            Invoke("EnableButtonForTutorial", Time.timeScale*0.7f);
        }

        /// <summary>
        /// Enables exactly one button. If the right button is allowed, the left one stays disabled;
        /// otherwise only the left one works.
        /// </summary>
        private void EnableButtonForTutorial()
        {
            _isLeftButtonDisabled = _isRightButtonEnabled;
            _isRightButtonDisabled = !_isRightButtonEnabled;
        }

        /// <summary>
        /// The press that dismisses the tutorial also performs its action, a jump for left or a
        /// switch for right, and restores normal time and movement.
        /// </summary>
        private void HideTutorial(bool isLeftButton)
        {
            _isGamePlaying = true;
            Time.timeScale = 1;
            _playerController.PlayIdleAnimation();

            if (isLeftButton)
            {
                _playerController.JumpPlayers();
            }
            else
            {
                _playerController.SwitchPlayers();
            }
            // The instance is only deactivated, not destroyed.
            _tutorialScreen.SetActive(false);
            _isLeftButtonDisabled = false;
            _isRightButtonDisabled = false;
            _isTutorialScreenShown = false;
        }

        private void CheckPlatinumAcheivments()
        {
            _controllers.Achievements.UnlockPlatinumAchievement();
        }

        /// <summary>
        /// An obstacle hit is ignored entirely while immortal. Otherwise listeners are detached
        /// first, so a second hit in the same fall cannot start a second fail.
        /// </summary>
        private void PlayerHitObstacleListener(GameObject player, GameObject obstacle)
        {
            if (_isImmortalMode)
            {
                return;
            }

            RemovePlayersListeners();
            LevelFail(player, obstacle);
        }

        /// <summary>
        /// Win path: the level is recorded as resolved, and then either the rate popup or the win
        /// popup is shown, never both.
        /// </summary>
        private void PlayerHitExitListener()
        {
            RemovePlayersListeners();
            _recordController.StopRecording();
            LevelResolve();
            if (_popupController.IsRatePopupCanShown())
            {
                ShowPopupRate();
            }
            else
            {
                ShowPopupWin();
            }
        }

        /// <summary>
        /// The level end unsubscribes only itself and the state-change hooks, then sets _isBusy so
        /// that jump and switch input stop. The last level of pack 0 goes straight to the game-win
        /// screen; any other level lets the player continue toward the exit.
        /// </summary>
        private void PlayerHitLevelEndListener()
        {
            _playerController.PlayerHitLevelEndAction -= PlayerHitLevelEndListener;
            _playerController.PlayerStateChangeStartAction -= PlayerStateChangeStartActionListener;
            _playerController.PlayerStateChangeEndAction -= PlayerStateChangeEndActionListener;
            _isBusy = true;

            if ((PackId() == 0) && (_userData.IsLastLevel(PackId(), LevelId())))
            {
                _recordController.StopRecording();
                RemovePlayersListeners();

                _playerController.SetLastLevelEndState();
                // Stores 100 percent with the full level size as the distance, the same values
                // LevelResolve uses.
                _userData.SetLevelPassedDistancePercent(PackId(), LevelId(), 100, _levelController.LevelSize);
                if (null != LevelWinAction)
                {
                    LevelWinAction(PackId(), LevelId(), 100);
                }

                LevelComplete();
                _loadingScreenController.ShowGameWin(ShowGameWinScene);
            }
            else
            {
                _playerController.SetLevelEndState();
            }
        }

        private void ShowGameWinScene()
        {
            SceneManager.LoadSceneAsync("GameWinScene");
        }

        /// <summary>
        /// Stops movement at a tutorial stop line, but only while a tutorial screen is waiting for
        /// input.
        /// </summary>
        private void PlayerHitTutorialPlayerStopLineActionListener()
        {
            if (!_isTutorialMode)
            {
                return;
            }
            if (!_isTutorialScreenShown)
            {
                return;
            }

            _isGamePlaying = false;
            _playerController.StopAnimation();
        }

        /// <summary>
        /// Enables the tutorial only for a level not yet passed and attempted fewer than two times.
        /// For example, with attempt count 2 it is skipped. StartLevel increments the count, so
        /// this reads the count before the current attempt.
        /// </summary>
        public void CheckTutorial(Tutorial tutorialName)
        {
            if (_userData.IsLevelPassed(PackId(), LevelId()) || _userData.GetLevelAttemptCount(PackId(), LevelId()) >= 2)
            {
                return;
            }
            _isTutorialMode = true;
            _isTutorialPopupCanBeShown = true;
        }

        private void ShowTutorialPopup()
        {
            _isTutorialPopupCanBeShown = false;
            _popupController.ShowPopupTutorial();
        }

        /// <summary>
        /// Called after the tutorial popup closes. If the attempt has not started, SwitchPlayer
        /// starts the level rather than switching.
        /// </summary>
        public void ContinueTutorial()
        {
            _isLeftButtonDisabled = false;
            _isRightButtonDisabled = false;
            if (_isGameStart)
            {
                StartMove();
            }
            else
            {
                SwitchPlayer();
            }
        }

        /// <summary>
        /// Ends tutorial mode for the rest of this attempt, freezes movement behind the end popup,
        /// and restores normal time that the tutorial screens had slowed.
        /// </summary>
        private void PlayerHitTutorialEndActionListener(Tutorial tutorialName)
        {
            if (!_isTutorialMode)
            {
                return;
            }

            _popupController.ShowPopupTutorialEnd();
            _isGamePlaying = false;
            _playerController.StopAnimation();
            _isTutorialMode = false;
            Time.timeScale = 1;
        }

        /// <summary>
        /// Resumes movement after the end-tutorial popup closes.
        /// </summary>
        public void ContinuePlayingAfterTutorialPopupEndClose()
        {
            _isGamePlaying = true;
            _playerController.PlayIdleAnimation();
        }

        /// <summary>
        /// Player state-change start and end bracket the busy window, during which jump and switch
        /// input is ignored.
        /// </summary>
        private void PlayerStateChangeStartActionListener()
        {
            _isBusy = true;
        }

        private void PlayerStateChangeEndActionListener()
        {
            _isBusy = false;
        }

        /// <summary>
        /// Chooses what follows a death animation. The hedgehog hint popup comes first, then a
        /// revive offer, then cross-promo or the standard fail popup.
        /// </summary>
        private void LevelFailedAnimationCompleteListener()
        {
            _playerController.LevelFailAnimationCompleteAction -= LevelFailedAnimationCompleteListener;
            _recordController.StopRecording();

            if (_isPlayer1HitBigHedgehog && _popupController.IsPopupTutorialHedgehogJumpCanBeShown())
            {
                _popupController.ShowPopupTutorialHedgehogJump();
                return;
            }

            // A revive is offered once per attempt, on any pack 1 level or on pack 0 levels with
            // an id above 1. It also needs coins, or a revive video when there are no coins; the
            // condition reduces to coins or video available.
            if (_applicationController.IsPopupReviveAvailable() && _isCanCantinue)
            {
                if (((PackId() == 0) 
                    && (1 < _userData.GetLastPlayedLevelId(PackId()))) 
                    || (PackId() == 1))
                {
                    if (_applicationController.IsCoinsAvailable()
                        || (!_applicationController.IsCoinsAvailable()
                            && _adController.IsPopupReviveButtonVideoAvailable()))
                    {
                        ShowPopupRevive();
                        return;
                    }
                }
            }

            if (_popupController.IsCrossPromoPopupCanShown())
            {
                _popupController.ShowPopupCrossPromo();
            }
            else
            {
                ShowPopupLevelFailed();
            }
        }

        /// <summary>
        /// Shows the share of the level still remaining. For example, if the player died at 62
        /// percent, the popup receives 38.
        /// </summary>
        public void ShowPopupRevive()
        {
            RemovePlayersListeners();
            var percent = _levelController.PassDistancePercent(_playerController.ActorHitedObsyacleLocalPosition);
            var percentLeft = 100 - percent;

            _popupController.ShowPopupRevive(percentLeft);
        }

        /// <summary>
        /// Shows the fail popup with the attempt count, then records the death and raises
        /// LevelLoseAction. The ad call is told whether a revive was still available, which is only
        /// on levels with an id above 1.
        /// </summary>
        public void ShowPopupLevelFailed()
        {
            RemovePlayersListeners();
            var percent = _levelController.PassDistancePercent(_playerController.ActorHitedObsyacleLocalPosition);
            _popupController.ShowPopupLevelFailed(percent, _userData.GetLevelAttemptCount(PackId(), LevelId()));
            _userData.IncrementLevelDieCount(PackId(), LevelId());
            if (null != LevelLoseAction)
            {
                LevelLoseAction(PackId(), LevelId(), _levelController.PassDistancePercent(_playerController.ActorHitedObsyacleLocalPosition));
            }
            _adController.ShowAd(_isCanCantinue && (1 < LevelId()));
        }

        /// <summary>
        /// Records the fail distance, both as a percent and as an absolute value, from the local
        /// position of the actor that hit the obstacle. It then plays the fail state and closes out
        /// the level.
        /// </summary>
        private void LevelFail(GameObject player, GameObject obstacle)
        {
            HedgehogObstacleCantroller hedgehog = obstacle.GetComponent<HedgehogObstacleCantroller>();
            // The hint flag is set only for Actor1 hitting an obstacle that has a hedgehog
            // component.
            if (player.CompareTag("Actor1") && (null != hedgehog))
            {
                _isPlayer1HitBigHedgehog = true;
            }

            _userData.SetLevelPassedDistancePercent(PackId(), 
                LevelId(), 
                _levelController.PassDistancePercent(_playerController.ActorHitedObsyacleLocalPosition), 
                _levelController.PassDistance(_playerController.ActorHitedObsyacleLocalPosition));
            _playerController.LevelFailed();
            LevelComplete();
        }

        /// <summary>
        /// Win bookkeeping: 100 percent at full level size, the win hook, and level close-out,
        /// followed by stopping the player animation.
        /// </summary>
        private void LevelResolve()
        {
            _userData.SetLevelPassedDistancePercent(PackId(), LevelId(), 100, _levelController.LevelSize);
            _playerController.LevelResolved();
            if (null != LevelWinAction)
            {
                LevelWinAction(PackId(), LevelId(), 100);
            }
            LevelComplete();
            _playerController.StopAnimation();
        }

        /// <summary>
        /// After the win popup, a premium popup follows only when a next level exists that is not
        /// passed, not unlocked and not unlockable.
        /// </summary>
        public void ShowPopupWin()
        {
            _popupController.ShowPopupLevelWin(_userData.GetLevelAttemptCount(PackId(), LevelId()));

            var newLevel = GetNextLevel();
            if ((newLevel != -1)
                && !_userData.IsLevelPassed(PackId(), newLevel)
                && !_userData.IsLevelUnlocked(PackId(), newLevel)
                && !_userData.IsCanUnlockLevel(PackId(), newLevel))
            {
                _popupController.ShowPopupPremium();
            }
        }

        /// <summary>
        /// Common end-of-attempt step for both win and fail. It hides and disables both buttons,
        /// stops movement, and adds this attempt's switch, jump and air-switch counts to user data.
        /// </summary>
        private void LevelComplete()
        {
            _rightButton.gameObject.SetActive(false);
            _leftButton.gameObject.SetActive(false);
            _isLeftButtonDisabled = true;
            _isRightButtonDisabled = true;
            _isGamePlaying = false;
            _userData.IncreaseSwitchCount(_playerController.SwitchCount);
            _userData.IncreaseJumpCount(_playerController.JumpCount);
            _userData.IncreaseAirSwitchCount(_playerController.AirSwitchCount);
            CheckPlatinumAcheivments();
        }

        /// <summary>
        /// Applies the level properties to the player, speed, camera color and whichever background
        /// controller exists. It runs before input is enabled.
        /// </summary>
        private void LevelLoadComplete()
        {
            // Cancels pending Invoke calls, such as a tutorial button enable or the end of the
            // revive blink, so they cannot fire into the freshly loaded level.
            CancelInvoke();
            _isCanCantinue = true;
            var levelProperties = _levelController.GetLevelProperties();
            _playerController.IsJumpEnabled = levelProperties.IsJumpEnabled();
            _playerController.SetMovementSide(levelProperties.GetUpLevelMovementSide(), levelProperties.GetDownLevelMovementSide());
            _playerController.SetState(levelProperties.GetPlayerState(), !levelProperties.IsReverseGravity());
            _gameSpeed = levelProperties.GetSpeed();
            Camera.main.backgroundColor = levelProperties.GetCameraBackgroundColor();
            _bgController = FindObjectOfType<LevelBackgroundController>();
            if (null != _bgController)
            {
                _bgController.SetSpeed(_gameSpeed);    
            }
            _modernBgController = FindObjectOfType<ModernLevelBackgroundController>();
            if (null != _modernBgController)
            {
                _modernBgController.SetParams(_gameSpeed, levelProperties.GetUpLevelMovementSide(), levelProperties.GetDownLevelMovementSide());
            }
            _popupController.HidePopup();
            _loadingScreenController.Hide(() =>
            {
                if (null != _gestureController)
                {
                    _gestureController.BackListener -= CheckBackButtonClick;
                    _gestureController.BackListener += CheckBackButtonClick;
                }

                _isLeftButtonDisabled = false;
                _isRightButtonDisabled = false;
                if (_isTutorialMode)
                {
                    StartTutorial();
                }
            });
        }

        /// <summary>
        /// Keeps both buttons off and then either shows the intro popup once, or starts the level
        /// directly through SwitchPlayer because _isGameStart is still false.
        /// </summary>
        private void StartTutorial()
        {
            _isLeftButtonDisabled = true;
            _isRightButtonDisabled = true;
            if (_isTutorialPopupCanBeShown)
            {
                ShowTutorialPopup();
            }
            else
            {
                SwitchPlayer();
            }
        }

        /// <summary>
        /// Counts the attempt before raising LevelStartAction, so user data already includes the
        /// current attempt.
        /// </summary>
        private void StartLevel()
        {
            _userData.IncrementLevelAttemptCount(PackId(), LevelId());
            _isGameStart = true;
            StartMove();
            if (null != LevelStartAction)
            {
                LevelStartAction(PackId(), LevelId());
            }
        }

        /// <summary>
        /// Starts movement and recording without touching the attempt count. ContinueTutorial uses
        /// it for an attempt that has already started.
        /// </summary>
        private void StartMove()
        {
            _isGamePlaying = true;
            _playerController.PlayIdleAnimation();
            _recordController.StartRecording();
        }

        /// <summary>
        /// Only a tap is mapped, to the right-button action. The four directional swipes do
        /// nothing, and any other value is treated as a left press.
        /// </summary>
        public void SwipeListener(SwipeDirection direction)
        {
            switch (direction)
            {
                case SwipeDirection.Up:
                    break;
                case SwipeDirection.Down:
                    break;
                case SwipeDirection.Left:
                    break;
                case SwipeDirection.Right:
                    break;
                case SwipeDirection.Tap:
                    RightButtonClick();
                    break;
                default:
                    LeftButtonClick();
                    break;
            }
        }

        /// <summary>
        /// Stops movement if it was running, then always pauses the jump and shows the pause popup.
        /// </summary>
        public void PauseGame()
        {
            if (_isGamePlaying)
            {
                _isGamePlaying = false;
                _playerController.StopAnimation();
            }
            _playerController.PauseJump();
            _popupController.ShowPopupPause();
            _isPausePopupShown = true;
        }

        /// <summary>
        /// Unconditionally resumes movement, including when the pause began before the level had
        /// started.
        /// </summary>
        public void UnPauseGame()
        {
            _isGamePlaying = true;
            _isPausePopupShown = false;
            _playerController.UnPause();
        }

        /// <summary>
        /// Attaches the three result callbacks before showing the video, replacing any earlier
        /// ones. If no video is ready, the revive is dropped and the fail popup is shown.
        /// </summary>
        public void ShowHeyzapRewardVideo()
        {
            if (_adController.IsVideoAvailable())
            {
                _adController.RewardedVideoWatchedAction = RewardedVideoWatchedActionListener;
                _adController.RewardedVideoWatchedFailedAction = RewardedVideoWatchedFailActionListener;
                _adController.RewardedVideoNotWatchedAction = RewardedVideoNotWatchedActionListener;
                _adController.ShowRewardedVideo();
            }
            else
            {
                ShowPopupLevelFailed();
            }
        }

        private void RemoveReviveVideoListeners()
        {
            _adController.RewardedVideoWatchedAction -= RewardedVideoWatchedActionListener;
            _adController.RewardedVideoNotWatchedAction -= RewardedVideoNotWatchedActionListener;
            _adController.RewardedVideoWatchedFailedAction -= RewardedVideoWatchedFailActionListener;
        }

        /// <summary>
        /// A watched video reports analytics and revives the player through ContinuePlaying.
        /// </summary>
        private void RewardedVideoWatchedActionListener()
        {
            RemovePlayersListeners();
            _analyticsController.SendVideoWatchedEvent(PackId(), LevelId());
            ContinuePlaying();
        }

        private void RewardedVideoWatchedFailActionListener()
        {
            RemovePlayersListeners();
            // Shows an Android native dialog with a single OK button, then falls back to the fail
            // popup.
            AndroidDialog.Create("Oops...", "Something Went Wrong.", "OK", string.Empty);
            ShowPopupLevelFailed();
        }

        private void RewardedVideoNotWatchedActionListener()
        {
            RemovePlayersListeners();
            ShowPopupLevelFailed();
        }

        /// <summary>
        /// Revive flow. It restores time and listeners, re-enables buttons, and consumes the one
        /// allowed revive. The player then stays immortal for a grace period.
        /// </summary>
        public void ContinuePlaying()
        {
            RemovePlayersListeners();
            Time.timeScale = 1;

            _popupController.HidePopup();

            if (null != _gestureController)
            {
                _gestureController.BackListener -= CheckBackButtonClick;
                _gestureController.BackListener += CheckBackButtonClick;
            }
            // Re-attaches the player callbacks that were detached when the fail began. Assignment
            // in AddListeners keeps them from doubling.
            AddListeners();
            _isCanCantinue = false;
            _isPlayer1HitBigHedgehog = false;
            _isGamePlaying = true;
            _playerController.ContinuePlaying();
            _rightButton.gameObject.SetActive(true);
            _leftButton.gameObject.SetActive(true);
            _isLeftButtonDisabled = false;
            _isRightButtonDisabled = false;
            _isImmortalMode = true;
            _recordController.StartRecording();
            // Time.timeScale was just set to 1, so the grace period is 3 seconds.
            // StopPlayerBlinking then turns off immortality.
            Invoke("StopPlayerBlinking", 3*Time.timeScale);
        }

        private void StopPlayerBlinking()
        {
            _isImmortalMode = false;
            _playerController.StopBlinkingAnimation();
        }

        /// <summary>
        /// Pack and level ids always come from user data's last played values, so
        /// SetLastPlayedLevel changes what later calls return.
        /// </summary>
        private int PackId()
        {
            return _userData.LastPlayedPackId;
        }

        private int LevelId()
        {
            return _userData.GetLastPlayedLevelId(PackId());
        }

        /// <summary>
        /// Test-mode shortcut that runs the normal exit win flow. The last level of pack 0 is
        /// excluded because its ending goes through the level-end path and the game-win screen.
        /// </summary>
        public void ButtonWinGamePressedAction()
        {
            if ((PackId() == 0) && (_userData.IsLastLevel(PackId(), _userData.GetLastPlayedLevelId(PackId()))))
            {
                return;
            }
            PlayerHitExitListener();
        }
    }
}
