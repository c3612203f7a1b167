/*
 * Detects swipes inside a rectangle centred on this object and fires UnityEvents for them. Each
 * frame, Update calls DetectSwipe. DetectSwipe stops and clears the stored press positions while a
 * dialog or the admin panel is showing. Otherwise it follows the first touch if there is one, or
 * the left mouse button if not. The vector from press to release is normalised and matched against
 * the directions in GetCardinalDirections. The two detectors use different thresholds. The result
 * is written to the static SwipeDir, and InvokeEvent maps it to one of four events, with diagonals
 * firing the vertical event.
 */
using System;
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts
{
    public class SwipeArea : MonoBehaviour
    {
        /// <summary>
        /// Width and height are in world units, because IsWithinBounderies converts the screen
        /// point through Camera.main before comparing.
        /// </summary>
        public float AreaWidth;
        public float AreaHight;

        /// <summary>
        /// Measured in screen pixels between press and release. A shorter move sets SwipeDir to
        /// None and fires no event.
        /// </summary>
        public float MinSwipeLength = 5f;

        [SerializeField]
        private UnityEvent _onSwipeUp = new UnityEvent();
        [SerializeField]
        private UnityEvent _onSwipeDown = new UnityEvent();
        [SerializeField]
        private UnityEvent _onSwipeLeft = new UnityEvent();
        [SerializeField]
        private UnityEvent _onSwipeRight = new UnityEvent();

        private Vector2 _firstPressPos;
        private Vector2 _secondPressPos;
        private Vector2 _currentSwipe;

        /// <summary>
        /// Static, so every SwipeArea instance reads and writes the same last direction.
        /// </summary>
        public static SwipeDirection SwipeDir;

        public UnityEvent OnSwipeUp { get { return _onSwipeUp; } set { _onSwipeUp = value; } }
        public UnityEvent OnSwipeDown { get { return _onSwipeDown; } set { _onSwipeDown = value; } }
        public UnityEvent OnSwipeLeft { get { return _onSwipeLeft; } set { _onSwipeLeft = value; } }
        public UnityEvent OnSwipeRight { get { return _onSwipeRight; } set { _onSwipeRight = value; } }

            protected void Update()
        {
            DetectSwipe();
        }

        public enum SwipeDirection
        {
            None,
            Up,
            Down,
            Left,
            Right,
            UpLeft,
            UpRight,
            DownLeft,
            DownRight
        }

        public void DetectSwipe()
        {
            if (IsSwipeAreaBlocked())
            {
                _firstPressPos = new Vector2();
                _secondPressPos = new Vector2();
                return;
            }

            // Any touch takes priority over the mouse, and only the first touch is followed.
            if (Input.touches.Length > 0)
            {
                DetectTouchSwipe();
            }
            else
            {
                DetectMouseSwipe();
            }
        }

        private void DetectTouchSwipe()
        {
            var t = Input.GetTouch(0);

            // Not swipe if touch is not inside box
            if (!IsWithinBounderies(t.position)) { return; }

            if (t.phase == TouchPhase.Began)
            {
                _firstPressPos = new Vector2(t.position.x, t.position.y);
            }

            if (t.phase == TouchPhase.Ended)
            {
                _secondPressPos = new Vector2(t.position.x, t.position.y);
                _currentSwipe = new Vector3(_secondPressPos.x - _firstPressPos.x, _secondPressPos.y - _firstPressPos.y);

                if (_currentSwipe.magnitude < (MinSwipeLength)) // workaround that swipe is too small
                {
                    SwipeDir = SwipeDirection.None;
                    return;
                }

                // Make sure it was a legit swipe, not a tap
                // Legit swipe if greater than x pixel
                _currentSwipe.Normalize();

                print(_currentSwipe);

                // Swipe up
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.Up) > 0.906f)
                {
                    SwipeDir = SwipeDirection.Up;
                    InvokeEvent();
                    return;
                }
                // Swipe down
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.Down) > 0.906f)
                {
                    SwipeDir = SwipeDirection.Down;
                    InvokeEvent();
                    return;
                }
                // Swipe left
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.Left) > 0.906f)
                {
                    SwipeDir = SwipeDirection.Left;
                    InvokeEvent();
                    return;
                }
                // Swipe right
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.Right) > 0.906f)
                {
                    SwipeDir = SwipeDirection.Right;
                    InvokeEvent();
                    return;
                }


                // Swipe UpRight
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.UpRight) > 0.906f)
                {
                    SwipeDir = SwipeDirection.UpRight;
                    InvokeEvent();
                    return;
                }

                // Swipe UpLeft
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.UpLeft) > 0.906f)
                {
                    SwipeDir = SwipeDirection.UpLeft;
                    InvokeEvent();
                    return;
                }

                // Swipe DownLeft
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.DownLeft) > 0.906f)
                {
                    SwipeDir = SwipeDirection.DownLeft;
                    InvokeEvent();
                    return;
                }

                // Swipe DownRight
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.DownRight) > 0.906f)
                {
                    SwipeDir = SwipeDirection.DownRight;
                    InvokeEvent();
                    return;
                }
            }
        }

        /// <summary>
        /// On the mouse path, SwipeDir is reset to None on every frame without a press inside the
        /// area. It therefore holds a recognised direction only during the frame of release.
        /// </summary>
        private void DetectMouseSwipe()
        {
            // Not swipe if touch is not inside box
            if (!IsWithinBounderies(Input.mousePosition)) { return; }

            #region detect swipe part
            if (Input.GetMouseButtonDown(0))
            {
                _firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            }
            else
            {
                SwipeDir = SwipeDirection.None;
            }

            if (Input.GetMouseButtonUp(0))
            {
                _secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                _currentSwipe = new Vector3(_secondPressPos.x - _firstPressPos.x, _secondPressPos.y - _firstPressPos.y);

                if (_currentSwipe.magnitude < (MinSwipeLength)) // workaround that swipe is too small
                {
                    SwipeDir = SwipeDirection.None;
                    return;
                }

                // Make sure it was a legit swipe, not a tap
                // Legit swipe if greater than x pixel
                _currentSwipe.Normalize();

                // A dot product above 0.5 means within 60 degrees of up. The up and down cones are
                // tested before left and right, so only near-horizontal drags reach the later
                // checks. Whatever sub-direction is chosen here, the event fired is OnSwipeUp.
                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.Up) > 0.5f)
                {
                    if (Vector2.Dot(_currentSwipe, GetCardinalDirections.UpRight) > 0.25f)
                    {
                        SwipeDir = SwipeDirection.UpRight;

                    }
                    else if (Vector2.Dot(_currentSwipe, GetCardinalDirections.UpLeft) > 0.25f)
                    {
                        SwipeDir = SwipeDirection.UpLeft;
                    }
                    else
                    {
                        SwipeDir = SwipeDirection.Up;
                    }

                    InvokeEvent();
                    return;
                }

                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.Down) > 0.5f)
                {
                    if (Vector2.Dot(_currentSwipe, GetCardinalDirections.DownLeft) > 0.25f)
                    {
                        SwipeDir = SwipeDirection.DownLeft;
                    }
                    else if (Vector2.Dot(_currentSwipe, GetCardinalDirections.DownRight) > 0.25f)
                    {
                        SwipeDir = SwipeDirection.DownRight;
                    }
                    else
                    {
                        SwipeDir = SwipeDirection.Down;
                    }

                    InvokeEvent();
                    return;
                }

                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.Left) > 0.5f)
                {
                    SwipeDir = SwipeDirection.Left;
                    InvokeEvent();
                    return;
                }

                if (Vector2.Dot(_currentSwipe, GetCardinalDirections.Right) > 0.5f)
                {
                    SwipeDir = SwipeDirection.Right;
                    InvokeEvent();
                    return;
                }
            }
            #endregion
        }

        /// <summary>
        /// The test is axis-aligned and inclusive at the edges, and it ignores rotation and scale.
        /// Example: at position (0, 0) with width 4, x may range from -2 to 2.
        /// </summary>
        private bool IsWithinBounderies(Vector2 point)
        {
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(point);

            if (worldPos.x <= transform.position.x + (AreaWidth / 2) && worldPos.x >= transform.position.x - (AreaWidth / 2) &&
                worldPos.y <= transform.position.y + (AreaHight / 2) && worldPos.y >= transform.position.y - (AreaHight / 2))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Diagonals fire the vertical event of their side; None fires nothing.
        /// </summary>
        private void InvokeEvent()
        {
            switch (SwipeDir)
            {
                case SwipeDirection.Down:
                    OnSwipeDown.Invoke();
                    break;
                case SwipeDirection.Up:
                    OnSwipeUp.Invoke();
                    break;
                case SwipeDirection.Left:
                    OnSwipeLeft.Invoke();
                    break;
                case SwipeDirection.Right:
                    OnSwipeRight.Invoke();
                    break;
                case SwipeDirection.DownLeft:
                    OnSwipeDown.Invoke();
                    break;
                case SwipeDirection.DownRight:
                    OnSwipeDown.Invoke();
                    break;
                case SwipeDirection.UpLeft:
                    OnSwipeUp.Invoke();
                    break;
                case SwipeDirection.UpRight:
                    OnSwipeUp.Invoke();
                    break;
            }
        }

        /// <summary>
        /// Swipes are blocked while any dialog is showing or the admin panel is active. Any
        /// exception is logged and counts as not blocked.
        /// </summary>
        private bool IsSwipeAreaBlocked()
        {
            try
            {
                var adminPanel = GameManager.Instance.AdminSettings;

                return DialogManager.Instance.IsDisplayingDialog() ||
                       adminPanel != null && adminPanel.AdminPanel != null && adminPanel.AdminPanel.activeSelf;
            }
            catch (Exception e)
            {
                LogMessage.LogCaughtException(e.Message, e.StackTrace);
                return false;
            }
        }
    }

    /// <summary>
    /// The diagonal vectors are not normalised, so dot products against them reach up to about
    /// 1.414.
    /// </summary>
    public static class GetCardinalDirections
    {
        public static readonly Vector2 Up = new Vector2(0, 1);
        public static readonly Vector2 Down = new Vector2(0, -1);
        public static readonly Vector2 Right = new Vector2(1, 0);
        public static readonly Vector2 Left = new Vector2(-1, 0);
        public static readonly Vector2 UpRight = new Vector2(1, 1);
        public static readonly Vector2 UpLeft = new Vector2(-1, 1);
        public static readonly Vector2 DownRight = new Vector2(1, -1);
        public static readonly Vector2 DownLeft = new Vector2(-1, -1);
    }
}
