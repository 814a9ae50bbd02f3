/*
 * Plays the fire pass sound whenever any collider enters this trigger. It plays the particle
 * effect only for colliders tagged Actor1 or Actor2.
 */
using Assets._Scripts;
using UnityEngine;

public class FireObstacleController : MonoBehaviour
{
    /// <summary>
    /// Particle effect played when a tagged actor enters the trigger; it is stopped in Start so it
    /// stays idle until then.
    /// </summary>
    [SerializeField] private ParticleSystem _playerObstacle;
    private AudioController _audioController;

    private void Awake()
    {
        _audioController = FindObjectOfType<AudioController>();
    }

    void Start()
    {
        _playerObstacle.Stop();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // The sound plays for every entering collider, before and regardless of the tag check
        // below.
        _audioController.PlayFirePassSound();
        if (col.CompareTag("Actor1") || col.CompareTag("Actor2"))
        {
            _playerObstacle.Play();
        }
    }
}
