/*
 * Manages a full-screen black overlay that survives scene loads and fades in or out with DOTween.
 * Each show or hide method first clears and hides the text, sets the overlay colour, then tweens
 * its alpha and runs an optional callback when the tween finishes. Show and ShowGameWin fade in
 * from transparent over 1 and 4.5 seconds, and Hide fades out from opaque over 1 second, then
 * deactivates the overlay. ShowWithText adds a coroutine that fills in level text and reveals it
 * 0.7 seconds into the fade-in.
 */
using System;
using System.Collections;
using Assets._Scripts.Util;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._Scripts
{
    public class LoadingScreenController : MonoBehaviour
    {
        [SerializeField]
        private GameObject _loadingScreen;
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Text _text;

        private void Awake()
        {
            // Keeps the overlay alive across scene loads, so it can cover the switch from one
            // scene to the next.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Covers the screen at once with no tween and no callback, unlike Show.
        /// </summary>
        public void ShowWithoutAnimation()
        {
            _text.text = string.Empty;
            _text.gameObject.SetActive(false);
            _image.color = new Color(0, 0, 0, 255);
            _loadingScreen.SetActive(true);
        }

        public void Show(Action completeCallback = null)
        {
            _text.text = string.Empty;
            _text.gameObject.SetActive(false);
            // Starting from full transparency makes the tween below fade in, rather than jumping
            // to black.
            _image.color = new Color(0, 0, 0, 0);
            _loadingScreen.SetActive(true);
            // Tweens alpha to 1 over 1 second; the callback runs only once the screen is fully
            // covered.
            _image.DOFade(1, 1).OnComplete(() =>
            {
                if (completeCallback != null)
                {
                    completeCallback();
                }
            });
        }

        public void ShowGameWin(Action completeCallback = null)
        {
            _text.text = string.Empty;
            _text.gameObject.SetActive(false);
            _image.color = new Color(0, 0, 0, 0);
            _loadingScreen.SetActive(true);
            // Same as Show, but the fade lasts 4.5 seconds.
            _image.DOFade(1, 4.5f).OnComplete(() =>
            {
                if (completeCallback != null)
                {
                    completeCallback();
                }
            });
        }

        public void Hide(Action completeCallback = null)
        {
            _text.text = string.Empty;
            _text.gameObject.SetActive(false);
            // Forces alpha to 1 first, so the fade always starts from fully covered even if an
            // earlier fade-in did not finish.
            var color = _image.color;
            color.a = 1;
            _image.color = color;
            _image.DOFade(0, 1).OnComplete(() =>
            {
                // The overlay is deactivated only after the fade ends, so it keeps covering the
                // screen while fading.
                _loadingScreen.SetActive(false);
                if (completeCallback != null)
                {
                    completeCallback();
                }
            });
        }

        /// <summary>
        /// Show first clears and hides the text; the coroutine then sets new text, so the order of
        /// these two calls matters.
        /// </summary>
        public void ShowWithText(int packId, int levelId, Action completeCallback = null)
        {
            Show(completeCallback);
            StartCoroutine(ShowText(packId, levelId));
        }

        private IEnumerator ShowText(int packId, int levelId)
        {
            // The text is assigned at once but stays hidden until the delay ends, about 70% of the
            // way through the 1-second fade.
            _text.text = LevelText.GetById(packId, levelId, true);
            yield return new WaitForSeconds(0.7f);
            _text.gameObject.SetActive(true);
        }

    }
}
