/*
 * Drives a recycling list view. A fixed pool of clones of a template is laid out in a grid along
 * one scroll direction, and as the content scrolls the slots are rotated and refilled, so a few
 * objects stand in for many data entries. Entries and their sizes sit in parallel lists from which
 * content length and slot positions are computed. Call Initialize to build the pool, then
 * SetUpdateCallback and AddObject or InsertObject, then StartScroll so Update starts rotating
 * slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Amazing.Audio;
namespace Allavo.Domain.Gadget
{
	public class ScrollManager:ViewMonoBehaviour
	{
		//========================================
		//インスペクタ設定
		//========================================
		[SerializeField]
		RectTransform _baseObject;	//基準となるオブジェクト(複製する)
		[SerializeField]
		RectTransform _scrollRect;	//スクロール範囲
		[SerializeField]
		Direction _direction = Direction.Horizontal;
		[SerializeField]
		float _left;	//左余白
		[SerializeField]
		float _right;	//右余白
		[SerializeField]
		float _top;	//上余白
		[SerializeField]
		float _bottom;	//下余白
		[SerializeField]
		float _spacing_left_top;	//間隔左上
		[SerializeField]
		float _spacing_right_bottom;//間隔右下

		//========================================
		//公開プロパティ(InitializeListでリストを初期化してから使用してください)
		//========================================
		public float Left { get{ return _left; } }
		public float Right { get{ return _right; } }
		public float Top { get{ return _top; } }
		public float Bottom { get{ return _bottom; } }
		public float SpacingLeftTop{ get{ return _spacing_left_top; } }
		public float SpacingRightBottom{ get{ return _spacing_right_bottom; } }
		public bool IsInitialize{ get{return _isInitialize; } }
		public int ObjectNum{ get{ return _objectNum; } }
		public int MaxRows{ get{return _maxRows; } }
		public bool ScrollPlaySEFlag{ set { _scrollPlaySEFlag = value; } }
		//ベースとなるオブジェクトのサイズ(方向によって変わる)
		public float BaseSize
		{
			get
			{
				// Computed once and cached, with -1 meaning not yet read: width for horizontal
				// lists, height for vertical ones. Later changes to the template's size are not
				// picked up.
				if(_baseSize == -1.0f)
				{
					if(_direction == Direction.Horizontal)
					{
						_baseSize = _baseObject.sizeDelta.x;
					}
					else
					{
						_baseSize = _baseObject.sizeDelta.y;
					}
				}
				return _baseSize;
			}
		}
		//ベースとなるオブジェクトのサイズ
		public Vector2 BaseSizeVector
		{
			get
			{
				return _baseObject.sizeDelta;
			}
		}
		//ベースとなるオブジェクトの座標
		public Vector2 InitPos {
			get {
				return _baseObject.anchoredPosition;
			}
		}
		//スクロール範囲のサイズ(方向によって変わる)
		public float ScrollSize
		{
			get
			{
				// Cached the same way as BaseSize; the viewport length along the scroll axis, used
				// to work out how far the content can travel.
				if(_scrollSize == -1.0f)
				{
					if(_direction == Direction.Horizontal)
					{
						_scrollSize = _scrollRect.rect.width;
					}
					else
					{
						_scrollSize = _scrollRect.rect.height;
					}
				}
				return _scrollSize;
			}
		}
		//スクロール範囲のScrollRectコンポーネント
		public ScrollRect ScrollRectObject
		{
			get
			{
				if(_scrollRectObject == null)
				{
					_scrollRectObject = this._scrollRect.GetComponent<ScrollRect>();
				}
				return _scrollRectObject;
			}
		}

		//========================================
		//変数
		//========================================
		bool _isInitialize = false;	//初期化済み
		/// <summary>
		/// Pool slots in display order; Update rotates this list so slot 0 shows entry _nowIndex.
		/// </summary>
		List<RectTransform> _listObject = new List<RectTransform>();	//リストに表示するオブジェクト
		/// <summary>
		/// Parallel to _listObject: the data index each slot shows, or -1 for a slot never
		/// assigned.
		/// </summary>
		List<int> _listObjectIndexList = new List<int>();	//リストに表示するオブジェクトが何番目のオブジェクトかのリスト
		List<object> _objectList = new List<object>();//表示したいオブジェクトのリスト
		/// <summary>
		/// Length of each entry along the scroll axis; new entries start at BaseSize and
		/// SetObjectSize can change them.
		/// </summary>
		List<float> _objectSizeList = new List<float>();//表示したいオブジェクトのサイズのリスト
		int _listNum = 0;	//リストに表示するオブジェクトの数
		int _objectNum = 0;	//表示したいオブジェクトの数
		int _nowIndex = 0;	//現在のインデックス
		/// <summary>
		/// Subtracted from the scrolled line count in GetNextScrollIndex, so that many
		/// already-passed lines stay filled.
		/// </summary>
		int _allowanceNum = 1;	//何列の余白を作って更新するか
		/// <summary>
		/// Entries per line across the scroll direction: stacked vertically for a horizontal list,
		/// side by side for a vertical one.
		/// </summary>
		int _maxRows = 1; //リストに表示する行数
		System.Action<GameObject,object> _updateCallback;	//リスト更新時のコールバック
		bool _scrollFlag = false;	//スクロール開始フラグ
		bool _removeFlag = false;
		bool _updateFlag = false;
		/// <summary>
		/// SE id passed to AudioManager; -1 also marks that the scroll listener is not yet
		/// registered.
		/// </summary>
		int _scrollPlaySE = -1;		//スクロール音
		float _scrollPlaySEPos = 0f;	//前回SEを鳴らした座標
		bool _scrollPlaySEFlag = false;	//スクロール音を鳴らすフラグ
		private ScrollRect _scrollRectObject;
		float _baseSize = -1.0f;	//ベースとなるオブジェクトのサイズ
		float _scrollSize = -1.0f;	//スクロール範囲のサイズ

		enum Direction
		{
			Horizontal,	//横
			Vertical,	// 縦
		}

		//========================================
		//初期化処理
		//========================================

		public void Initialize(int listNum,int allowanceNum,Action<GameObject> initCallback = null,RectTransform baseObject = null)
		{
            // The inspector template wins; the argument is used only when none was assigned.
            if (_baseObject == null)
            {
                _baseObject = baseObject;
            }

			_allowanceNum = allowanceNum;
			_listNum = listNum;
			for(int i = 0; i < _listNum; i++)
			{
                // Each clone starts hidden with data index -1 and is shown only once an entry is
                // assigned to it.
                RectTransform rectTrans = RectTransform.Instantiate(_baseObject);
				rectTrans.SetParent(transform, false);
				rectTrans.name = "_" + i;
				rectTrans.gameObject.SetActive(false);

				if(initCallback != null)
				{
					initCallback(rectTrans.gameObject);
				}

				_listObject.Add(rectTrans);
				_listObjectIndexList.Add(-1);
			}

			//スクロール音を初期化
			SetScrollPlaySE(6);

			_isInitialize = true;
            _baseObject.gameObject.SetActive(false);
		}
		//繰り返し上限数(一列に何個表示するか 横の時は縦に　縦の時は横に )
		public void SetMaxRows(int rows)
		{
			_maxRows = rows;
		}
		//スクロールした時に鳴らす音(-1で無効)
		public void SetScrollPlaySE(int se)
		{
			// The listener is added only while the stored id is still -1, so repeated calls change
			// the id without registering the callback twice.
			if(_scrollPlaySE == -1)
			{
				//引数が-1以上ならスクロール音初期化
				if(ScrollRectObject.onValueChanged == null)
				{
					return;
				}
				ScrollRectObject.onValueChanged.AddListener(ScrollChangedCallback);
			}
			_scrollPlaySE = se;
		}
		//スクロールしたときのコールバック
		void ScrollChangedCallback(Vector2 scrollPos)
		{
			if(!_scrollFlag)
			{
				return;
			}
			if(_objectNum == 0)
			{
				return;
			}

			float nowScrollPos = this.GetNowScrollPos();
			// Plays once per BaseSize of travel: with BaseSize 100 and the last sound at 0, a move
			// to -150 plays it and records -150 as the new reference.
			if(Mathf.Abs(nowScrollPos - _scrollPlaySEPos) > BaseSize)
			{
				if(_scrollPlaySEFlag)
				{
					AudioManager.Instance.PlaySE(_scrollPlaySE);
				}
				_scrollPlaySEPos = nowScrollPos;
			}
		}

		//========================================
		//オブジェクト追加削除
		//========================================

		public void AddObject(object obj,bool update = false)
		{
			_objectNum++;
			_objectList.Add(obj);
			_objectSizeList.Add(BaseSize);

			// Only the first _listNum entries get a slot here; with a pool of 10 the fifth entry
			// goes into slot 4, and later entries are reached when Update rotates slots onto them.
			if(_objectNum <= _listNum)
			{
				//オブジェクトがリストの表示数を下回っていたら表示する
				int index = _objectNum - 1;
				RectTransform rectTrans = _listObject[index];
				rectTrans.gameObject.SetActive(true);
				rectTrans.anchoredPosition = GetPos(index);
				_listObjectIndexList[index] = index;

				if(update)
				{
					CallUpdateCallback(index);
				}
			}

			// Grows the content so the ScrollRect can reach the new entry; _updateFlag makes the
			// next Update reposition all slots once scrolling has started.
			UpdateRectTransformSize();

			_updateFlag = true;
		}

		public void InsertObject(int index,object obj,bool update = false)
		{
			_objectNum++;
			_objectList.Insert(index,obj);
			_objectSizeList.Insert(index,BaseSize);

			// When the pool is not yet full, the next unused slot is shown at the last position;
			// since the insert shifts later entries, update refreshes every slot rather than one.
			if(_objectNum <= _listNum)
			{
				//オブジェクトがリストの表示数を下回っていたら表示する
				int upOffset = _objectNum - 1;
				RectTransform rectTrans = _listObject[upOffset];
				rectTrans.gameObject.SetActive(true);
				rectTrans.anchoredPosition = GetPos(upOffset);

				int downOffset = Mathf.Max(0, upOffset - _nowIndex);
				_listObjectIndexList[downOffset] = upOffset;

				if(update)
				{
					CallUpdateCallbackAll();
				}
			}

			UpdateRectTransformSize();

			_updateFlag = true;
		}

		//オブジェクトの更新
		public void UpdateObject(int index,object obj,bool update = false,bool add = false)
		{
			if(index >= 0 && index < _objectNum)
			{
				_objectList[index] = obj;
				// The size resets to BaseSize, so a value set through SetObjectSize is lost.
				_objectSizeList[index] = BaseSize;

				if(update)
				{
					CallUpdateCallback(index);
				}

				_updateFlag = true;
			}
			else if(add)
			{
				AddObject(obj, update);
			}
		}

		//オブジェクトの削除
		public void RemoveObject(object obj)
		{
			// Removes only the first matching entry. Pool slots keep their current content, and
			// the flag lets the next Update hide slots whose data index now lies past the end.
			if(_objectList.Contains(obj))
			{
				int index = _objectList.IndexOf(obj);

				_objectNum--;
				_objectList.RemoveAt(index);
				_objectSizeList.RemoveAt(index);

				UpdateRectTransformSize();

				_removeFlag = true;
			}
		}
		//オブジェクトの削除
		public void RemoveObjectAt(int objectIndex)
		{
			if(objectIndex < _objectNum)
			{
				_objectNum--;
				_objectList.RemoveAt(objectIndex);
				_objectSizeList.RemoveAt(objectIndex);
				UpdateRectTransformSize();

				_removeFlag = true;
			}
		}
		//オブジェクトの削除
		public void ClearObject()
		{
			_objectNum = 0;
			_objectList.Clear();
			_objectSizeList.Clear();

			for (int i = 0, j = _listObject.Count; i < j; i++)
			{
				_listObject[i].gameObject.SetActive(false);
			}

			_nowIndex = 0;
			UpdateRectTransformSize();

			_removeFlag = true;
		}

		public void SetObjectSize(int objectIndex,float size)
		{
			// Sizes are along the scroll axis and feed both GetLength and GetPos; only the content
			// size is updated here.
			_objectSizeList[objectIndex] = size;
			UpdateRectTransformSize();
		}

		public int GetObjectIndex(object obj)
		{
			int index = _objectList.IndexOf(obj);
			return index;
		}

		public int GetObjectIndex(object target,Func<object, object, bool> check)
		{
			// Calls the predicate with the target as first argument and returns the first match,
			// or -1.
			for (int i = 0; i < _objectNum; i++)
			{
				if (check(target, _objectList[i]))
				{
					return i;
				}
			}

			return -1;
		}

		//========================================
		//サイズ系
		//========================================

		//スクロール範囲を変更
		void UpdateRectTransformSize()
		{
			Vector2 sizeDelta = rectTransform.sizeDelta;
			if(_direction == Direction.Horizontal)
			{
				sizeDelta.x = GetLength();
			}
			else
			{
				sizeDelta.y = GetLength();
			}
			rectTransform.sizeDelta = sizeDelta;
		}

		//========================================
		//更新コールバック系
		//========================================

		//更新コールバックを登録
		public void SetUpdateCallback(System.Action<GameObject,object> callback)
		{
			_updateCallback = callback;
		}

		//更新コールバックを呼ぶ
		public void CallUpdateCallbackAll()
		{
			//何番目のオブジェクトかを取得し更新
			for(int i = 0; i < _listNum; i++)
			{
				// Covers data indices _nowIndex through _nowIndex + _listNum - 1; indices with no
				// slot or past the end are skipped inside CallUpdateCallback.
				int objectIndex = _nowIndex + i;
				CallUpdateCallback(objectIndex);
			}
		}
		//コルーチンバージョン
		public IEnumerator CallUpdateCallbackAllCoroutine()
		{
			for (int i = 0; i < _listNum; i++)
			{
				int objectIndex = _nowIndex + i;
				CallUpdateCallback(objectIndex);
				yield return null;
			}
		}

		public void CallUpdateCallback(int objectIndex)
		{
			if(_updateCallback == null)
			{
				return;
			}

			// Finds the slot currently showing this data index; nothing happens when no callback
			// is set, no slot shows it, or it is past the end.
			int index = _listObjectIndexList.IndexOf(objectIndex);
			if(index != -1 && objectIndex < _objectNum)
			{
				object obj = _objectList[objectIndex];
				RectTransform rectTrans = _listObject[index];
				_updateCallback(rectTrans.gameObject,obj);
			}
		}
		//逆順で更新
		public void CallUpdateCallbackAllReverse()
		{
			//何番目のオブジェクトかを取得し更新
			for(int i = _listNum - 1; i >= 0; i--)
			{
				int objectIndex = _nowIndex + i;
				CallUpdateCallback(objectIndex);
			}
		}

		//更新コールバックを呼ぶ
		public void CallUpdateCallback(object obj)
		{
			// Only the first matching entry is refreshed. An int argument binds to the int
			// overload, so an int data value must be passed as object to reach this one.
			int index = _objectList.IndexOf(obj);
			if(index != -1)
			{
				CallUpdateCallback(index);
			}
		}

		//========================================
		//スクロール系
		//========================================

		//ネストした親オブジェクトを考慮しない
		public float GetNowScrollPos()
		{
			if(_direction == Direction.Horizontal)
			{
				return rectTransform.anchoredPosition.x;
			}
			return rectTransform.anchoredPosition.y;
		}
		//リストに表示するオブジェクトの座標を取得
		Vector2 GetPos(int index)
		{
			// Horizontal example with MaxRows 2, index 5, _left 10, _top 5, spacings 2 and 3,
			// template height 50, sizes 100: offsetRows 1 and offset 2, so x = InitPos.x + 12 + 2
			// × 105 = InitPos.x + 222 and y = InitPos.y − 7 − 55 = InitPos.y − 62.
			Vector2 pos = InitPos;
			int offsetRows = index % MaxRows;
			int offset = Mathf.FloorToInt((float)index / MaxRows);
			int maxSize = _objectSizeList.Count;

			if(_direction == Direction.Horizontal)
			{
				pos.y -= _top + _spacing_left_top;
				pos.y -= (_baseObject.sizeDelta.y + _spacing_left_top + _spacing_right_bottom) * offsetRows;
				//横スクロールの時はインデックスから横座標を割り出す
				//何行ごとに繰り返すか(リストの高さ) / リストの内訳は縦何個かつ横何個か
				//最後繰り返しはサイズが違う可能性を考慮する
				pos.x += _left + _spacing_left_top;
				for (int i = 0; i < offset; i++)
				{
					//１繰り返したときの全体の幅分だけ横座標を進める
					float maxsize = GetRangeMaxSize(i, MaxRows, maxSize);
					//１繰り返しの最長部分だけ進める
					pos.x += maxsize + _spacing_left_top + _spacing_right_bottom;
				}
			}
			else
			{
				//縦スクロールの時はインデックスから縦座標を割り出す
				pos.x += _left + _spacing_left_top;
				pos.x += (_baseObject.sizeDelta.x + _spacing_left_top + _spacing_right_bottom) * offsetRows;
				pos.y -= _top + _spacing_left_top;
				for (int i = 0; i < offset; i++)
				{
					//１繰り返したときの全体の幅分だけ座標を進める
					float maxsize = GetRangeMaxSize(i, MaxRows, maxSize);
					//１繰り返しの最長部分だけ進める
					pos.y -= maxsize + _spacing_left_top + _spacing_right_bottom;
				}
			}
			return pos;
		}

		//サイズを取得
		public float GetLength()
		{
			float length = 0;
			int maxSize = _objectSizeList.Count;

			if(_direction == Direction.Horizontal)
			{
				//横スクロールの時はインデックスから横長さをを割り出す
				//左右余白の幅
				length += _left + _right;

				//アイテムごとの幅計算を合計
				int rows = 0;
				// Five entries of size 100 with MaxRows 2, _left and _right 10 and spacings 2 and
				// 3 start lines at entries 0, 2 and 4, giving 20 + 3 × 105 = 335. GetPos uses each
				// line's largest size; this uses the first.
				for (int i = 0; i < maxSize; i++)
				{
					//繰り返し単位の先頭アイテムのサイズだけ足している
					if (rows % MaxRows == 0)
					{
						length += _objectSizeList[i] + (_spacing_left_top + _spacing_right_bottom);
					}
					++rows;
				}
			}
			else
			{
				//縦スクロールの時はインデックスから縦横をを割り出す
				length += _top + _bottom;

				//アイテムごとの幅計算を合計
				int rows = 0;
				for (int i = 0; i < maxSize; i++)
				{
					//繰り返し単位の先頭アイテムのサイズだけ足している
					if (rows % MaxRows == 0)
					{
						length += _objectSizeList[i] + (_spacing_left_top + _spacing_right_bottom);
					}
					++rows;
				}
			}
			return length;
		}

		//スクロールの最低値
		public float GetMin()
		{
			// The overflow is how far the content exceeds the viewport, never negative, and the
			// anchors pick the rest end. Horizontal, left-anchored, length 335 and viewport 200:
			// GetMin 0, GetMax -135.
			float more = Mathf.Max(0,GetLength() - ScrollSize);
			if(_direction == Direction.Horizontal)
			{
				return more * rectTransform.anchorMin.x;
			}
			return more * (1 - rectTransform.anchorMin.y);

		}
		//スクロールの最高値
		public float GetMax()
		{
			float more = Mathf.Max(0,GetLength() - ScrollSize);
			if(_direction == Direction.Horizontal)
			{
				return -(more * (1 - rectTransform.anchorMax.x));
			}
			return more * rectTransform.anchorMax.y;
		}
		//スクロールの割合
		public float GetScrollRate()
		{
			float nowPos = 0.0f;
			if(_direction == Direction.Horizontal)
			{
				nowPos = rectTransform.anchoredPosition.x;
			}
			else
			{
				nowPos = rectTransform.anchoredPosition.y;
			}

			float min = GetMin();
			float max = GetMax();
			// InverseLerp clamps to 0..1, and with no overflow min equals max and the rate is 0.
			float rate = Mathf.InverseLerp(min,max,nowPos);
			return rate;
		}

		//スクロール座標を割合で設定
		public void SetScrollPos(float rate)
		{
			float targetPos = Mathf.Lerp(GetMin(),GetMax(),rate);
			if(_direction == Direction.Horizontal)
			{
				rectTransform.anchoredPosition = new Vector2(targetPos,rectTransform.anchoredPosition.y);
			}
			else
			{
				rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x,targetPos);
			}
			_scrollPlaySEPos = targetPos;
		}

		//スクロール座標を要素番号から設定
		public void SetScrollPosFromIndex(int objectIndex)
		{
			var targetPos = rectTransform.anchoredPosition;
			if(_direction == Direction.Horizontal)
			{
				float scrollPos = 0;
				// Counts whole lines before the entry: index 5 with MaxRows 2 gives 2, and with
				// sizes 100 and spacings 2 and 3 the offset is 210, applied as -210 horizontally
				// or +210 vertically.
				int length = Mathf.FloorToInt((float)objectIndex / MaxRows);
				for(int i = 0; i < length; i++)
				{
					scrollPos += _objectSizeList[i] + (_spacing_left_top + _spacing_right_bottom);
				}
				targetPos.x = -scrollPos;
			}
			else
			{
				float scrollPos = 0;
				int length = Mathf.FloorToInt((float)objectIndex / MaxRows);
				for(int i = 0; i < length; i++)
				{
					scrollPos += _objectSizeList[i] + (_spacing_left_top + _spacing_right_bottom);
				}
				targetPos.y = scrollPos;
			}

			rectTransform.anchoredPosition = targetPos;
			float rate = GetScrollRate();
			if(rate >= 1.0f || rate <= 0.0f)
			{
				SetScrollPos(rate);
			}
		}

		//スクロール座標をオブジェクトのインデックスから設定
		public void SetScrollPosFromObject(object targetObject)
		{
			// An object not in the list gives -1, which floors to line -1, so no sizes are summed
			// and the offset is 0.
			int index = GetObjectIndex(targetObject);
			SetScrollPosFromIndex(index);
		}

		//スクロールを開始
		public void StartScroll()
		{
			// Until this runs, Update does nothing and scroll sounds are suppressed; it also turns
			// the sound flag back on.
			_scrollFlag = true;
			_scrollPlaySEFlag = true;
		}

		//スクロール位置から次のインデックスを割り出す
		public int GetNextScrollIndex()
		{
			float length = GetLength();
			float more = Mathf.Max(0, length - ScrollSize);
			float rate = GetScrollRate();
			float pos = more * rate;
			int index = 0;
			int maxSize = _objectSizeList.Count;
			// Trace with sizes 100, spacings 2 and 3, 250 scrolled, _allowanceNum 1 and MaxRows 2:
			// 250 leaves 145, then 40, then goes negative, so 2 lines are passed; minus 1 gives 1,
			// times 2 gives data index 2 for slot 0.
			for (int i = 0; i < maxSize; i++)
			{
				pos -= _objectSizeList[i] + _spacing_left_top + _spacing_right_bottom;
				if(pos < 0)
				{
					break;
				}
				++index;
			}
			index = Mathf.Max(0,index - _allowanceNum);
			index *= MaxRows;
			return index;
		}

		public GameObject GetObjectFromObjectIndex(int objectIndex)
		{
			// Returns the pool slot showing the data index, or null when no slot holds it.
			for(int i = 0; i < _listObjectIndexList.Count; i++)
			{
				if(_listObjectIndexList[i] == objectIndex)
				{
					return _listObject[i].gameObject;
				}
			}
			return null;
		}
		public T GetObjectFromObjectIndex<T>(int objectIndex,T notFound = default)
		{
			for(int i = 0; i < _listObjectIndexList.Count; i++)
			{
				if(_listObjectIndexList[i] == objectIndex)
				{
					return _listObject[i].gameObject.GetComponent<T>();
				}
			}
			return notFound;
		}

		void Update()
		{
			//========================================
			//スクロールフラグが立っていなければリストのリセット等をしない
			//========================================
			if(!_scrollFlag)
			{
				return;
			}

			//リストのインデックスがインスペクタで指定した余白の数を超えそうになったら入れ替える
			//リストの先頭がインデックスの先頭ではないことに注意
			int nextIndex = GetNextScrollIndex();

			//スクロール方向に応じてリストに表示するオブジェクトのインデックスを入れ替える
			//何回かに分けて入れ替えないと更新失敗する
			if(nextIndex != _nowIndex)
			{
				while(nextIndex != _nowIndex)
				{
					int changeIndex = 0;
					//下スクロール中のとき
					if(nextIndex > _nowIndex)
					{
						// Forward: the first slot moves to the end and takes the entry after the
						// last shown one. With 6 slots, _nowIndex 0 and target 2, entry 0's slot
						// becomes entry 6, then entry 1's becomes 7.
						changeIndex = _listNum + _nowIndex;

						RectTransform rect = _listObject[0];
						_listObject.RemoveAt(0);
						_listObject.Add(rect);

						_listObjectIndexList.RemoveAt(0);
						_listObjectIndexList.Add(changeIndex);

						_nowIndex++;
					}
					//上スクロール中のとき
					else
					{
						changeIndex = _nowIndex - 1;

						RectTransform rect = _listObject[_listNum - 1];
						_listObject.RemoveAt(_listNum - 1);
						_listObject.Insert(0,rect);

						_listObjectIndexList.RemoveAt(_listNum - 1);
						_listObjectIndexList.Insert(0,changeIndex);

						_nowIndex--;
					}
					CallUpdateCallback(changeIndex);
				}
				//スクロール時に順序が変わるときは更新フラグを立てる
				_updateFlag = true;
			}

			//更新フラグが立っている時に更新する
			if (_updateFlag)
			{
				//更新処理(表示されていないオブジェクトは非表示)
				for (int i = 0; i < _listNum; i++)
				{
					RectTransform rect = _listObject[i];
					// Slot i is placed at entry nextIndex + i with matching sibling order; slots
					// past the data end are hidden.
					if (nextIndex + i < _objectNum)
					{
						rect.gameObject.SetActive(true);
						rect.gameObject.transform.SetSiblingIndex (i);
						rect.anchoredPosition = GetPos(nextIndex + i);
					}
					else
					{
						rect.gameObject.SetActive(false);
					}
				}
			}

			//削除されて表示切れになったオブジェクトを非表示にする
			//再利用してリストの後ろで表示している可能性を考慮する
			if(_removeFlag)
			{
				for (int i = 0; i < _listNum; i++)
				{
					int index = _listObjectIndexList[i];
					if(index == -1 || index >= _objectNum)
					{
						_listObject[i].gameObject.SetActive(false);
					}
				}
				_removeFlag = false;
			}
		}
		private float GetRangeMaxSize(int index,int maxRows,int maxSize)
		{
			int startRows = index * maxRows;
			int rows = Mathf.Clamp(maxSize - startRows,0,maxRows);
			//繰り返す数が0以下なのはおかしい
			if(rows <= 0)
			{
				return 0;
			}
			float maxSizeList = Mathf.Max(_objectSizeList.GetRange(startRows,rows).ToArray());
			return maxSizeList;
		}
	}
}
