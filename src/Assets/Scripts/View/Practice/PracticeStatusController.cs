/*
 * Manages three practice status views and queues costume technique pop-ups. LoadCharaBustUp
 * creates the views on first use, so it must run before ShowView or HideView, which index
 * _statusViewList directly. ShowView fills one view per character id and collects the ids found in
 * WazaOpenCharaIds into _wazaEntryList. EntryWazaLvUp passes those ids to a lazily created pop-up
 * control, which is shown once its loading ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Practice;
using Allavo.View.Gadget;
using Amazing;
using Amazing.Unity;
using Amazing.Audio;

namespace Allavo.View.Practice
{
	/// <summary>
	/// 練習ステータスコントローラー.
	/// </summary>
	public class PracticeStatusController : ViewMonoBehaviour {
		
		/// <summary>表示数.</summary>
		private const int VIEW_LIST_NUM = 3;
		
		/// <summary>表示リストのprefab.</summary>
		[SerializeField]
		GameObject _statusViewListPrefab;
		
		/// <summary>コスチューム技習得招待コントロールprefab.</summary>
		[SerializeField]
		GameObject _costumeWazaUseLvPopUpControlPrefab;
		
		/// <summary>コスチューム技習得招待コントロールの親.</summary>
		[SerializeField]
		Transform _costumeWazaUseLvPopUpControlParent;

		/// <summary>表示リスト.</summary>
		PracticeStatusView[] _statusViewList;

		/// <summary>コスチューム技習得招待コントロール.</summary>
		private CostumeWazaUseLvPopUpControl _costumeWazaUseLvPopUpControl;
		
		/// <summary>コスチューム技習得予約リスト.</summary>
		private List<int> _wazaEntryList = new List<int>();

		/// <summary>キャラのバストアップ描画.</summary>
		public IEnumerator LoadCharaBustUp(int index, int charaId, Action action)
		{
			// Ensures the views exist, clears the slot's image, then waits frame by frame for the
			// load callback before invoking action. index must be below VIEW_LIST_NUM.
			yield return this.InstantiateStatusViewList();
			bool loadEnd = false;
			this._statusViewList[index].SetCharaBustUpImage(null);
			Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(charaId);
			MasterCostumeRecord masterCostume = MasterDataManager.Instance.MasterCostume.Find(chara.Costume.CostumeId);
			GameAssetManager.Instance.LoadCharaCostumeImage(charaId, masterCostume.month, masterCostume.no, (Sprite sprite) => {
				this._statusViewList[index].SetCharaBustUpImage(sprite);
				loadEnd = true;
			});
			while (!loadEnd) {
				yield return null;
			}
			action.Invoke();
		}
		
		/// <summary>表示リスト事前生成.</summary>
		private IEnumerator InstantiateStatusViewList()
		{
			// The views are created once, one per frame. A sizeDelta of zero makes each instance
			// span exactly its anchors inside this transform.
			if (this._statusViewList == null) {
				this._statusViewList = new PracticeStatusView[VIEW_LIST_NUM];
				for (int i = 0; i < VIEW_LIST_NUM; i++) {
					GameObject obj = Instantiate(this._statusViewListPrefab);
					obj.transform.SetParent(this.transform);
					RectTransform rectTransform = obj.GetComponent<RectTransform>();
					rectTransform.localScale = Vector3.one;
					rectTransform.sizeDelta = Vector2.zero;

					PracticeStatusView statusView = obj.GetComponent<PracticeStatusView>();
					this._statusViewList[i] = statusView;
					yield return null;
				}
			}
		}

		/// <summary>表示.</summary>
		public void ShowView(List<int> charaIdList, PracticeExecute practiceExecute = null)
		{
			/// キャラステータス
			this._wazaEntryList.Clear();
			// charaIdList may hold at most VIEW_LIST_NUM ids, one per view slot. Slots beyond its
			// count keep their previous state.
			int charaNum = charaIdList.Count;
			for (int i = 0; i < charaNum; i++) {
				this._statusViewList[i].gameObject.SetActive(true);
				this._statusViewList[i].ShowView(charaIdList[i], practiceExecute);
				
				// コスチューム技習得予約
				if (practiceExecute != null) {
					// Without a practice result nothing is queued. An id that appears twice in
					// WazaOpenCharaIds is added twice.
					for (int j = 0; j < practiceExecute.WazaOpenCharaIds.Length; j++) {
						if (practiceExecute.WazaOpenCharaIds[j] == charaIdList[i]) {
							this._wazaEntryList.Add(charaIdList[i]);
						}
					}
				}
			}

			int wazaEntryNum = this._wazaEntryList.Count;
			if (wazaEntryNum > 0) {
				// The pop-up work runs as a coroutine because creating the control yields a frame.
				this.StartCoroutine(this.EntryWazaLvUp(wazaEntryNum));
			}
		}
		
		/// <summary>コスチューム技習得招待の予約.</summary>
		private IEnumerator EntryWazaLvUp(int wazaEntryNum)
		{
			if (this._costumeWazaUseLvPopUpControl == null) {
				GameObject obj = Instantiate(this._costumeWazaUseLvPopUpControlPrefab);
				obj.transform.SetParent(this._costumeWazaUseLvPopUpControlParent);
				RectTransform rectTransform = obj.GetComponent<RectTransform>();
				rectTransform.localScale = Vector3.one;
				rectTransform.localPosition = Vector2.zero;
				rectTransform.sizeDelta = Vector2.zero;
				this._costumeWazaUseLvPopUpControl = obj.GetComponent<CostumeWazaUseLvPopUpControl>();
				yield return null;
			}
			
			// Every queued id is entered. The pop-up is started only if the control reports an
			// entry, and the display coroutine polls IsLoadEnd each frame before showing it.
			for (int i = 0; i < wazaEntryNum; i++) {
				this._costumeWazaUseLvPopUpControl.Entry(this._wazaEntryList[i]);
			}
			if (this._costumeWazaUseLvPopUpControl.IsEntry) {
				this.StartCoroutine(this.ShowCostumeWazaUseLvPopUp());
			}
		}
		
		/// <summary>コスチューム技習得招待の表示.</summary>
		private IEnumerator ShowCostumeWazaUseLvPopUp()
		{
			while (!this._costumeWazaUseLvPopUpControl.IsLoadEnd) {
				yield return null;
			}
			this._costumeWazaUseLvPopUpControl.ShowPopUp();
		}

		/// <summary>表示を隠す.</summary>
		public void HideView()
		{
			// Hides and deactivates all three views, not only those filled by the last ShowView.
			int viewNum = this._statusViewList.Length;
			for (int i = 0; i < viewNum; i++) {
				this._statusViewList[i].HideView();
				this._statusViewList[i].gameObject.SetActive(false);
			}
		}
	}

}
