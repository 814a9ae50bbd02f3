/*
 * Uses the same x rules as AsyncSeparatePlayerState but applies them to the opposite actor:
 * SetActor1Position moves Actor2 and SetActor2Position moves Actor1. With IsActor1PositionUp true,
 * Actor2 goes to -ActorPosition and Actor1 to ActorSeparateXPosition, both at y 0.
 */
namespace Assets._Scripts.Player
{
	public class AsyncSeparateViceVersaPlayerState : PlayerState
	{
	    public AsyncSeparateViceVersaPlayerState(PlayerController playerController, bool isAnimationEnable) : base(playerController, isAnimationEnable)
		{
			State = Mode.AsyncSeparateViceVersaPlayerState;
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

		public override void Switch()
		{
			base.Switch();
			SwitchPosition();
		}
	}
}
