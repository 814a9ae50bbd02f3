/*
 * Starts a level's tutorial when the scene starts and again on Restart. Init switches back on the
 * Collider2D of every object tagged TutorialProperties, then, if a GameController exists, passes
 * this tutorial's identifier to its CheckTutorial. The popup and tutorial identifier are exposed
 * for other code to read.
 */
using UnityEngine;

namespace Assets._Scripts.Level
{
    public class TutorialController : MonoBehaviour
    {
        [SerializeField]
        private GameObject _popup;
        [SerializeField]
        private Tutorial _tutorialName;

        private void Start()
        {
            Init();
        }

        private void Init()
        {
            // Every object with this tag must carry a Collider2D, because GetComponent is used
            // without a null check.
            var gameObjects = GameObject.FindGameObjectsWithTag("TutorialProperties");
            foreach (var item in gameObjects)
            {
                // Re-enabling makes colliders turned off during an earlier run able to trigger
                // again.
                item.GetComponent<Collider2D>().enabled = true;
            }
            var gameController = FindObjectOfType<GameController>();
            // The GameController is optional here; without one the colliders are still reset but
            // no tutorial check is made.
            if (null != gameController)
            {
                gameController.CheckTutorial(_tutorialName);
            }
        }

        public void Restart()
        {
            Init();
        }

        public GameObject GetPopup()
        {
            return _popup;
        }

        public Tutorial GetTutorial()
        {
            return _tutorialName;
        }
    }
}
