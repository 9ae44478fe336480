/*
 * Runs a scrolling grid of costume cells through ScrollManager and passes the chosen costume on to
 * the map scene. SetAllavoMapScene must run before SetCostumes, because it sets up the scroll
 * manager with the callbacks that create and refill cells. SetCostumes clears and refills the
 * grid, then pads it with empty cells. A click on a cell goes from the cell to OnSelectCostume and
 * on to the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Amazing.Unity;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using Allavo.Domain.Tutorial;
using Allavo.Scene;


namespace Allavo.View.AllavoMap
{
    public class AllavoMapCostumeListView : ViewMonoBehaviour
    {	
		/// <summary>vスクロール管理</summary>
    	[SerializeField]
		ScrollManager _contentScrollManager;

		/// <summary>衣装リスト項目prefab</summary>
		[SerializeField]
		RectTransform _costumeListItemPrefab;
		
		/// <summary>v絆マップシーン</summary>
		AllavoMapScene _allavoMapScene;

		/// <summary>v目標とするキャラID</summary>
		int _targetCharaId = -1;

		/// <summary>衣装リストアイテムリスト</summary>
		List<AllavoMapCostumeListItemView> _costumeListItemList = new List<AllavoMapCostumeListItemView>();

		

		public void Clear()
		{
			// ClearObject is called only when the scroll manager has been initialized.
			if (_contentScrollManager.IsInitialize)
			{
                _contentScrollManager.ClearObject();
			}
		}

        /// <summary>
		/// 絆マップシーンの参照を設定する
		/// </summary>
		/// <param name="allavoMapScene">絆マップシーン</param>
		public void SetAllavoMapScene(AllavoMapScene allavoMapScene)
		{
			_allavoMapScene = allavoMapScene;
			
			// スクロール管理の初期化処理
			if (!_contentScrollManager.IsInitialize)
			{
				// The create callback links each new cell to this view. It also records the cell
				// for lookup, but only during the tutorial.
				_contentScrollManager.Initialize(
					14,
					2,
					obj =>
					{
						var itemView = obj.GetComponent<AllavoMapCostumeListItemView>();
						itemView.Initialize(this);
						UserTutorial userTutorial = GlobalData.Instance.UserTutorial;
						if (userTutorial != null && userTutorial.IsAllavoMapSceneTutorial())
						{
							_costumeListItemList.Add(itemView);
						}
					},
					_costumeListItemPrefab);

				_contentScrollManager.SetMaxRows(2);
				_contentScrollManager.SetUpdateCallback((obj, objParam) =>
				{
					var itemView = obj.GetComponent<AllavoMapCostumeListItemView>();
					// Object params are the added costume ids, or -1 for filler cells.
					var costumeId = (int)objParam;

					itemView.SetCostumeId(costumeId, _targetCharaId);
				});
			}
		}

		
		
		/// <summary>衣装を表示する。多い分はスクロール可能な領域に表示する
		/// <summary>
		/// <param name="costumeIds">衣装IDのリスト</param>
		/// <param name="targetCharaId">目標とするキャラID（-1の場合は絆を表示しない）</param>
		/// <param name="scrollPosInit">スクロールバーの初期位置(上)に戻すか</param>
		public void SetCostumes(int[] costumeIds, int targetCharaId, bool scrollPosInit)
		{
			_contentScrollManager.ClearObject();
			_targetCharaId = targetCharaId;
			
			foreach (var costumeId in costumeIds)
			{
				// 追加済の場合は追加しない
				if (_contentScrollManager.GetObjectIndex(costumeId) != -1)
				{
					continue;
				}

				_contentScrollManager.AddObject(costumeId, true);
			}

			if (scrollPosInit)
			{
				// スクロールバーの位置を上にする
				_contentScrollManager.SetScrollPos(0.0f);
			}
			
			// 最大行数の3倍に満たない分は空の項目で埋める
			int count = _contentScrollManager.ObjectNum;
			if (count > 0)
			{
				// Padding fills up to three times the row count. With 2 rows the target is 6, so 4
				// costumes get 2 empty cells. Six or more costumes, or an empty list, get none.
				for (int i = _contentScrollManager.MaxRows * 3, num = count; num < i; ++num)
				{
					_contentScrollManager.AddObject(-1, true);
				}
			}

			// Scrolling starts only after every cell, real and filler, has been added.
			_contentScrollManager.StartScroll();
		}


		/// <summary>
		/// 衣装が選択された時の処理
		/// </summary>
		/// <param name="costumeId">衣装ID(MasterCostume)</param>
		public void OnSelectCostume(int costumeId)
		{
			_allavoMapScene.OnSelectCostume(costumeId);
		}
		
		
		
		/// <summary>h衣装選択リスト項目の取得
		/// <summary>
		public AllavoMapCostumeListItemView GetCostumeListItemView(int costumeId)
		{
			// Linear search by current costume id. It returns null when no recorded cell matches,
			// including when no tutorial was active at creation.
			for(int i=0; i<_costumeListItemList.Count; i++)
			{
				if(_costumeListItemList[i].CostumeId == costumeId)
				{
					return _costumeListItemList[i];
				}
			}

			return null;
		}
    }
}
