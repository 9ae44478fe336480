/*
 * Builds and shows the node map for one character and one target character inside a scroll view.
 * CreateAllavoMapCharaNode reads master records by (depth, height) and builds a node tree. It
 * sizes the content, lets the root node draw nodes and lines, and positions the content on the
 * root. It must run before RefreshNodeLine, RefreshNode, CloseDetailView and OnClickNode, which
 * use the root, container and arrow target it creates. Clicking a node toggles a detail view and
 * an arrow marker, and two fields hold the selected position.
 */
namespace Allavo.View.AllavoMap {

  using Amazing.Audio;
  using Amazing.Unity;
  using Allavo.Core;
  using Allavo.Data.Master;
  using Allavo.Domain.Core;
  using Allavo.Scene;

  using UnityEngine;
  using UnityEngine.UI;

  /// <summary>
  /// キャラ表情マップ
  /// </summary>
  public class AllavoMapCharaView : AllavoMapBaseView {

    [SerializeField]
    ScrollRect _scrollRect;
    [SerializeField]
    GameObject _allavoMapScrollViewContent;
    [SerializeField]
    AllavoMapCharaDetailView _allavoMapCharaDetailView;
    [SerializeField]
    GameObject _arrowTargetPrefab;

    //---
    // AllavoMapScene
    AllavoMapScene _allavoMapScene;

    // キャラクターId
    int _charaId;

    // ターゲットキャラクターId
    int _targetCharaId;

    // ノードオブジェクト
    GameObject _allavoMapNodeObject;

    AllavoMapCharaNodeView _rootNode;

    // ノードオブジェクトのプレハブ
    GameObject _allavoMapNodePrefab;

    // ノードの矢印ターゲット
    GameObject _allavoMapNodeArrowTarget;

    // キャラ表情マップノード群
    RectTransform _allavoMapNodes;

    // ノードラインのオブジェクト
    GameObject _lineGroup;

    // 詳細ビュー
    int _selectAllavoMapNodeDepth = -1;
    /// <summary>
    /// Together with the depth field above, holds the selected node's position; both are -1 when no
    /// detail view is open.
    /// </summary>
    int _selectAllavoMapNodeHeight = -1;

    //---------------

    public void Initialize(AllavoMapScene allavoMapScene) {
      this._allavoMapScene = allavoMapScene;
      this._allavoMapCharaDetailView.gameObject.SetActive(false);
    }

    /// <summary>
    /// キャラ表情マップ作成
    /// </summary>
    public void CreateAllavoMapCharaNode(int charaId, int targetCharaId) {
      this._charaId = charaId;
      this._targetCharaId = targetCharaId;

      this._allavoMapCharaDetailView.gameObject.SetActive(false);

      // ドラッグ、拡大縮小の防止処理
      this._scrollRect.transform.localScale = Vector3.one;
      this._allavoMapScrollViewContent.transform.localPosition = Vector2.zero;

      // すでに配置されているのかを検索確認
      var mapObj = this._allavoMapScrollViewContent.transform.FindChild("AllavoMapNodes");
      // A node container left by an earlier call is destroyed before a new one is created under
      // the same name.
      if (mapObj) {
        Destroy(mapObj.gameObject);
      }

      // まずはコンテント内にKizunaMapNodesオブジェクトを配置
      this._allavoMapNodes = new GameObject("AllavoMapNodes").AddComponent<RectTransform>();
      this._allavoMapNodes.transform.SetParent(this._allavoMapScrollViewContent.transform, false);

      // データ設定
      var master = Amazing.Singleton<MasterDataManager>.Instance.MasterAllavoMapChara;
      // The root record sits at depth 0, height 0.
      MasterAllavoMapCharaRecord record = master.Find(this._charaId, this._targetCharaId, 0, 0);

      // ノードプレハブ読み込み
      if (this._allavoMapNodePrefab == null) {
        // The prefab is loaded from Resources once and cached for later rebuilds.
        this._allavoMapNodePrefab = Resources.Load<GameObject>("Prefabs/AllavoMap/AllavoMapNode");
      }

      // 親ノードの配置
      var nodeId = 1;
      this._allavoMapNodeObject = Instantiate(this._allavoMapNodePrefab);
      this._allavoMapNodeObject.transform.SetParent(this._allavoMapNodes.transform, false);
      this._rootNode = this._allavoMapNodeObject.AddComponent<AllavoMapCharaNodeView>();

      this._rootNode.Initialize(nodeId++, 0, 0, record);

      var parentNode = this._rootNode;

      // 子ノードの配置
      var maxDepth = 0;
      // Tries depths 1 to 99 in turn and stops at the first depth with no height-0 record. Each
      // found record becomes the next node in a siblingNode chain that starts at the root.
      for (var depth = 1; depth < 100; depth++) {
        var childRecord = master.Find(this._charaId, this._targetCharaId, depth, 0);
        if (childRecord == null) {
          break;
        }

        var obj = Instantiate(this._allavoMapNodePrefab);
        obj.transform.SetParent(this._allavoMapNodes.transform, false);
        var childNode = obj.AddComponent<AllavoMapCharaNodeView>();
        childNode.Initialize(nodeId++, depth, 0, childRecord);
        parentNode.siblingNode = childNode;
        // parentNode advances along the chain, so the heights below attach to this depth's
        // height-0 node.
        parentNode = (AllavoMapCharaNodeView)parentNode.siblingNode;

        // Heights 1 to 9 hang off that node as childNodes, stopping at the first gap. Ids follow
        // creation order: if depths 1 and 2 each have one extra height, the root is 1, (1,0) is 2,
        // (1,1) is 3, (2,0) is 4 and (2,1) is 5.
        for (var height = 1; height < 10; height++) {
          childRecord = master.Find(this._charaId, this._targetCharaId, depth, height);
          if (childRecord == null) {
            break;
          }
          var childObj = Instantiate(this._allavoMapNodePrefab);
          childObj.transform.SetParent(this._allavoMapNodes.transform, false);
          var child = childObj.AddComponent<AllavoMapCharaNodeView>();
          child.Initialize(nodeId++, depth, height, childRecord);
          parentNode.childNodes.Add(child);
        }

        // Because depths ascend, maxDepth ends as the deepest depth found, or 0 when only the root
        // exists.
        if (depth > maxDepth) {
          maxDepth = depth;
        }
      }

      // ノードの配置
      var NODE_WIDTH = 165;
      var NODE_HEIGHT = 55;

      var hasMaxDepthNodeChild = AllavoMapNodeBaseView.HasMaxDepthNodeChild(this._rootNode);
      var part2Depth = hasMaxDepthNodeChild ? 1 : 0;
      var part2MaxHeight = AllavoMapNodeBaseView.GetMaxHeightOfEvenDepth(this._rootNode, 0);
      var part3MaxHeight = AllavoMapNodeBaseView.GetMaxHeightOfOddDepth(this._rootNode, 0);
      var maxMapHeight = part2MaxHeight > part3MaxHeight ? part2MaxHeight : part3MaxHeight;

      // Part1,Part3のノードは横一列
      var part1Depth = 1;
      var part3Depth = 1;

      // Example: maxDepth 3 and part2Depth 0 give 165*4 + 55*3 = 825 wide; maxMapHeight 2 gives
      // 165*5 + 55*4 = 1045 high.
      var mapWidth = (NODE_WIDTH * (maxDepth + part2Depth + part1Depth)) + (NODE_HEIGHT * (maxDepth + part2Depth));
      var mapHeight = (NODE_WIDTH * (maxMapHeight + maxMapHeight + part3Depth)) + (NODE_HEIGHT * (maxMapHeight + maxMapHeight));
      this._allavoMapScrollViewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(mapWidth, mapHeight);
      // Uses integer division: for width 825, x = -(412 - 82 - 165) = -165.
      this._allavoMapNodes.transform.localPosition = new Vector3(-(mapWidth / 2 - NODE_WIDTH / 2 - NODE_WIDTH), 0, 0);

      this._allavoMapNodes.transform.localRotation = Quaternion.identity;
      this._allavoMapNodes.transform.localScale = Vector3.one;
      // グラフの展開
      this._rootNode.Draw(this._allavoMapNodes.gameObject, this);

      this.RefreshNodeLine();

      // 矢印ターゲットを追加する
      this._allavoMapNodeArrowTarget = Instantiate(this._arrowTargetPrefab);
      this._allavoMapNodeArrowTarget.transform.SetParent(this._allavoMapNodes.transform, false);
      // The arrow marker starts hidden and is added after Draw as a child of the node container.
      this._allavoMapNodeArrowTarget.SetActive(false);

      // 親ノードの中央にスクロールさせる
      Vector2 pos = this._allavoMapNodeObject.transform.position;
      // Sets the content's world position to the negation of the root node's world position read
      // before the move. The Vector2 conversion drops z, and the local z is then zeroed.
      this._allavoMapScrollViewContent.transform.position = pos * -1;
      var tempPos = this._allavoMapScrollViewContent.transform.localPosition;
      tempPos.z = 0;
      this._allavoMapScrollViewContent.transform.localPosition = tempPos;
    }

    public void RefreshNodeLine() {
      // ラインオブジェクトを初期化
      if (_lineGroup) {
        // Old lines are removed on every call; this needs _allavoMapNodes and _rootNode from
        // CreateAllavoMapCharaNode.
        Destroy(this._lineGroup.gameObject);
        this._lineGroup = null;
      }

      this._lineGroup = new GameObject("LineGroup");
      this._lineGroup.transform.SetParent(this._allavoMapNodes.transform, false);
      // As the container's first child, the lines are drawn before the nodes and so appear under
      // them.
      this._lineGroup.transform.SetAsFirstSibling();
      this._lineGroup.transform.localPosition = Vector3.zero;
      this._lineGroup.transform.localRotation = Quaternion.identity;
      this._lineGroup.transform.localScale = Vector3.one;

      // ライン表示
      this._rootNode.DrawNodeLine(this._lineGroup);
    }

    public Vector3 GetScrollViewContentLocalPosition() {
      return this._allavoMapScrollViewContent.transform.localPosition;
    }

    public void SetScrollViewContentLocalPosition(Vector3 pos) {
      this._allavoMapScrollViewContent.transform.localPosition = pos;
    }

    public void SetScrollViewContentLocalScale(Vector3 scale) {
      this._allavoMapScrollViewContent.transform.localScale = scale;
    }

    public void SetScrollEnable(bool v) {
      this._scrollRect.horizontal = v;
      this._scrollRect.vertical = v;
    }

    /// <summary>
    /// ノードの状態更新
    /// </summary>
    public void RefreshNode() {
      // Node state is refreshed first, then the lines are rebuilt from scratch.
      AllavoMapNodeBaseView.RefreshAll(this._rootNode);

      this.RefreshNodeLine();
    }

    /// <summary>
    /// 詳細ビューを閉じる
    /// </summary>
    public void CloseDetailView() {
      this._allavoMapNodeArrowTarget.SetActive(false);
      this._allavoMapCharaDetailView.gameObject.SetActive(false);
      this._selectAllavoMapNodeDepth = -1;
      this._selectAllavoMapNodeHeight = -1;
    }

    /// <summary>
    /// ノードをクリック
    /// </summary>
    public override void OnClickNode(int depth, int height) {
      Amazing.Singleton<AudioManager>.Instance.PlaySE(1);
      // 閉じる処理
      if (this._selectAllavoMapNodeDepth == depth && this._selectAllavoMapNodeHeight == height) {
        this._allavoMapNodeArrowTarget.SetActive(false);
        this._allavoMapCharaDetailView.gameObject.SetActive(false);
        this._selectAllavoMapNodeDepth = -1;
        this._selectAllavoMapNodeHeight = -1;
      } else {
        // ノードを検索
        var node = this._rootNode.FindNode(depth, height);
        // 矢印ターゲットをノードの位置に移動する
        if (node != null) {
          this._allavoMapNodeArrowTarget.SetActive(true);
          var pos2 = node.GetPos();
          this._allavoMapNodeArrowTarget.transform.localPosition = pos2;
        }

        // データ設定
        this._allavoMapCharaDetailView.gameObject.SetActive(true);

        var master = Amazing.Singleton<MasterDataManager>.Instance.MasterAllavoMapChara;
        // Detail data comes from the master record at the clicked position, not from the node
        // view.
        MasterAllavoMapCharaRecord record = master.Find(this._charaId, this._targetCharaId, depth, height);

        this._allavoMapCharaDetailView.UpdateInfo(this._allavoMapScene, record);

        this._selectAllavoMapNodeDepth = depth;
        this._selectAllavoMapNodeHeight = height;
      }
    }

    public void OnClickButtonAllavoMapDetailClose() {
      // Plays sound effect 2, where a node click plays sound effect 1.
      Amazing.Singleton<AudioManager>.Instance.PlaySE(2);
      CloseDetailView();
    }

    public AllavoMapScene GetAllavoMapScene() {
      return this._allavoMapScene;
    }
  }
}
