// Stands in for the MediaPlayerCtrl video player component: plays for the video's length, then ends.
using UnityEngine;

/// <summary>
/// A video player with no picture: counts Time.deltaTime from its first Update and raises OnEnd once
/// the video's length has passed. Without a file name it raises OnVideoError once on its first Update.
/// </summary>
public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoEnd();

    public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);

    public enum MEDIAPLAYER_ERROR
    {
        MEDIA_ERROR_UNKNOWN,
        MEDIA_ERROR_IO
    }

    /// <summary>Inspector value: the video file to play; empty means there is none (an error).</summary>
    public string VideoFileName;

    /// <summary>Inspector value: the video's length in seconds.</summary>
    public float VideoLengthSeconds;

    public event VideoEnd OnEnd;

    public event VideoError OnVideoError;

    private float _playedSeconds;
    private bool _isStarted;
    private bool _isFinished;

    private void Update()
    {
        if (_isFinished)
        {
            return;
        }
        if (!_isStarted)
        {
            _isStarted = true;
            if (string.IsNullOrEmpty(VideoFileName))
            {
                _isFinished = true;
                StandIn.Log("MediaPlayer", "no video file -> error");
                if (null != OnVideoError)
                {
                    OnVideoError(MEDIAPLAYER_ERROR.MEDIA_ERROR_UNKNOWN, MEDIAPLAYER_ERROR.MEDIA_ERROR_IO);
                }
                return;
            }
            StandIn.Log("MediaPlayer", "play " + VideoFileName + " (" + VideoLengthSeconds + " s)");
        }

        _playedSeconds += Time.deltaTime;
        if (_playedSeconds >= VideoLengthSeconds)
        {
            _isFinished = true;
            StandIn.Log("MediaPlayer", "end " + VideoFileName);
            if (null != OnEnd)
            {
                OnEnd();
            }
        }
    }
}
