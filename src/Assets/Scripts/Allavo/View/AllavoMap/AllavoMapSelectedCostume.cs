/*
 * Shows the character and costume chosen on the map. SetCharaId loads the character icon
 * asynchronously, SetCostumeId shows the costume's name from master data, and a text field shows a
 * value or is blanked. Ids start at -1 for no choice, and the change buttons follow both ids
 * except while a tutorial flag holds them disabled. Initialize must run first since it stores the
 * scene the buttons call back into.
 */
using Amazing;
using Amazing.Audio;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Scene;

namespace Allavo.View.AllavoMap
{
    /// <summary>
    /// きずな地図選択衣装情報View
    /// </summary>
	class AllavoMapSelectedCostume : ViewMonoBehaviour
    {
        /// <summary>
        /// きずな地図選択衣装情報の衣装きずな量テキスト
        /// </summary>
        [SerializeField] private Text _costumeAllavoText;
        
        /// <summary>
        /// きずな地図選択衣装情報のキャラ画像
        /// </summary>
        [SerializeField] private Image _charaImage;

        /// <summary>
        /// きずな地図選択衣装情報の衣装画像
        /// </summary>
        [SerializeField] private Image _costumeImage;
        
        /// <summary>
        /// きずな地図選択衣装情報の衣装テキスト
        /// </summary>
        [SerializeField] private Text _costumeText;
        
        /// <summary>
        /// きずな地図選択衣装情報のキャラクター変更ボタン
        /// </summary>
        [SerializeField] private Button _charaChangeButton;
        
        /// <summary>
        /// きずな地図選択衣装情報の衣装変更ボタン
        /// </summary>
        [SerializeField] private Button _costumeChangeButton;

        /// <summary>
        /// きずな地図シーン
        /// </summary>
        private AllavoMapScene _allavoMapScene;

        /// <summary>
        /// チュートリアルフラグ
        /// </summary>
        private bool _isTutorial;

        /// <summary>
        /// 選択中のキャラID
        /// </summary>
        private int _charaId = -1;

        /// <summary>
        /// 選択中の衣装ID
        /// </summary>
        private int _costumeId = -1;

        /// <summary>
        /// きずな地図選択衣装情報表示初期化
        /// </summary>
        public void Initialize(AllavoMapScene allavoMapScene) {
            _allavoMapScene = allavoMapScene;
            // Text is blanked and all three displays hidden; button states are not touched here.
            UpdateCostumeAllavoEmpty();
            _charaImage.gameObject.SetActive(false);
            _costumeImage.gameObject.SetActive(false);
            _costumeText.gameObject.SetActive(false);
        }

        /// <summary>
        /// きずな地図選択衣装情報のキャラＩＤを設定
        /// </summary>
        public void SetCharaId(int charaId) {
            _charaId = charaId;
            // Positive ids show the icon, transparent until the asynchronous load's callback sets
            // the sprite; other ids hide it, but the id is still stored.
            if (charaId > 0) {
                _charaImage.gameObject.SetActive(true);
                _charaImage.color = Color.clear;
                SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(charaId, (sprite) => {
                    _charaImage.sprite = sprite;
                    _charaImage.color = Color.white;
                });
            } else {
                _charaImage.gameObject.SetActive(false);
            }

            SetChangeButtonInteractable();
        }
        
        /// <summary>
        /// きずな地図選択衣装情報の衣装ＩＤを設定
        /// </summary>
        public void SetCostumeId(int costumeId) {
            _costumeId = costumeId;
            // The name comes from the MasterCostume record for the id; the costume image is
            // activated, but no sprite is assigned here.
            if (costumeId > 0) {
                _costumeImage.gameObject.SetActive(true);
                _costumeText.gameObject.SetActive(true);
                MasterCostume masterCostume = MasterDataManager.Instance.MasterCostume;
                MasterCostumeRecord masterCostume1 = masterCostume.Find(costumeId);
                _costumeText.text = masterCostume1.name;
            } else {
                _costumeImage.gameObject.SetActive(false);
                _costumeText.gameObject.SetActive(false);
            }

            SetChangeButtonInteractable();
        }

        /// <summary>
        /// きずな地図選択衣装情報の衣装きずな量を更新する
        /// </summary>
        /// <param name="allavo">衣装きずな量</param>
        public void UpdateCostumeAllavo(int allavo) {
            _costumeAllavoText.text = allavo.ToString();
        }

        /// <summary>
        /// きずな地図選択衣装情報の衣装きずな量を非表示
        /// </summary>
        public void UpdateCostumeAllavoEmpty() {
            _costumeAllavoText.text = string.Empty;
        }

        /// <summary>
        /// きずな地図選択衣装情報のボタン有効化状態設定
        /// </summary>
        private void SetChangeButtonInteractable() {
            // While the tutorial flag is set, the buttons keep the disabled state the tutorial
            // setter gave them.
            if(_isTutorial) {
                return;
            }

            // The costume button needs both ids, while the character button needs only the
            // character id. Example: character 5 with costume -1 enables only the character
            // button; character -1 with any costume disables both.
            if (_charaId != -1 && _costumeId != -1) {
                _charaChangeButton.interactable = true;
                _costumeChangeButton.interactable = true;
            } else if (_charaId != -1) {
                _charaChangeButton.interactable = true;
                _costumeChangeButton.interactable = false;
            } else {
                _charaChangeButton.interactable = false;
                _costumeChangeButton.interactable = false;
            }
        }

        /// <summary>
        /// ボタン無効化設定（チュートリアル）
        /// </summary>
        /// <param name="v">有効・無効</param>
        public void SetChangeButtonInteractableTutorial(bool v) {
            // Clearing the flag does not re-enable the buttons; they stay disabled until the next
            // SetCharaId or SetCostumeId recomputes them.
            _isTutorial = v;
            if (_isTutorial) {
                _charaChangeButton.interactable = false;
                _costumeChangeButton.interactable = false;
            }
        }

        /// <summary>
        /// キャラ変更ボタン押下時処理 キャラ一覧を再度開く
        /// </summary>
        public void OnClickCharaChangeButton() {
            AudioManager.Instance.PlaySE((int)SoundIdConstants.SoundIdSe.SELECT);
            // The select sound plays, then the scene handles the character change.
            _allavoMapScene.OnChangeCostumeChara();
        }

        /// <summary>
        /// 衣装変更ボタン押下時処理 衣装一覧を再度開く
        /// </summary>
        public void OnClickCostumeChangeButton() {
            AudioManager.Instance.PlaySE((int)SoundIdConstants.SoundIdSe.SELECT);
            // The select sound plays, then the scene handles the costume change.
            _allavoMapScene.OnChangeCostumeCostume();
        }
        
       
    }
}
