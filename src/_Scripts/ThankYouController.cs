/*
 * Applies UI highlighting when the scene starts, and GoMap loads IntroScene asynchronously in
 * place of the current scene.
 */
using Assets._Scripts.Util;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets._Scripts
{
    public class ThankYouController : MonoBehaviour
    {
        #region Unity lifecycle

        void Start()
        {
            UIUtils.SetHighlight();
        }

        #endregion

        public void GoMap()
        {
            SceneManager.LoadSceneAsync("IntroScene");
        }
    }
}
