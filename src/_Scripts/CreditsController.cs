/*
 * Plays the credits as a chain of DOTween callbacks: the description fades out over 4 seconds, the
 * titles scroll to local Y 1630 over 25 seconds, then the titles are hidden, the description is
 * replaced and faded back in, and IntroScene loads.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets._Scripts
{
public class CreditsController : MonoBehaviour
{
    [SerializeField] private Text _textTitles;
    [SerializeField] private Text _textDescription;

    private void Start()
    {
        FadeText();
    }

    private void FadeText()
    {
        _textDescription.DOFade(0f, 4f).OnComplete(ScrollText);
    }

    private void ScrollText()
    {
        _textTitles.transform.DOLocalMoveY(1630, 25f).OnComplete(Continue);
    }

    private void Continue()
    {
        _textDescription.text = "To Be Continue ...";
        _textTitles.gameObject.SetActive(false);
        _textDescription.DOFade(1f, 2f).OnComplete(() =>
        {
            // Tweening alpha from 1 to 1 for 3 seconds only holds the text on screen before the
            // scene load.
            _textDescription.DOFade(1f, 3f).OnComplete(() => { SceneManager.LoadSceneAsync("IntroScene"); });
        });
    }
}
}
