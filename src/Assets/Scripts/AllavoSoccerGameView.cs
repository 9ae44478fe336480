/*
 * Unity UI views for a dribble minigame: the user drags from the player icon to draw a path of
 * pooled point images, and the player then walks that path point by point while kicking a ball
 * sprite. Enemy icons move toward a target each frame and, when the player's collision touches
 * them, charge their dribble status against the game view and bounce away. Item icons, touched
 * through a trigger, report a delimited item string to the game view and briefly show their count.
 * Every icon shares the DribbleGameView passed to Initialize, which supplies the end-of-game check
 * and takes the dribble cost, so Initialize must run before Update or any collision.
 * IconObjectView is the common base: it records whether an icon is player, enemy or item and
 * routes drag events only to icons that registered handlers.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain;


namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// Enemy icon whose per-frame step toward _targetPosition is fixed at Initialize from its
    /// dribble status and temporarily replaced by a fast knockback after a collision.
    /// </summary>
    public class DribbleIconEnemyView : IconObjectView
    {
        /// <summary>
        /// Play area bounds for IsOutOfArea: x is checked against ±380, and y runs from -160 up to
        /// 110.
        /// </summary>
        private const int OUT_AREA_X = 380;
        private const int OUT_AREA_TOP = 110;
        private const int OUT_AREA_DOWN = -160;

        /// <summary>
        /// Length of the knockback offset from the collision point, in local units.
        /// </summary>
        private const float ADD_IMPACT_NUM = 200f;

        /// <summary>
        /// Offset in radians added to every angle from MathUtility.getFromToRad before it goes into
        /// Cos and Sin, here and in the player view alike.
        /// </summary>
        private const float RAD = 1.6f;
        /// <summary>
        /// Per-frame step during knockback, used until IsImpactMoveEnd finds the enemy within
        /// IMPACT_RANGE units of the knockback target.
        /// </summary>
        private const float IMPACT_SPEED = 30f;
        private const float IMPACT_RANGE = 20f;

        [SerializeField]
        RectTransform _thisTransform = null;
        [SerializeField]
        SdCharaObjectView _sdObjectView = null;
        [SerializeField]
        CanvasGroup _thisCanvasGroup = null;
        [SerializeField]
        Text _statusText = null;

        Allavo.Domain.SoccerGame.DribbleEnemyData _dribbleEnemyData = null;
        Vector3 _targetPosition = default(Vector3);
        /// <summary>
        /// Current per-frame step; equals _moveSpeed except during a knockback, when it is
        /// IMPACT_SPEED.
        /// </summary>
        float _speed = 0f;
        float _moveSpeed = 0f;

        bool _isImpact = false;
        /// <summary>
        /// Update does nothing until a target has been given, either by SetTargetPosition or by a
        /// collision.
        /// </summary>
        bool _isTargetSet = false;
        DribbleGameView _dribbleGameView = null;



        public void Initialize(DribbleGameView gameView, Allavo.Domain.SoccerGame.DribbleEnemyData enemyData)
        {
            SetPlayerType(Allavo.Domain.SoccerGame.CharacterPlayerType.Enemy);

            _dribbleEnemyData = enemyData;
            _dribbleGameView = gameView;
            _isImpact = false;
            _isTargetSet = false;
            // Scales status linearly so 999 gives a step of 10 per frame; for example a status of
            // 500 gives 500 / 999 * 10 ≈ 5.0 units per frame, and a status of 0 leaves the enemy
            // standing still.
            float per = enemyData.DribbleStatus / 999f;
            _moveSpeed = per * 10f;
            _speed = _moveSpeed;

            // Starts unmirrored at 0.8 scale; MoveEnemy flips the x scale whenever the horizontal
            // step is positive.
            _sdObjectView.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            _sdObjectView.LoadSdCharaImage(enemyData.EnemyCharaId);
            _statusText.SetText("{0}", _dribbleEnemyData.DribbleStatus);
        }

        public bool IsLoad()
        {
            return _sdObjectView.IsLoad;
        }
        
        /// <summary>
        /// Moves one step per frame, not scaled by frame time, and stops moving once the game view
        /// reports the game over.
        /// </summary>
        private void Update()
        {
            if (!_isTargetSet)
            {
                return;
            }

            if (_dribbleGameView.IsEndGame())
            {
                return;
            }

            MoveEnemy();
        }

        public void SetPosition(Vector2 position)
        {
            _thisTransform.localPosition = position;
        }

        /// <summary>
        /// Ignored while a knockback is running, so the knockback target is not overwritten until
        /// IsImpactMoveEnd clears _isImpact.
        /// </summary>
        public void SetTargetPosition(Vector3 target)
        {
            if (_isImpact)
            {
                return;
            }

            _targetPosition = target;
            if (!_isTargetSet)
            {
                _isTargetSet = true;
            }
        }

        /// <summary>
        /// Coroutine that changes the canvas group alpha by 0.2 each frame in whichever direction
        /// reaches the target, then snaps to the exact value and invokes callback, which must not
        /// be null; going from 1 to 0 takes five frames.
        /// </summary>
        public IEnumerator ChangeAlpha(float alpha, Action callback)
        {
            if (_thisCanvasGroup.alpha > alpha)
            {
                while (_thisCanvasGroup.alpha > alpha)
                {
                    _thisCanvasGroup.alpha -= 0.2f;
                    yield return null;
                }
            }
            else
            {
                while (_thisCanvasGroup.alpha < alpha)
                {
                    _thisCanvasGroup.alpha += 0.2f;
                    yield return null;
                }
            }

            _thisCanvasGroup.alpha = alpha;
            callback.Invoke();
            yield break;
        }

        /// <summary>
        /// The dribble cost is charged before the end-of-game check, so a collision that ends the
        /// game still spends the enemy's full status but starts no knockback.
        /// </summary>
        public override void CallOnCollition(Vector2 targetPosition)
        {
            _dribbleGameView.UseDribble((int)_dribbleEnemyData.DribbleStatus);
            if (_dribbleGameView.IsEndGame())
            {
                return;
            }

            _isImpact = true;
            Vector2 thisPosition = _thisTransform.localPosition;
            // The angle runs from the player's position to this enemy, so after the RAD offset the
            // new target lies ADD_IMPACT_NUM units from the enemy on that rotated heading.
            var re = MathUtility.getFromToRad(targetPosition, thisPosition);
            re = re + RAD;
            var xx = Mathf.Cos(re) * ADD_IMPACT_NUM;
            var yy = Mathf.Sin(re) * ADD_IMPACT_NUM;
            var val = new Vector2(xx, yy);
            _targetPosition = val + thisPosition;
            _speed = IMPACT_SPEED;
            AudioManager.Instance.PlaySE((int)SOUND_SE.DIDIDIdidi_metal1);

            if (!_isTargetSet)
            {
                _isTargetSet = true;
            }

            // Each collision starts its own watcher, which restores the normal speed once the
            // enemy nears the knockback target.
            StartCoroutine(IsImpactMoveEnd());
        }

        /// <summary>
        /// Recomputes the heading every frame from the current position, so a moving target is
        /// followed; there is no arrival check here, and only the knockback watcher ever tests
        /// distance to the target.
        /// </summary>
        private void MoveEnemy()
        {
            Vector2 thisPosition = _thisTransform.localPosition;
            var re = MathUtility.getFromToRad(thisPosition, _targetPosition);
            re = re + RAD;
            var xx = Mathf.Cos(re) * _speed;
            var yy = Mathf.Sin(re) * _speed;
            var val = new Vector2(xx, yy);
            var resultPosition = val + thisPosition;
            _thisTransform.localPosition = resultPosition;

            // Mirrors the sprite with a negative x scale while the step moves right, and shows it
            // unmirrored otherwise, including a purely vertical step.
            if (xx > 0)
            {
                _sdObjectView.transform.localScale = new Vector3(-0.8f, 0.8f, 1);
            }
            else
            {
                _sdObjectView.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            }
        }

        private IEnumerator IsImpactMoveEnd()
        {
            while(!MathUtility.checkRangeDistance2D(_thisTransform.localPosition, _targetPosition, IMPACT_RANGE))
            {
                yield return null;
            }

            _isImpact = false;
            _speed = _moveSpeed;
        }

        /// <summary>
        /// Bounds are inclusive on the inside: (380, 110) and (-380, -160) count as inside, while
        /// (381, 0) or (0, 111) count as outside.
        /// </summary>
        public bool IsOutOfArea(Vector3 checkVector)
        {
            if(checkVector.x > OUT_AREA_X || checkVector.x < -OUT_AREA_X)
            {
                return true;
            }

            if(checkVector.y > OUT_AREA_TOP || checkVector.y < OUT_AREA_DOWN)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Pickup icon positioned from item data; the first trigger contact from the player collects it
    /// once and sends its description to the game view.
    /// </summary>
    public class DribbleIconItemView : IconObjectView
    {
        [SerializeField]
        RectTransform _thisTrasnform = null;
        [SerializeField]
        BoxCollider2D _collider = null;
        [SerializeField]
        Image _imageIcon = null;
        [SerializeField]
        Text _textItemNum = null;

        Allavo.Domain.SoccerGame.DribbleItemData _itemData = null;
        DribbleGameView _gameView = null;
        /// <summary>
        /// Guards against a second contact counting the same pickup twice; it is cleared only by
        /// Initialize.
        /// </summary>
        bool _isImpact = false;
        /// <summary>
        /// Set by the asset-load callback; ShowItem waits on it before fading the icon in.
        /// </summary>
        bool _isLoad = false;

        public bool IsLoad => _isLoad;

        /// <summary>
        /// Re-initializing resets the pickup to uncollected: collider on, count label hidden,
        /// sprite reloaded.
        /// </summary>
        public void Initialize(Allavo.Domain.SoccerGame.DribbleItemData item, DribbleGameView gameView)
        {
            SetPlayerType(Allavo.Domain.SoccerGame.CharacterPlayerType.Item);

            _gameView = gameView;
            _itemData = item;
            _thisTrasnform.localPosition = new Vector3(_itemData.PositionX, _itemData.PositionY);
            _textItemNum.gameObject.SetActive(false);
            _collider.enabled = true;
            _isImpact = false;
            _isLoad = false;

            // The sprite load is asynchronous, so IsLoad stays false until the callback runs.
            StartCoroutine(_itemData.RewardObject.LoadAsset((Sprite asset)=> 
            {
                _imageIcon.sprite = asset;
                _isLoad = true;
            }));
        }

        /// <summary>
        /// Only the alpha changes; the colour channels stay as they were.
        /// </summary>
        public void HideItem()
        {
            var col = _imageIcon.color;
            col.a = 0f;
            _imageIcon.color = col;
        }

        /// <summary>
        /// Coroutine that does nothing for an inactive object, otherwise waits for the sprite for
        /// at most 10000 frames, raises alpha by 0.2 per frame while below the requested value, and
        /// finishes by setting the colour to opaque white.
        /// </summary>
        public IEnumerator ShowItem(float alpha)
        {
            if (!gameObject.activeSelf)
            {
                yield break;
            }
            // ロード待機
            int count = 0;
            // If the load never finishes, the loop still ends after 10000 frames and the fade runs
            // over the old sprite.
            while (!_isLoad)
            {
                count++;
                yield return null;
                if (count >= 10000) break;
            }
            while (_imageIcon.color.a < alpha )
            {
                var col = _imageIcon.color;
                col.a += 0.2f;
                _imageIcon.color = col;
                yield return null;
            }

            _imageIcon.color = Color.white;
            yield break;
        }

        /// <summary>
        /// Disabling the collider together with _isImpact keeps the pickup from firing again until
        /// Initialize enables it.
        /// </summary>
        public override void CallOnCollition(Vector2 targetPosition)
        {
            if (_isImpact)
            {
                return;
            }

            _isImpact = true;
            _collider.enabled = false;

            // Hands the game view a pipe-wrapped record of object type, item id and count, built
            // by GetItemStringData.
            _gameView.SetItemStringData(GetItemStringData());

            AudioManager.Instance.PlaySE((int)SOUND_SE.Kako_Mahjong04);

            HideItem();
            _textItemNum.gameObject.SetActive(true);
            _textItemNum.SetText("+{0}", _itemData.ItemNum);

            // Leaves the "+count" label visible for 20 frames, then hides it.
            StartCoroutine(UpdateText());
            
        }

        private IEnumerator UpdateText()
        {
            int count = 20;
            while (count > 0)
            {
                count--;
                yield return null;
            }

            _textItemNum.gameObject.SetActive(false);
            yield break;
        }

        /// <summary>
        /// Each value is formatted between pipes with commas; object type 2, item id 10 and count 3
        /// give "|2,10,3|".
        /// </summary>
        private string GetItemStringData()
        {
            var re = string.Format("|{0},{1},{2}|", _itemData.ObjectType, _itemData.ItemId, _itemData.ItemNum);
            return re;
        }
    }

    /// <summary>
    /// Player icon that records the dragged path as pooled point images and walks it point by
    /// point, spending one dribble per frame it moves.
    /// </summary>
    public class DribbleIconPlayerView : IconObjectView
    {
        /// <summary>
        /// Play area for the player: x within ±380 and y within ±160, inclusive.
        /// </summary>
        private const int OUT_AREA_X = 380;
        private const int OUT_AREA_Y = 160;

        private const float RAD = 1.6f;
        /// <summary>
        /// DIV_SPEED * 3 = 30 is the spacing between path points and navigator points.
        /// </summary>
        private const float DIV_SPEED = 10;
        /// <summary>
        /// Per-frame walking step; the arrival radius in Move is this divided by 1.5, which is 10.
        /// </summary>
        private const float MAX_SPEED = 15f;
        private const float MIN_SPEED = 5;

        /// <summary>
        /// Cap on path points; once the walker has used 180 and none remain, Move calls FailedGame.
        /// </summary>
        private const float MAX_TRAJECTION_NUM = 180;
        
        [SerializeField]
        RectTransform _thisTransform = null;
        [SerializeField]
        RectTransform _canvasRectTransform = null;
        [SerializeField]
        Camera _uiCamera = null;

        [SerializeField]
        GameObject _trajectoryPointPrefab = null;
        [SerializeField]
        GameObject _trajectoryList = null;
        [SerializeField]
        SdCharaObjectView _sdObjectView = null;

        [SerializeField]
        RectTransform _ballTransform = null;
        [SerializeField]
        Text _statusText = null;

        DribbleGameView _dribbleGameView = null;
        Vector3 _targetPosition = default(Vector3);
        /// <summary>
        /// Position from which the next path or navigator point is measured; it advances as points
        /// are placed.
        /// </summary>
        Vector3 _beforeThisPosition = default(Vector3);
        /// <summary>
        /// Per-frame movement toward the current path point, set by PrepMove.
        /// </summary>
        Vector3 _addVector;
        Vector3 _addBallRot = new Vector3(0, 0, -100);
        float _speed = 0f;
        bool _startTouch = false;

        /// <summary>
        /// Position saved by the first Initialize and restored by every later one, so replays start
        /// from the same spot.
        /// </summary>
        Vector3 _initPlayerPosition = default(Vector3);
        bool _isInit = false;
        Vector3 _addBallVector = default(Vector3);

        // 移動場所作成用
        List<Image> _trajectoryNavigateList = null;
        // 移動軌道作成用
        List<Image> _trajectoryPointList = null;
        /// <summary>
        /// Number of path points placed so far; also the slot that CreateTrajectoryPoint fills
        /// next.
        /// </summary>
        int _createTrajectoryIndex = 0;
        /// <summary>
        /// Number of navigator points placed since the last ResetTrajectory.
        /// </summary>
        int _createNaviTrajectoryIndex = 0;
        /// <summary>
        /// Number of path points the walker has taken as targets; it never passes
        /// _createTrajectoryIndex.
        /// </summary>
        int _trajectoryIndex = 0;

        public void Initialize(DribbleGameView gameView, Allavo.Domain.SoccerGame.DribbleCharaData dribble)
        {
            SetPlayerType(Allavo.Domain.SoccerGame.CharacterPlayerType.Player);
            // Registers the drag handlers that the IconObjectView drag callbacks forward to;
            // without them drags are ignored.
            _onBeginDrag = OnPlayerBeginDrag;
            _onDrag = OnPlayerDrag;
            _onEndDrag = OnPlayerEndDrag;

            _dribbleGameView = gameView;
            // _speed is positive from here on, so Update's zero-speed guard only holds before the
            // first Initialize.
            _speed = MAX_SPEED;

            if (_trajectoryNavigateList == null)
            {
                _trajectoryNavigateList = new List<Image>();
            }
            if (_trajectoryPointList == null)
            {
                _trajectoryPointList = new List<Image>();
            }

            // The lists are created only once, so pooled images survive re-initialization and
            // ResetTrajectory merely hides them.
            if (_isInit)
            {
                _thisTransform.localPosition = _initPlayerPosition;
            }
            else
            {
                _initPlayerPosition = _thisTransform.localPosition;
                _isInit = true;
            }

            _statusText.color = Color.cyan;
            ShowDribbleStatus();
            Reset();
            ResetTrajectory();
            _sdObjectView.LoadSdCharaImage(dribble.DribbleCharaId);
        }

        public bool IsLoad()
        {
            return _sdObjectView.IsLoad;
        }

        /// <summary>
        /// Moves only when speed is positive and the game is not over.
        /// </summary>
        private void Update()
        {
            if(_speed <= 0)
            {
                return;
            }

            if (_dribbleGameView.IsEndGame())
            {
                return;
            }

            Move();
        }

        /// <summary>
        /// Lays navigator points from _beforeThisPosition toward target and leaves
        /// _beforeThisPosition at the last one placed.
        /// </summary>
        public void CreateNavigater(Vector3 target)
        {
            CreateTrajectoryNavigatePoint(target);
        }

        public bool IsStartTouch()
        {
            return _startTouch;
        }

        /// <summary>
        /// The colour turns magenta for the special case and is set back to cyan only by
        /// Initialize.
        /// </summary>
        public void ShowDribbleStatus(bool isWaza = false)
        {
            _statusText.SetText("{0}", _dribbleGameView.GetPlayerDribble());
            if (isWaza)
            {
                _statusText.color = Color.magenta;
            }
        }

        /// <summary>
        /// Rewinds all three counters and hides every pooled image; the images stay in the lists
        /// for reuse.
        /// </summary>
        public void ResetTrajectory()
        {
            _createTrajectoryIndex = 0;
            _createNaviTrajectoryIndex = 0;
            _trajectoryIndex = 0;
            
            for (int i = 0; i < _trajectoryPointList.Count; i++)
            {
                _trajectoryPointList[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < _trajectoryNavigateList.Count; i++)
            {
                _trajectoryNavigateList[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Setting the target to the current position makes Move treat the player as already
        /// arrived, so it waits for the first path point.
        /// </summary>
        public void Reset()
        {
            _startTouch = false;
            _targetPosition = _thisTransform.localPosition;
            _beforeThisPosition = _thisTransform.localPosition;
            _sdObjectView.transform.localScale = new Vector3(-0.8f, 0.8f, 1);
        }

        #region マウスイベント

        /// <summary>
        /// Each new drag measures from the player's current position, but points are appended after
        /// any already placed, because _createTrajectoryIndex is not rewound here.
        /// </summary>
        public void OnPlayerBeginDrag(PointerEventData pointerEventData)
        {
            if (_dribbleGameView.IsEndGame())
            {
                return;
            }

            _startTouch = true;

            _beforeThisPosition = _thisTransform.localPosition;
            Vector2 localPoint = GetScreenToLocalPoint(pointerEventData.position);
            CreateTrajectory(localPoint);
            AudioManager.Instance.PlaySE((int)SOUND_SE.Shot_wav02);
        }

        public void OnPlayerDrag(PointerEventData pointerEventData)
        {
            if (_dribbleGameView.IsEndGame())
            {
                return;
            }
            // 座標を代入
            Vector2 localPoint = GetScreenToLocalPoint(pointerEventData.position);
            CreateTrajectory(localPoint);
        }

        /// <summary>
        /// On release the point is skipped if the path is full or the pointer lies outside the
        /// area; otherwise one final point is added.
        /// </summary>
        public void OnPlayerEndDrag(PointerEventData pointerEventData)
        {
            if (_dribbleGameView.IsEndGame())
            {
                return;
            }

            if (_createTrajectoryIndex >= MAX_TRAJECTION_NUM)
            {
                return;
            }
            Vector2 localPoint = GetScreenToLocalPoint(pointerEventData.position);
            if (IsOutOfArea(localPoint))
            {
                return;
            }

            // A release at x of 150 or more is pushed out to x = 440, past the right bound, and
            // stays white; for example (200, 40) becomes a point at (440, 40), while a release
            // left of 150 gives a yellow final point at the pointer.
            if (localPoint.x >= OUT_AREA_X - 230)
            {
                localPoint.x = OUT_AREA_X + 60;
                CreateTrajectoryPoint(localPoint);
            }
            else
            {
                CreateTrajectoryPoint(localPoint, true);
            }
        }

        /// <summary>
        /// Emits points only after the pointer is at least 60 units from the last point, and then
        /// only along one heading fixed at the start of the call.
        /// </summary>
        private void CreateTrajectory(Vector3 pointerPosition)
        {
            var distance = MathUtility.getDistance2D(_beforeThisPosition, pointerPosition);
            // The loop runs ceil(dd) times at 30 units a step, so about half the gap is covered:
            // at a distance of 150, dd is 2.5, three points are placed and 90 units are advanced,
            // and later drag events carry on from there.
            var dd = distance / 60f;
            if (dd >= 1f)
            {
                var re = MathUtility.getFromToRad(_beforeThisPosition, pointerPosition);
                re = re + RAD;
                var xx = Mathf.Cos(re) * DIV_SPEED * 3;
                var yy = Mathf.Sin(re) * DIV_SPEED * 3;
                var val = new Vector3(xx, yy);
                
                for (int i = 0; i < dd; i++)
                {
                    Vector3 resultVal = _beforeThisPosition + val;
                    if (IsOutOfArea(resultVal))
                    {
                        return;
                    }

                    // At index 179 the last slot takes the pointer position itself, coloured
                    // yellow, and at 180 nothing more is placed.
                    if (_createTrajectoryIndex >= MAX_TRAJECTION_NUM - 1)
                    {
                        if (_createTrajectoryIndex >= MAX_TRAJECTION_NUM)
                        {
                            return;
                        }
                        else
                        {
                            CreateTrajectoryPoint(pointerPosition, true);
                            return;
                        }
                    }

                    _beforeThisPosition = resultVal;
                    CreateTrajectoryPoint(_beforeThisPosition);
                }
            }
        }

        /// <summary>
        /// Reuses a pooled image when one exists at the current index and creates one under
        /// _trajectoryList only when the pool is too short; yellow marks the final point and white
        /// the others.
        /// </summary>
        private void CreateTrajectoryPoint(Vector3 setPosition, bool isLast = false)
        {
            if(_trajectoryPointList.Count <= _createTrajectoryIndex)
            {
                Image newTrajectory = UIUtil.Instantiate<Image>(_trajectoryPointPrefab, _trajectoryList.transform, false);
                newTrajectory.transform.localScale = Vector3.one;
                _trajectoryPointList.Add(newTrajectory);
            }

            if(_trajectoryPointList[_createTrajectoryIndex].gameObject.activeSelf == false)
            {
                _trajectoryPointList[_createTrajectoryIndex].gameObject.SetActive(true);
            }

            if (isLast)
            {
                _trajectoryPointList[_createTrajectoryIndex].color = Color.yellow;
            }
            else
            {
                _trajectoryPointList[_createTrajectoryIndex].color = Color.white;
            }
            _trajectoryPointList[_createTrajectoryIndex].transform.localPosition = setPosition;
            _createTrajectoryIndex++;
        }

        /// <summary>
        /// ナヴィゲーター生成
        /// </summary>
        private void CreateTrajectoryNavigatePoint(Vector3 pointerPosition)
        {
            // Computes the same 30-unit step as CreateTrajectory, then places ceil(distance / 30)
            // half-transparent points, so the last can overshoot: a distance of 100 gives four
            // points at 30, 60, 90 and 120, and a distance of 0 gives none.
            var distance = MathUtility.getDistance2D(_beforeThisPosition, pointerPosition); // 距離
            var re = MathUtility.getFromToRad(_beforeThisPosition, pointerPosition);
            re = re + RAD;
            var xx = Mathf.Cos(re) * DIV_SPEED * 3;     // 移動方向ベクトル
            var yy = Mathf.Sin(re) * DIV_SPEED * 3;
            var val = new Vector3(xx, yy);

            // 次の位置
            Vector3 nextVal = _beforeThisPosition + val;
            var distance2 = MathUtility.getDistance2D(_beforeThisPosition, nextVal);
            var div = distance / distance2;
            
            var col = new Color(1, 1, 1, 0.5f);
            for (int i = 0; i < div; i++)
            {
                // Advances the shared _beforeThisPosition, so a later path point is measured from
                // the navigator's end until a drag resets it.
                _beforeThisPosition += val;
                if(_trajectoryNavigateList.Count <= _createNaviTrajectoryIndex)
                {
                    Image newTrajectory = UIUtil.Instantiate<Image>(_trajectoryPointPrefab, _trajectoryList.transform, false);
                    newTrajectory.transform.localScale = Vector3.one;
                    _trajectoryNavigateList.Add(newTrajectory);
                }

                if(_trajectoryNavigateList[_createNaviTrajectoryIndex].gameObject.activeSelf == false)
                {
                    _trajectoryNavigateList[_createNaviTrajectoryIndex].gameObject.SetActive(true);
                }

                _trajectoryNavigateList[_createNaviTrajectoryIndex].transform.localPosition = _beforeThisPosition;
                _trajectoryNavigateList[_createNaviTrajectoryIndex].color = col;
                _createNaviTrajectoryIndex++;
            }
        }
        #endregion
        #region 衝突時処理

        /// <summary>
        /// Solid collisions are passed on only to enemies, with the player's position as the point
        /// to bounce away from.
        /// </summary>
        public void OnCollisionEnter2D(Collision2D collision)
        {
            if (_dribbleGameView.IsEndGame())
            {
                return;
            }

            var icon = collision.gameObject.GetComponent<IconObjectView>();
            if(icon.PlayerType == Allavo.Domain.SoccerGame.CharacterPlayerType.Enemy)
            {
                icon.CallOnCollition(_thisTransform.localPosition);
            }
        }

        /// <summary>
        /// Trigger contacts are passed on only to items.
        /// </summary>
        public void OnTriggerEnter2D(Collider2D collider)
        {
            if (_dribbleGameView.IsEndGame())
            {
                return;
            }

            var icon = collider.gameObject.GetComponent<IconObjectView>();
            if(icon.PlayerType == Allavo.Domain.SoccerGame.CharacterPlayerType.Item)
            {
                icon.CallOnCollition(_thisTransform.localPosition);
            }
        }
        #endregion

        /// <summary>
        /// On arrival within 10 units, marks the point just reached, takes the next path point if
        /// there is one, and otherwise waits; FailedGame is called only when the walker has used
        /// all 180 points and no more can be made.
        /// </summary>
        private void Move()
        {
            Vector2 movePosition = _thisTransform.localPosition;
            if (MathUtility.checkRangeDistance2D(movePosition, _targetPosition, _speed / 1.5f))
            {
                // trajectoryの色を変更して通った記録を色で知らせる
                if (_trajectoryIndex > 0)
                {
                    // Points already walked are dimmed to half-transparent black.
                    _trajectoryPointList[_trajectoryIndex - 1].color = new Color(0, 0, 0, 0.5f);
                }

                // 現在写している位置のTrajectoryがなかったらゲームオーバー処理へ
                if(_createTrajectoryIndex <= _trajectoryIndex)
                {
                    if (_trajectoryIndex >= MAX_TRAJECTION_NUM)
                    {
                        _dribbleGameView.FailedGame();
                    }
                }
                
                if(_createTrajectoryIndex > _trajectoryIndex)
                {
                    _targetPosition = _trajectoryPointList[_trajectoryIndex].transform.localPosition;
                    _trajectoryIndex++;
                    PrepMove();
                }

                // ボールの移動処理
                if(_ballTransform.transform.localPosition.x < -45f)
                {
                    _addBallVector.x += 1;
                    _ballTransform.transform.localPosition += _addBallVector;
                    _ballTransform.Rotate(_addBallRot);
                }
                return;
            }
            // Spends one dribble for every frame the player actually moves; frames spent waiting
            // at a point cost nothing.
            _thisTransform.localPosition += _addVector;
            _dribbleGameView.UseDribble(1);

            // Once the ball is back at x = -45 or further right it is kicked left at 6 units per
            // frame with a sound; each later frame adds 1, so it stops after six frames, drifts
            // back right and is kicked again.
            if(_ballTransform.transform.localPosition.x >= -45f)
            {
                _addBallVector = new Vector3(-6f, 0);
                AudioManager.Instance.PlaySE((int)SOUND_SE.Kettei_05);
            }
            else
            {
                _addBallVector.x += 1;
            }
            _ballTransform.transform.localPosition += _addBallVector;
            _ballTransform.Rotate(_addBallRot);
        }

        /// <summary>
        /// Fixes the walking vector for the whole segment, at _speed units per frame on the
        /// RAD-offset heading, and mirrors the sprite to match.
        /// </summary>
        private void PrepMove()
        {
            Vector2 thisPosition = _thisTransform.localPosition;
            var re = MathUtility.getFromToRad(thisPosition, _targetPosition);
            re = re + RAD;
            var xx = Mathf.Cos(re) * _speed;
            var yy = Mathf.Sin(re) * _speed;
            _addVector = new Vector2(xx, yy);

            if (xx > 0)
            {
                _sdObjectView.transform.localScale = new Vector3(-0.8f, 0.8f, 1);
            }
            else
            {
                _sdObjectView.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            }
        }

        /// <summary>
        /// Converts a screen pointer into local coordinates of the canvas rect through the UI
        /// camera, so drag points share a space with the icon positions.
        /// </summary>
        private Vector2 GetScreenToLocalPoint(Vector2 position)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasRectTransform, position, _uiCamera, out position);
            return position;
        }

        public bool IsOutOfArea(Vector3 checkVector)
        {
            if (checkVector.x > OUT_AREA_X || checkVector.x < -OUT_AREA_X)
            {
                return true;
            }

            if (checkVector.y > OUT_AREA_Y || checkVector.y < -OUT_AREA_Y)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Base for all dribble icons: it stores the player type that collisions use for dispatch and
    /// forwards drag events to handlers a subclass registers, never to enemies.
    /// </summary>
    public class IconObjectView : ViewMonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Separate delegate types for each drag phase; subclasses that set none leave the matching
        /// event ignored.
        /// </summary>
        protected delegate void SetOnBeginDrag(PointerEventData pointerEventData);
        protected delegate void SetOnDrag(PointerEventData pointerEventData);
        protected delegate void SetOnEndDrag(PointerEventData pointerEventData);
        Allavo.Domain.SoccerGame.CharacterPlayerType _playerType;

        protected SetOnBeginDrag _onBeginDrag;
        protected SetOnDrag _onDrag;
        protected SetOnEndDrag _onEndDrag;

        public Allavo.Domain.SoccerGame.CharacterPlayerType PlayerType => _playerType;

        public void SetPlayerType(Allavo.Domain.SoccerGame.CharacterPlayerType playerType)
        {
            _playerType = playerType;
        }

        /// <summary>
        /// Does nothing by default; enemy and item icons override it, while the player icon does
        /// not.
        /// </summary>
        public virtual void CallOnCollition(Vector2 targetPosition) {}


        #region Drag処理
        /// <summary>
        /// Enemies are filtered here even if they registered handlers.
        /// </summary>
        public void OnBeginDrag(PointerEventData pointerEventData)
        {
            if (_playerType == Allavo.Domain.SoccerGame.CharacterPlayerType.Enemy)
            {
                return;
            }

            if (_onBeginDrag == null)
            {
                return;
            }
            _onBeginDrag(pointerEventData);
        }

        public void OnDrag(PointerEventData pointerEventData)
        {
            if(_playerType == Allavo.Domain.SoccerGame.CharacterPlayerType.Enemy)
            {
                return;
            }

            if (_onDrag == null)
            {
                return;
            }
            _onDrag(pointerEventData);
        }

        public void OnEndDrag(PointerEventData pointerEventData)
        {
            if (_playerType == Allavo.Domain.SoccerGame.CharacterPlayerType.Enemy)
            {
                return;
            }

            if(_onEndDrag == null)
            {
                return;
            }
            _onEndDrag(pointerEventData);
        }
        #endregion
    }

    /// <summary>
    /// Shows a character icon, name and pass value in a status panel.
    /// </summary>
    public class PassCharaStatusView : ViewMonoBehaviour
    {
        [SerializeField]
        Image _imageIcon = null;
        [SerializeField]
        Text _textName = null;
        [SerializeField]
        Text _textPassStatus = null;

        /// <summary>
        /// The icon stays fully transparent until the asset manager returns the sprite, then
        /// becomes opaque white.
        /// </summary>
        public void LoadCharaIcon(int charaId)
        {
            _imageIcon.color = Color.clear;
            SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(charaId, (Sprite asset)=> 
            {
                _imageIcon.color = Color.white;
                _imageIcon.sprite = asset;
            });
        }

        public void SetCharaName(string name)
        {
            _textName.SetText(name);
        }

        public void SetPassStatus(int status)
        {
            // Writes the pass value after a fixed label.
            _textPassStatus.SetText("パス  {0}", status);
        }
    }
}
