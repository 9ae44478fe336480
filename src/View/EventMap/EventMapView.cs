/*
 * Builds and shows a character's event map from master records keyed by depth and height. Nodes
 * form a tree: the root is at depth 0, height 0, each deeper height-0 record hangs off the
 * previous one as its sibling, and records at heights 1 and up become children of that depth's
 * node. After building, the view sizes the scroll content, draws nodes, lines and a hidden
 * selection arrow, and scrolls toward the root. Clicking a node toggles the arrow and detail
 * panel, tracked by the selected depth and height. Initialize, then CreateAllavoMapCharaNode, must
 * run before the refresh and click methods.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using AssetBundles;
using Allavo.Domain.AllavoMap;
using Allavo.Scene;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.View.AllavoMap;
using Allavo.View.Gadget;

namespace Allavo.View.EventMap
{
	// イベントマップ表示
	public class EventMapView : AllavoMapBaseView
	{
		[SerializeField]
		private ScrollRect			_scrollRect;			// マップのスクロール用のScrollRect
 
		[SerializeField]
		private GameObject 			_eventMapScrollViewContent;		// AllavoMapNodesのスクロール物体

		// マップ詳細表示
		[SerializeField]
		private EventMapDetailView	_eventMapDetailView;

		// プレハブ
		[SerializeField]
		private GameObject 			_arrowTargetPrefab;		// 選択中矢印

		private EventMapScene		_eventMapScene;
		private int					_charaId;

		private GameObject 			_eventMapNodeObject;
		private EventMapNodeView	_rootEventMapNodeView;
		private GameObject			_allavoMapNodePrefab;
		private GameObject			_eventMapNodeArrowTarget;
		private RectTransform		_allavoMapNodes;			// _eventMapScrollViewContentの下にMapNodeの生成をするためのオブジェクトを作る
		private GameObject			_lineGroup;

		/// <summary>
		/// -1 in both means no node is selected; OnClickNode compares clicks against these to
		/// toggle.
		/// </summary>
		private int					_selectEventMapNodeDepth = -1;
		private int					_selectEventMapNodeHeight = -1;

		public void Initialize(EventMapScene eventMapScene)
		{
			_eventMapScene = eventMapScene;
			_eventMapDetailView.gameObject.SetActive(false);
		}
		
		// キズナマップのノードの作成
		public void CreateAllavoMapCharaNode(int charaId)
		{
			_charaId = charaId;

			_eventMapDetailView.gameObject.SetActive(false);

			// _scrollRect.content が移動しているのを予め戻しておく
			_eventMapScrollViewContent.transform.localPosition = Vector2.zero;

			// _allavoMapNodes の削除（YESマンを倍々で増やさない為・・・持ってるデータにあわせて増やしたほうが良い）
			Transform transform = _eventMapScrollViewContent.transform.FindChild ("AllavoMapNodes");
			if (transform) {
				// Destroy takes effect at the end of the frame, so the old container briefly
				// coexists with the new one of the same name.
				Destroy( transform.gameObject );
				transform = null;
			}

			// _allavoMapNodes　の生成
			_allavoMapNodes = new GameObject("AllavoMapNodes").AddComponent<RectTransform>();
			_allavoMapNodes.transform.SetParent( _eventMapScrollViewContent.transform, false);
			
			MasterEventMap masterEventMap = Amazing.Singleton<MasterDataManager>.Instance.MasterEventMap;
			MasterEventMapRecord BMasterEventMapRecord = masterEventMap.Find(_charaId, 0, 0);
			
			// Loaded from Resources only on the first build and reused for later rebuilds.
			if (_allavoMapNodePrefab == null)
			{
				// 最適化の為、ロード処理を冒頭に移動
				_allavoMapNodePrefab = Resources.Load<GameObject>("Prefabs/AllavoMap/AllavoMapNode");
			}

			// Ids are handed out in build order: the root gets 1, then each depth's node followed
			// by its children.
			int Id = 1;
			 
			_eventMapNodeObject = (GameObject)GameObject.Instantiate(_allavoMapNodePrefab);
			_eventMapNodeObject.transform.SetParent(_allavoMapNodes.transform, false);

			_rootEventMapNodeView = _eventMapNodeObject.AddComponent<EventMapNodeView>();
			_rootEventMapNodeView.Initialize(Id++, 0, 0, BMasterEventMapRecord);
				
			EventMapNodeView currentEventMapNodeView = _rootEventMapNodeView;
			int mapWidth = 0;
			int mapHeight = 0;
			// Depths stop at the first missing height-0 record (at most 99), heights at the first
			// missing record of that depth (at most 9). Example: records at (1,0), (1,1), (1,2)
			// and (2,0) give mapWidth 2 and mapHeight 2; a record at (4,0) after a missing (3,0)
			// is never read.
			for (int depthIdx = 1; depthIdx < 100; ++depthIdx)
			 {
				BMasterEventMapRecord = masterEventMap.Find(_charaId, depthIdx, 0);
				if (BMasterEventMapRecord == null)
				 {
					break;
				}
				
				GameObject eventMapNodeObject = (GameObject)GameObject.Instantiate(_allavoMapNodePrefab);
				eventMapNodeObject.transform.SetParent(_allavoMapNodes.transform, false);
				
				EventMapNodeView eventMapNodeView = eventMapNodeObject.AddComponent<EventMapNodeView>();
				eventMapNodeView.Initialize(Id++, depthIdx, 0, BMasterEventMapRecord);
				currentEventMapNodeView.siblingNode = eventMapNodeView;

				// Advances the spine so this depth's children attach to its node and the next
				// depth links after it.
				currentEventMapNodeView = (EventMapNodeView)currentEventMapNodeView.siblingNode;
				for (int heightIdx = 1; heightIdx < 10; ++heightIdx)
				 {
					BMasterEventMapRecord = masterEventMap.Find(_charaId, depthIdx, heightIdx);
					if (BMasterEventMapRecord == null)
					{
						break;
					}

					GameObject childEventMapNodeObject = (GameObject)GameObject.Instantiate(_allavoMapNodePrefab);
					childEventMapNodeObject.transform.SetParent(_allavoMapNodes.transform, false);
					
					EventMapNodeView childEventMapNodeView = childEventMapNodeObject.AddComponent<EventMapNodeView>();
					childEventMapNodeView.Initialize(Id++, depthIdx, heightIdx, BMasterEventMapRecord);
					currentEventMapNodeView.childNodes.Add(childEventMapNodeView);

					if (heightIdx > mapHeight)
					 {
						mapHeight = heightIdx;
					}
				}
				
				if (depthIdx > mapWidth)
				 {
					mapWidth = depthIdx;
				}
			}
		
			int CELLSIZE = 165;			// 描画されるノードの大きさ

			bool hasMaxDepthNodeChild = AllavoMapNodeBaseView.HasMaxDepthNodeChild(_rootEventMapNodeView);
			int BonusMapWidth = hasMaxDepthNodeChild ? 1 : 0;	// 非同期の車の階層をカバー
				
			int evenDepthMaxHeight = AllavoMapNodeBaseView.GetMaxHeightOfEvenDepth(_rootEventMapNodeView, 0);
			int oddDepthMaxHeight = AllavoMapNodeBaseView.GetMaxHeightOfOddDepth(_rootEventMapNodeView, 0);
			int maxHeightOfDepth = (evenDepthMaxHeight > oddDepthMaxHeight) ? evenDepthMaxHeight : oddDepthMaxHeight;

			int evenOddRatio = 1;
			int upDownMargin = 1;

			// Example: mapWidth 3, no bonus and maxHeightOfDepth 2 give width 165*4+55*3 = 825 and
			// height 165*5+55*4 = 1045; the nodes container then sits at x = -(412 - 82 - 165) =
			// -165 by integer division.
			int realLayoutWidth = CELLSIZE * (mapWidth + BonusMapWidth + evenOddRatio) + 55 * (mapWidth + BonusMapWidth);
			int realLayoutHeight = CELLSIZE * (maxHeightOfDepth + maxHeightOfDepth + upDownMargin) + 55 * (maxHeightOfDepth + maxHeightOfDepth);

			// scrollContent的なの
			_eventMapScrollViewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(realLayoutWidth, realLayoutHeight);

			//node的なの
			_allavoMapNodes.transform.localPosition = new Vector3(-((realLayoutWidth / 2) - (CELLSIZE/2) - CELLSIZE), 0, 0.0f);
			_allavoMapNodes.transform.localRotation = Quaternion.identity;
			_allavoMapNodes.transform.localScale = Vector3.one;
		
			// Nodes are drawn first; lines then get their own group moved to first sibling, so the
			// UI draws them beneath the nodes.
			_rootEventMapNodeView.Draw( _allavoMapNodes.gameObject, this );
			RefreshNodeLine();

			// 選択中矢印
			_eventMapNodeArrowTarget = GameObject.Instantiate(_arrowTargetPrefab);
			_eventMapNodeArrowTarget.transform.SetParent(_allavoMapNodes.transform, false);
			_eventMapNodeArrowTarget.SetActive(false);

			// _mapNodeObjectContentObjectが、配置したノード（自キャラとかスタンプとか）の基準になるので、
			// mapNodeObject的なものを、scroll的なものから持っている
			Vector2 moveTo = _eventMapNodeObject.transform.position;
			// The root node's world position, negated and set as the content's world position,
			// scrolls the map toward the root; the Vector2 drops z, so local z is zeroed
			// afterwards.
			moveTo *= -1;

			_eventMapScrollViewContent.transform.position = moveTo;
			Vector3 postion = _eventMapScrollViewContent.transform.localPosition;
			postion.z = 0f;
			_eventMapScrollViewContent.transform.localPosition = postion;
		}

		public void RefreshNodeLine()
		{
			// 線描画のリセットとライン描画
			if (_lineGroup) {
				Destroy (_lineGroup.gameObject);
				_lineGroup = null;
			}
			
			_lineGroup = new GameObject ("LineGroup");
			_lineGroup.transform.SetParent (_allavoMapNodes.transform, false);
			_lineGroup.transform.SetAsFirstSibling ();
			_lineGroup.transform.localPosition = Vector3.zero;
			_lineGroup.transform.localRotation = Quaternion.identity;
			_lineGroup.transform.localScale = Vector3.one;
			
			_rootEventMapNodeView.DrawNodeLine (_lineGroup);
		}

		public Vector3 GetScrollViewContentLocalPosition()
		{
			return _eventMapScrollViewContent.transform.localPosition;
		}

		public void SetScrollViewContentLocalPosition(Vector3 pos)
		{
			_eventMapScrollViewContent.transform.localPosition = pos;
		}

		public void SetScrollViewContentLocalScale(Vector3 scale)
		{
			_eventMapScrollViewContent.transform.localScale = scale;
		}

		public void SetScrollEnable(bool v)
		{
			_scrollRect.horizontal = v;
			_scrollRect.vertical = v;
		}
		
		
		// ノード表示をリフレッシュ(すべて再生成しなくても表示更新だけで良いケース用)
		public void RefreshNode()
		{
			// Passes the root to RefreshAll and then rebuilds all lines from scratch; no node
			// objects are recreated here.
			EventMapNodeView.RefreshAll(_rootEventMapNodeView);
			RefreshNodeLine();
		}
		
		public void CloseDetailView()
		{
			_eventMapNodeArrowTarget.SetActive(false);
			_eventMapDetailView.gameObject.SetActive(false);
			_selectEventMapNodeDepth = -1;
			_selectEventMapNodeHeight = -1;
		}

		public override void OnClickNode(int depth, int height)
		{
			AudioManager.Instance.PlaySE((int)AudioManager.SE.SELECT);

			// Clicking the selected node again clears the selection; any other node moves the
			// arrow (only when FindNode finds it), opens the detail panel with that coordinate's
			// record and becomes the selection.
			if (_selectEventMapNodeDepth == depth && _selectEventMapNodeHeight == height) {
				
				_eventMapNodeArrowTarget.SetActive(false);
				_eventMapDetailView.gameObject.SetActive(false);
				_selectEventMapNodeDepth = -1;
				_selectEventMapNodeHeight = -1;
				
			} else { 
				
				// マップの選択枠をアイコンに移動
				EventMapNodeView mapNodeView = (EventMapNodeView)_rootEventMapNodeView.FindNode(depth, height);
				if (mapNodeView != null) {
					_eventMapNodeArrowTarget.SetActive(true);
					_eventMapNodeArrowTarget.transform.localPosition = mapNodeView.GetPos();
				}
				_eventMapDetailView.gameObject.SetActive(true);

				MasterEventMap masterEventMap = Amazing.Singleton<MasterDataManager>.Instance.MasterEventMap;
				MasterEventMapRecord BMasterEventMapRecord = masterEventMap.Find(_charaId, depth, height);
				_eventMapDetailView.UpdateInfo(_eventMapScene, BMasterEventMapRecord);

				_selectEventMapNodeDepth = depth;
				_selectEventMapNodeHeight = height;
			}
		}

		public void OnClickButtonAllavoMapDetailClose()
		{
			AudioManager.Instance.PlaySE((int)AudioManager.SE.SELECT);
			CloseDetailView();
		}
	}
}
