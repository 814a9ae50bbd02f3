/*
 * Holds the two actors, their containers and the PlayerState object for the current mode, and
 * turns game calls such as jump, switch, pause, revive and fail into calls on the actor animation
 * controllers and that state. Awake points each ActorController's callbacks back here, so
 * collisions and mode changes come out through the public Action fields; an Action nobody
 * subscribes to is skipped. ChangeState builds the state object by name through reflection.
 * JumpPlayers, SwitchPlayers, PlayIdleAnimation, StopAnimation, PauseJump and State all go through
 * that object, so SetState, Restart or an actor's mode change must run first. Jump flags are set
 * here and cleared by Actor1Grounded and Actor2Grounded. After SetLevelEndState, Update walks both
 * actors to the right while they are moving.
 */
using System;
using Assets._Scripts.Level;
using Assets._Scripts.Player;
using Assets._Scripts.Player.Actor;
using DG.Tweening;
using UnityEngine;

namespace Assets._Scripts
{
    /// <summary>
    /// The two actors, their containers and the state that places and moves them.
    /// </summary>
    public class PlayerController : MonoBehaviour
    {
        /// <summary>
        /// Local units per second that Update adds to each actor's x during the level-end walk; at
        /// 60 frames a second each frame adds about 0.067.
        /// </summary>
        private const float WalkSpeed = 4f;

        /// <summary>
        /// Outward events. Each is raised only when it has a subscriber, either through Dispatch or
        /// through a null check, so leaving one unassigned silences it.
        /// </summary>
        public Action<GameObject, GameObject> PlayerHitObstacleAction;
        public Action PlayerHitExitAction;
        public Action PlayerHitLevelEndAction;
        public Action<GameObject, bool> PlayerHitTutorialPropertiesAction;
        public Action PlayerHitTutorialPlayerStopLineAction;
        public Action<Tutorial> PlayerHitTutorialEndAction;
        public Action LevelFailAnimationCompleteAction;
        public Action PlayerStateChangeStartAction;
        public Action PlayerStateChangeEndAction;

        [SerializeField]
        private ActorController _actor1;
        [SerializeField]
        private ActorController _actor2;
        [SerializeField]
        private ActorAnimationController _actor1Animation;
        [SerializeField]
        private ActorAnimationController _actor2Animation;
        [SerializeField]
        private Transform _actorUpContainer;
        [SerializeField]
        private Transform _actorDownContainer;
        [SerializeField]
        private Transform _actorJugglerContainer1;
        [SerializeField]
        private Transform _actorJugglerContainer2;
        /// <summary>
        /// Actors stand at -ActorPosition; separate modes put one at ActorSeparateXPosition.
        /// </summary>
        [SerializeField]
        private float _actorPosition = 5f;
        [SerializeField]
        private float _actorSeparateXPosition = 2f;
        /// <summary>
        /// Distance from the middle line to the top and bottom grounds.
        /// </summary>
        [SerializeField]
        private float _halfHeight = 8f;

        /// <summary>
        /// Replaced on every ChangeState and null until the first one, so every call that goes
        /// through it needs a mode set first.
        /// </summary>
        private PlayerState _state;
        /// <summary>
        /// True from PlayIdleAnimation until StopAnimation or LevelFailed; Update walks the actors
        /// only while this and _isLevelEnd are both true.
        /// </summary>
        private bool _isMoving;
        /// <summary>
        /// Set by SetLevelEndState and cleared by LevelResolved and Restart.
        /// </summary>
        private bool _isLevelEnd;

        /// <summary>
        /// Recorded in ActorHitObstacle before PlayerHitObstacleAction is raised, so handlers of
        /// that event can already read the obstacle's position.
        /// </summary>
        public Vector3 ActorHitedObsyacleLocalPosition { get; private set; }
        public int JumpCount { get; private set; }
        public int SwitchCount { get; private set; }
        public int AirSwitchCount { get; private set; }
        /// <summary>
        /// Set from outside; JumpPlayers ignores every call while this is false, which is its
        /// default.
        /// </summary>
        public bool IsJumpEnabled { get; set; }
        /// <summary>
        /// Flipped by each SwitchPlayers and set back to true by Awake and Restart; ContinuePlaying
        /// leaves it as it is.
        /// </summary>
        public bool IsActor1PositionUp { get; private set; }
        public bool IsNormalGravity { get; private set; }
        public bool IsActor1Jumping { get; private set; }
        public bool IsActor2Jumping { get; private set; }
        /// <summary>
        /// Read through _state, so it needs a state to exist.
        /// </summary>
        public Mode State { get { return _state.State; } }

        public Transform Actor1 { get { return _actor1.transform; } }
        public Transform Actor2 { get { return _actor2.transform; } }
        public ActorAnimationController Actor1Animation { get { return _actor1Animation; } }
        public ActorAnimationController Actor2Animation { get { return _actor2Animation; } }
        public Transform ActorUpContainer { get { return _actorUpContainer; } }
        public Transform ActorDownContainer { get { return _actorDownContainer; } }
        public float ActorPosition { get { return _actorPosition; } }
        public float ActorSeparateXPosition { get { return _actorSeparateXPosition; } }
        public float HalfHeight { get { return _halfHeight; } }

        private void Awake()
        {
            IsActor1PositionUp = true;
            // The same handlers go to both actors, so a hit or mode change from either one reaches
            // the same outward event. Assignment replaces any callback an actor already had.
            foreach (var actor in new[] { _actor1, _actor2 })
            {
                actor.PlayerHitObstacleAction = ActorHitObstacle;
                actor.PlayerHitExitAction = () => Dispatch(PlayerHitExitAction);
                actor.PlayerHitLevelEndAction = () => Dispatch(PlayerHitLevelEndAction);
                actor.PlayerStateChangedAction = ActorStateChanged;
                actor.ActorHitTutorialProperties = ActorHitTutorialProperties;
                actor.ActorHitTutorialPlayerStopLine = () => Dispatch(PlayerHitTutorialPlayerStopLineAction);
                actor.ActorHitTutorialEndAction = ActorHitTutorialEnd;
            }
        }

        private void Update()
        {
            // The step is scaled by deltaTime, so the walking speed does not depend on the frame
            // rate.
            if (_isLevelEnd && _isMoving)
            {
                Actor1.localPosition += Vector3.right * WalkSpeed * Time.deltaTime;
                Actor2.localPosition += Vector3.right * WalkSpeed * Time.deltaTime;
            }
        }

        /// <summary>
        /// Calling a null delegate would throw, so an event without subscribers is skipped.
        /// </summary>
        private static void Dispatch(Action action)
        {
            if (null != action)
            {
                action();
            }
        }

        private void ActorHitObstacle(GameObject actor, GameObject obstacle)
        {
            ActorHitedObsyacleLocalPosition = obstacle.transform.localPosition;
            if (null != PlayerHitObstacleAction)
            {
                PlayerHitObstacleAction(actor, obstacle);
            }
        }

        private void ActorHitTutorialProperties(GameObject tutorialScreen, bool isRightButtonEnabled)
        {
            if (null != PlayerHitTutorialPropertiesAction)
            {
                PlayerHitTutorialPropertiesAction(tutorialScreen, isRightButtonEnabled);
            }
        }

        private void ActorHitTutorialEnd(Tutorial tutorial)
        {
            if (null != PlayerHitTutorialEndAction)
            {
                PlayerHitTutorialEndAction(tutorial);
            }
        }

        private void ActorStateChanged(Mode mode, bool isNormalGravity)
        {
            // The start event is raised before the new state is built. The matching end event
            // comes only when something calls DispatchPlayerStateChangeEnd.
            Dispatch(PlayerStateChangeStartAction);
            ChangeState(mode, isNormalGravity, true);
        }

        /// <summary>
        /// The actors take the mode's visual, then the mode's PlayerState (named after it) places them.
        /// </summary>
        private void ChangeState(Mode mode, bool isNormalGravity, bool isAnimationEnable)
        {
            // This is set before the state object is created, so its constructor, which receives
            // this controller, sees the new gravity.
            IsNormalGravity = isNormalGravity;
            var isJuggler = Mode.JugglerPlayerState == mode;
            _actor1.UpdateToState(mode);
            _actor2.UpdateToState(mode);
            _actor1Animation.ChooseAnimationSprite(isJuggler);
            _actor2Animation.ChooseAnimationSprite(isJuggler);
            // The type is found from the Mode's name in PlayerState's namespace; for example,
            // Mode.JugglerPlayerState loads the class JugglerPlayerState next to PlayerState, with
            // a (PlayerController, bool) constructor. Any new Mode needs such a class. If there is
            // none, Type.GetType returns null and CreateInstance throws.
            _state = (PlayerState)Activator.CreateInstance(Type.GetType(typeof(PlayerState).Namespace + "." + mode), this, isAnimationEnable);
        }

        public Transform ActorJugglerContainer1()
        {
            return _actorJugglerContainer1;
        }

        public Transform ActorJugglerContainer2()
        {
            return _actorJugglerContainer2;
        }

        /// <summary>
        /// Places the actors with animation off and without raising PlayerStateChangeStartAction,
        /// unlike a change that an actor triggers.
        /// </summary>
        public void SetState(Mode mode, bool isNormalGravity)
        {
            ChangeState(mode, isNormalGravity, false);
        }

        /// <summary>
        /// Back to the start of a run: tweens dropped, actors restored, upright and facing ahead,
        /// counters cleared.
        /// </summary>
        public void Restart(Mode mode, bool isNormalGravity)
        {
            // DOKill comes first so that a running tween cannot write over the reset position or
            // scale on a later frame. The up and down containers are not reset, so the facing set
            // by SetMovementSide stays.
            foreach (var t in new[] { Actor1, Actor2, _actorJugglerContainer1, _actorJugglerContainer2 })
            {
                t.DOKill();
                t.localPosition = Vector3.zero;
                t.localScale = Vector3.one;
            }
            _isLevelEnd = false;
            IsActor1PositionUp = true;
            IsActor1Jumping = false;
            IsActor2Jumping = false;
            JumpCount = 0;
            SwitchCount = 0;
            AirSwitchCount = 0;
            // The actors are reactivated and their animations restarted before the new state
            // object is created.
            RestoreActors(Mode.JugglerPlayerState == mode);
            SetState(mode, isNormalGravity);
        }

        private void RestoreActors(bool isJuggler)
        {
            _actor1Animation.StopBlinkingAnimation();
            _actor2Animation.StopBlinkingAnimation();
            _actor1.gameObject.SetActive(true);
            _actor2.gameObject.SetActive(true);
            _actor1Animation.Restart(isJuggler, true);
            _actor2Animation.Restart(isJuggler, false);
        }

        /// <summary>
        /// Turns each half's actors to face where that half's level comes from.
        /// </summary>
        public void SetMovementSide(Vector3 upMovementSide, Vector3 downMovementSide)
        {
            // The container's x scale is the negative of the movement side's x, y is kept and z is
            // forced to 1. For example, upMovementSide (1,0,0) gives an x scale of -1 and mirrors
            // that half's actors, while (-1,0,0) gives 1. A non-unit x also changes the size.
            _actorUpContainer.localScale = new Vector3(-upMovementSide.x, _actorUpContainer.localScale.y, 1);
            _actorDownContainer.localScale = new Vector3(-downMovementSide.x, _actorDownContainer.localScale.y, 1);
        }

        public void JumpPlayers()
        {
            // A jump is refused while jumping is disabled or while either actor is still in the
            // air, so both must be grounded again before the next jump counts.
            if (!IsJumpEnabled || IsActor1Jumping || IsActor2Jumping)
            {
                return;
            }
            JumpCount++;
            IsActor1Jumping = true;
            IsActor2Jumping = true;
            var isJuggler = Mode.JugglerPlayerState == State;
            _actor1Animation.SetJumpingAnimation(isJuggler);
            _actor2Animation.SetJumpingAnimation(isJuggler);
            _state.Jump();
        }

        public void SwitchPlayers()
        {
            // Switching is not limited by IsJumpEnabled or by being in the air. A switch during a
            // jump raises both counters; for example, one switch mid-jump gives SwitchCount 1 and
            // AirSwitchCount 1.
            SwitchCount++;
            if (IsActor1Jumping || IsActor2Jumping)
            {
                AirSwitchCount++;
            }
            IsActor1PositionUp = !IsActor1PositionUp;
            _state.Switch();
        }

        public void Actor1Grounded()
        {
            // Clearing this flag, together with the other actor's flag, allows the next
            // JumpPlayers.
            IsActor1Jumping = false;
            _actor1Animation.SetIdleAnimation();
        }

        public void Actor2Grounded()
        {
            IsActor2Jumping = false;
            _actor2Animation.SetIdleAnimation();
        }

        public void DispatchPlayerStateChangeEnd()
        {
            Dispatch(PlayerStateChangeEndAction);
        }

        public void PlayIdleAnimation()
        {
            // This also lets Update walk the actors if the level end has been set.
            _isMoving = true;
            _actor1Animation.SetIdleAnimation();
            _actor2Animation.SetIdleAnimation();
            _actor1Animation.PlayGrassAnimation(true);
            _actor2Animation.PlayGrassAnimation(true);
            _state.Continue();
        }

        public void StopAnimation()
        {
            _isMoving = false;
            _actor1Animation.Stop();
            _actor2Animation.Stop();
            // Clearing _isMoving also stops the level-end walk in Update.
            _state.Freeze();
        }

        public void PauseJump()
        {
            // Only the state is frozen; animations and _isMoving are left as they are, unlike
            // StopAnimation.
            _state.Freeze();
        }

        public void UnPause()
        {
            // Resuming is the same as starting to move: it sets _isMoving, restarts the idle and
            // grass animations and calls Continue on the state.
            PlayIdleAnimation();
        }

        /// <summary>
        /// Both actors dissolve; the fail animation ends when the second one has.
        /// </summary>
        public void LevelFailed()
        {
            _isMoving = false;
            var isJuggler = Mode.JugglerPlayerState == State;
            _actor1Animation.DissolveActors(isJuggler);
            // Only actor 2's dissolve carries the callback, so LevelFailAnimationCompleteAction is
            // raised once, when that dissolve completes.
            _actor2Animation.DissolveActors(isJuggler, () => Dispatch(LevelFailAnimationCompleteAction));
        }

        public void LevelResolved()
        {
            // _isMoving is not touched, so movement stays as it was; only the walk in Update
            // stops.
            _isLevelEnd = false;
        }

        public void SetLevelEndState()
        {
            _isLevelEnd = true;
        }

        public void SetLastLevelEndState()
        {
            // The current gravity is kept, and unlike an actor's change, no start event is raised.
            ChangeState(Mode.LastLevelWinPlayerState, IsNormalGravity, true);
        }

        /// <summary>
        /// After a revive; the counts start over, as the ending before it has added them to the totals.
        /// </summary>
        public void ContinuePlaying()
        {
            // Unlike Restart, this keeps the positions, the jump flags, IsActor1PositionUp and the
            // current state object; only the counters are cleared and the actors restored.
            JumpCount = 0;
            SwitchCount = 0;
            AirSwitchCount = 0;
            RestoreActors(Mode.JugglerPlayerState == State);
            PlayIdleAnimation();
            // Blinking has to start after RestoreActors, because RestoreActors stops it.
            _actor1Animation.StartBlinkingAnimation();
            _actor2Animation.StartBlinkingAnimation();
        }

        public void StopBlinkingAnimation()
        {
            _actor1Animation.StopBlinkingAnimation();
            _actor2Animation.StopBlinkingAnimation();
        }
    }
}
