/*
 * Fills a status window for one character in three groups. The first group holds the totals plus a
 * base sum. The second holds the costume's name, level, experience bar and base stats, each stat
 * with a rise marker. The third holds the gap between the costume's current and base stats, also
 * with markers. SetChara must come before UpdateView, because both area methods read _chara
 * without checking it for null. UpdateView fills the character area and then the costume area, and
 * neither uses the other's output. The close handler plays the confirm sound and deactivates the
 * window's own game object.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Amazing;
using Amazing.Audio;
using Allavo.Data.Master;
using Debug = UnityEngine.Debug;

namespace Allavo.View.ClubMember
{
	/// <summary>
	/// クラブメンバーのステータスウィンドウのViewクラス
	/// </summary>
	public class ClubMemberStatusWindowView : MonoBehaviour
	{
		/// <summary>
		/// 攻撃力テキスト
		/// </summary>
		[SerializeField]
		private Text _shootText;

		/// <summary>
		/// ドリブルテキスト
		/// </summary>
		[SerializeField]
		private Text _dribbleText;

		/// <summary>
		/// パステキスト
		/// </summary>
		[SerializeField]
		private Text _passText;

		/// <summary>
		/// 守備力テキスト
		/// </summary>
		[SerializeField]
		private Text _defenseText;

		/// <summary>
		/// 攻撃力テキスト
		/// </summary>
		[SerializeField]
		private Text _baseShootText;

		/// <summary>
		/// ドリブルテキスト
		/// </summary>
		[SerializeField]
		private Text _baseDribbleText;

		/// <summary>
		/// パステキスト
		/// </summary>
		[SerializeField]
		private Text _basePassText;

		/// <summary>
		/// 守備力テキスト
		/// </summary>
		[SerializeField]
		private Text _baseDefenseText;

		/// <summary>
		/// コスチューム名のテキスト
		/// </summary>
		[SerializeField]
		private Text _costumeNameText;

		/// <summary>
		/// コスチュームレベルのテキスト
		/// </summary>
		[SerializeField]
		private Text _costumeLvText;

		/// <summary>
		/// コスチュームの攻撃力テキスト
		/// </summary>
		[SerializeField]
		private Text _costumeShootText;

		/// <summary>
		/// コスチュームのドリブルテキスト
		/// </summary>
		[SerializeField]
		private Text _costumeDribbleText;

		/// <summary>
		/// コスチュームのパステキスト
		/// </summary>
		[SerializeField]
		private Text _costumePassText;

		/// <summary>
		/// コスチュームの守備力テキスト
		/// </summary>
		[SerializeField]
		private Text _costumeDefenseText;

		/// <summary>
		/// コスチュームの技エリア
		/// </summary>
		[SerializeField]
		private GameObject _costumeWazaObject;

		/// <summary>
		/// コスチュームの経験値バー
		/// </summary>
		[SerializeField]
		private Slider _costumeLvSlider;

		/// <summary>
		/// ステータスの攻撃力上昇アイコン
		/// </summary>
		[SerializeField]
		private GameObject _costumeShootArrowObj;

		/// <summary>
		/// ステータスの守備力上昇アイコン
		/// </summary>
		[SerializeField]
		private GameObject _costumeDefenceArrowObj;

		/// <summary>
		/// ステータスのドリブル上昇アイコン
		/// </summary>
		[SerializeField]
		private GameObject _costumeDribleArrowObj;

		/// <summary>
		/// ステータスのパス上昇アイコン
		/// </summary>
		[SerializeField]
		private GameObject _costumePassArrowObj;


		/// <summary>
		/// キズナの攻撃力テキスト
		/// </summary>
		[SerializeField]
		private Text _allavoShootText;

		/// <summary>
		/// キズナのドリブルテキスト
		/// </summary>
		[SerializeField]
		private Text _allavoDribbleText;

		/// <summary>
		/// キズナのパステキスト
		/// </summary>
		[SerializeField]
		private Text _allavoPassText;

		/// <summary>
		/// キズナの守備力テキスト
		/// </summary>
		[SerializeField]
		private Text _allavoDefenseText;

		/// <summary>
		/// ステータスの攻撃力上昇アイコン
		/// </summary>
		[SerializeField]
		private GameObject _allavoShootArrowObj;

		/// <summary>
		/// ステータスの守備力上昇アイコン
		/// </summary>
		[SerializeField]
		private GameObject _allavoDefenceArrowObj;

		/// <summary>
		/// ステータスのドリブル上昇アイコン
		/// </summary>
		[SerializeField]
		private GameObject _allavoDribleArrowObj;

		/// <summary>
		/// ステータスのパス上昇アイコン
		/// </summary>
		[SerializeField]
		private GameObject _allavoPassArrowObj;

		/// <summary>
		/// 表示するキャラ
		/// </summary>
		private Domain.Chara.Chara _chara;

		/// <summary>
		/// 表示を更新する
		/// </summary>
		public void UpdateView()
		{
			SetCharaStatusArea();
			SetCostumeArea();
		}

		private void SetCharaStatusArea()
		{
			_shootText.text = _chara.Shoot.ToString();
			_dribbleText.text = _chara.Dribble.ToString();
			_passText.text = _chara.Pass.ToString();
			_defenseText.text = _chara.Defense.ToString();

			// The base figure is BaseShoot plus the map bonus and the item bonus, and a null
			// status object counts as 0. For example, base 50, map bonus 5 and no item status give
			// 55.
			int shootValue = _chara.BaseShoot;
			shootValue += _chara.AllavoMapCharaStatus != null ? _chara.AllavoMapCharaStatus.Shoot : 0;
			shootValue += _chara.ItemCharaStatus != null ? _chara.ItemCharaStatus.Shoot : 0;

			// Dribble uses the same sum as shoot: base value plus map and item bonuses, where a
			// missing object adds 0.
			int dribbleValue = _chara.BaseDribble;
			dribbleValue += _chara.AllavoMapCharaStatus != null ? _chara.AllavoMapCharaStatus.Dribble : 0;
			dribbleValue += _chara.ItemCharaStatus != null ? _chara.ItemCharaStatus.Dribble : 0;

			int passValue = _chara.BasePass;
			passValue += _chara.AllavoMapCharaStatus != null ? _chara.AllavoMapCharaStatus.Pass : 0;
			passValue += _chara.ItemCharaStatus != null ? _chara.ItemCharaStatus.Pass : 0;

			// Defense uses the same three-part sum, with null status objects adding nothing.
			int defenceValue = _chara.BaseDefense;
			defenceValue += _chara.AllavoMapCharaStatus != null ? _chara.AllavoMapCharaStatus.Defense : 0;
			defenceValue += _chara.ItemCharaStatus != null ? _chara.ItemCharaStatus.Defense : 0;

			_baseShootText.text = shootValue.ToString();
			_baseDribbleText.text = dribbleValue.ToString();
			_basePassText.text = passValue.ToString();
			_baseDefenseText.text = defenceValue.ToString();
		}

		private void SetCostumeArea()
		{
			_costumeNameText.text = _chara.Costume.Name;
			_costumeLvText.text = _chara.Costume.GetLvText();

			// The costume record is fetched only to decide whether the skill area shows; it
			// appears when wazaId is above zero.
			MasterCostumeRecord record = MasterDataManager.Instance.MasterCostume.Find( _chara.Costume.CostumeId );
			_costumeWazaObject.SetActive( record.wazaId > 0 );

			// The experience bar takes its fill value directly from the costume's level-experience
			// rate.
			_costumeLvSlider.value = _chara.Costume.GetLvExpRate();

			// All four markers are hidden first so that one left on by an earlier call does not
			// linger. Each marker is then shown only when that costume stat is above zero.
			_costumeShootArrowObj.SetActive(false);
			_costumeDribleArrowObj.SetActive(false);
			_costumePassArrowObj.SetActive(false);
			_costumeDefenceArrowObj.SetActive(false);
			if (_chara.Costume.Shoot > 0)
			{
				_costumeShootArrowObj.SetActive(true);
			}
			if (_chara.Costume.Dribble > 0)
			{
				_costumeDribleArrowObj.SetActive(true);
			}
			if (_chara.Costume.Pass > 0)
			{
				_costumePassArrowObj.SetActive(true);
			}
			if (_chara.Costume.Defense > 0)
			{
				_costumeDefenceArrowObj.SetActive(true);
			}

			// The costume columns show the base values, not the current ones compared above.
			_costumeShootText.text = _chara.Costume.ShootBase.ToString();
			_costumeDribbleText.text = _chara.Costume.DribbleBase.ToString();
			_costumePassText.text = _chara.Costume.PassBase.ToString();
			_costumeDefenseText.text = _chara.Costume.DefenseBase.ToString();

			// These markers use current minus base; for example, Shoot 30 and ShootBase 25 give 5,
			// so the marker shows. A difference of zero or less hides the marker, yet the text
			// below still prints the number, such as -2.
			_allavoShootArrowObj.SetActive(false);
			_allavoDribleArrowObj.SetActive(false);
			_allavoPassArrowObj.SetActive(false);
			_allavoDefenceArrowObj.SetActive(false);
			if ( _chara.Costume.Shoot - _chara.Costume.ShootBase > 0)
			{
				_allavoShootArrowObj.SetActive(true);
			}
			if (_chara.Costume.Dribble - _chara.Costume.DribbleBase > 0)
			{
				_allavoDribleArrowObj.SetActive(true);
			}
			if (_chara.Costume.Pass - _chara.Costume.PassBase > 0)
			{
				_allavoPassArrowObj.SetActive(true);
			}
			if (_chara.Costume.Defense - _chara.Costume.DefenseBase > 0)
			{
				_allavoDefenceArrowObj.SetActive(true);
			}

			// The text is the plain difference, with no plus sign added for positive values.
			_allavoShootText.text = (_chara.Costume.Shoot - _chara.Costume.ShootBase).ToString();
			_allavoDribbleText.text = (_chara.Costume.Dribble - _chara.Costume.DribbleBase).ToString();
			_allavoPassText.text = (_chara.Costume.Pass - _chara.Costume.PassBase).ToString();
			_allavoDefenseText.text = (_chara.Costume.Defense - _chara.Costume.DefenseBase).ToString();
		}

		/// <summary>
		/// Only the reference is stored; nothing is redrawn until UpdateView runs.
		/// </summary>
		public void SetChara( Domain.Chara.Chara chara )
		{
			_chara = chara;
		}

		public void OnClickCloseButton()
		{
			AudioManager.Instance.PlaySE( (int)AudioInfo.SE.OK );

			// Hiding the object closes the window. Reopening it for another character needs
			// SetChara and UpdateView again, or the old values remain.
			this.gameObject.SetActive( false );
		}
	}
}
