/*
 * Queues costume skill unlock pop-ups for several characters and shows them one at a time through
 * a single CostumeWazaUseLvPopUp. Each Entry counts a request and starts a coroutine that gathers
 * the master, character and skill data and the costume image, then appends a CharaData. The loads
 * run concurrently, so the list follows load-completion order. Callers can poll IsLoadEnd before
 * ShowPopUp; each close runs HidePopUp, which advances _updateCnt and, if more entries remain,
 * waits for the close animation before showing the next.
 */
using Allavo.Core;
using Allavo.Domain.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.View.Gadget
{
	public class CostumeWazaUseLvPopUpControl : ViewMonoBehaviour
	{
		public bool IsEntry { get { return this._entryCnt > 0; } }

		/// <summary>
		/// True once every entered load has appended its data.
		/// </summary>
		public bool IsLoadEnd { get { return isInitialized && this._entryCnt == this._charaDataList.Count; } }

		/// <summary>
		/// True once every entry has been shown and closed.
		/// </summary>
		public bool IsAllShowEnd { get { return isInitialized && this._updateCnt == this._entryCnt; } }

		[SerializeField]
		private CostumeWazaUseLvPopUp _popUp;

		private bool isInitialized;
		private List<CharaData> _charaDataList;

		private int _entryCnt;
		private int _updateCnt;

		public void Entry( int charaId)
		{
			// The first Entry sets up the state and initializes the pop-up; this class never
			// resets the counters afterwards.
			if (!isInitialized)
			{
				this._charaDataList = new List<CharaData>();
				this._entryCnt = 0;
				this._updateCnt = 0;

				this._popUp.Initialize();
				
				isInitialized = true;
			}

			_entryCnt++;
			StartCoroutine(LoadData(charaId));
		}

		private IEnumerator LoadData(int charaId)
		{
			Sprite imageSprite = null;
			var masterChara = Amazing.Singleton<MasterDataManager>.Instance.MasterChara.Find(charaId);
			var chara = GlobalData.Instance.CharaList.GetChara(charaId);

			var masterWaza = Amazing.Singleton<MasterDataManager>.Instance.MasterWaza.Find(chara.Costume.WazaId);
			var wazaDescription = TextReplacer.WazaDescriotionRemovalTag(masterWaza.Description, chara.Costume.WazaPercent);

			GameAssetManager.Instance.LoadCharaCostumeImage(chara.Costume.CharaId, chara.Costume.Month, chara.Costume.No, (Sprite sprite) => { imageSprite = sprite; });
			// Polls each frame until the image callback provides a sprite.
			while (imageSprite == null)
			{ 
				yield return null;
			}

			var data = new CharaData();
			data.charaId = charaId;
			data.charaImage = imageSprite;
			data.charaName = masterChara.Name;
			data.costumeName = chara.Costume.Name;
			data.skillName = chara.Costume.WazaName;
			data.skillInfo = wazaDescription;

			this._charaDataList.Add(data);
		}

		public void ShowPopUp()
		{
			// Nothing to show while the entry at _updateCnt has not finished loading, or once all
			// entries have been shown.
			if (this._updateCnt >= this._charaDataList.Count)
			{
				return;
			}

			var data = this._charaDataList[this._updateCnt];
			this._popUp.SetCharaImage(data.charaImage);
			this._popUp.SetTitleText(data.costumeName);
			this._popUp.SetWindowText(data.skillName, data.skillInfo);
			this._popUp.SetCloseOnClickCallback(() => this.HidePopUp());
			this._popUp.UpdatePopUp(true);
		}
		
		public void HidePopUp()
		{
			this._updateCnt++;

			// isEnd becomes the pop-up's isOverlayHide, so only the last close deactivates it;
			// between entries it stays active at zero scale.
			var isEnd = this._updateCnt < this._charaDataList.Count ? false : true;

			this._popUp.UpdatePopUp(false, isEnd);
			if ( ! isEnd)
			{ 
				StartCoroutine(this.WaitShowPopUp());
			}
		}

		private IEnumerator WaitShowPopUp()
		{
			while(this._popUp.IsUpdate)
			{ 
				yield return null;
			}

			// Waits one more frame after the close animation finishes before opening the next
			// entry.
			yield return null;

			this.ShowPopUp();
		}

		private class CharaData
		{
			public int charaId;
			public Sprite charaImage;
			public string charaName;
			public string costumeName;
			public string skillName;
			public string skillInfo;
		}
	}
}
