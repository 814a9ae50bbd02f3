/*
 * Both actors sit at x -ActorPosition, y 0. CheckGravity replaces the base check, giving the up
 * container normal gravity and the down container reverse gravity.
 */
namespace Assets._Scripts.Player
{
	public class AttractGravityPlayerState : PlayerState
	{
	    public AttractGravityPlayerState(PlayerController playerController, bool isAnimationEnable) : base(playerController, isAnimationEnable)
		{
			State = Mode.AttractGravityPlayerState;
		}

		protected override void SetActor1Position()
		{
			SetActorPosition(Actor1, -ActorPosition, 0);
		}

		protected override void SetActor2Position()
		{
			SetActorPosition(Actor2, -ActorPosition, 0);
		}

		protected override void CheckGravity()
		{
			SetUpContainerNormalGravityState();
			SetDownContainerReverseGravityState();
		}
	}
}
