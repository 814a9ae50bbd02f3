/*
 * Final win state: both actors are reparented under the up container and placed on opposite sides
 * at -ActorPosition and +ActorPosition. One of them is mirrored with an x scale of -1. The state
 * change runs as shrink, reposition, slide and grow before DispatchPlayerStateChangeEnd. Switch
 * only calls SwitchPosition and does not run the base switch.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets._Scripts.Player
{
	public class LastLevelWinPlayerState : PlayerState
	{
	    public LastLevelWinPlayerState(PlayerController playerController, bool isAnimationEnable) : base(playerController, isAnimationEnable)
		{
			State = Mode.LastLevelWinPlayerState;
		}

	    protected override void SetActor2Position()
		{
			// This places Actor1, not Actor2: at -ActorPosition when IsActor1PositionUp is true,
			// otherwise at +ActorPosition and mirrored. SetActor1Position does the same for Actor2
			// with the sides reversed.
			var xPosition = PlayerController.IsActor1PositionUp ? -ActorPosition : ActorPosition;
			SetActorPosition(Actor1, xPosition, 0);
			if (!PlayerController.IsActor1PositionUp) Actor1.localScale = new Vector3(-1, 1, 1);
		}


		protected override void SetActor1Position()
		{
		    var xPosition = PlayerController.IsActor1PositionUp ? ActorPosition : -ActorPosition;
			SetActorPosition(Actor2, xPosition, 0);
			if (PlayerController.IsActor1PositionUp)
				Actor2.localScale = new Vector3(-1, 1, 1);
		}

		public override void Switch()
		{
			SwitchPosition();
		}

		protected override void SwitchContainer()
		{
			Actor1.SetParent(ActorUpContainer, false);
			Actor2.SetParent(ActorUpContainer, false);
		}

		protected override void ChooseStateChangeAction(bool isAnimationEnable)
		{
			// Both actors shrink to 0 over 0.5 s, and only Actor2's completion continues. It
			// repositions them, starts a 5 s slide of both to local x 0, and grows them back over
			// 0.5 s with the same mirroring the setters use.
			Actor1.DOScale(0, .5f);
			Actor2.DOScale(0, .5f).OnComplete(() =>
			{
				SetPlayerPosition();

				MoveActors();
				Actor1.DOScale(new Vector3(PlayerController.IsActor1PositionUp ? 1 : -1, 1f, 1f), .5f);
				// The end event fires after the 0.5 s grow, while the 5 s slide is still running.
				Actor2.DOScale(new Vector3(PlayerController.IsActor1PositionUp ? -1 : 1, 1f, 1f), .5f).OnComplete(() =>
				{
					PlayerController.DispatchPlayerStateChangeEnd();
				});
			});
		}

        private void MoveActors()
        {
            Actor1.DOLocalMoveX(0, 5);
            Actor2.DOLocalMoveX(0, 5);
        }
	}
}
