/*
 * Plays the spider pass sound each time this object's renderer becomes visible to a camera, using
 * the AudioController found on wake.
 */
using UnityEngine;

public class SpiderObstacleController : MonoBehaviour
{
    /// <summary>
    /// Resolved once in Awake and reused for every visibility event.
    /// </summary>
    private Assets._Scripts.AudioController _audioController;

    private void Awake()
    {
        _audioController = FindObjectOfType<Assets._Scripts.AudioController>();
    }

    void OnBecameVisible()
    {
        _audioController.PlaySpiderPassSound();
    }
}
