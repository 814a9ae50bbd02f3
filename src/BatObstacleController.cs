/*
 * Plays the bat sound, found in the scene on wake, each time this object's renderer becomes
 * visible to a camera.
 */
using UnityEngine;

public class BatObstacleController : MonoBehaviour
{
    /// <summary>
    /// Found by type in Awake, so an AudioController must already exist in the scene when this
    /// object wakes.
    /// </summary>
    private Assets._Scripts.AudioController _audioController;

    private void Awake()
    {
        _audioController = FindObjectOfType<Assets._Scripts.AudioController>();
    }

    void OnBecameVisible()
    {
        _audioController.PlayBatSound();
    }
}
