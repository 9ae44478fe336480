/*
 * Builds and runs the scrollable map of nodes for one character and costume.
 * CreateAllavoMapCostumeNode reads master records by depth and height, chains one trunk node per
 * depth through siblingNode starting from the depth-0 root, and hangs each depth's height 1-and-up
 * records off that trunk node's childNodes. It then sizes the scroll content from that shape, has
 * the root draw the tree and its lines, and moves the content by the root's position. Clicks come
 * back through OnClickNode, which toggles a detail panel and an arrow marker and stores the
 * selection as a depth and height, with -1 meaning none.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Amazing;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain;
using Allavo.Domain.Core;
using Allavo.Domain.Gacha;
using Allavo.Domain.AllavoMap;
using Allavo.Scene;

namespace Allavo.View.AllavoMap
{
	/// <summary>
	/// きずな地図キャラクター衣装Viewクラス
	/// </summary>
	public class AllavoMapCostumeView : AllavoMapBaseView
	{
	    /// <summary>
	    /// きずな地図スクロールビュー
	    /// </summary>
	    [SerializeField] private ScrollRect _scrollRect;
        
        /// <summary>
        /// きずな地図スクロールビューオブジェクト
        /// </summary>
	    [SerializeField] private GameObject _allavoMapScrollViewContent;

        /// <summary>
        /// きずな地図衣装詳細Viewクラス
        /// </summary>
        [SerializeField] private AllavoMapCostumeDetailView _allavoMapCostumeDetailView;

        /// <summary>
        /// 矢印ターゲットオブジェクト
        /// </summary>
        [SerializeField] private GameObject _arrowTargetPrefab;

        /// <summary>
        /// きずな地図シーン
        /// </summary>
        private AllavoMapScene _allavoMapScene;

        /// <summary>
        /// キャラクターID
        /// </summary>
        private int _charaId;

        /// <summary>
        /// 対象衣装ＩＤ
        /// </summary>
        private int _targetCostumeId;

        /// <summary>
        /// きずな地図ノード
        /// </summary>
        private GameObject _allavoMapNodeObject;

        /// <summary>
        /// きずな地図ノード衣装クラス
        /// </summary>
	    private AllavoMapCostumeNodeView _costumeRootNode = null;

        /// <summary>
        /// きずな地図ノードプレハブ
        /// </summary>
        private GameObject _allavoMapNodePrefab;

        /// <summary>
        /// きずな地図ノードの矢印ターゲット
        /// </summary>
        private GameObject _allavoMapNodeArrowTarget;

        /// <summary>
        /// きずな地図ノード
        /// </summary>
        private RectTransform _allavoMapNodes;

        /// <summary>
        /// ラインオブジェクト
        /// </summary>
        private GameObject _lineGroup;

        /// <summary>
        /// 作成済みフラグ
        /// </summary>
        private bool _isCreated = false;

        /// <summary>
        /// 選択きずなノードのDepth
        /// </summary>
        private int _selectAllavoMapNodeDepth = -1;
        /// <summary>
        /// 選択きずなノードのHeight
        /// </summary>
        private int _selectAllavoMapNodeHeight = -1;

        /// <summary>
        /// 「きずな地図衣装View」初期化
        /// </summary>
        public void Initialize(AllavoMapScene allavoMapScene) {
            _allavoMapScene = allavoMapScene;
            // The detail panel starts hidden and is only shown again by OnClickNode.
            _allavoMapCostumeDetailView.gameObject.SetActive(false);
        }

        /// <summary>
        /// きずな地図ノード作成済みか取得
        /// </summary>
        public bool IsCreated() {
            // False while CreateAllavoMapCostumeNode is rebuilding; it becomes true only at the
            // rebuild's last step.
            return _isCreated;
        }

		/// <summary>
		/// CreateAllavoMapCostumeNodeメソッド
		/// きずな地図ノード作成
		/// </summary>
		/// <param name="charaId">キャラクターＩＤ.</param>
		/// <param name="targetCostumeId">対象衣装ＩＤ.</param>
		public void CreateAllavoMapCostumeNode(int charaId, int targetCostumeId) {
            // Cleared first so IsCreated reports false for the whole rebuild, including any time
            // spent in the master lookups and instantiation below.
            _isCreated = false;

            _charaId = charaId;
            _targetCostumeId = targetCostumeId;

            // A panel left open from a previous tree is hidden before the new tree replaces the
            // nodes it referred to.
            _allavoMapCostumeDetailView.gameObject.SetActive(false);

            // スクロールビュー初期状態
            _scrollRect.transform.localScale = Vector3.one;
            // The scroll view goes back to unit scale and the content to its local origin before
            // the new tree is measured and placed.
            _allavoMapScrollViewContent.transform.localPosition = Vector2.zero;

            // 重複削除
            Transform allavoMapNodes_GO = _allavoMapScrollViewContent.transform.FindChild("AllavoMapNodes");
            // The previous container is found by name under the content and destroyed with
            // everything parented to it, including the old line group and arrow target; Unity
            // carries out Destroy at the end of the frame, not immediately.
            if (allavoMapNodes_GO) {
                Destroy(allavoMapNodes_GO.gameObject);
                allavoMapNodes_GO = null;
            }
            // The previous root node object is released and its reference cleared before a new
            // root is assigned below.
            if (_allavoMapNodeObject != null) {
                Destroy(_allavoMapNodeObject);
                _allavoMapNodeObject = null;
            }

            // きずな地図ノード作成
            _allavoMapNodes = new GameObject("AllavoMapNodes").AddComponent<RectTransform>();
            _allavoMapNodes.transform.SetParent(_allavoMapScrollViewContent.transform, false);


            MasterAllavoMapCostume masterAllavoMapCostume = MasterDataManager.Instance.MasterAllavoMapCostume;
            // The root is always the record at depth 0, height 0 for this character and costume;
            // no branch records are looked up at depth 0, so the root never gets childNodes.
            MasterAllavoMapCostumeRecord masterAllavoMapCostumeRootNode = masterAllavoMapCostume.Find(_charaId, _targetCostumeId, 0, 0);

            // The prefab is loaded from Resources once and cached in the field for later rebuilds.
            if (_allavoMapNodePrefab == null) {
                _allavoMapNodePrefab = Resources.Load<GameObject>("Prefabs/AllavoMap/AllavoMapNode");
            }

            // きずな地図ノード作成（マスター作成）

            int index = 1;

            // Node ids follow creation order: the root gets 1, then each trunk node is numbered
            // before its own branches, e.g. a depth-1 trunk node with two branches gets 2 and its
            // branches 3 and 4, and the depth-2 trunk node gets 5.
            _allavoMapNodeObject = Instantiate(_allavoMapNodePrefab);
            _allavoMapNodeObject.transform.SetParent(_allavoMapNodes.transform, false);
            this._costumeRootNode = _allavoMapNodeObject.AddComponent<AllavoMapCostumeNodeView>();

            // 衣装ルート固定
            _costumeRootNode.Initialize(index++, 0, 0, masterAllavoMapCostumeRootNode);
            // beforeAllavoMapNode always points at the last trunk node, so each new depth is
            // appended to the end of the siblingNode chain.
            AllavoMapCostumeNodeView beforeAllavoMapNode = _costumeRootNode;

            // きずな最大値取得
            int maxDepth = 0;
            int maxHeightOfOddDepth = 0;
            // Depths are read in order from 1 up to 99, and the loop stops at the first depth with
            // no height-0 record, so a gap ends the trunk even if later depths exist in master
            // data.
            for (int depth = 1; depth < 100; ++depth) {
                MasterAllavoMapCostumeRecord masterNode = masterAllavoMapCostume.Find(_charaId, _targetCostumeId, depth, 0);
                if (masterNode == null) {
                    break;
                }

                GameObject allavoMapNodeObject = Instantiate(_allavoMapNodePrefab);
                allavoMapNodeObject.transform.SetParent(_allavoMapNodes.transform, false);
                AllavoMapCostumeNodeView currentAllavoMapNode = allavoMapNodeObject.AddComponent<AllavoMapCostumeNodeView>();

                currentAllavoMapNode.Initialize(index++, depth, 0, masterNode);
                // Linking and then advancing keeps the chain in depth order, which the recursive
                // walks in AllavoMapNodeBaseView follow from the root.
                beforeAllavoMapNode.siblingNode = currentAllavoMapNode;
                beforeAllavoMapNode = (AllavoMapCostumeNodeView)beforeAllavoMapNode.siblingNode;

                // Branch heights run from 1 up to 9 and also stop at the first missing height, so
                // childNodes holds heights 1..n without gaps and its count equals the highest
                // height.
                for (int height = 1; height < 10; ++height) {
                    MasterAllavoMapCostumeRecord childMasterNode = masterAllavoMapCostume.Find(_charaId, _targetCostumeId, depth, height);
                    if (childMasterNode == null) {
                        break;
                    }

                    GameObject childAllavoMapNodeObject = Instantiate(_allavoMapNodePrefab);
                    childAllavoMapNodeObject.transform.SetParent(_allavoMapNodes.transform, false);
                    AllavoMapCostumeNodeView childAllavoMapNode = childAllavoMapNodeObject.AddComponent<AllavoMapCostumeNodeView>();

                    childAllavoMapNode.Initialize(index++, depth, height, childMasterNode);
                    currentAllavoMapNode.childNodes.Add(childAllavoMapNode);

                    if (height > maxHeightOfOddDepth) {
                        maxHeightOfOddDepth = height;
                    }
                }

                // maxDepth ends as the depth of the last trunk node, or stays 0 when only the root
                // exists.
                if (depth > maxDepth) {
                    maxDepth = depth;
                }
            }

            // きずな地図スクロールビューサイズ調整
            int chipSize = 55; // NodeIconの外部引数で調整
            // These literals repeat AllavoMapNodeBaseView.ChipSize and ImageSize, so the content
            // size only matches the node layout while both places hold the same values.
            int imageSize = 165; // NodeImageの外部引数で調整
            // addDepth adds one column when the last trunk node has branches, because CalcPos
            // places branches one step to the right of their trunk node.
            bool hasMaxDepthNodeChild = AllavoMapNodeBaseView.HasMaxDepthNodeChild(_costumeRootNode);
            int addDepth = hasMaxDepthNodeChild ? 1 : 0; // ノードの深さに枝ステージ数あると1ステージ分長くする
            int maxHeightOfEvenDepth = AllavoMapNodeBaseView.GetMaxHeightOfEvenDepth(_costumeRootNode, 0);
            int maxHeightOfOddDepth2 = AllavoMapNodeBaseView.GetMaxHeightOfOddDepth(_costumeRootNode, 0);
            // maxHeight is the largest branch count on any trunk node; it is doubled below because
            // branches of odd-depth trunk nodes go up and those of even-depth ones go down.
            int maxHeight = maxHeightOfEvenDepth > maxHeightOfOddDepth2 ? maxHeightOfEvenDepth : maxHeightOfOddDepth2;
            int addHeightPlus = 1; // シーン遷移（ノードの高さに「＋０または↓０」あると1段階分長くする）
            int addHeightMinus = 1; // シーン遷移（ノードの高さに「－０」あると1段階分長くする）

            // Sizes use integer arithmetic. Example: maxDepth 3 with branches on the last trunk
            // node (addDepth 1) gives 165*(3+1+1) + 55*(3+1) = 1045 wide; maxHeight 1 gives
            // 165*(1+1+1) + 55*(1+1) = 605 high.
            var allavoMapNodesSizeX = imageSize * (maxDepth + addDepth + addHeightPlus) + chipSize * (maxDepth + addDepth);
            var allavoMapNodesSizeY = imageSize * (maxHeight + maxHeight + addHeightMinus) + chipSize * (maxHeight + maxHeight);

            // The content, not the node container, takes the size, so the scroll range follows the
            // tree. The container is then shifted left with integer division: for width 1045,
            // 1045/2 - 165/2 - 165 = 522 - 82 - 165 = 275, so x = -275.
            _allavoMapScrollViewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(allavoMapNodesSizeX, allavoMapNodesSizeY);

            // ノード調整
            _allavoMapNodes.transform.localPosition = new Vector3(-(allavoMapNodesSizeX / 2 - imageSize / 2 - imageSize), 0, 0);

            // Rotation and scale are reset so CalcPos positions map one to one into the container.
            // Draw then places and wires every node, and the lines are built after it into a group
            // behind the nodes.
            _allavoMapNodes.transform.localRotation = Quaternion.identity;
            _allavoMapNodes.transform.localScale = Vector3.one;

            // きずな地図ノードを描画
            _costumeRootNode.Draw(_allavoMapNodes.gameObject, this);

            // きずな地図ノード線を描画
            RefreshNodeLine();

            // ノードの矢印ターゲット作成
            _allavoMapNodeArrowTarget = Instantiate(_arrowTargetPrefab);
            // The arrow marker is parented to the node container so it shares the nodes'
            // coordinate space, letting OnClickNode move it straight to a node's GetPos value; it
            // starts hidden.
            _allavoMapNodeArrowTarget.transform.SetParent(_allavoMapNodes.transform, false);
            _allavoMapNodeArrowTarget.SetActive(false);

            // きずな地図コンテンツの移動
            Vector2 pos = _allavoMapNodeObject.transform.position;
            // The content's world position is set to the negation of the root's world position,
            // read after Draw placed the root; local z is then zeroed so the content stays in the
            // canvas plane.
            _allavoMapScrollViewContent.transform.position = pos * -1;
            Vector3 localPos = _allavoMapScrollViewContent.transform.localPosition;
            localPos.z = 0;
            _allavoMapScrollViewContent.transform.localPosition = localPos;

            // Set only once the tree, its lines and the arrow target all exist.
            _isCreated = true;
        }

        /// <summary>
        /// きずな地図ノード線の再描画
        /// </summary>
        public void RefreshNodeLine() {
            // The previous line group is destroyed and the lines rebuilt from scratch, because
            // their colours depend on each node's current selectability.
            if (_lineGroup) {
                GameObject.Destroy(_lineGroup.gameObject);
                _lineGroup = null;
            }
            _lineGroup = new GameObject("LineGroup");
            _lineGroup.transform.SetParent(_allavoMapNodes.transform, false);
            // As first sibling in the container, the group is drawn before, and so beneath, the
            // node images in Unity UI.
            _lineGroup.transform.SetAsFirstSibling();
            _lineGroup.transform.localPosition = Vector3.zero;
            _lineGroup.transform.localRotation = Quaternion.identity;
            _lineGroup.transform.localScale = Vector3.one;
            // Needs CreateAllavoMapCostumeNode to have set the container and root; the root walks
            // its branches and the sibling chain, adding one renderer object per segment.
            _costumeRootNode.DrawNodeLine(_lineGroup);
        }

        /// <summary>
        /// きずな地図スクロールビュー座標取得
        /// </summary>
        public Vector3 GetScrollViewContentLocalPosition() {
            return _allavoMapScrollViewContent.transform.localPosition;
        }

        /// <summary>
        /// きずな地図スクロールビュー座標設定
        /// </summary>
        public void SetScrollViewContentLocalPosition(Vector3 pos) {
            // Any position set here is overwritten by the next CreateAllavoMapCostumeNode, which
            // moves the content.
            _allavoMapScrollViewContent.transform.localPosition = pos;
        }

        /// <summary>
        /// きずな地図スクロールビュー拡大率設定
        /// </summary>
        public void SetScrollViewContentLocalScale(Vector3 scale) {
            // This scales the content, while CreateAllavoMapCostumeNode resets only the scroll
            // view's own scale, not this one.
            _allavoMapScrollViewContent.transform.localScale = scale;
        }
        
        /// <summary>
        /// スクロール
        /// </summary>
        /// <param name="v">スクロールの有効、または無効</param>
        public void SetScrollEnable(bool v) {
            // Both axes are switched together; there is no per-axis setting.
            _scrollRect.horizontal = v;
            _scrollRect.vertical = v;
        }
        
        /// <summary>
        /// きずな地図ノード更新
        /// </summary>
        public void RefreshNode() {
            // Nodes refresh first so that the line rebuild reads their updated selectability for
            // its colours.
            AllavoMapNodeBaseView.RefreshAll(_costumeRootNode);
            RefreshNodeLine();
        }

        /// <summary>
        /// きずな地図詳細パネルを閉じる
        /// </summary>
	    public void CloseDetailView() {
            // Needs the arrow target created by CreateAllavoMapCostumeNode. The -1 pair is a
            // sentinel that matches no node, since built depths run from 0 and heights from 0.
            _allavoMapNodeArrowTarget.SetActive(false);
            _allavoMapCostumeDetailView.gameObject.SetActive(false);
            _selectAllavoMapNodeDepth = -1;
            _selectAllavoMapNodeHeight = -1;
        }
        
        /// <summary>
        /// ノード選択処理
        /// </summary>
        /// <param name="depth">きずなのDepth</param>
        /// <param name="height">きずなのHeight</param>
        public override void OnClickNode(int depth, int height) {
            // The select sound plays on every click, including one that closes the panel.
            AudioManager.Instance.PlaySE((int)SoundIdConstants.SoundIdSe.SELECT);

            // 既に選択しているノードの場合は詳細パネルを閉じる
            if(_selectAllavoMapNodeDepth == depth && _selectAllavoMapNodeHeight == height) {
                _allavoMapNodeArrowTarget.SetActive(false);
                _allavoMapCostumeDetailView.gameObject.SetActive(false);
                _selectAllavoMapNodeDepth = -1;
                _selectAllavoMapNodeHeight = -1;
                return;
            }

            // ノードの矢印ターゲットの、きずな地図ノードに対する座標変更
            AllavoMapNodeBaseView allavoMapNodeBaseView = _costumeRootNode.FindNode(depth, height);
            if (allavoMapNodeBaseView != null) {
                _allavoMapNodeArrowTarget.SetActive(true);
                // GetPos is the node's CalcPos position, already in the container space the arrow
                // lives in.
                _allavoMapNodeArrowTarget.transform.localPosition = allavoMapNodeBaseView.GetPos();
            }

            // 詳細パネルの表示
            _allavoMapCostumeDetailView.gameObject.SetActive(true);
            MasterAllavoMapCostume masterAllavoMapCostume = MasterDataManager.Instance.MasterAllavoMapCostume;
            // The record is looked up again in master data with the same character, costume, depth
            // and height keys used to build the node.
            MasterAllavoMapCostumeRecord selectedMasterAllavoMapNode = masterAllavoMapCostume.Find(_charaId, _targetCostumeId, depth, height);
            _allavoMapCostumeDetailView.UpdateInfo(_allavoMapScene, selectedMasterAllavoMapNode);

            // Stored last, so CheckSelectNode and the next toggle test see the new selection.
            _selectAllavoMapNodeDepth = depth;
            _selectAllavoMapNodeHeight = height;
        }

        /// <summary>
        /// きずな地図詳細パネルの閉じるボタンが押下された時の処理
        /// </summary>
        public void OnClickButtonAllavoMapCostumeDetailClose() {
            AudioManager.Instance.PlaySE((int)SoundIdConstants.SoundIdSe.CANCEL);
            // The cancel sound plays first, then the shared reset of arrow, panel and selection.
            CloseDetailView();
        }
        /// <summary>
        /// 選択済みのNodeかどうか
        /// </summary>
        /// <returns>選択中(true) 未選択(false)</returns>
        /// <param name="depth">Depth.</param>
        /// <param name="height">Height.</param>
        public bool CheckSelectNode(int depth, int height) {
            if(_selectAllavoMapNodeDepth == depth && _selectAllavoMapNodeHeight == height) {
                return true;
            }
            else {
                return false;
            }
        }


        /// <summary>
        /// 詳細ビューの閉じるボタンの有効・無効を設定
        /// </summary>
        /// <param name="v">有効</param>
        public void SetDetailViewCloseButtonInteractable(bool v) {
            _allavoMapCostumeDetailView.SetCloseButtonInteractable(v);
        }

        /// <summary>
        /// 詳細ビューが表示中か
        /// </summary>
        /// <returns>　表示中ならtrue</returns>
        public bool IsDetailViewActive() {
            // activeSelf ignores whether parent objects are active, so this reports only the
            // panel's own flag.
            return _allavoMapCostumeDetailView.gameObject.activeSelf;
        }


        /// <summary>
        /// チュートリアル状態に応じて、詳細ビューのノードボタンを押下フィルタ  
        /// </summary>
        public void TutorialNodeButtonInteractable() {
            // Every trunk and branch button is disabled first and only the root is re-enabled
            // afterwards, leaving the root as the one clickable node; the buttons exist only after
            // Draw has run.
            TutorialNodeButtonInteractableAll(_costumeRootNode);
            _costumeRootNode.SetNodeButtonInteractable(true);
        }
        /// <summary>
        /// Recurses along the siblingNode chain, disabling each trunk node and its direct branches;
        /// branches are not descended into, which covers the two levels the builder creates.
        /// </summary>
        private void TutorialNodeButtonInteractableAll(AllavoMapNodeBaseView node) {
            node.SetNodeButtonInteractable(false);

            for (int i = 0; i < node.childNodes.Count; ++i) {
                node.childNodes[i].SetNodeButtonInteractable(false);
            }

            if (node.siblingNode != null) {
                TutorialNodeButtonInteractableAll(node.siblingNode);
            }
        }

        /// <summary>
        /// チュートリアル状態に応じて、詳細ビューのノードボタンを押下フィルタ2
        /// </summary>
        public void TutorialNodeButtonInteractable2() {
            // Only the root's button is disabled; the other nodes keep their current state.
            _costumeRootNode.SetNodeButtonInteractable(false);
        }

        /// <summary>
        /// ルートノードのボタン座標を戻す
        /// </summary>
        public Vector3 GetRootNodeButtonPosition() {
            // This is the root button's world position, unlike GetPos, which is local to the node
            // container.
            return _costumeRootNode.GetButtonPosition();
        }

        /// <summary>
        /// 詳細ビューのアンロックボタンの座標を戻す
        /// </summary>
        public Vector3 GetDetailViewUnlockButtonPosition() {
            return _allavoMapCostumeDetailView.GetUnlockButtonPosition();
        }

        /// <summary>
        /// 新きずな地図解放チュートリアル状態に応じて、詳細ビューのノードボタンを押下フィルタ
        /// </summary>
        public void TutorialNodeButtonInteractableNewAllavoMap() {
            // Unlike TutorialNodeButtonInteractable, the root stays disabled along with every
            // other node.
            TutorialNodeButtonInteractableAll(_costumeRootNode);
        }
    }
}
