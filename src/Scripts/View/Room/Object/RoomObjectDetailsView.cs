using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Amazing;
using Allavo.Data.Master;
using Allavo.Domain.CG;
using Allavo.Domain.Core;
using AssetBundles;

namespace Allavo.View.Room.Object
{
	public class RoomObjectDetailsView : MonoBehaviour
	{
		/// <summary>
		/// 名前.
		/// </summary>
		[SerializeField] private Text _itemNameText;

		/// <summary>
		/// 性能.
		/// </summary>
		[SerializeField] private Text _itemDescriptionText;

		/// <summary>
		/// 個数.
		/// </summary>
		[SerializeField] private Text _itemNumText;

		/// <summary>
		/// 使用個数.
		/// </summary>
		[SerializeField] private Text _itemUseNumText;

		/// <summary>
		/// 所持数.
		/// </summary>
		[SerializeField] private Text _itemHaveNumText;

		/// <summary>
		/// CG.
		/// </summary>
		[SerializeField] private GameObject _cgGroupObj;

		/// <summary>
		/// CG 押す.
		/// </summary>
		[SerializeField] private Button _cgDisplayButton;

		/// <summary>
		/// CG.
		/// </summary>
		[SerializeField] private Image _cgImage;

		/// <summary>
		/// Owner whose StartCoroutine runs the CG loads, so a load keeps running after Hide
		/// deactivates this view.
		/// </summary>
		private MonoBehaviour _belong;

		/// <summary>
		/// Gets a value indicating whether this instance is display.
		/// </summary>
		/// <value><c>true</c> if this instance is display; otherwise, <c>false</c>.</value>
		public bool IsDisplay { get { return gameObject.activeSelf; } }

		/// <summary>
		/// Id of the last CG requested. It starts at 0, below the CG threshold, so the first CG
		/// item always loads.
		/// </summary>
		private int _displayCgId;

		/// <summary>
		/// Display the specified data and belong.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="belong">Belong.</param>
		public void Display(RoomItemListLayoutView.ItemData data, MonoBehaviour belong)
		{
			_belong = belong;
			var master = MasterDataManager.Instance.MasterRoomItem.Find(data.itemId);
			_itemNameText.text = data.itemName;
			_itemDescriptionText.text = data.description;
			_itemNumText.text = data.itemNum + "個";
			_itemUseNumText.text = data.itemUseNum + "個";
			_itemHaveNumText.text = data.itemHaveNum + "個";

			// Type ids of 1000000 and above are treated as CG items and passed to CGId as is.
			if (master.RoomItemTypeId >= 1000000) {
				// The same CG is not reloaded on repeat calls. The id is recorded before the load
				// finishes, so the button appears only once the sprite arrives, or at once on a
				// repeat.
				if (_displayCgId != master.RoomItemTypeId) {
					_displayCgId = master.RoomItemTypeId;
					_belong.StartCoroutine (LoadCgAssetAsync<Sprite> (master.RoomItemTypeId, (Sprite asset) => {
						_cgImage.sprite = asset;
						if(!_cgDisplayButton.gameObject.activeSelf){
							_cgDisplayButton.gameObject.SetActive(true);
						}
					}));
				} else {
					if(!_cgDisplayButton.gameObject.activeSelf){
						_cgDisplayButton.gameObject.SetActive(true);
					}
				}
			} else {
				// Non-CG items hide the CG button, but the last sprite and _displayCgId are kept.
				if(_cgDisplayButton.gameObject.activeSelf){
					_cgDisplayButton.gameObject.SetActive(false);
				}
			}

			if (!gameObject.activeSelf) {
				gameObject.SetActive (true);
			}
		}
		/// <summary>
		/// Hide this instance.
		/// </summary>
		public void Hide ()
		{
			if (gameObject.activeSelf) {
				gameObject.SetActive (false);
			}
			if(_cgDisplayButton.gameObject.activeSelf){
				_cgDisplayButton.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// CG表示.
		/// </summary>
		public void DisplayCg ()
		{
			if (!_cgGroupObj.gameObject.activeSelf) {
				_cgGroupObj.gameObject.SetActive (true);
			}
		}
		/// <summary>
		/// CG非表示.
		/// </summary>
		public void HideCg ()
		{
			if (_cgGroupObj.gameObject.activeSelf) {
				_cgGroupObj.gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// CG表示ボタン押す.
		/// </summary>
		public void OnButtonCgDisplay()
		{
			if (!_cgImage.gameObject.activeSelf) {
				_cgImage.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Loads the CG asset async.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="callback">Callback.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		private IEnumerator LoadCgAssetAsync<T>(int id, Action<T> callback)
			where T : UnityEngine.Object
		{
			var cgId = new CGId(id);
			// D2 pads each part to at least two digits; for example CharaId 3, Month 12, No 1,
			// Diff 0 gives "cg_03_12_01_00".
			string cgFileName =
				String.Format("cg_{0:D2}_{1:D2}_{2:D2}_{3:D2}", cgId.CharaId, cgId.Month, cgId.No, cgId.Diff);
			string assetBundleName = String.Format("{0}.unity3d", cgFileName);
			string assetName = String.Format("{0}.png", cgFileName);

			var request = CgAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T));
			// With no request the callback never runs, so the button state set by earlier calls is
			// left unchanged.
			if (request == null)yield break;
			yield return _belong.StartCoroutine(request);
			if (request.IsError())
			{
				// On error, a fresh load with the same id and callback is handed to the alert as
				// its retry.
				var retryCallBack = LoadCgAssetAsync(id, callback);
				yield return _belong.StartCoroutine(request.ShowErrorAlert(retryCallBack));
			}
			else
			{
				callback(request.GetAsset<T>());
			}
		}

	}
}
