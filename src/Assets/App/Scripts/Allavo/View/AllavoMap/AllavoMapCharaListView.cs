/*
 * Drives the map scene's scrolling character list through a ScrollManager. Each entry's parameter
 * is a character id, and the update callback pushes that id and the current target id into a
 * reused AllavoMapCharaListItemView. SetAllavoMapScene must be called before SetCharas, because it
 * sets up the scroll manager and the scene that selections are forwarded to. Item views are kept
 * in _charaListItemList only while the user's map tutorial is running. The lookup and interactable
 * helpers search only that list.
 */
namespace Allavo.View.AllavoMap {

  using System.Collections.Generic;
  using Domain.Gadget;
  using Allavo.Domain.Core;
  using Allavo.Scene;
  using Allavo.Domain.Tutorial;
  using UnityEngine;

  /// <summary>
  /// キャラリスト
  /// </summary>
  public class AllavoMapCharaListView : ViewMonoBehaviour {

    [SerializeField]
    ScrollManager _contentScrollManager;
    [SerializeField]
    RectTransform _charaListItemPrefab;

    // AllavoMapScene
    AllavoMapScene _allavoMapScene;

    // ターゲットキャラクターId
    int _targetCharaId = -1;

    List<AllavoMapCharaListItemView> _charaListItemList = new List<AllavoMapCharaListItemView>();

    //---------------

    /// <summary>
    /// AllavoMapSceneの設定
    /// </summary>
    public void SetAllavoMapScene(AllavoMapScene allavoMapScene) {
      this._allavoMapScene = allavoMapScene;

      // The scroll manager is set up only once, so later calls only replace the scene reference.
      if (!this._contentScrollManager.IsInitialize) {
        this._contentScrollManager.Initialize(14, 2, (obj) => {
          var item = obj.GetComponent<AllavoMapCharaListItemView>();
          item.Initialize(this);

          UserTutorial userTutorial = GlobalData.Instance.UserTutorial;
          if (userTutorial != null) {
            if (userTutorial.IsAllavoMapSceneTutorial()) {
              // Only items created while the map tutorial runs are recorded; otherwise the list
              // stays empty and the helpers below find nothing.
              this._charaListItemList.Add(item);
            }
          }
        }, this._charaListItemPrefab);
        this._contentScrollManager.SetMaxRows(2);
        this._contentScrollManager.SetUpdateCallback((obj, objParam) => {
          var item = obj.GetComponent<AllavoMapCharaListItemView>();
          var charaId = (int)objParam;
          item.SetCharaId(charaId, this._targetCharaId);
        });
      }
    }

    public void SetCharas(int[] charaIds, int targetCharaId, bool scrollPosInit) {
      this._contentScrollManager.ClearObject();
      // The target is stored before items are added, because the update callback reads it for
      // every cell it fills.
      this._targetCharaId = targetCharaId;

      foreach (var charaId in charaIds) {
        // ターゲットは除外
        if (charaId == targetCharaId) {
          continue;
        }
        // 重複は追加しない
        if (this._contentScrollManager.GetObjectIndex(charaId) == -1) {
          this._contentScrollManager.AddObject(charaId, true);
        }
      }

      if (scrollPosInit) {
        this._contentScrollManager.SetScrollPos(0f);
      }

      // フィラーブランク追加
      var objNum = this._contentScrollManager.ObjectNum;
      if (objNum > 0) {
        // Pads the list with -1 fillers up to MaxRows*3 entries. With MaxRows 2, four characters
        // get two fillers to make six. An empty list gets none, and seven characters get none.
        var maxNum = this._contentScrollManager.MaxRows * 3;

        for (var fillerIdx = objNum; fillerIdx < maxNum; fillerIdx++) {
          this._contentScrollManager.AddObject(-1, true);
        }
      }

      this._contentScrollManager.StartScroll();
    }

    /// <summary>
    /// キャラ選択コールバック
    /// </summary>
    public void OnSelectChara(int charaId) {
      this._allavoMapScene.OnSelectChara(charaId);
    }

    public void SetInteractableCharaListItem(int charaId, bool v) {
      for (var i = 0; i < this._charaListItemList.Count; i++) {
        if (this._charaListItemList[i].GetCharaId() == charaId) {
          this._charaListItemList[i].SetInteractableCharaButton(v);
        }
      }
    }

    public AllavoMapCharaListItemView GetCharaListItemView(int charaId) {
      for (var i = 0; i < this._charaListItemList.Count; i++) {
        if (this._charaListItemList[i].GetCharaId() == charaId) {
          return this._charaListItemList[i];
        }
      }
      // Returns null when no recorded item holds the id, which is always the case for items
      // created outside the tutorial.
      return null;
    }

    public void SetInteractableCharaListItemAll(bool v) {
      for (var i = 0; i < this._charaListItemList.Count; i++) {
        this._charaListItemList[i].SetInteractableCharaButton(v);
      }
    }
  }
}
