/*
 * With IsActor1PositionUp true, Actor1 goes to x -ActorPosition and Actor2 to
 * ActorSeparateXPosition, and when it is false the two swap. Both stay at y 0, and Switch adds
 * SwitchPosition after the base switch.
 */
namespace Assets._Scripts.Player
{
	public class AsyncSeparatePlayerState : PlayerState
	{
		public AsyncSeparatePlayerState(PlayerController playerController, bool isAnimationEnable) : base(playerController, isAnimationEnable)
		{
			State = Mode.AsyncSeparatePlayerState;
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

		public override void Switch()
		{
			base.Switch();
			SwitchPosition();
		}
	}
}
