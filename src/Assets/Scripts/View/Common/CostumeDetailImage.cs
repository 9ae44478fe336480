/*
 * Shows a costume picture for the costume detail screen along with an equipped marker. UpdateView
 * turns the marker on only when the user holds the costume and its character currently wears it.
 * UpdateImage swaps the sprite and makes the image transparent when given null.
 */
using Allavo.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
	/// <summary>
	/// コスチューム詳細画面用画像
	/// </summary>
	public class CostumeDetailImage : ViewMonoBehaviour
	{
		/// <summary>
		/// コスチュームの画像
		/// </summary>
		[SerializeField]
		private Image _costumeImage;

		/// <summary>
		/// 状態用取得
		/// </summary>
		[SerializeField]
		private GameObject _costumeStateObject;

		/// <summary>
		/// オブジェクトに反映
		/// </summary>
		public void UpdateView(int objectType, int objectId, int objectNum, bool isUserHold)
		{
			if(isUserHold) {
				Domain.Chara.Costume costume = GlobalData.Instance.CostumeList.GetCostume(objectId);
				Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(costume.CharaId);
				// A character not found in the user's list counts as not wearing the costume.
				bool isCostumeEquit = chara == null ? false : (chara.CostumeId == objectId);
				_costumeStateObject.SetActive(isCostumeEquit);
			} else {
				_costumeStateObject.SetActive(false);
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void UpdateImage(Sprite sprite)
		{
			// A null sprite hides the image through a clear color. Any other sprite is shown
			// untinted.
			if (sprite == null) {
				_costumeImage.color = Color.clear;
			} else {
				_costumeImage.color = Color.white;
			}
			_costumeImage.sprite = sprite;
		}

		/// <summary>
		/// 状態用取得情報の表示を設定
		/// </summary>
		public void SetStateActive(bool active)
		{
			_costumeStateObject.SetActive(active);
		}
	}
}
