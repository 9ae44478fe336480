/*
 * Abstract base for the nodes of the map tree. Each node holds a depth, a height and a position
 * fixed by CalcPos at Initialize, plus a siblingNode link to the next trunk node and a childNodes
 * list of branches. FindNode, RefreshAll, Draw, DrawNodeLine and the static helpers all walk that
 * shape, handling a node's direct branches and then recursing along siblingNode. Draw must run
 * before anything touching the cached button or images, since it fetches them from the prefab and
 * routes clicks to the owning AllavoMapBaseView. Subclasses supply refresh, selectability, sprite
 * and space data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Allavo.Domain.AllavoMap;
using Allavo.Domain.Core;

namespace Allavo.View.AllavoMap {
	/// <summary>
	/// きずな地図ノードViewクラス
	/// </summary>
    public abstract class AllavoMapNodeBaseView : ViewMonoBehaviour {
        /// <summary>
        /// 共通ノード設定
        /// アイコンのサイズ
        /// </summary>
        public const int ChipSize = 55;

        /// <summary>
        /// 共通ノード設定
        /// 背景のサイズ
        /// </summary>
        public const int ImageSize = 165;

        /// <summary>
        /// 共通ノード設定
        /// ラインの太さ
        /// </summary>
        public const int LineThickness = 40;

        /// <summary>
        /// 選択している線の色
        /// </summary>
        private static Color32 SelectableLineColor = new Color32(255, 221, 0, 255);
        /// <summary>
        /// 選択していない線の色
        /// </summary>
        private static Color32 UnselectableLineColor = new Color32(72, 74, 115, 255);
        /// <summary>
        /// 選択しているノードの色
        /// </summary>
        private static Color32 SelectableNodeColor = Color.white;
        /// <summary>
        /// 選択していないノードの色
        /// </summary>
        private static Color32 UnselectableNodeColor = new Color32(64, 64, 64, 255);

        /// <summary>
        /// きずな地図ノードＩＤ
        /// </summary>
        public int id;
        /// <summary>
        /// きずなのDepth
        /// </summary>
        public int depth;
        /// <summary>
        /// きずなのHeight
        /// </summary>
        public int height;
        /// <summary>
        /// きずな地図ノード座標
        /// </summary>
        private Vector2 pos;
        /// <summary>
        /// きずな地図ノードイメージ
        /// </summary>
        protected Image _nodeImage;
        /// <summary>
        /// きずな地図ノードアイコンイメージ
        /// </summary>
        protected Image _iconImage;
        /// <summary>
        /// きずな地図ノードNewイメージ
        /// </summary>
        protected Image _newImage;
        /// <summary>
        /// きずな地図ノードボタン
        /// </summary>
        protected Button _nodeButton;

        /// <summary>
        /// 兄弟ノード
        /// </summary>
        public AllavoMapNodeBaseView siblingNode;
        /// <summary>
        /// 子供ノードリスト
        /// </summary>
        public List<AllavoMapNodeBaseView> childNodes = new List<AllavoMapNodeBaseView>();

        /// <summary>
        /// Refreshメソッド
        /// きずな地図ノード更新
        /// </summary>
        public abstract void Refresh();
        /// <summary>
        /// GetSpaceKindメソッド
        /// 空間種別取得
        /// </summary>
        /// <returns>空間種別</returns>
        public abstract AllavoMapSpaceKind GetSpaceKind();
        /// <summary>
        /// GetSpaceEffectメソッド
        /// 空間解放効果取得
        /// </summary>
        /// <returns>空間解放効果</returns>
        public abstract string GetSpaceEffect();
        /// <summary>
        /// 共通ノードイメージ取得
        /// </summary>
        /// <returns>共通ノードイメージ</returns>
        public abstract Sprite GetNodeSprite();
        /// <summary>
        /// 解放済みかどうか
        /// </summary>
        /// <returns>解放済みの場合true</returns>
        public abstract bool IsUnlockNode();
        /// <summary>
        /// 選択可能か
        /// </summary>
        public abstract bool IsSelectableNode();
        /// <summary>
        /// きずな地図ノード初期化
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="depth">きずなのDepth</param>
        /// <param name="height">きずなのHeight</param>
        protected void Initialize(int id, int depth, int height) {
            this.id = id;
            this.depth = depth;
            this.height = height;
            // The position is computed once here and stored; Draw and DrawNodeLine read the stored
            // value, so changing depth or height afterwards does not move the node.
            this.pos = CalcPos(depth, height);
        }
        /// <summary>
        /// きずな地図ノード座標計算
        /// </summary>
        /// <param name="depth">きずなのDepth</param>
        /// <param name="height">きずなのHeight</param>
        public Vector2 CalcPos(int depth, int height) {
            // 基本的にheight=0はDepthを偶数に height=1はDepthを加算して偶数にする
            // x軸に上から見て左回りに何度回転させるか (0-179)
            int heightIsOne = (height >= 1) ? 1 : 0;
            // Any height of 1 or more shifts x by one step, so all branches of a trunk node share
            // one column to its right. The y sign follows the shifted depth's parity: branches of
            // odd-depth trunk nodes get +1 and go up, those of even-depth ones get -1 and go down.
            // Trunk nodes have height 0 and y 0.
            depth = depth + heightIsOne;
            int rotOneSign = (depth % 2 == 0) ? 1 : -1;

            // 三角関数の拡大率
            float length = 275;
            // 回転角度
            float rotOneAngle = 45;

            // きずな地図ノード座標
            float rotOneTheta = rotOneAngle * Mathf.PI / 180;
            // cos 45° and sin 45° times 275 are both about 194.45, so x ≈ 194.45 × shifted depth
            // and y ≈ 194.45 × height × sign. Example: depth 2, height 1 shifts to 3 with sign -1,
            // giving about (583.4, -194.45); depth 1, height 2 shifts to 2 with sign +1, giving
            // about (388.9, 388.9).
            Vector2 pos = new Vector2(Mathf.Cos(rotOneTheta) * depth * length, Mathf.Sin(rotOneTheta) * height * length * rotOneSign);
            return pos;
        }

        /// <summary>
        /// 最大Depthのノードに子供ノードがあるか
        /// </summary>
        /// <param name="node">きずな地図ノード</param>
        public static bool HasMaxDepthNodeChild(AllavoMapNodeBaseView node) {
            // Follows the chain to its last trunk node and reports whether that node has branches;
            // branches on earlier nodes do not count.
            if (node.siblingNode != null)
                return HasMaxDepthNodeChild(node.siblingNode);
            return node.childNodes.Count > 0;
        }

        /// <summary>
        /// 偶数のDepthで一番Height数の大きい個数を取得
        /// </summary>
        /// <param name="node">きずな地図ノード</param>
        /// <param name="maxHeight">Height数</param>
        public static int GetMaxHeightOfEvenDepth(AllavoMapNodeBaseView node, int maxHeight) {
            // Compares branch counts, not height values; with heights built from 1 without gaps
            // the two agree. Example: counts 0, 2, 1, 3 at depths 0 to 3 give 1 here and 3 from
            // GetMaxHeightOfOddDepth.
            if (node.depth % 2 == 0 && node.childNodes.Count > maxHeight)
                maxHeight = node.childNodes.Count;
            // The running maximum is carried down the siblingNode chain; callers start it at 0.
            if (node.siblingNode != null)
                return GetMaxHeightOfEvenDepth(node.siblingNode, maxHeight);
            return maxHeight;
        }

        /// <summary>
        /// 奇数のDepthで一番Height数の大きい個数を取得
        /// </summary>
        /// <param name="node">きずな地図ノード</param>
        /// <param name="maxHeight">Height数</param>
        public static int GetMaxHeightOfOddDepth(AllavoMapNodeBaseView node, int maxHeight) {
            // Same walk as the even version, counting only odd-depth trunk nodes.
            if (node.depth % 2 == 1 && node.childNodes.Count > maxHeight)
                maxHeight = node.childNodes.Count;
            if (node.siblingNode != null)
                return GetMaxHeightOfOddDepth(node.siblingNode, maxHeight);
            return maxHeight;
        }

        /// <summary>
        /// きずな地図ノードを探す
        /// </summary>
        /// <param name="depth">対象のきずなのDepth</param>
        /// <param name="height">対象のきずなのHeight</param>
        /// <returns>見つかったきずな地図ノード</returns>
        public AllavoMapNodeBaseView FindNode(int depth, int height) {
            // The search order is this node, its direct branches, then the rest of the chain
            // recursively; the first match wins, and null comes back once the chain ends without
            // one. Branches of branches are not searched.
            if (this.depth == depth && this.height == height)
                return this;

            for (int i = 0; i < this.childNodes.Count; ++i) {
                if (this.childNodes[i].depth == depth && this.childNodes[i].height == height) {
                    return this.childNodes[i];
                }

            }

            if (this.siblingNode != null)
                return this.siblingNode.FindNode(depth, height);

            return null;
        }
        /// <summary>
        /// きずな地図ノード座標を取得する
        /// </summary>
        /// <returns>きずな地図ノード座標</returns>
		public Vector2 GetPos() {
			// The position is local to the node container, the same value Draw applies.
			return pos;
		}

        /// <summary>
        /// きずな地図ノード全更新
        /// </summary>
        /// <param name="node">きずな地図ノード</param>
        public static void RefreshAll(AllavoMapNodeBaseView node) {
            // Each trunk node refreshes itself and then its direct branches before moving on to
            // the next trunk node.
            node.Refresh();

            for (int i = 0; i < node.childNodes.Count; ++i) {
                node.childNodes[i].Refresh();
            }

            if (node.siblingNode != null)
                RefreshAll(node.siblingNode);
        }

        /// <summary>
        /// きずな地図ノード座標更新
        /// </summary>
        /// <param name="parent">きずな地図ノード親オブジェクト</param>
        /// <param name="allavoMapBaseView">きずな地図ベースView</param>
        public void Draw(GameObject parent, AllavoMapBaseView allavoMapBaseView) {
            // 座標決定
            gameObject.transform.localPosition = pos;
            // The world rotation, not the local one, is set to identity.
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.rotation = Quaternion.identity;

            // The prefab root must carry an Image and a Button, and children named ImageIcon and
            // ImageNew, for these lookups to find components.
            _nodeImage = gameObject.GetComponent<Image>();

            _nodeButton = gameObject.GetComponent<Button>();
            _nodeButton.targetGraphic = _nodeImage;

            // ColorBlock is a struct, so it is copied, edited and assigned back; a white disabled
            // colour keeps disabled buttons from tinting the node image.
            ColorBlock cb = _nodeButton.colors;
            cb.disabledColor = Color.white;
            _nodeButton.colors = cb;

            // Each call adds another listener; AllavoMapCostumeView calls Draw only on freshly
            // created nodes, so each button gets one. The listener reads this node's depth and
            // height at click time.
            _nodeButton.onClick.AddListener(() => {

                allavoMapBaseView.OnClickNode(depth, height);
            });

            _iconImage = gameObject.transform.FindChild("ImageIcon").GetComponent<Image>();
            // The icon starts fully transparent. Refresh runs only after all components are
            // cached, so subclasses can use them there.
            _iconImage.color = Color.clear;

            _newImage = gameObject.transform.FindChild("ImageNew").GetComponent<Image>();

            Refresh();

            // Drawing recurses into branches and then along the sibling chain, so one call on the
            // root draws the whole tree.
            for (int i = 0; i < childNodes.Count; i++) {
                childNodes[i].Draw(parent, allavoMapBaseView);
            }

            if (siblingNode != null)
                siblingNode.Draw(parent, allavoMapBaseView);
        }

        /// <summary>
        /// きずな地図ノードライン描画
        /// </summary>
        /// <param name="lineGroup">ライングループ</param>
        public void DrawNodeLine(GameObject lineGroup) {
            // All line points are offset from the stored node positions by the same fixed (48,
            // 48).
            var imagePivot = new Vector2(48, 48);
            // Each branch gets an L-shaped connector: a vertical segment at this node's x from its
            // y to the branch's y, then a horizontal one along the branch's y to the branch's x,
            // both coloured by the branch's IsSelectableNode.
            for (int i = 0; i < childNodes.Count; i++) {
                var childNode = childNodes[i];
                var isSelectableLine = childNode.IsSelectableNode();
                var selfNodePosition = new Vector2(pos.x + imagePivot.x, pos.y + imagePivot.y);
                var childNodeNodePosition = new Vector2(pos.x + imagePivot.x, childNode.pos.y + imagePivot.y);
                DrawNodeLineOne(selfNodePosition, childNodeNodePosition, lineGroup, isSelectableLine);

                // The horizontal segment starts half a LineThickness (20) left of the vertical one
                // so the two overlap at the corner. Example: a trunk node at about (194.45, 0)
                // with a branch at about (388.9, 194.45) gives (242.45, 48) to (242.45, 242.45),
                // then (222.45, 242.45) to (436.9, 242.45).
                var childNodeLinePosition = new Vector2(pos.x + imagePivot.x - LineThickness / 2, childNode.pos.y + imagePivot.y);
                var childNodeLineNodePosition = new Vector2(childNode.pos.x + imagePivot.x, childNode.pos.y + imagePivot.y);
                DrawNodeLineOne(childNodeLinePosition, childNodeLineNodePosition, lineGroup, isSelectableLine);

                // Branch nodes built by AllavoMapCostumeView have no branches or sibling of their
                // own, so this recursion adds nothing for them.
                childNodes[i].DrawNodeLine(lineGroup);
            }

            if (siblingNode != null) {
                // The link to the next trunk node is one straight segment coloured by that node's
                // selectability; recursion then continues down the chain.
                var isSelectableLine = siblingNode.IsSelectableNode();
                var selfNodePosition = new Vector2(pos.x + imagePivot.x, pos.y + imagePivot.y);
                var siblingNodePosition = new Vector2(siblingNode.pos.x + imagePivot.x, siblingNode.pos.y + imagePivot.y);
                DrawNodeLineOne(selfNodePosition, siblingNodePosition, lineGroup, isSelectableLine);

                siblingNode.DrawNodeLine(lineGroup);
            }
        }

        /// <summary>
        /// きずな地図ノードライン描画
        /// </summary>
        /// <param name="startPos">トランスフォームスタート座標</param>
        /// <param name="endPos">トランスフォーム終了座標</param>
        /// <param name="lineGroup">ライングループ</param>
        /// <param name="isSelectableNode">選択できる色</param>
        private void DrawNodeLineOne(Vector2 startPos, Vector2 endPos, GameObject lineGroup, bool isSelectableNode) {
            // Each segment is its own GameObject, named from its two endpoints.
            GameObject lineGameObject = new GameObject("Line" + startPos.ToString() + endPos.ToString());
            UILineRenderer uiLineRenderer = lineGameObject.AddComponent<UILineRenderer>();
            // A fresh UILineRenderer may have no points array, so a two-element array is created;
            // otherwise the existing array is written in place.
            if (uiLineRenderer.Points == null)
                uiLineRenderer.Points = new Vector2[2];
            uiLineRenderer.Points[0] = startPos;
            uiLineRenderer.Points[1] = endPos;
            uiLineRenderer.color = isSelectableNode ? SelectableLineColor : UnselectableLineColor;
            uiLineRenderer.LineThickness = LineThickness;
            // SetParent keeps the world position by default, so the local position, rotation and
            // scale are reset afterwards, making the points relative to the line group.
            lineGameObject.transform.SetParent(lineGroup.transform);
            lineGameObject.transform.localPosition = Vector3.zero;
            lineGameObject.transform.localRotation = Quaternion.identity;
            lineGameObject.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// チュートリアル状態に応じて、ノードボタンを押下フィルタ
        /// </summary>
        public void SetNodeButtonInteractable(bool v) {
            // _nodeButton is cached by Draw, so this works only after Draw has run on the node.
            this._nodeButton.interactable = v;
        }

        /// <summary>
        /// ボタンの座標を戻す
        /// </summary>
        public Vector3 GetButtonPosition() {
            return _nodeButton.transform.position;
        }

        /// <summary>
        /// 共通ノードイメージ色取得
        /// </summary>
        /// <param name="isSelectableNode">選択不可な場合false</param>
        /// <returns>共通ノードイメージ色</returns>
        public Color GetNodeColor(bool isSelectableNode)
        {
            return isSelectableNode ? SelectableNodeColor : UnselectableNodeColor;
        }

        /// <summary>
        /// 新アイコンが付いているか
        /// </summary>
        /// <param name="spaceKind">空間種別</param>
        /// <param name="spaceEffect">解放効果</param>
        /// <returns>付いている場合true</returns>
        protected bool IsDisplayNewIcon(AllavoMapSpaceKind spaceKind, string spaceEffect) {
            // Only Scenario nodes can show the new icon. Their effect string is parsed as a
            // scenario id, and int.Parse throws if the string is not an integer.
            if (spaceKind == AllavoMapSpaceKind.Scenario) {
                int scenarioMasterId = int.Parse(spaceEffect);
                
                // The icon shows while that scenario has not been read.
                if (GlobalData.Instance.ScenarioList.IsRead(scenarioMasterId) == false) {
                    return true;
                }
            }

            return false;
        }
    }
}
