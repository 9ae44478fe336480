/*
 * Loads a character's icon, waits each frame until the loader's callback has supplied a non-null
 * sprite, then shows it and writes the join message with the name from the character master data.
 */
using System.Collections;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.View.Common;
using Amazing;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Clubroom
{
	/// <summary>
	/// 新しい部員の加入を知らせる情報バー (キャラアイコン付き)
	/// </summary>
	public class BandMemberJoinInfoBar : BandInfoBar
	{
		[SerializeField]
		Image _charaImage;

		public IEnumerator Setup(int charaId)
		{
			Sprite sprite = null;
			GameAssetManager.Instance.LoadCharaIconImage(charaId, asset => sprite = asset);
			while (sprite == null)
			{
				yield return null;
			}
			_charaImage.sprite = sprite;
			SetInfoText(string.Format("{0}が入部しました！", Singleton<MasterDataManager>.Instance.MasterChara.Find(charaId).Name));
		}
	}
}
