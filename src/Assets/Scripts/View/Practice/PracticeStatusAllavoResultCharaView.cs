/*
 * Shows a character's name and costume image in a practice result list. The image stays
 * transparent until the asynchronous sprite load delivers it.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;

namespace Allavo.View.Practice
{
	/// <summary>
	/// 練習結果キズナ画面 キャラ情報表示コントロール
	/// </summary>
	public class PracticeStatusAllavoResultCharaView : MonoBehaviour {
		/// <summary>キャラ名Text</summary>
		[SerializeField]
		Text _charaNameText;
		
		/// <summary>キャラ差分画像</summary>
		[SerializeField]
		Image _charaImage;

		/// <summary>表示設定</summary>
		public void Display(int charaId)
		{
			Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(charaId);
			this._charaNameText.text = chara.Name;
			// A clear color hides any previous sprite while the load is pending. The callback sets
			// white so the sprite shows unaltered.
			this._charaImage.color = Color.clear;
			MasterCostumeRecord masterDataCostumeRecord = MasterDataManager.Instance.MasterCostume.Find(chara.Costume.CostumeId);
			GameAssetManager.Instance.LoadCharaCostumeImage(charaId, masterDataCostumeRecord.month, masterDataCostumeRecord.no, (Sprite sprite) => {
				this._charaImage.color = Color.white;
				this._charaImage.sprite = sprite;
			});
		}
	}
}
