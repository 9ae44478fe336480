/*
 * Fills one row of the pre-match confirmation popup with a character's icon, name, four stat
 * values and position icon. Initialize serves the player's own team: an id of zero or less hides
 * the row, ids at or above Define.MOB_CHARACTER_START_ID go to InitializeMob, which shows one
 * shared default value for every stat, and other ids read their stats from the global character
 * list. InitializeEnemy looks up the enemy master record and resolves it to a base character
 * record, hides the stat blocks, and takes the position from the formation slot. All paths finish
 * in SetPositionTypeIcon, while the character icon arrives later through an asynchronous load
 * callback.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;

using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Team;

namespace Allavo.View.Soccer
{
    /// <summary>
    /// サッカー前の確認ポップアップ内のキャラクターステータス表示.
    /// </summary>
    public class SoccerConfirmCharaStatus : ViewMonoBehaviour
    {
        [SerializeField] private Image _positionTypeIcon;       // ポジションタイプアイコン.
        [SerializeField] private Image _charaIcon;               // キャラアイコン.
        [SerializeField] private Text _charaNameText;               // キャラの名前.
        [SerializeField] private Text _positionStatusUpText;        // ポジションによるステータス補正値.
        [SerializeField] private Text _shootStatusText;             // シュートステータス.
        [SerializeField] private Text _defenseStatusText;           // ディフェンスステータス.
        [SerializeField] private Text _dribbleStatusText;           // ドリブルステータス.
        [SerializeField] private Text _passStatusText;              // パスステータス.
        [SerializeField] private GameObject _shoot;
        [SerializeField] private GameObject _dribble;
        [SerializeField] private GameObject _pass;
        [SerializeField] private GameObject _defense;

        /// <summary>
        /// Id from the most recent Initialize or InitializeEnemy call; InitializeMob reads it
        /// instead of taking a parameter, so it must be assigned before that call.
        /// </summary>
        private int _charaId = 0;

        public void Initialize(int charaId, Domain.Team.Team team)
        {
            // The row is reactivated first so that a row hidden by an earlier call with an empty
            // id can be shown again when the popup is reused.
            gameObject.SetActive(true);
            _charaId = charaId;

            // null(charaID=0)または-1の時は非表示
            if (_charaId <= 0)
            {
                gameObject.SetActive(false);
                return;
            }

            // AIの場合
            if (_charaId >= Define.MOB_CHARACTER_START_ID)
            {
                InitializeMob(team);
                return;
            }

            Domain.Chara.Chara charaData = Domain.Core.GlobalData.Instance.CharaList.GetChara(_charaId);

            // キャラアイコン画像の読み込み
            GameAssetManager.Instance.LoadCharaIconImage(_charaId, (asset) =>
            {
                _charaIcon.sprite = asset;
            });

            _charaNameText.SetText("{0}", charaData.Name);

            // The stat blocks are switched back on because InitializeEnemy hides them on these
            // same rows.
            _shoot.SetActive(true);
            _dribble.SetActive(true);
            _pass.SetActive(true);
            _defense.SetActive(true);
            _shootStatusText.SetText("{0}", charaData.Shoot);
            _dribbleStatusText.SetText("{0}", charaData.Dribble);
            _passStatusText.SetText("{0}", charaData.Pass);
            _defenseStatusText.SetText("{0}", charaData.Defense);
            _positionStatusUpText.SetText(string.Empty);

            // ベンチにいる時のみ非表示にする.
            bool isBench = team.BenchCharaIdList.Contains(_charaId);
            // Bench characters have no formation position, so only field members get a position
            // icon from team.GetPositionType.
            if (isBench)
            {
                _positionStatusUpText.SetText(string.Empty);
                _positionTypeIcon.gameObject.SetActive(false);
            }
            else
            {
                _positionTypeIcon.gameObject.SetActive(true);
                int positionType = team.GetPositionType(charaData.CharaId);
                SetPositionTypeIcon(positionType);
            }
        }

        /// <summary>
        /// エネミー表示用.
        /// </summary>
        public void InitializeEnemy(int charaId, int formationNumber, Domain.Team.TeamEnemy team)
        {
            gameObject.SetActive(true);
            _charaId = charaId;
            // The enemy id selects an enemy master record, whose CharaId points to the base
            // character record that supplies the name and icon.
            MasterEnemyCharaRecord masterEnemyChara = Singleton<Domain.Core.MasterDataManager>.Instance.MasterEnemyChara.Find(charaId);
            MasterCharaRecord masterChara = Singleton<Domain.Core.MasterDataManager>.Instance.MasterChara.Find(masterEnemyChara.CharaId);

            // キャラアイコン画像の読み込み
            GameAssetManager.Instance.LoadCharaIconImage(masterEnemyChara.CharaId, (asset) =>
            {
                _charaIcon.sprite = asset;
            });

            _charaNameText.SetText("{0}", masterChara.Name);

            _shoot.SetActive(false);
            _dribble.SetActive(false);
            _pass.SetActive(false);
            _defense.SetActive(false);

            // The position comes from the enemy formation's slot at formationNumber rather than
            // from the character, so the caller must pass the row index.
            int positionType = team.Formation.PositionTypeList[formationNumber];
            SetPositionTypeIcon(positionType);
            _positionStatusUpText.SetText(string.Empty);
        }

        /// <summary>
        /// AI用初期化処理.
        /// </summary>
        private void InitializeMob(Domain.Team.Team team)
        {
            // キャラアイコン画像の読み込み
            GameAssetManager.Instance.LoadCharaIconImage(_charaId, (asset) =>
            {
                _charaIcon.sprite = asset;
            });

            MasterCharaRecord masterChara = Singleton<Domain.Core.MasterDataManager>.Instance.MasterChara.Find(_charaId);
            _charaNameText.SetText("{0}", masterChara.Name);

            _shoot.SetActive(true);
            _dribble.SetActive(true);
            _pass.SetActive(true);
            _defense.SetActive(true);
            _shootStatusText.SetText("{0}", Define.MOB_CHARACTER_DEFAULT_STATUS);
            _dribbleStatusText.SetText("{0}", Define.MOB_CHARACTER_DEFAULT_STATUS);
            _passStatusText.SetText("{0}", Define.MOB_CHARACTER_DEFAULT_STATUS);
            _defenseStatusText.SetText("{0}", Define.MOB_CHARACTER_DEFAULT_STATUS);

            // ポジションアイコン表示
            int positionType = team.GetPositionType(_charaId);
            SetPositionTypeIcon(positionType);
            _positionStatusUpText.SetText(string.Empty);
        }

        /// <summary>
        /// ポジションアイコン設定処理.
        /// </summary>
        private void SetPositionTypeIcon(int positionType)
        {
            // A value that matches none of the four positions leaves the sprite unchanged, so the
            // icon from the last call stays visible.
            switch (positionType)
            {
                case (int)PositionType.GK:
                    _positionTypeIcon.sprite = Resources.Load<Sprite>("Textures/UI/Common/ui_common_position_gk");
                    break;
                case (int)PositionType.DF:
                    _positionTypeIcon.sprite = Resources.Load<Sprite>("Textures/UI/Common/ui_common_position_df");
                    break;
                case (int)PositionType.MF:
                    _positionTypeIcon.sprite = Resources.Load<Sprite>("Textures/UI/Common/ui_common_position_mf");
                    break;
                case (int)PositionType.FW:
                    _positionTypeIcon.sprite = Resources.Load<Sprite>("Textures/UI/Common/ui_common_position_fw");
                    break;
                default:
                    break;
            }
        }
    }
}
