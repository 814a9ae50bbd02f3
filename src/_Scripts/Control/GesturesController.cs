/*
 * Turns player input into swipe, click and back events for any number of subscribers. Each frame
 * Update raises ClickListener and BackListener from the "Click" and "Back" input buttons, feeds a
 * lone touch to TouchSwipe, and raises SwipeListener when a direction was found; arrow-key
 * releases raise SwipeListener directly. TouchSwipe tracks one touch's start point and hands a
 * long enough movement to SetSwipeDirection, which stores the result in _swipeDirection for Update
 * to read in the same frame. Awake converts _minDelta into pixels before any Update uses it.
 */
using System;
using UnityEngine;

namespace Assets._Scripts.Control
{
public class GesturesController : MonoBehaviour
{
    public delegate void SwipeAction(SwipeDirection direction);

    public delegate void ClickAction();

    public delegate void BackAction();


    #region Inspector editable fields

    [NonSerialized] private SwipeDirection _swipeDirection;
    /// <summary>
    /// Set in the Inspector as a percent of a quarter of the screen height; Awake turns it into the
    /// pixel distance a touch must travel to count as a swipe.
    /// </summary>
    [SerializeField] private float _minDelta;

    #endregion

    private Vector2 _touchPosition;
    private bool _checkInput;
    private bool _isTouchDown;
    private float _lastHorizontalAxis;
    private float _lastVerticalAxis;
    private bool _isTouchTap;

    public event SwipeAction SwipeListener;
    public event ClickAction ClickListener;
    public event BackAction BackListener;

    #region Unity lifecycle

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // Example: a 1080-pixel-high screen and an Inspector value of 20 give 1080 / 4 * 20 / 100
        // = 54 pixels.
        _minDelta = UnityEngine.Screen.height / 4f * _minDelta / 100;
    }

    private void Update()
    {
        // Reset every frame so each swipe is reported once; Tap means no swipe this frame.
        _swipeDirection = SwipeDirection.Tap;

        if (Input.GetButtonDown("Click"))
        {
            Debug.Log("Clicked ==========TVOS");
            if (null != ClickListener)
            {
                ClickListener();
            }
        }
        if (Input.GetButtonDown("Back"))
        {
            Debug.Log("Back ==========TVOS");
            if (null != BackListener)
            {
                BackListener();
            }
        }

        // Two or more fingers are ignored, and their phases are not tracked.
        if (1 == Input.touchCount)
        {
            TouchSwipe(Input.GetTouch(0));
        }

        if (SwipeDirection.Tap != _swipeDirection && null != SwipeListener)
        {
            if (null != SwipeListener)
            {
                SwipeListener(_swipeDirection);
            }
        }

        // The else-if chain reports at most one arrow key per frame, checked in the order left,
        // right, down, up.
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            if (null != SwipeListener)
            {
                SwipeListener(SwipeDirection.Left);
            }
        }
        else if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            if (null != SwipeListener)
            {
                SwipeListener(SwipeDirection.Right);
            }
        }
        else if (Input.GetKeyUp(KeyCode.DownArrow))
        {
            if (null != SwipeListener)
            {
                SwipeListener(SwipeDirection.Down);
            }
        }
        else if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            if (null != SwipeListener)
            {
                SwipeListener(SwipeDirection.Up);
            }
        }
    }

    private void TouchSwipe(Touch touch)
    {
        switch (touch.phase)
        {
            case TouchPhase.Began:
                _checkInput = true;
                _touchPosition = touch.position;
                break;

            case TouchPhase.Moved:
                // After one swipe is reported, the rest of the same touch is ignored until a new
                // Began.
                if (false == _checkInput)
                    return;
                Vector3 delta = touch.position - _touchPosition;
                if (delta.magnitude >= _minDelta)
                {
                    SetSwipeDirection(delta);
                    _checkInput = false;
                }
                break;

            // A finger that holds still moves the start point, so the next movement is measured
            // from where it rested.
            case TouchPhase.Stationary:
                _touchPosition = touch.position;
                break;

            case TouchPhase.Ended:
                _checkInput = false;
                break;

            case TouchPhase.Canceled:
                _checkInput = false;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void SetSwipeDirection(Vector3 delta)
    {
        // Rotates the swipe 15 degrees clockwise before classifying it. Atan only covers the right
        // half-plane, so leftward swipes get pi added. Example: delta (100, 100) at 45 degrees
        // becomes 30 and counts as Right; (0, 100) gives atan of infinity, 90 degrees, then 75,
        // and counts as Up.
        var angle = Mathf.Atan(delta.y/delta.x) - (float) (15f/180*Math.PI);
        if (delta.x < 0)
        {
            angle += (float) Math.PI;
        }
        delta.x = delta.magnitude*Mathf.Cos(angle);
        delta.y = delta.magnitude*Mathf.Sin(angle);
        // The larger rotated component picks the axis and its sign picks the side, so raw swipes
        // from -30 to 60 degrees count as Right.
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
        {
            if (delta.x > 0)
            {
                _swipeDirection = SwipeDirection.Right;
            }
            else if (delta.x < 0)
            {
                _swipeDirection = SwipeDirection.Left;
            }
        }
        else
        {
            if (delta.y > 0)
            {
                _swipeDirection = SwipeDirection.Up;
            }
            else if (delta.y < 0)
            {
                _swipeDirection = SwipeDirection.Down;
            }
        }
    }

    #endregion
}

}
