using System;
using UnityEngine;

namespace Assets._Scripts.Player
{
    /// <summary>
    /// How a mode places, switches and jumps the two actors.
    /// </summary>
    public abstract class PlayerState
    {
        protected PlayerState(PlayerController playerController, bool isAnimationEnable)
        {
            PlayerController = playerController;
        }

        public Mode State { get; protected set; }
        protected PlayerController PlayerController { get; private set; }
        protected Transform Actor1 { get { throw new NotImplementedException(); } }
        protected Transform Actor2 { get { throw new NotImplementedException(); } }
        protected Transform ActorUpContainer { get { throw new NotImplementedException(); } }
        protected Transform ActorDownContainer { get { throw new NotImplementedException(); } }
        protected float ActorPosition { get { throw new NotImplementedException(); } }
        protected float ActorSeparateXPosition { get { throw new NotImplementedException(); } }

        protected abstract void SetActor1Position();
        protected abstract void SetActor2Position();
        protected virtual void SwitchContainer() { throw new NotImplementedException(); }
        protected virtual void CheckGravity() { throw new NotImplementedException(); }
        protected void SetUpContainerNormalGravityState() { throw new NotImplementedException(); }
        protected void SetDownContainerReverseGravityState() { throw new NotImplementedException(); }
        protected void SetActorPosition(Transform actor, float x, float y) { throw new NotImplementedException(); }
        protected void SetActorPosition(Transform actor, Vector2 position) { throw new NotImplementedException(); }
        public void SetPlayerPosition() { throw new NotImplementedException(); }
        public void SwitchPosition() { throw new NotImplementedException(); }
        public virtual void Switch() { throw new NotImplementedException(); }
        public virtual void Jump() { throw new NotImplementedException(); }
        public virtual void Freeze() { throw new NotImplementedException(); }
        public virtual void Continue() { throw new NotImplementedException(); }
        protected virtual void ChooseStateChangeAction(bool isAnimationEnable) { throw new NotImplementedException(); }
    }
}
