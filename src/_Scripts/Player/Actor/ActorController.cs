/*
 * Turns the actor's 2D trigger contacts into events, one public Action field per collider tag,
 * each checked for null before it is invoked. The tag checks form one else-if chain, so the first
 * matching tag decides and one contact raises at most one event. Switcher and tutorial triggers
 * have their collider disabled after the hit so they fire once. UpdateToState separately picks the
 * renderer and transform that ActorAnimationController tweens for the current mode.
 */
#region Usage

using System;
using Assets._Scripts.Level;
using Spine.Unity;
using UnityEngine;

#endregion

namespace Assets._Scripts.Player.Actor
{
    public class ActorController : MonoBehaviour
	{
        #region Parameters

        public Action<GameObject, GameObject> PlayerHitObstacleAction;
        public Action PlayerHitExitAction;
        public Action PlayerHitLevelEndAction;
        public Action GravityTransformAction;
        public Action<Mode, bool> PlayerStateChangedAction;
        public Action<GameObject, bool> ActorHitTutorialProperties;
        public Action<Tutorial> ActorHitTutorialEndAction;
        public Action ActorHitTutorialPlayerStopLine;

        [SerializeField]
        private Transform _defaultTransform;
        [SerializeField]
        private Transform _jugglerTransform;
        [SerializeField]
        private Renderer _defaultRenderer;
        [SerializeField]
        private Renderer _jugglerRenderer;

        #endregion Parameters

        #region Properties

        public Renderer ActorRenderer { get; private set; }
        public Transform ActorTransform { get; private set; }

        #endregion

        #region UnityMethods

        private void OnTriggerEnter2D(Collider2D col)
        {
            // && binds tighter than ||: a plain Obstacle hits either actor, ObstaclePlayer2 only
            // the actor tagged Actor1, and ObstaclePlayer1 only the actor tagged Actor2.
            if (col.CompareTag("Obstacle") ||
                CompareTag("Actor1") && col.CompareTag("ObstaclePlayer2") ||
                CompareTag("Actor2") && col.CompareTag("ObstaclePlayer1"))
            {
                if (PlayerHitObstacleAction != null)
                    PlayerHitObstacleAction.Invoke(gameObject, col.gameObject);
            }
            else if (col.CompareTag("Switcher"))
            {
                // The state change is dispatched before the switcher is disabled, and the switcher
                // is disabled even when nobody listens.
                DispatchStateChange(col);
                HideSwitcher(col.gameObject);
            }
            else if (col.CompareTag("LevelEnd"))
            {
                if (PlayerHitLevelEndAction != null)
                    PlayerHitLevelEndAction.Invoke();
            }
            else if (col.CompareTag("Exit"))
            {
                if (PlayerHitExitAction != null)
                    PlayerHitExitAction.Invoke();
            }
            else if (col.CompareTag("TutorialProperties"))
            {
                DispatchTutorial(col);
            } else if (col.CompareTag("TutorialPlayerStopLine"))
            {
                if (ActorHitTutorialPlayerStopLine != null) ActorHitTutorialPlayerStopLine();
            }
            else if (col.CompareTag("TutorialEnd"))
            {
                // With no subscriber it returns before the TutorialController lookup.
                if (ActorHitTutorialEndAction == null) return;
                // GetComponentInParent searches the hit object first and then its ancestors.
                var tutorial = col.gameObject.GetComponentInParent<TutorialController>().GetTutorial();
                ActorHitTutorialEndAction(tutorial);
            }
        }

        #endregion

        #region Methods

        private void Hide(GameObject obstacle)
        {
            if (null != obstacle)
            {
                // Only the collider is turned off, so the object stays visible but cannot trigger
                // again.
                obstacle.GetComponent<Collider2D>().enabled = false;
            }
        }

        private void HideSwitcher(GameObject obstacle)
        {
            if (null != obstacle)
            {
                obstacle.GetComponent<Collider2D>().enabled = false;
                // GetComponentInChildren checks the switcher itself before its children, and the
                // first SkeletonAnimation found is deactivated.
                obstacle.GetComponentInChildren<SkeletonAnimation>().gameObject.SetActive(false);
            }
        }

        public void UpdateToState(Mode state)
        {
            // Only the juggler mode selects the juggler pair; every other Mode falls back to the
            // default renderer and transform. Both properties stay null until this runs.
            if (state == Mode.JugglerPlayerState)
            {
                ActorRenderer = _jugglerRenderer;
                ActorTransform = _jugglerTransform;
            }
            else
            {
                ActorRenderer = _defaultRenderer;
                ActorTransform = _defaultTransform;
            }
        }

        // this actor hit the collider that has a switch to state script
        public void DispatchStateChange(Collider2D col)
        {
            if (PlayerStateChangedAction == null) return;
            var switchState = col.gameObject.GetComponent<StateProperties>();
            // The second argument is the negation of IsReverseGravity, so a switcher marked
            // reverse gravity sends false.
            PlayerStateChangedAction(switchState.State, !switchState.IsReverseGravity);
        }

        public void DispatchTutorial(Collider2D col)
        {
            if (ActorHitTutorialProperties != null)
            {
                var properties = col.gameObject.GetComponent<TutorialProperties>();
                ActorHitTutorialProperties(properties.TutorialPrefab, properties.IsRightButtonEnabled);
            }

            // Hide runs whether or not anyone listens, so the tutorial trigger is used up either
            // way.
            Hide(col.gameObject);
        }

        #endregion
    }
}
