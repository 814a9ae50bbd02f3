/*
 * Stacks the two actors on top of each other, each inside its own juggler container. Both
 * containers go under the down container in normal gravity and under the up container otherwise.
 * The actor that IsActor1PositionUp marks as upper stands at a fixed local height (1.7 for Actor1,
 * 2.5 for Actor2), while the lower one stands at 0. Jump tweens the containers, not the actors, so
 * Freeze and Continue pause and resume those container tweens on top of the base behavior.
 * SwitchContainer caches the containers and must run before Freeze or Continue.
 */
#region Usage

using DG.Tweening;
using UnityEngine;

#endregion

namespace Assets._Scripts.Player
{
	public class JugglerPlayerState : PlayerState
	{
		#region Paramters

		private const float Actor1JugglerYPosition = 1.7f;
		private const float Actor2JugglerYPosition = 2.5f;

		private const float Actor1JugglerSize = 1.25f;
		private const float Actor2JugglerSize = 0.85f;

		private const float Actor1UpJugglerJumpDistance = 2.9f;
		private const float Actor2DownJugglerJumpDistance = 1f;

		private const float Actor2UpJugglerJumpDistance = 2.5f;
		private const float Actor1DownJugglerJumpDistance = 1f;

		private const float JugglerJumpTime = .4f;

		private const float JugglerUpFallTime = .25f;
		private const float JugglerDownFallTime = .15f;
		private const float JugglerWaitTime = .08f;

		private Transform _actorJugglerContainer1;
		private Transform _actorJugglerContainer2;

		#endregion Paramters

        #region Constructors

        public JugglerPlayerState(PlayerController playerController, bool isAnimationEnable) : base(playerController, isAnimationEnable)
        {
            State = Mode.JugglerPlayerState;
        }

        #endregion

        #region BasePlayerState

        protected override void SwitchContainer()
		{
			// Containers are fetched from PlayerController on every call and cached for Freeze and
			// Continue.
			_actorJugglerContainer1 = PlayerController.ActorJugglerContainer1();
			_actorJugglerContainer2 = PlayerController.ActorJugglerContainer2();

			if (PlayerController.IsNormalGravity)
			{
				_actorJugglerContainer1.SetParent(ActorDownContainer, false);
				_actorJugglerContainer2.SetParent(ActorDownContainer, false);
			}
			else
			{
				_actorJugglerContainer1.SetParent(ActorUpContainer, false);
				_actorJugglerContainer2.SetParent(ActorUpContainer, false);
			}

			// worldPositionStays false keeps each actor's local position, so the actor now moves
			// with its container's frame.
			Actor1.SetParent(_actorJugglerContainer1, false);
			Actor2.SetParent(_actorJugglerContainer2, false);
		}

		protected override void SetActor1Position()
		{
			SetActorPosition(Actor1, -ActorPosition, Actor1GroundYPosition());
		}

		protected override void SetActor2Position()
		{
			SetActorPosition(Actor2, -ActorPosition, Actor2GroundYPosition());
		}

		public override void Switch()
		{
			float actor1YPosition;
			float actor2YPosition;

			// When both actors are mid-jump they trade containers, riding along with each other's
			// jump tween, and snap to the ground heights for the current flag.
			if (PlayerController.IsActor1Jumping && PlayerController.IsActor2Jumping)
			{
				var containerActor1 = Actor1.parent;
				var containerActor2 = Actor2.parent;

				Actor1.SetParent(containerActor2, false);
				Actor2.SetParent(containerActor1, false);

				actor1YPosition = Actor1GroundYPosition();
				actor2YPosition = Actor2GroundYPosition();
			}
			else
			{
				// Otherwise the upper actor's height comes from the constant and the lower actor
				// takes the other actor's current y: with IsActor1PositionUp true, Actor1 gets 1.7
				// and Actor2 gets Actor1's old y.
				actor1YPosition = PlayerController.IsActor1PositionUp ? Actor1JugglerYPosition : Actor2.localPosition.y;
				actor2YPosition = PlayerController.IsActor1PositionUp ? Actor1.localPosition.y : Actor2JugglerYPosition;
			}

			// Both vectors are built before either SetActorPosition call, so the x swap reads both
			// actors' old positions.
			var actor1Position = new Vector2(Actor2.localPosition.x, actor1YPosition);
			var actor2Position = new Vector2(Actor1.localPosition.x, actor2YPosition);
			SetActorPosition(Actor1, actor1Position);
			SetActorPosition(Actor2, actor2Position);
		}

		public override void Jump()
		{
			// Each container rises to its jump height in 0.4 s with ease out, then holds for 0.08
			// s through a tween to the same y. It then falls back to local y 0 with ease in and
			// reports the landing to PlayerController. With IsActor1PositionUp true, Actor1's
			// container rises to 2.9 and falls in 0.25 s, while Actor2's rises to 1 and falls in
			// 0.15 s.
			Actor1.parent
				.DOLocalMoveY(GetActor1JumpDistance(), JugglerJumpTime)
				.SetEase(Ease.OutQuad)
				.OnComplete(() =>
				{
					// The distance is read again here, so it follows IsActor1PositionUp as it
					// stands when the rise ends.
					Actor1.parent.DOLocalMoveY(GetActor1JumpDistance(), JugglerWaitTime).OnComplete(() =>
					{
						Actor1.parent
							.DOLocalMoveY(0f, Actor1JumpFallTime())
							.SetEase(Ease.InQuad)
							.OnComplete(() => PlayerController.Actor1Grounded());
					});
				});

			Actor2.parent
				.DOLocalMoveY(GetActor2JumpDistance(), JugglerJumpTime)
				.SetEase(Ease.OutQuad)
				.OnComplete(() =>
				{
					Actor2.parent.DOLocalMoveY(GetActor2JumpDistance(), JugglerWaitTime).OnComplete(() =>
					{
						Actor2.parent
							.DOLocalMoveY(0f, Actor2JumpFallTime())
							.SetEase(Ease.InQuad)
							.OnComplete(() => PlayerController.Actor2Grounded());
					});
				});
		}

		public override void Freeze()
		{
			base.Freeze();
			// Pauses the containers, which carry the tweens started in Jump.
			_actorJugglerContainer1.DOPause();
			_actorJugglerContainer2.DOPause();
		}

		private float GetActor1JumpDistance()
		{
			return PlayerController.IsActor1PositionUp ? Actor1UpJugglerJumpDistance : Actor1DownJugglerJumpDistance;
		}

		private float GetActor2JumpDistance()
		{
			// Actor2 is the lower actor when Actor1 is up, so it jumps to 1; otherwise it jumps to
			// 2.5.
			return PlayerController.IsActor1PositionUp ? Actor2DownJugglerJumpDistance : Actor2UpJugglerJumpDistance;
		}

		private float Actor1GroundYPosition()
		{
			return PlayerController.IsActor1PositionUp ?Actor1JugglerYPosition:0f;
		}

		private float Actor2GroundYPosition()
		{
			return PlayerController.IsActor1PositionUp ? 0f: Actor2JugglerYPosition;
		}

		private float Actor1JumpFallTime()
		{
			return PlayerController.IsActor1PositionUp ? JugglerUpFallTime : JugglerDownFallTime;
		}

		private float Actor2JumpFallTime()
		{
			return PlayerController.IsActor1PositionUp ? JugglerDownFallTime : JugglerUpFallTime;
		}


		public override void Continue()
		{
			base.Continue();
			_actorJugglerContainer1.DOPlay();
			_actorJugglerContainer2.DOPlay();
		}

		#endregion BasePlayerState
	}
}
