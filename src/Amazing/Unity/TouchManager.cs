/*
 * Turns touch input into one first-touch phase, a screen position and a pinch direction, using the
 * left mouse button when no finger is down. The values are cached in the singleton's fields. Each
 * getter calls UpdateTouch first, and UpdateTouch does its work only once per Time.frameCount, so
 * every caller in a frame sees the same values whatever the call order. IsTouchObject reads that
 * cache and hit-tests the point against 2D colliders through the main camera.
 */
using UnityEngine;

namespace Amazing.Unity
{
    // タッチ(マウス)入力の管理。状態はフレームごとに1度だけ更新する
    public class TouchManager : SingletonMonoBehaviour<TouchManager>
    {
        // Ignore Raycast(2) と UI(5) のレイヤーを当たり判定から除く
        private const int LAYER_MASK = ~((1 << 2) | (1 << 5));

        /// <summary>
        /// Chooses between LAYER_MASK and ~0 (all layers) in IsTouchObject. Bits 2 and 5 make 36,
        /// so LAYER_MASK is ~36 = -37, which is every layer but those two.
        /// </summary>
        private bool _isLayerMask = true;
        /// <summary>
        /// Frame of the last UpdateTouch run; -1 makes the first call always sample, because
        /// frameCount is never negative.
        /// </summary>
        private int _updateFrame = -1;
        private TouchInfo _touchInfo = TouchInfo.None;
        /// <summary>
        /// Kept across frames. The mouse branch compares against it to tell Moved from Stationary,
        /// and when nothing is pressed it keeps the last position.
        /// </summary>
        private Vector2 _touchPosition;
        private MultiTouchInfo _multiTouchInfo = MultiTouchInfo.None;
        private float _multiTouchSpeed;
        /// <summary>
        /// Finger distance at the previous update, or -1 when fewer than two fingers were down, so
        /// the first two-finger frame reports speed 0.
        /// </summary>
        private float _multiTouchDistance = -1f;

        public void EnableLayerMask()
        {
            _isLayerMask = true;
        }

        public void DisbleLayerMask()
        {
            _isLayerMask = false;
        }

        public TouchInfo GetTouchInfo()
        {
            UpdateTouch();
            return _touchInfo;
        }

        // スクリーン座標
        public Vector2 GetTouchPosition()
        {
            UpdateTouch();
            return _touchPosition;
        }

        public int GetTouchCount()
        {
            // Reads Input directly rather than the cache. A mouse counts as one touch while held
            // and on its release frame, matching the Ended phase UpdateTouch gives then.
            if (Input.touchCount > 0) return Input.touchCount;
            return Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) ? 1 : 0;
        }

        public MultiTouchInfo GetMultiTouchInfo()
        {
            UpdateTouch();
            return _multiTouchInfo;
        }

        // 2本指の間隔の変化量(広がると正)
        public float GetMultiTouchSpeed()
        {
            UpdateTouch();
            return _multiTouchSpeed;
        }

        // このフレームのタッチ状態が info で、タッチ位置に obj (または子)のコライダーが有るか
        public bool IsTouchObject(GameObject obj, TouchInfo info)
        {
            // The phase must equal info exactly, so asking for Began on any later frame of a hold
            // gives false.
            if (obj == null || GetTouchInfo() != info) return false;
            Camera camera = Camera.main;
            if (camera == null) return false;

            // _touchPosition widens to a Vector3 with z 0, and only x and y of the world point are
            // used for the overlap test.
            Vector2 point = camera.ScreenToWorldPoint(_touchPosition);
            foreach (Collider2D collider in Physics2D.OverlapPointAll(point, _isLayerMask ? LAYER_MASK : ~0))
            {
                // IsChildOf also holds for obj itself, so a hit on obj's own collider or on any
                // descendant's collider counts.
                if (collider.transform.IsChildOf(obj.transform)) return true;
            }
            return false;
        }

        private void UpdateTouch()
        {
            if (_updateFrame == Time.frameCount) return;
            _updateFrame = Time.frameCount;

            // Real touches take priority over the mouse, and only finger 0 sets the phase and
            // position.
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                _touchPosition = touch.position;
                switch (touch.phase)
                {
                    case TouchPhase.Began: _touchInfo = TouchInfo.Began; break;
                    case TouchPhase.Moved: _touchInfo = TouchInfo.Moved; break;
                    case TouchPhase.Stationary: _touchInfo = TouchInfo.Stationary; break;
                    // Ended and Canceled both become Ended.
                    default: _touchInfo = TouchInfo.Ended; break;
                }
            }
            else if (Input.GetMouseButtonDown(0))
            {
                _touchInfo = TouchInfo.Began;
                _touchPosition = Input.mousePosition;
            }
            else if (Input.GetMouseButton(0))
            {
                // The mouse position loses z before it is compared with last frame's stored
                // position. The first held frame went through the Down branch, so it reads Began,
                // not Moved.
                _touchInfo = (Vector2)Input.mousePosition != _touchPosition ? TouchInfo.Moved : TouchInfo.Stationary;
                _touchPosition = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                _touchInfo = TouchInfo.Ended;
                _touchPosition = Input.mousePosition;
            }
            else
            {
                // The position is left as it was, so readers still get where the last touch
                // happened.
                _touchInfo = TouchInfo.None;
            }

            if (Input.touchCount >= 2)
            {
                float distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                // Example: a distance of 120 after 100 last frame gives speed 20 (spreading),
                // while 90 after 100 gives -10.
                _multiTouchSpeed = _multiTouchDistance < 0f ? 0f : distance - _multiTouchDistance;
                _multiTouchDistance = distance;
            }
            else
            {
                _multiTouchSpeed = 0f;
                _multiTouchDistance = -1f;
            }
            // Any positive change gives PinchOut and any negative one PinchIn. With fewer than two
            // fingers the speed is 0, so the result is None.
            _multiTouchInfo = _multiTouchSpeed > 0f ? MultiTouchInfo.PinchOut : _multiTouchSpeed < 0f ? MultiTouchInfo.PinchIn : MultiTouchInfo.None;
        }
    }
}
