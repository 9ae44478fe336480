/*
 * Fills a character detail panel for one character ID using the global data: icon, name, four stat
 * values, costume and technique state, three skills, and the two buttons. Initialize is its one
 * method and rewrites every shown field on each call, so one panel can be reused for different
 * characters. Each skill is looked up in the global skill list by the character's own skill ID,
 * and the character's skill object is used when that lookup returns null. The close button always
 * gets the first callback. The next button appears only when a second callback is given and the
 * tutorial is finished.
 */
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Amazing.Unity;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Allavo.View.Chara
{
	/// <summary>
	/// キャラ詳細.
	/// </summary>
	public class CharaDetailView : ViewMonoBehaviour
	{
		//===================================================
		//!	private
		//===================================================
		/// <summary>
		/// キャラアイコン.
		/// </summary>
		[SerializeField]
		private Image	_charaIcon;

		/// <summary>
		/// キャラ名.
		/// </summary>
		[SerializeField]
		private Text	_charaNameText;
		
		/// <summary>
		/// キャラのシュート値.
		/// </summary>
		[SerializeField]
		private Text	_shootStatusText;

		/// <summary>
		/// キャラのディフェンス値.
		/// </summary>
		[SerializeField]
		private Text	_defenseStatusText;

		/// <summary>
		/// キャラのドリブル値.
		/// </summary>
		[SerializeField]
		private Text	_dribbleStatusText;

		/// <summary>
		/// キャラのパス値.
		/// </summary>
		[SerializeField]
		private Text	_passStatusText;

		/// <summary>
		/// コスチューム名.
		/// </summary>
		[SerializeField]
		private Text	_costumeName;

		/// <summary>
		/// 必殺技名.
		/// </summary>
		[SerializeField]
		private Text	_costumeWazaName;

		/// <summary>
		/// 技解放オブジェクト.
		/// </summary>
		[SerializeField]
		private GameObject	_wazaUnlockObject;

		/// <summary>
		/// 技解放テキスト.
		/// </summary>
		[SerializeField]
		private Text 		_wazaUnlockText;

		/// <summary>
		/// フィールドスキル1の名前.
		/// </summary>
		[SerializeField]
		private Text _fieldSkill1Name;

		/// <summary>
		/// フィールドスキル1の説明.
		/// </summary>
		[SerializeField]
		private Text _fieldSkill1Description;

		/// <summary>
		/// フィールドスキル2の名前.
		/// </summary>
		[SerializeField]
		private Text _fieldSkill2Name;

		/// <summary>
		/// フィールドスキル2の説明.
		/// </summary>
		[SerializeField]
		private Text _fieldSkill2Description;

		/// <summary>
		/// ベンチスキルの名前.
		/// </summary>
		[SerializeField]
		private Text _benchSkillName;

		/// <summary>
		/// ベンチスキルの説明.
		/// </summary>
		[SerializeField]
		private Text _benchSkillDescription;

		/// <summary>
		/// 閉じるボタン.
		/// </summary>
		[SerializeField]
		private Button _CloseButton;

		/// <summary>
		/// 次へボタン.
		/// </summary>
		[SerializeField]
		private Button _NextButton;

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="charaId">Chara identifier.</param>
		/// <param name="sprite">Sprite.</param>
		public void Initialize(int charaId, Sprite sprite, CharaDetailPopUpView popupView, UnityAction buttonAction, UnityAction buttonAction2 = null) {
			//===========================================================
			GlobalData	data	= GlobalData.Instance;
			//===========================================================
			//	キャラデータ.
			//===========================================================
			Domain.Chara.Chara		chara	= data.CharaList.GetChara(charaId);
			
			//===========================================================
			//	画像の設定.
			//===========================================================
			_charaIcon.sprite		= sprite;
			// The character's values are read with no null check, so charaId must resolve to a
			// character in CharaList.
			_charaNameText.SetText("{0}", chara.Name);
			_shootStatusText.SetText("{0}", chara.Shoot);
			_defenseStatusText.SetText("{0}", chara.Defense);
			_dribbleStatusText.SetText("{0}", chara.Dribble);
			_passStatusText.SetText("{0}", chara.Pass);

			//===========================================================
			//	技の表示.
			//===========================================================
			_wazaUnlockObject.SetActive(false);

			// The technique-use result is computed up front but only matters when the costume has
			// a technique.
			Domain.Chara.Costume costume = chara.Costume;
			bool isLongWazaUse = costume.IsWazaUse();

			_costumeName.SetText("{0}", costume.Name);
			// A WazaId of zero or less means the costume has no technique, so the unlock panel
			// stays hidden and a fixed "no technique" label is shown instead of a name.
			if (costume.WazaId <= 0) {
				if (_wazaUnlockObject.activeSelf) {
					_wazaUnlockObject.SetActive(false);
				}

				_costumeWazaName.text = "技なし";
			} else {
				_costumeWazaName.SetText("{0}", costume.WazaName);
				// The costume has a technique that cannot be used yet, so the unlock panel shows
				// the remaining experience as USE_WAZA_EXP minus the costume's Exp; for example, a
				// threshold of 100 with Exp 30 shows 70.
				if (isLongWazaUse == false) {
					if (!_wazaUnlockObject.activeSelf) {
						_wazaUnlockObject.SetActive(true);
					}
					
					_wazaUnlockText.SetText("あと{0}で「技」開放", Domain.Chara.Costume.USE_WAZA_EXP - costume.Exp);
				}
			}


			//===========================================================
			//	スキルの表示.
			//===========================================================
			Domain.Chara.Skill   fSkill1 = GlobalData.Instance.SkillList.GetSkill(chara.FieldSkill_1.SkillId);
			// Skills found in the global skill list take priority; the character's own skill
			// object is only the fallback. The other two skills below follow the same rule.
			if (fSkill1 == null) {
				fSkill1 = chara.FieldSkill_1;
			}
			_fieldSkill1Name.SetText("{0}",      fSkill1.SkillName);
			_fieldSkill1Description.SetText("{0}", fSkill1.SkillDescription);

			Domain.Chara.Skill   fSkill2 = GlobalData.Instance.SkillList.GetSkill(chara.FieldSkill_2.SkillId);
			if(fSkill2 == null) {
				fSkill2 = chara.FieldSkill_2;
			}
			_fieldSkill2Name.SetText("{0}",      fSkill2.SkillName);
			_fieldSkill2Description.SetText("{0}", fSkill2.SkillDescription);

			Domain.Chara.Skill   bSkill = GlobalData.Instance.SkillList.GetSkill(chara.BenchSkill.SkillId);
			if(bSkill == null) {
				bSkill = chara.BenchSkill;
			}
			_benchSkillName.SetText("{0}",       bSkill.SkillName);
			_benchSkillDescription.SetText("{0}",  bSkill.SkillDescription);
			
			//===========================================================
			//	ボタンの処理追加.
			//===========================================================
			_CloseButton.onClick.RemoveAllListeners();
			// Old listeners were cleared first, so reusing the panel does not also fire callbacks
			// from an earlier character.
			_CloseButton.onClick.AddListener(buttonAction);

			// Both conditions must hold for the next button to appear. Otherwise the button is
			// hidden, and its listeners from an earlier call stay attached but cannot be clicked.
			if(buttonAction2 != null && GlobalData.Instance.UserTutorial.IsTutorialEnd()) {
				_NextButton.gameObject.SetActive(true);
				_NextButton.onClick.RemoveAllListeners();
				_NextButton.onClick.AddListener(buttonAction2);
			} else {
				_NextButton.gameObject.SetActive(false);
			}

		}
	}
}
