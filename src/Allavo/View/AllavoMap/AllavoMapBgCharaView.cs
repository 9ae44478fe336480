/*
 * Stores which character and costume to show, then loads that costume sprite through the shared
 * asset manager and reveals the image once the load callback has run. SetCharaData must come
 * before the LoadAsset coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;
using Allavo.Core;

namespace Allavo.View.AllavoMap
{
	/// <summary>
	/// キズナマップの背景に立つキャラ
	/// </summary>
	public class AllavoMapBgCharaView : ViewMonoBehaviour
	{
		/// <summary>キャラ画像</summary>
		[SerializeField]
		Image _charaImage;

		int _charaId;
		int _month;
		int _no;

		/// <summary>表示するキャラと衣装（月・番号、0なら制服）を設定する</summary>
		public void SetCharaData(int charaId, int month, int no)
		{
			_charaId = charaId;
			_month = month;
			_no = no;
		}

		/// <summary>キャラ画像を読み込んで表示する</summary>
		public IEnumerator LoadAsset()
		{
			bool isLoaded = false;
			// The image stays hidden until the callback has set the new sprite, so an old or empty
			// sprite is not shown.
			_charaImage.enabled = false;
			SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaCostumeImageCheckGK(_charaId, _month, _no, (sprite) =>
			{
				_charaImage.sprite = sprite;
				isLoaded = true;
			});
			while (!isLoaded)
			{
				yield return null;
			}
			_charaImage.enabled = true;
		}
	}
}
