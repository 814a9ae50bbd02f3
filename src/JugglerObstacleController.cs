/*
 * Plays the juggler pass sound each time any 2D collider enters this object's trigger, with no tag
 * filtering.
 */
using UnityEngine;

public class JugglerObstacleController : MonoBehaviour
{
    /// <summary>
    /// Looked up by type in Awake; without an AudioController in the scene the trigger handler
    /// would fail.
    /// </summary>
    private Assets._Scripts.AudioController _audioController;

    private void Awake()
    {
        _audioController = FindObjectOfType<Assets._Scripts.AudioController>();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        _audioController.PlayJugglerPassSound();
    }
}
