/*
 * Moves a position toward a target by one step per GetScrollPosition call. Its speed starts at the
 * first value and moves by the step value toward the limit on each call: it decelerates when first
 * exceeds limit and accelerates otherwise. In midstream mode the speed changes only inside a
 * precomputed distance from the target and is reset to the first value beyond it. Reaching the
 * target resets the speed and clears ScrollFlag.
 */
using UnityEngine;

namespace Allavo.Domain.Gadget
{
    /// <summary>
    /// Positionに木気アするクラス
    /// </summary>
    public class PositionScroll
    {
        private Vector3 _nextPosition;
        private float _speed;		// 現在のスピード
        private float _firstSpeed;	// 初動スピード
        private float _calcSpeed;	// 計算スピード
        private float _limitSpeed;  // 上限

        private float _midstreamDistance;

        private bool _isMidstream;

		public PositionScroll(float first, float calc, float limit, bool isMidstream = false)
		{
			_nextPosition = new Vector3 ();
			_speed = first;
			_firstSpeed = first;
			_calcSpeed = calc;
			_limitSpeed = limit;

            // The midstream distance sums calc*1 + calc*2 + ... until the summed step reaches the
            // larger of first and limit; for example, calc 1, first 3 and limit 1 give 1+2+3 = 6.
            // The break ends the loop when calc is not positive.
            if (isMidstream)
            {
                float calcSpeed = 0;
                float spd = _firstSpeed > _limitSpeed ? first : limit;
                int len = 1;
				while(calcSpeed < spd){
					_midstreamDistance += (calc * len);
					calcSpeed += calc;
                    if (calcSpeed <= 0) { break; }
                    len ++;
				}
            }

			_isMidstream = isMidstream;
			ScrollFlag = false;
		}
        /// <summary>
        /// スクロールしているか
        /// </summary>
        public bool ScrollFlag { get; private set; }

        /// <summary>
        /// スクロール開始
        /// </summary>
        public void SetScrollStart()
        {
            ScrollFlag = true;
        }


        public void SetScrollEnd()
        {
            ResetSpeed();
            ScrollFlag = false;
        }

        public void SetNextPosition(Vector3 nextPosition)
        {
            _nextPosition = nextPosition;
        }

        public void ResetSpeed()
        {
            _speed = _firstSpeed;
        }

        public Vector3 GetScrollPosition(Vector3 nowPosition, Vector3 nextPosition)
        {
            float dist = Vector3.Distance(nowPosition, nextPosition);
            // Snaps to the target when the remaining distance is shorter than one step at the
            // current speed. Unity's Vector3 == compares approximately, so nearly equal points
            // also end the scroll.
            if (dist < _speed)
            {
                nowPosition = nextPosition;
            }

            if (nowPosition == nextPosition) {
                SetScrollEnd();
                return nowPosition;
            }

            Vector3 vector = Vector3.Normalize(nextPosition - nowPosition);

            if (_isMidstream) {
                if (dist < _midstreamDistance) {
                    CalcSpeed();
                } else {
                    ResetSpeed();
                }
            } else {
                CalcSpeed();
            }
            
            // The step uses the speed after CalcSpeed has run, not the speed from before this
            // call.
            vector *= _speed;
            nowPosition += vector;

            return nowPosition;
        }

        public Vector3 GetScrollPosition(Vector3 nowPosition)
        {
            return GetScrollPosition(nowPosition, _nextPosition);
        }

        /// <summary>
        /// Clamps in the direction of travel. For example, first 5, limit 2 and calc 1 give speeds
        /// 4, 3, 2, 2..., while first 1, limit 4 and calc 1 give 2, 3, 4, 4...
        /// </summary>
        private void CalcSpeed()
        {
            if (_firstSpeed > _limitSpeed)
            {
                var calcSpeed = _speed - _calcSpeed;
                _speed = Mathf.Max(calcSpeed, _limitSpeed);
			}
			else
			{
                var  calcSpeed = _speed + _calcSpeed;
				_speed = Mathf.Min(calcSpeed, _limitSpeed);
			}
        }
    }
}
