/*
 * Fills one row of the team-confirmation status list: character icon, name, the four status values
 * and a position-type icon. Initialize chooses a path by id. An id of zero or less hides the row.
 * Ids from Define.MOB_CHARACTER_START_ID upward go to InitializeMob, which uses master data and
 * the default mob status. Any other id reads the player's character from GlobalData.
 * InitializeEnemy is the entry for opponent rows and reads enemy master data plus the formation
 * slot. Position types are turned into sprites by SetPositionTypeIcon.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using Allavo.Data.Master;
using Allavo.View.Common;

namespace Allavo.View.SoccerGame {
	public class SoccerGameConfirmCharaStatus : ViewMonoBehaviour {
		#region Field
        #region SerializedField
		[SerializeField]
		private Image			_positionTypeIcon;
		[SerializeField]
		private Image			_charaIcon;
		[SerializeField]
		private Text			_charaNameText;
		[SerializeField]
		private Text			_positionStatusUpText;
		[SerializeField]
		private Text			_shootStatusText;
		[SerializeField]
		private Text			_defenseStatusText;
		[SerializeField]
		private Text			_dribbleStatusText;
		[SerializeField]
		private Text			_passStatusText;
		[SerializeField]
		private GameObject		_shoot;
		[SerializeField]
		private GameObject		_dribble;
		[SerializeField]
		private GameObject		_pass;
		[SerializeField]
		private GameObject		_defense;
        #endregion

		private int	_charaId;
		#endregion

		#region Method
		/// <summary>
		/// The row is reactivated first, so a row hidden by an earlier empty id shows again when it
		/// is reused. An id of zero or less hides it and returns, which leaves the previous texts
		/// and icons in place.
		/// </summary>
		public void Initialize (int charaId, Domain.Team.Team team) {
			gameObject.SetActive(true);
			_charaId = charaId;

			if(_charaId <= 0) {
				gameObject.SetActive(false);
				return;
			}
			
			if(_charaId >= Define.MOB_CHARACTER_START_ID) {
				InitializeMob(team);
				return;
			} 

			Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(_charaId);
			// The sprite is set in a callback when the icon loads, which may be after this method
			// returns; the texts below are filled at once.
			SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(_charaId,delegate(UnityEngine.Sprite asset) {
				_charaIcon.sprite = asset;
			});
			_charaNameText.SetText ("{0}",chara.Name);
			_shoot.SetActive(true);
			_dribble.SetActive(true);
			_pass.SetActive(true);
			_defense.SetActive(true);
			_shootStatusText.SetText("{0}",chara.Shoot);
			_dribbleStatusText.SetText("{0}",chara.Dribble);
			_passStatusText.SetText("{0}",chara.Pass);
			_defenseStatusText.SetText("{0}",chara.Defense);
			_positionStatusUpText.SetText(string.Empty);
			// Bench members get no position icon. Field members get theirs looked up by character
			// id, not by this row's slot.
			if(team.BenchCharaIdList.Contains(_charaId)) {
				_positionStatusUpText.SetText(string.Empty);
                _positionTypeIcon.gameObject.SetActive(false);
			} else {
                _positionTypeIcon.gameObject.SetActive(true);
                int type = team.GetPositionType(chara.CharaId);
                SetPositionTypeIcon(type);
            }
		}

        /// <summary>
        /// charaId keys the enemy record, and that record's CharaId selects the name and icon.
        /// formationNumber indexes the formation's position list, so it must be below that list's
        /// length. This path never hides the row.
        /// </summary>
        public void InitializeEnemy(int charaId, int formationNumber, TeamSoccerGameEnemy team) {
			gameObject.SetActive(true);
			_charaId = charaId;

            MasterSoccerGameEnemyCharaRecord charaData = Singleton<MasterDataManager>.Instance.MasterSoccerGameEnemyChara.Find(charaId);
            MasterCharaRecord masterChara = Singleton<MasterDataManager>.Instance.MasterChara.Find(charaData.CharaId);
			SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(charaData.CharaId,delegate(UnityEngine.Sprite asset) {
				_charaIcon.sprite = asset;
			});
			_charaNameText.SetText ("{0}",masterChara.Name);
			_shoot.SetActive(true);
			_dribble.SetActive(true);
			_pass.SetActive(true);
			_defense.SetActive(true);
			_shootStatusText.SetText("{0}",charaData.Shoot);
			_dribbleStatusText.SetText("{0}",charaData.Dribble);
			_passStatusText.SetText("{0}",charaData.Pass);
			_defenseStatusText.SetText("{0}",charaData.Defense);
			_positionStatusUpText.SetText(string.Empty);
            int type = team.Formation.PositionTypeList[formationNumber];
            SetPositionTypeIcon(type);
			_positionStatusUpText.SetText(string.Empty);
            return;
        }

		/// <summary>
		/// Every stat shows the same default value, and the position icon's active state is left as
		/// the previous call set it.
		/// </summary>
		private void InitializeMob(Domain.Team.Team team) {
			SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(_charaId,delegate(UnityEngine.Sprite asset) {
				_charaIcon.sprite = asset;
			});

			MasterCharaRecord masterChara = Singleton<MasterDataManager>.Instance.MasterChara.Find(_charaId);
			_charaNameText.SetText ("{0}",masterChara.Name);
			_shoot.SetActive(true);
			_dribble.SetActive(true);
			_pass.SetActive(true);
			_defense.SetActive(true);
			_shootStatusText.SetText("{0}",Define.MOB_CHARACTER_DEFAULT_STATUS);
			_dribbleStatusText.SetText("{0}",Define.MOB_CHARACTER_DEFAULT_STATUS);
			_passStatusText.SetText("{0}",Define.MOB_CHARACTER_DEFAULT_STATUS);
			_defenseStatusText.SetText("{0}",Define.MOB_CHARACTER_DEFAULT_STATUS);
			int type = team.GetPositionType(_charaId);
			SetPositionTypeIcon(type);
			_positionStatusUpText.SetText(string.Empty);
		}

        /// <summary>
        /// A value that matches none of the four cases leaves the previous sprite in place.
        /// </summary>
        private void SetPositionTypeIcon(int positionType) {
            switch((PositionType)positionType) {
                case PositionType.GK:
			        _positionTypeIcon.sprite = Resources.Load<Sprite>("Textures/UI/Common/ui_common_position_gk");
                    break;
                case PositionType.DF:
			        _positionTypeIcon.sprite = Resources.Load<Sprite>("Textures/UI/Common/ui_common_position_df");
                    break;
                case PositionType.MF:
			        _positionTypeIcon.sprite = Resources.Load<Sprite>("Textures/UI/Common/ui_common_position_mf");
                    break;
                case PositionType.FW:
			        _positionTypeIcon.sprite = Resources.Load<Sprite>("Textures/UI/Common/ui_common_position_fw");
                    break;
            }
        }
		#endregion
	}
}
