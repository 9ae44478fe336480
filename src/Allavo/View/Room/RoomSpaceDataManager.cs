/*
 * Builds a 20 by 20 grid of candidate points from corner transforms and tracks which points are
 * free of room objects. Awake lays out the grid and the overlap layer mask. UpdateData must run
 * before the random queries. It reactivates every point, then clears each point that overlaps a
 * collider on either room layer, together with that point's four direct neighbours. Random picks
 * then draw from the remaining active points, or from points whose eight surrounding points are
 * also active.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Allavo.View.Room {
	public class RoomSpaceDataManager : MonoBehaviour {

		const int WIDTH_NUM = 20;
		const int HEIGHT_NUM = 20;

		[SerializeField]
		private Transform _t1;
		[SerializeField]
		private Transform _t2;
		[SerializeField]
		private Transform _t3;
		[SerializeField]
		private Transform _t4;
		private int[] _digits = { 0, 9, 99, 999 };
		private Vector2 _p1;
		private Vector2 _p2;
		private Vector2 _p3;
		private Vector2 _p4;

		private int _pointNum;

		private PointDataManager _pointDataManager;

		private void Awake() {
			_p1 = _t1.position;
			_p2 = _t2.position;
			_p3 = _t3.position;
			_p4 = _t4.position;
			_pointNum = WIDTH_NUM * HEIGHT_NUM;

			_pointDataManager = new PointDataManager(WIDTH_NUM, HEIGHT_NUM);

			// Each step is one grid cell: 19 intervals span the 20 points from _p1 toward _p2 and
			// from _p1 toward _p4.
			Vector2 widthValue = (_p2 - _p1) / (WIDTH_NUM - 1);
			Vector2 heightValue = (_p4 - _p1) / (HEIGHT_NUM - 1);
			Vector2 basePoint = _p1;
			Vector2 widthMulOffset = Vector2.zero, heightMulOffset = Vector2.zero;
			for (int i = 0; i < _pointNum; ++i) {
				var newPos = basePoint + widthMulOffset + heightMulOffset;
				//	データの更新
				_pointDataManager.EntryPointData(i, newPos);

				widthMulOffset += widthValue;
				// After each row of 20, the width offset restarts and the row base moves back by
				// one width step. Row r therefore starts at _p1 - r*widthValue + r*heightValue;
				// for example, index 20 lands at _p1 - widthValue + heightValue.
				if ((i + 1) % (WIDTH_NUM) == 0) {
					basePoint -= widthValue;

					widthMulOffset = Vector2.zero;

					heightMulOffset += heightValue;
				}
			}

			//	レイキャスト準備
			collider2DArray = new Collider2D[1];
			int collectionRoomObjectMask = LayerMask.NameToLayer("CollectionRoomObject");
			int collectionRoomSelectMask = LayerMask.NameToLayer("CollectionRoomSelect");
			// Combining both layers into one bitmask lets a single overlap query detect either
			// kind of object.
			_overlapPointMask = 1 << collectionRoomObjectMask | 1 << collectionRoomSelectMask;
		}

		public Vector2 GetActivePointsAtRandom() {
			return _pointDataManager.GetActivePointAtRandom();
		}

		public Vector2 GetActivePointAreaAtRandom() {
			return _pointDataManager.GetActivePointAreaAtRandom();
		}

		public bool IsActivePointArea() {
			return _pointDataManager.IsActivePointArea();
		}

		private Collider2D[] collider2DArray;
		private int _overlapPointMask;
		public void UpdateData() {
			//	アクティブ状態リセット
			_pointDataManager.ResetActive();
			//	Raycastして当たっていないとこを取得
			for (int i = 0; i < _pointNum; ++i) {
				// A point already cleared as the neighbour of an earlier hit is not tested, so it
				// does not clear its own neighbours.
				if (!_pointDataManager.IsActive(i)) {
					continue;
				}

				collider2DArray[0] = null;
				// Only the hit count matters, and the one-slot buffer avoids an allocation per
				// query.
				var result = Physics2D.OverlapPointNonAlloc(_pointDataManager.GetPoint(i), collider2DArray, _overlapPointMask);
				if (result > 0) {
					SetActivePoints(i, false);
				}
			}
		}

		private void SetActivePoints(int index, bool active) {
			_pointDataManager.SetActive(index, active);
			if (!active) {
				SetActiveAroundPoints(index, active);
			}
		}

		/// <summary>
		/// Only clearing spreads to neighbours; passing true changes nothing. The edge checks keep
		/// the step inside the grid: index 0 clears 1 and 20, index 399 clears 398 and 379, and
		/// index 19 clears 18 and 39 without wrapping into the next row.
		/// </summary>
		private void SetActiveAroundPoints(int index, bool active) {
			if (!active) {
				bool left = false;
				bool right = false;
				bool upper = false;
				bool lower = false;
				var mod = index % WIDTH_NUM;
				if (mod == 0) {
					left = true;
				} else if (mod == WIDTH_NUM - 1) {
					right = true;
				}

				if (index < WIDTH_NUM) {
					upper = true;
				} else if (index < _pointNum && index >= _pointNum - WIDTH_NUM) {
					lower = true;
				}

				if (!left) {
					_pointDataManager.SetActive(index - 1, active);
				}

				if (!right) {
					_pointDataManager.SetActive(index + 1, active);
				}

				if (!upper) {
					_pointDataManager.SetActive(index - WIDTH_NUM, active);
				}

				if (!lower) {
					_pointDataManager.SetActive(index + WIDTH_NUM, active);
				}
			}
		}

		private class PointDataManager {

			private PointData[] _pointDataArray;

			private int _pointNum;
			private int _widthNum;
			private int _heightNum;

			public int ActivePointNum { get; private set; }

			public PointDataManager(int widthNum, int heightNum) {
				_widthNum = widthNum;
				_heightNum = heightNum;
				_pointNum = _widthNum * _heightNum;
				_pointDataArray = new PointData[_pointNum];
				this.ActivePointNum = _pointNum;
			}

			public void EntryPointData(int index, Vector2 p) {
				_pointDataArray[index] = new PointData(p);
			}

			public void ResetActive() {
				for (int i = 0; i < _pointNum; ++i) {
					_pointDataArray[i].SetActive(true);
				}
				ActivePointNum = _pointNum;
			}

			/// <summary>
			/// The counter changes only when the state really flips, so clearing an already
			/// inactive point twice is counted once.
			/// </summary>
			public void SetActive(int index, bool active) {
				if (active && !_pointDataArray[index].IsActive) {
					ActivePointNum++;
				}

				if (!active && _pointDataArray[index].IsActive) {
					ActivePointNum--;
				}

				_pointDataArray[index].SetActive(active);
			}

			public bool IsActive(int index) {
				return _pointDataArray[index].IsActive;
			}

			public Vector2 GetPoint(int index) {
				return _pointDataArray[index].Point;
			}

			public Vector2[] GetActivePoints() {
				// The array is sized from the counter and filled in index order, and copying stops
				// once that many active points have been copied.
				Vector2[] points = new Vector2[this.ActivePointNum];
				int index = 0;
				for (int i = 0; i < _pointNum; ++i) {
					if (_pointDataArray[i].IsActive) {
						points[index] = _pointDataArray[i].Point;
						index++;
						if (index >= this.ActivePointNum) {
							break;
						}
					}
				}
				return points;
			}

			public Vector2 GetActivePointAtRandom() {
				// Returns the k-th active point in index order, with k drawn from [0,
				// ActivePointNum). With active indices 3, 7 and 9 and k = 1, it returns point 7.
				// With no active points, res stays 0 and point 0 is returned.
				int randomUserNum = Random.Range(0, ActivePointNum);
				int z = 0;
				int res = 0;
				for (int i = 0; i < _pointNum; ++i) {
					if (_pointDataArray[i].IsActive) {
						res = i;
						if (z == randomUserNum) break;
						z++;
					}
				}
				return _pointDataArray[res].Point;
			}

			public bool IsActivePointArea() {
				int result = GetActivePointAreaAtRandomIndex();
				// The result depends only on whether any point qualifies: whenever one exists, the
				// random start cannot make it negative.
				return result >= 0;
			}

			public Vector2 GetActivePointAreaAtRandom() {

				int result = GetActivePointAreaAtRandomIndex();
				if (result < 0) {
					// Falls back to grid point 0 when no point has all eight of its neighbours
					// active.
					result = 0;
				}

				return _pointDataArray[result].Point;
			}

			/// <summary>
			/// A point qualifies only when it and all eight of its neighbours are active, so border
			/// points never qualify. The index counts active points, not qualifying ones. The first
			/// qualifying point at active rank k or later is returned; failing that, the last
			/// qualifying point before k; failing that, -1. For example, with qualifying ranks 5
			/// and 12, k = 3 gives rank 5 and k = 15 gives rank 12.
			/// </summary>
			public int GetActivePointAreaAtRandomIndex() {
				int randomUserNum = Random.Range(0, ActivePointNum);
				int res = -1;
				int index = 0;
				const int AREA_NUM = 8;
				for (int i = 0; i < _pointNum; ++i) {
					if (_pointDataArray[i].IsActive) {
						
						int lu = i - _widthNum - 1;     //左上
						int u = i - _widthNum;          //上
						int ru = i - _widthNum + 1;    //右上
						int l = (i - 1);                //左
						int r = (i + 1);                //右
						int ld = i + _widthNum - 1;          //左下
						int d = i + _widthNum;          //下
						int rd = i + _widthNum + 1;  //右下

						int areaCount = 0;
						var mod = i % _widthNum;

						// Column edges are blanked with -1 so that neighbours do not wrap into the
						// adjacent row; the top and bottom rows are caught by isIndexRange
						// instead.
						if(mod == 0) {
							lu = -1;
							l = -1;
							ld = -1;
						}else if(mod == _widthNum - 1) {
							ru = -1;
							r = -1;
							rd = -1;
						}

						if (lu != -1 && isIndexRange(lu) && _pointDataArray[lu].IsActive) {
							areaCount++;
						}

						if (u != -1 && isIndexRange(u) && _pointDataArray[u].IsActive) {
							areaCount++;
						}

						if (ru != -1 && isIndexRange(ru) && _pointDataArray[ru].IsActive) {
							areaCount++;
						}

						if (l != -1 && isIndexRange(l) && _pointDataArray[l].IsActive) {
							areaCount++;
						}

						if(r != -1 && isIndexRange(r) && _pointDataArray[r].IsActive) {
							areaCount++;
						}

						if (ld != -1 && isIndexRange(ld) && _pointDataArray[ld].IsActive) {
							areaCount++;
						}

						if (d != -1 && isIndexRange(d) && _pointDataArray[d].IsActive) {
							areaCount++;
						}

						if (rd != -1 && isIndexRange(rd) && _pointDataArray[rd].IsActive) {
							areaCount++;
						}

						if (areaCount == AREA_NUM) {
							res = i;
							if (index >= randomUserNum) break;
						}

						index++;
					}
				}
				return res;
			}

			private bool isIndexRange(int index) {
				return (index >= 0 && index < _pointNum);
			}
			

			private class PointData {

				public PointData(Vector2 p) {
					this.Point = p;
					this.IsActive = true;
				}

				public Vector2 Point { get; private set; }

				public bool IsActive { get; private set; }


				public void SetActive(bool active) {
					IsActive = active;
				}
			}
		}
	}
}
