using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;

namespace Allavo.View.Practice.LittlePresent
{
	/// <summary>
	/// 部室に入れる部員の一覧の1行.
	/// </summary>
	public class PracticeChangeMemberListLayoutView : MonoBehaviour
	{
		[SerializeField] private Image _charaIconImage;
		[SerializeField] private Text _charaNameText;
		/// <summary>部室に入っている印.</summary>
		[SerializeField] private GameObject _activeMark;
		[SerializeField] private PracticeChangeMemberListView _listView;

		private int _charaId;
		private bool _isActive;

		public void SetCharaData(int charaId, bool isActive)
		{
			_charaId = charaId;
			_isActive = isActive;

			MasterCharaRecord record = Singleton<MasterDataManager>.Instance.MasterChara.Find(charaId);
			_charaNameText.text = record.Name;
			// The icon stays invisible until the asynchronous load delivers a sprite.
			_charaIconImage.color = Color.clear;
			SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(charaId, (Sprite sprite) =>
			{
				_charaIconImage.color = Color.white;
				_charaIconImage.sprite = sprite;
			});
		}

		public void Display()
		{
			gameObject.SetActive(true);
			// The mark reflects the state given to SetCharaData or the last selection.
			_activeMark.SetActive(_isActive);
		}

		/// <summary>部室への出し入れ. 一覧が断ったら元のまま.</summary>
		public void OnCharaSelect()
		{
			Singleton<AudioManager>.Instance.PlaySE(SeId.KetteiOk);
			// Requests the toggled state. The mark follows the value the list returns, not the
			// requested one.
			_isActive = _listView.OnCharaSelect(_charaId, !_isActive);
			_activeMark.SetActive(_isActive);
		}
	}
}
