/*
 * Separated placement with attracting gravity: with IsActor1PositionUp true, Actor1 sits at x
 * -ActorPosition and Actor2 at ActorSeparateXPosition, swapped when false, both at y 0. Switch
 * follows the base switch with SwitchPosition.
 */
namespace Assets._Scripts.Player
{
    public class AttractGravityAsyncSeparatePlayerState : PlayerState
    {
        public AttractGravityAsyncSeparatePlayerState(PlayerController playerController,bool isAnimationEnable) : base(playerController, isAnimationEnable)
        {
            State = Mode.AttractGravityAsyncSeparatePlayerState;
        }

        protected override void SetActor1Position()
        {
            var xPosition = PlayerController.IsActor1PositionUp ? -ActorPosition : ActorSeparateXPosition;
            SetActorPosition(Actor1, xPosition, 0);
        }

        protected override void SetActor2Position()
        {
            var xPosition = PlayerController.IsActor1PositionUp ? ActorSeparateXPosition : -ActorPosition;
            SetActorPosition(Actor2, xPosition, 0);
        }

        /// <summary>
        /// Replaces the base check without calling it: the up container gets normal gravity, then
        /// the down container gets reverse gravity.
        /// </summary>
        protected override void CheckGravity()
        {
            SetUpContainerNormalGravityState();
            SetDownContainerReverseGravityState();
        }

        public override void Switch()
        {
            base.Switch();
            SwitchPosition();
        }
    }
}
