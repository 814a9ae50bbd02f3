/*
 * Pairs the attracting-gravity setup (up container normal, down container reverse) with the
 * vice-versa placement, where SetActor1Position moves Actor2 and SetActor2Position moves Actor1.
 * With IsActor1PositionUp true, Actor2 lands at -ActorPosition and Actor1 at
 * ActorSeparateXPosition.
 */
namespace Assets._Scripts.Player
{
	public class AttractGravityAsyncSeparateViceVersaPlayerState : PlayerState
	{
	    public AttractGravityAsyncSeparateViceVersaPlayerState(PlayerController playerController, bool isAnimationEnable) : base(playerController, isAnimationEnable)
		{
			State = Mode.AttractGravityAsyncSeparateViceVersaPlayerState;
		}

		protected override void SetActor1Position()
		{
			var xPosition = PlayerController.IsActor1PositionUp ? -ActorPosition : ActorSeparateXPosition;
			SetActorPosition(Actor2, xPosition, 0);
		}

		protected override void SetActor2Position()
		{
			var xPosition = PlayerController.IsActor1PositionUp ? ActorSeparateXPosition : -ActorPosition;
			SetActorPosition(Actor1, xPosition, 0);
		}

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
