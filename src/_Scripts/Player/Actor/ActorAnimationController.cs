/*
 * Plays one actor's visuals: Spine skeleton tracks, grass and death particles, DOTween scale
 * tweens and a shader dissolve. There are two visual variants, default and juggler, and most calls
 * drive both of them together. Awake caches the ActorController on the same GameObject and the two
 * dissolve materials, so it must run before any dissolve call. The death path runs DissolveActors,
 * which hides both skeletons and hands off to Dissolve; that starts a particle tween and
 * DissolveEnumerator side by side and ends by showing a silhouette. Restart turns those objects
 * back off and re-enables the skeletons, and blinking is a pair of Invoke calls that reschedule
 * each other while one flag is set.
 */
#region Usage

using System;
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

#endregion

namespace Assets._Scripts.Player.Actor
{
	public class ActorAnimationController : MonoBehaviour
	{
		/// <summary>
		/// Track names passed to Spine's SetAnimation; they have to match the animation names in
		/// the skeleton data exactly.
		/// </summary>
		private const string IdleAnimation = "Idle";
		private const string WalkingAnimation = "walking";
		private const string JumpAnimation = "jumping";

		#region Parameters

		[SerializeField]
		private GameObject _defaultState;
		[SerializeField]
		private GameObject _jugglerState;
		[SerializeField]
		private SkeletonAnimation _defaultAnimation;
		[SerializeField]
		private SkeletonAnimation _jugglerAnimation;
		[SerializeField]
		private Transform _defaultSilouhette;
		[SerializeField]
		private Transform _jugglerSilouhette;
		[SerializeField]
		private ParticleSystem _grassParticle;
		[SerializeField]
		private SpriteRenderer _defaultDissolve;
		[SerializeField]
		private SpriteRenderer _jugglerDissolve;
		[SerializeField]
		private ParticleSystem _dieParticle;

		private Material _defaultMaterialDissolve;
		private Material _jugglerMaterialDissolve;
		public ParticleSystem DissolveParticle;
		private ActorController _actorController;
		/// <summary>
		/// Gates the blink loop; only HideAnimation reads it.
		/// </summary>
		private bool _isAnimationEnbaled;

		#endregion Parameters

		#region UnityMethods

		private void Awake()
		{
			_actorController = GetComponent<ActorController>();
			// Renderer.material returns a per-renderer instance, so the later "_Dissolve" writes
			// change only this actor's sprite, not a shared asset.
			_defaultMaterialDissolve = _defaultDissolve.GetComponent<SpriteRenderer>().material;
			_jugglerMaterialDissolve = _jugglerDissolve.GetComponent<SpriteRenderer>().material;
		}

		#endregion UnityMethods

		/// <summary>
		/// Exactly one of the two visual roots stays active: juggler when true, default otherwise.
		/// </summary>
		public void ChooseAnimationSprite(bool isJugglerState)
		{
			_defaultState.gameObject.SetActive(!isJugglerState);
			_jugglerState.gameObject.SetActive(isJugglerState);
		}

		public void SetIdleAnimation()
		{
			// Both skeletons get the same looping track-0 animation, so whichever variant
			// ChooseAnimationSprite shows is already playing it.
			_defaultAnimation.state.SetAnimation(0, WalkingAnimation, true);
			_jugglerAnimation.state.SetAnimation(0, WalkingAnimation, true);
		}

		public void PlayGrassAnimation(bool isEnable)
		{
			if (isEnable)
				_grassParticle.Play();
			else
				_grassParticle.Stop();
		}

		public void Stop()
		{
			_grassParticle.Stop();
			// Empties the tracks of both skeletons; a new SetAnimation call is needed before
			// either animates again.
			_defaultAnimation.state.ClearTracks();
			_jugglerAnimation.state.ClearTracks();
		}

		public void SetJumpingAnimation(bool isJugglerMode)
		{
			_grassParticle.Stop();
			_defaultAnimation.state.SetAnimation(0, JumpAnimation, false);
			_jugglerAnimation.state.SetAnimation(0, JumpAnimation, false);
			// Starts partway into the non-looping jump, 0.2 s in for default and 0.3 s for
			// juggler, with events in the skipped span suppressed and playback left running.
			JumpToTime(_defaultAnimation, 0, .2f, true, false);
			JumpToTime(_jugglerAnimation, 0, .3f, true, false);
		}

		private TrackEntry JumpToTime(SkeletonAnimation skeletonAnimation, int trackNumber, float time, bool skipEvents, bool stop)
		{
			// Reads the current entry of the given track; a null skeleton or an empty track both
			// yield null.
			return skeletonAnimation == null ? null : JumpToTime(skeletonAnimation.state.GetCurrent(trackNumber), time, skipEvents, stop);
		}

		public TrackEntry JumpToTime(TrackEntry trackEntry, float time, bool skipEvents, bool stop)
		{
			if (trackEntry == null)
				return null;

			// Setting lastTime equal to time makes Spine treat the skipped span as already played,
			// so events keyed before time do not fire; stop sets timeScale to 0, freezing the
			// entry at time.
			trackEntry.time = time;
			if (skipEvents)
				trackEntry.lastTime = time;

			if (stop)
				trackEntry.timeScale = 0f;

			return trackEntry;
		}

		public void DissolveActors(bool isJugglerMode, Action action = null)
		{
			Stop();

			// Both skeletons are hidden and only the current mode's dissolve sprite is shown; the
			// 1.5 s duration is shared by the particle sweep and the shader fade.
			_defaultAnimation.gameObject.SetActive(false);
			_jugglerAnimation.gameObject.SetActive(false);
			(isJugglerMode ? _jugglerDissolve : _defaultDissolve).gameObject.SetActive(true);
			Dissolve(isJugglerMode, 1.5f, action);
		}

		public void DissolveActors2Variants(bool isJugglerMode, Action action = null)
		{
			Stop();

            // The two shrink tweens run in parallel for 0.25 s, and only the juggler one's
            // completion continues. It pops the mode's silhouette from scale 0 to 1 in another
            // 0.25 s and then calls action, about 0.5 s in all.
            _defaultAnimation.transform.DOScale(0f, 0.25f);
			_jugglerAnimation.transform.DOScale(0f, 0.25f).OnComplete(()=> {
                _defaultAnimation.gameObject.SetActive(false);
                _jugglerAnimation.gameObject.SetActive(false);
                (isJugglerMode ? _jugglerSilouhette : _defaultSilouhette).transform.localScale = new Vector3(0,0,0);
                (isJugglerMode ? _jugglerSilouhette : _defaultSilouhette).gameObject.SetActive(true);
                (isJugglerMode ? _jugglerSilouhette : _defaultSilouhette).transform.DOScale(1f, 0.25f).OnComplete(() =>
                {
                    if (action != null)
                        action();
                });
            });
        }

		public void Dissolve(bool isJugglerMode, float duration, Action action)
		{
			DissolveParticle.gameObject.SetActive(true);
			DissolveParticle.Play();

		    // The start position is kept so the particle returns to it after sliding to local y
		    // -0.5, letting a later dissolve begin from the same spot; action fires when this
		    // tween ends, not when the coroutine does.
		    var startPosition = DissolveParticle.transform.localPosition;
		    DissolveParticle.transform.DOLocalMoveY(-.5f, duration).OnComplete(() =>
		    {
		        DissolveParticle.transform.localPosition = startPosition;

				if (action != null)
					action();
			});

			// Runs alongside the tween above with the same duration; the two are not otherwise
			// linked.
			StartCoroutine(DissolveEnumerator(isJugglerMode, duration));
		}

		public IEnumerator DissolveEnumerator(bool isJugglerMode, float duration)
		{
			var currentTime = 0f;
			var materialDissolve = isJugglerMode ? _jugglerMaterialDissolve : _defaultMaterialDissolve;
			while (currentTime < duration)
			{
				// Fades _Dissolve from 1 toward 0: with duration 1.5 and currentTime 0.75 it is 1
				// - 0.5 = 0.5. Time advances after each write, so the loop itself never writes 0,
				// and a duration of 0 or less skips the loop.
				materialDissolve.SetFloat("_Dissolve", 1f - currentTime / duration);
				currentTime += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			// After the loop the value is forced to exactly 0, the particle is stopped and hidden,
			// and the mode's silhouette is shown.
			DissolveParticle.Stop();
			DissolveParticle.gameObject.SetActive(false);
			materialDissolve.SetFloat("_Dissolve", 0f);
			(isJugglerMode ? _jugglerSilouhette : _defaultSilouhette).gameObject.SetActive(true);
		}

		public void PlaySwitchStartAnimation(UnityEngine.Events.UnityAction action = null)
		{
			// Scales whichever transform ActorController.UpdateToState last selected down to 0.2
			// in 0.1 s; PlaySwitchEndAnimation brings it back to 1.
			_actorController.ActorTransform.DOScale(.2f, .1f).OnComplete(() =>
			{
				if (action != null)
					action();
			});
		}

		public void PlaySwitchEndAnimation(Action action = null)
		{
			_actorController.ActorTransform.DOScale(1f, 0.1f).OnComplete(() =>
			{
				if (action != null)
					action();
			});
		}

		public void KillAnimation()
		{
			// Pauses, rather than kills, the tweens on the current renderer's material and on the
			// current transform.
			_actorController.ActorRenderer.material.DOPause();
			_actorController.ActorTransform.DOPause();
		}

		public void Restart(bool isJugglerMode, bool isActor1)
		{
			// Undoes the death visuals: dissolve sprites and silhouettes off, both skeletons on.
			_jugglerDissolve.gameObject.SetActive(false);
			_defaultDissolve.gameObject.SetActive(false);
			_defaultSilouhette.gameObject.SetActive(false);
			_jugglerSilouhette.gameObject.SetActive(false);
			_defaultAnimation.gameObject.SetActive(true);
			_jugglerAnimation.gameObject.SetActive(true);

			if (isJugglerMode)
				_jugglerAnimation.gameObject.SetActive(true);
			else
				_defaultAnimation.gameObject.SetActive(true);
			_dieParticle.gameObject.SetActive(true);
			// The death particle height differs per actor: local y 3.08 for actor 1, 1.84
			// otherwise.
			if (isActor1)
				_dieParticle.transform.localPosition = new Vector3(0, 3.08f, 0); 
			else
				_dieParticle.transform.localPosition = new Vector3(0, 1.84f, 0);

			// Resets the scale that DissolveActors2Variants tweened down to 0.
			_defaultAnimation.transform.localScale = new Vector3(1f, 1f, 1f);
			_jugglerAnimation.transform.localScale = new Vector3(1f, 1f, 1f);

			// The default skeleton starts walking 1 s in, not looping, with skipEvents false so
			// lastTime is left as it was; the juggler skeleton starts Idle from the beginning.
			_defaultAnimation.state.SetAnimation(0, WalkingAnimation, false);
			JumpToTime(_defaultAnimation, 0, 1f, false, false);

			_jugglerAnimation.state.SetAnimation(0, IdleAnimation, false);
		} 

		public void StartBlinkingAnimation()
		{
			// Hides the actor at once. From here HideAnimation and StartAnimation reschedule each
			// other every 0.13 s, so the actor blinks with a 0.26 s period.
			_isAnimationEnbaled = true;
			HideAnimation();
		}

		public void StopBlinkingAnimation()
		{
			// Only clears the flag: a pending StartAnimation still shows the actor, and the next
			// HideAnimation returns early, so blinking stops with the actor shown.
			_isAnimationEnbaled = false;
		}

		private void HideAnimation()
		{
			if (!_isAnimationEnbaled) return;
			_actorController.transform.gameObject.SetActive(false);
			Invoke("StartAnimation", .13f);
		}

		private void StartAnimation()
		{
			_actorController.transform.gameObject.SetActive(true);
			Invoke("HideAnimation", .13f);
		}
	}
}
