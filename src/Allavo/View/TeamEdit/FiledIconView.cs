/*
 * Field icon for leader selection: SetCharaId shows the master-data name, or empty text for an
 * unknown id. It hides the icon by clearing its sprite and making it transparent until
 * SetImageSprite supplies one and restores white.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Allavo.View.TeamEdit
{
	using Domain.Core;

	// フィールド上のキャラアイコン (リーダー選択用)
	public class FiledIconView : MonoBehaviour
	{
		[SerializeField] private Image _iconImage;
		[SerializeField] private Button _iconButton;
		[SerializeField] private Text _nameText;

		// アイコン画像は読み込み後に SetImageSprite で設定
		public void SetCharaId(int charaId)
		{
			var masterChara = MasterDataManager.Instance.MasterChara.Find(charaId);
			_nameText.text = (masterChara == null) ? string.Empty : masterChara.Name;
			_iconImage.sprite = null;
			_iconImage.color = Color.clear;
		}

		public void SetIconButtonEvent(UnityAction action)
		{
			_iconButton.onClick.RemoveAllListeners();
			_iconButton.onClick.AddListener(action);
		}

		public void SetImageSprite(Sprite sprite)
		{
			_iconImage.sprite = sprite;
			_iconImage.color = Color.white;
		}
	}
}
