/*
 * Draws one node of a character pair's map, backed by one master record whose space kind and
 * effect decide its icon. Initialize must come before Refresh. Refresh reads unlock and selectable
 * state from GlobalData to pick the node sprite and tint the node and icon. It then loads the icon
 * asynchronously and shows or hides the new badge.
 */
namespace Allavo.View.AllavoMap {

  using Allavo.Data.Master;
  using Allavo.Domain.Core;
  using Allavo.Domain.AllavoMap;

  using UnityEngine;
  using UnityEngine.UI;

  public class AllavoMapCharaNodeView : AllavoMapNodeBaseView {

    MasterAllavoMapCharaRecord _record;

    /// <summary>
    /// Refresh caches the selectable state here; the icon-load callback reads this field when it
    /// runs, so it applies the latest value rather than the value at request time.
    /// </summary>
    bool _isSelectableNode;

    //---------------

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(int id, int depth, int height, MasterAllavoMapCharaRecord record) {
      // The base Initialize stores id, depth and height first; every override below then depends
      // on the record.
      this.Initialize(id, depth, height);
      this._record = record;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void Refresh() {
      this._isSelectableNode = GlobalData.Instance.AllavoMapCharaList.IsSelectableNode(this._record);

      this._nodeImage.sprite = this.GetNodeSprite();
      this._nodeImage.SetNativeSize();
      // The node tint follows selectability, while the sprite chosen above follows unlock state.
      this._nodeImage.color = this.GetNodeColor(_isSelectableNode);

      var isUnlockNode = this.IsUnlockNode();
      var hasScenarioAndCG = AllavoMapUtil.HasScenarioWithCG(this.GetSpaceKind(), this.GetSpaceEffect());

      AllavoMapSpriteManager.Instance.LoadIcon(GetSpaceKind(), GetSpaceEffect(), isUnlockNode, hasScenarioAndCG, (Sprite sprite) => {
        this._iconImage.sprite = sprite;
        this._iconImage.color = this.GetNodeColor(_isSelectableNode);

        // The outline is added only after the icon sprite has arrived.
        AllavoMapSpriteManager.Instance.AddOutlineToSkill(GetSpaceKind(), GetSpaceEffect(), this._iconImage.gameObject);
      });

      // The new badge shows only for unlocked nodes that IsDisplayNewIcon accepts; SetActive is
      // called only when the visible state must change.
      if (isUnlockNode && this.IsDisplayNewIcon((AllavoMapSpaceKind)this._record.space_kind, this._record.space_effect)) {
        if (!this._newImage.gameObject.activeSelf) {
          this._newImage.gameObject.SetActive(true);
        }
      } else if (this._newImage.gameObject.activeSelf) {
        this._newImage.gameObject.SetActive(false);
      }
    }

    //---------------

    /// <summary>
    /// スペースの種別を取得
    /// </summary>
    public override AllavoMapSpaceKind GetSpaceKind() {
      return (AllavoMapSpaceKind)this._record.space_kind;
    }

    /// <summary>
    /// スペースの効果を取得
    /// </summary>
    public override string GetSpaceEffect() {
      return this._record.space_effect;
    }

    /// <summary>
    /// ノードのスプライトを取得
    /// </summary>
    public override Sprite GetNodeSprite() {
      Sprite sprite = null;
      if (GlobalData.Instance.AllavoMapCharaList.isUnlockNode(this._record)) {
        // 到達した場合
        sprite = AllavoMapSpriteManager.Instance.GetMainNodeOpen();
      } else {
        // 未到達の場合
        sprite = AllavoMapSpriteManager.Instance.GetMainNodeChara();
      }
      return sprite;
    }

    /// <summary>
    /// ノードを解放済みかどうか
    /// </summary>
    public override bool IsUnlockNode() {
      return GlobalData.Instance.AllavoMapCharaList.isUnlockNode(this._record);
    }

    /// <summary>
    /// ノードが選択可能かどうか
    /// </summary>
    public override bool IsSelectableNode() {
      // Queries GlobalData on each call instead of using the value cached by Refresh.
      return GlobalData.Instance.AllavoMapCharaList.IsSelectableNode(this._record);
    }
  }
}
