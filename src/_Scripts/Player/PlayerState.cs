using DG.Tweening;
using UnityEngine;

namespace Assets._Scripts.Player
{
    /// <summary>
    /// How a mode places, switches and jumps the two actors.
    /// </summary>
    public abstract class PlayerState
    {
        private const float JumpHeight = 3f;
        private const float JumpTime = .35f;

        protected PlayerState(PlayerController playerController, bool isAnimationEnable)
        {
            PlayerController = playerController;
            ChooseStateChangeAction(isAnimationEnable);
        }

        public Mode State { get; protected set; }
        protected PlayerController PlayerController { get; private set; }
        protected Transform Actor1 { get { return PlayerController.Actor1; } }
        protected Transform Actor2 { get { return PlayerController.Actor2; } }
        protected Transform ActorUpContainer { get { return PlayerController.ActorUpContainer; } }
        protected Transform ActorDownContainer { get { return PlayerController.ActorDownContainer; } }
        protected float ActorPosition { get { return PlayerController.ActorPosition; } }
        protected float ActorSeparateXPosition { get { return PlayerController.ActorSeparateXPosition; } }

        protected abstract void SetActor1Position();
        protected abstract void SetActor2Position();

        /// <summary>
        /// The actor whose slot is up goes to the up container, the other to the down one.
        /// </summary>
        protected virtual void SwitchContainer()
        {
            var up = PlayerController.IsActor1PositionUp;
            (up ? Actor1 : Actor2).SetParent(ActorUpContainer, false);
            (up ? Actor2 : Actor1).SetParent(ActorDownContainer, false);
        }

        protected virtual void CheckGravity()
        {
            var normal = PlayerController.IsNormalGravity;
            SetContainer(ActorUpContainer, normal ? 0 : PlayerController.HalfHeight, normal);
            SetContainer(ActorDownContainer, normal ? -PlayerController.HalfHeight : 0, normal);
        }

        /// <summary>
        /// Upright on the middle line, so the actors of both halves fall toward each other with the
        /// down container's reverse state.
        /// </summary>
        protected void SetUpContainerNormalGravityState()
        {
            SetContainer(ActorUpContainer, 0, true);
        }

        protected void SetDownContainerReverseGravityState()
        {
            SetContainer(ActorDownContainer, 0, false);
        }

        /// <summary>
        /// A container stands on its half's ground: upright, or upside down hanging from the top.
        /// </summary>
        private static void SetContainer(Transform container, float y, bool isUpright)
        {
            container.localPosition = new Vector3(container.localPosition.x, y, 0);
            container.localScale = new Vector3(container.localScale.x, isUpright ? 1 : -1, 1);
        }

        protected void SetActorPosition(Transform actor, float x, float y)
        {
            actor.localPosition = new Vector3(x, y, 0);
        }

        protected void SetActorPosition(Transform actor, Vector2 position)
        {
            SetActorPosition(actor, position.x, position.y);
        }

        public void SetPlayerPosition()
        {
            SwitchContainer();
            SwitchPosition();
            CheckGravity();
        }

        public void SwitchPosition()
        {
            SetActor1Position();
            SetActor2Position();
        }

        /// <summary>
        /// Runs after PlayerController has turned IsActor1PositionUp: the actors change halves.
        /// </summary>
        public virtual void Switch()
        {
            SwitchContainer();
        }

        public virtual void Jump()
        {
            JumpActor(Actor1, PlayerController.Actor1Grounded);
            JumpActor(Actor2, PlayerController.Actor2Grounded);
        }

        private static void JumpActor(Transform actor, TweenCallback grounded)
        {
            actor.DOLocalMoveY(JumpHeight, JumpTime).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                actor.DOLocalMoveY(0, JumpTime).SetEase(Ease.InQuad).OnComplete(grounded);
            });
        }

        public virtual void Freeze()
        {
            Actor1.DOPause();
            Actor2.DOPause();
        }

        public virtual void Continue()
        {
            Actor1.DOPlay();
            Actor2.DOPlay();
        }

        /// <summary>
        /// With animation the actors shrink, are re-placed, grow, then the change ends; without it
        /// they are re-placed at once.
        /// </summary>
        protected virtual void ChooseStateChangeAction(bool isAnimationEnable)
        {
            if (!isAnimationEnable)
            {
                SetPlayerPosition();
                return;
            }
            PlayerController.Actor1Animation.PlaySwitchStartAnimation();
            PlayerController.Actor2Animation.PlaySwitchStartAnimation(() =>
            {
                SetPlayerPosition();
                PlayerController.Actor1Animation.PlaySwitchEndAnimation();
                PlayerController.Actor2Animation.PlaySwitchEndAnimation(PlayerController.DispatchPlayerStateChangeEnd);
            });
        }
    }
}
