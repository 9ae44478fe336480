/*
 * Shows one row in a partner selection list, either a character or, for id 0, a "set to none"
 * choice. The row can be picked or not depending on the kizuna between that character and a
 * target. SetCharaData fills in the name and requests the icon. Display hides the row when it is
 * the target itself, loads the target's icon, refreshes the kizuna view and compares the stored
 * kizuna with the game's partner threshold. OnCharaSelect passes the id on to the owning list
 * window only if the last Display marked the row selectable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Core;
using Allavo.Domain.Chara;
using Amazing;
using Amazing.Audio;

namespace Allavo.View.ClubMember
{
	/// <summary>
	/// パートナー選択アイテムのクラス
	/// </summary>
	public class PartnerSelectItem : MonoBehaviour
	{
		[SerializeField]
		private Image _charaImage;

		[SerializeField]
		private Text _charaNameText;

		[SerializeField]
		private PartnerStatusAllavoView _allavoView;

		[SerializeField]
		private PartnerSelectWindow _charaListView;

		[SerializeField]
		private Image _charaIconImage;

		[SerializeField]
		private Text _needAllavoText;

		private int _charaId;
		public int CharaId { get { return _charaId; } }

		/// <summary>
		/// パートナーリストアイテムの初期化
		/// </summary>
		public void Init()
		{
			// The image starts transparent; SetCharaIconImage makes it opaque once a sprite is
			// delivered.
			_charaImage.color = Color.clear;
			this.gameObject.SetActive(false);
		}

		/// <summary>
		///キャラ情報設定
		/// </summary>
		public void SetCharaData(int charaId)
		{
			_charaId = charaId;

			// Id 0 is the "set to none" entry: it gets a fixed label and no kizuna view or target
			// icon.
			if (_charaId == 0)
			{
				_charaNameText.text = "未設定にする";
				_allavoView.gameObject.SetActive(false);
				_charaIconImage.gameObject.SetActive(false);
			}
			else
			{
				MasterCharaRecord record = MasterDataManager.Instance.MasterChara.Find(_charaId);
				_charaNameText.text = record.Name;

				// The loader hands the sprite to SetCharaIconImage, which also sets the image's
				// colour to white.
				GameAssetManager.Instance.LoadCharaIconImage(charaId, SetCharaIconImage);
			}
		}

		/// <summary>
		/// キャラアイコン設定
		/// </summary>
		public void SetCharaIconImage(Sprite iconImage)
		{
			_charaImage.color = Color.white;
			_charaImage.sprite = iconImage;
		}

		public void SetTargetIconImage(Sprite iconImage)
		{
			_charaIconImage.color = Color.white;
			_charaIconImage.sprite = iconImage;
		}


		/// <summary>
		/// 表示に対する処理
		/// </summary>
		public void Display( int targetId, bool isActive )
		{
			// The target's own row is hidden, so a character is never offered as its own partner.
			if( targetId == _charaId )
			{
				this.gameObject.SetActive(false);
				return;
			}

			GameAssetManager.Instance.LoadCharaIconImage(targetId, this.SetTargetIconImage);

			// With isActive false, visibility and the kizuna view stay as they are, but
			// selectability below is still recomputed.
			if ( isActive )
			{
				if ( !this.gameObject.activeSelf )
				{
					this.gameObject.SetActive( true );
				}

				// このキャラのTargetとの現在のキズナ表示
				_allavoView.UpdateView( targetId, this._charaId, 0, true );
			}

			int currentAllavoValue = GlobalData.Instance.CharaAllavoList.GetAllavo( targetId, _charaId );
			int MAX_PARTNER_ALLAVO = GlobalData.Instance.GameDefine.PartnerCharaAllavo;

			if (_charaId == 0)
			{
				_canSelect = true;
			}
			else
			{
				// For example, a threshold of 100 and current kizuna of 70 make the row
				// unselectable, with text asking for 30 more; 100 or more makes it selectable.
				_canSelect = currentAllavoValue >= MAX_PARTNER_ALLAVO ? true : false;
			}

			if (_canSelect)
			{
				if (_needAllavoText.gameObject.activeSelf == true)
				{
					_needAllavoText.gameObject.SetActive(false);
				}
			}
			else
			{
				if (_needAllavoText.gameObject.activeSelf == false)
				{
					_needAllavoText.gameObject.SetActive(true);
				}

				int needAllavoValue = MAX_PARTNER_ALLAVO - currentAllavoValue;
				_needAllavoText.text = string.Format("あとキズナ値{0}で\n選択できます", needAllavoValue);

				// A locked row's portrait animation is stopped when an Animator is present on the
				// image.
				Animator anim = _charaImage.GetComponent<Animator>();
				if (anim)
				{
					anim.Stop();
				}
			}
		}

		public void OnCharaSelect()
		{
			// Clicks on a locked row are ignored with no sound. Because _canSelect starts false, a
			// click before any Display also does nothing.
			if (!_canSelect)
				return;
			
			AudioManager.Instance.PlaySE( (int)AudioInfo.SE.OK );
			
			_charaListView.OnCharaSelect( _charaId );
		}

		/// <summary>
		/// Written only by Display; the id 0 row is always selectable.
		/// </summary>
		private bool _canSelect;
	}
}
