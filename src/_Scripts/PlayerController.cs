using System;
using Assets._Scripts.Level;
using Assets._Scripts.Player;
using UnityEngine;

namespace Assets._Scripts
{
    /// <summary>
    /// The two actors, their containers and the state that places and moves them.
    /// </summary>
    public class PlayerController : MonoBehaviour
    {
        public Action<GameObject, GameObject> PlayerHitObstacleAction;
        public Action PlayerHitExitAction;
        public Action PlayerHitLevelEndAction;
        public Action<GameObject, bool> PlayerHitTutorialPropertiesAction;
        public Action PlayerHitTutorialPlayerStopLineAction;
        public Action<Tutorial> PlayerHitTutorialEndAction;
        public Action LevelFailAnimationCompleteAction;
        public Action PlayerStateChangeStartAction;
        public Action PlayerStateChangeEndAction;

        public Vector3 ActorHitedObsyacleLocalPosition { get; private set; }
        public int JumpCount { get; private set; }
        public int SwitchCount { get; private set; }
        public int AirSwitchCount { get; private set; }
        public bool IsJumpEnabled { get; set; }
        public bool IsActor1PositionUp { get; private set; }
        public bool IsNormalGravity { get; private set; }
        public bool IsActor1Jumping { get; private set; }
        public bool IsActor2Jumping { get; private set; }

        public Transform ActorJugglerContainer1() { throw new NotImplementedException(); }
        public Transform ActorJugglerContainer2() { throw new NotImplementedException(); }
        public void SetState(Mode mode, bool isNormalGravity) { throw new NotImplementedException(); }
        public void Restart(Mode mode, bool isNormalGravity) { throw new NotImplementedException(); }
        public void SetMovementSide(Vector3 upMovementSide, Vector3 downMovementSide) { throw new NotImplementedException(); }
        public void JumpPlayers() { throw new NotImplementedException(); }
        public void SwitchPlayers() { throw new NotImplementedException(); }
        public void Actor1Grounded() { throw new NotImplementedException(); }
        public void Actor2Grounded() { throw new NotImplementedException(); }
        public void DispatchPlayerStateChangeEnd() { throw new NotImplementedException(); }
        public void PlayIdleAnimation() { throw new NotImplementedException(); }
        public void StopAnimation() { throw new NotImplementedException(); }
        public void PauseJump() { throw new NotImplementedException(); }
        public void UnPause() { throw new NotImplementedException(); }
        public void LevelFailed() { throw new NotImplementedException(); }
        public void LevelResolved() { throw new NotImplementedException(); }
        public void SetLevelEndState() { throw new NotImplementedException(); }
        public void SetLastLevelEndState() { throw new NotImplementedException(); }
        public void ContinuePlaying() { throw new NotImplementedException(); }
        public void StopBlinkingAnimation() { throw new NotImplementedException(); }
    }
}
