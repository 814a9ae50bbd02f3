/*
 * Both actors are placed at x -ActorPosition, y 0; gravity and switching are left to PlayerState.
 */
namespace Assets._Scripts.Player
{
	public class DefaultPlayerState : PlayerState
	{
	    public DefaultPlayerState(PlayerController playerController, bool isAnimationEnable) : base(playerController, isAnimationEnable)
		{
			State = Mode.DefaultPlayerState;
		}

		protected override void SetActor1Position()
		{
			SetActorPosition(Actor1, -ActorPosition, 0);
		}


		protected override void SetActor2Position()
		{
			SetActorPosition(Actor2, -ActorPosition, 0);
		}
	}
}
