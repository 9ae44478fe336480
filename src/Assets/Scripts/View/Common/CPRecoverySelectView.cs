/*
 * Fills one selectable CP-recovery row with either S stars (id 0) or a recovery item looked up in
 * master data, and wires its button to report that id. SetObject must run before LoadAsset,
 * because LoadAsset reads the stored _id to choose between the bundled S star sprite and an item
 * icon loaded asynchronously.
 */
using Allavo.Domain.Core;
using Allavo.Domain.Item;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
	/// <summary>
	/// CP回復選択ビュー
	/// </summary>
	public class CPRecoverySelectView : ViewMonoBehaviour
	{
		/// <summary>
		/// オブジェクト画像
		/// </summary>
		[SerializeField]
		private Image _objectImage;

		/// <summary>
		/// タイトルのテキスト
		/// </summary>
		[SerializeField]
		private Text _titleText;

		/// <summary>
		/// 数のテキスト
		/// </summary>
		[SerializeField]
		private Text _numText;

		/// <summary>
		/// 回復値のテキスト
		/// </summary>
		[SerializeField]
		private Text _recoveryText;

		/// <summary>
		/// SスターのSprite
		/// </summary>
		private Sprite _sstarSprite;

		/// <summary>
		/// Button
		/// </summary>
		private Button _button;

		/// <summary>
		/// Selected id: 0 means S stars and any other value is a recovery item id. It stays -1
		/// until SetObject runs.
		/// </summary>
		private int _id = -1;

		/// <summary>
		/// Buttonを押した時のコールバック
		/// </summary>
		private Action<int> _callback;

		/// <summary>
		/// SスターのSprite
		/// </summary>
		public Sprite SStarSprite
		{
			get
			{
				if(_sstarSprite == null) {
					_sstarSprite = Resources.Load<Sprite>("Textures/icon_sstar");
				}
				return _sstarSprite;
			}
		}

		/// <summary>
		/// Button
		/// </summary>
		public Button Button {
			get {
				if(_button == null) {
					_button = this.gameObject.GetComponent<Button>();
				}
				return _button;
			}
		}

		/// <summary>
		/// オブジェクトを設定する
		/// </summary>
		/// <param name="id"></param>
		/// <param name="callback"></param>
		public void SetObject(int id, Action<int> callback = null)
		{	
			User user = GlobalData.Instance.User;
			_id = id;
			if(_id == 0) {
				// Sスター
				int sstarNum = GlobalData.Instance.SStar.GetBalance();
				_titleText.text = "Sスター";
				// "{0:#,0}" groups thousands, so a balance of 12345 shows as "12,345 個".
				_numText.text = string.Format("{0:#,0} 個", sstarNum);
				_recoveryText.text = string.Format("{0}回復", user.MaxCP);
			} else {
				Allavo.Data.Master.MasterRecoveryItemRecord record = MasterDataManager.Instance.MasterRecoveryItem.Find(_id);
				RecoveryItem recoveryItem = GlobalData.Instance.RecoveryItemList.GetItem(_id);
				// The count stays 0 when the user holds none of the item and GetItem returns null.
				int recoveryItemNum = 0;
				if(recoveryItem != null) {
					recoveryItemNum = recoveryItem.ItemNum;
				}
				_titleText.text = string.Format("{0}", record.name);
				_numText.text = string.Format("{0:#,0} 個", recoveryItemNum);
				int recoveryValue = record.recovery;
				// Negative recovery values are codes relative to the user's MaxCP. -1 restores all
				// of it, and -2 restores half rounded down, so MaxCP 25 shows "12回復". Any other
				// value is shown as is.
				if(recoveryValue == -1) {
					recoveryValue = user.MaxCP;
				} else if(recoveryValue == -2) {
					recoveryValue = Mathf.FloorToInt(user.MaxCP * 0.5f);
				}
				_recoveryText.text = string.Format("{0}回復", recoveryValue);
			}

			// Buttonを押した時のコールバックの設定
			_callback = callback;
			// Listeners are cleared first so a reused row fires only the newest callback. The
			// lambda reads _id and _callback at click time, and with a null callback a click does
			// nothing.
			Button.onClick.RemoveAllListeners();
			Button.onClick.AddListener(()=> {
				if(_callback != null) {
					_callback(_id);
				}
			});
		}

		/// <summary>
		/// 画像をロードする
		/// </summary>
		public void LoadAsset(MonoBehaviour monoBehaviour)
		{
			// The image stays transparent until a sprite is assigned, so no earlier icon shows
			// while the item icon loads.
			_objectImage.color = Color.clear;
			if(_id == 0) {
				// Sスター
				_objectImage.sprite = SStarSprite;
				_objectImage.color = Color.white;
			} else {
				// The load runs as a coroutine on the MonoBehaviour the caller passes in, and the
				// image becomes visible only when its callback delivers the sprite.
				monoBehaviour.StartCoroutine(Allavo.Core.ItemAssetManager.Instance.LoadAsset(Allavo.Core.ItemAssetManager.ItemCategory.RecoveryItem, _id, Allavo.Core.ImageSize.Format.S, (Sprite sprite) => {
					_objectImage.sprite = sprite;
					_objectImage.color = Color.white;
				}));
			}
		}
	}
}
