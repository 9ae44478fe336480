/*
 * Shows the two characters chosen on the map. Each slot stores its id, loads the character's icon
 * asynchronously and updates the change buttons, while a text field shows a value for the pair or
 * is blanked. Ids start at -1, meaning no choice, and Initialize must run first because it stores
 * the scene the change buttons call back into.
 */
using Amazing;
using Amazing.Audio;
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Scene;

namespace Allavo.View.AllavoMap
{
    /// <summary>
    /// きずな地図選択キャラ情報View
    /// </summary>
    class AllavoMapSelectedChara : ViewMonoBehaviour
    {
        /// <summary>
        /// きずな地図選択キャラ情報の2人のきずな量テキスト
        /// </summary>
        [SerializeField] private Text _twoAllavoText;
        
        /// <summary>
        /// きずな地図選択キャラ情報のキャラ１の画像
        /// </summary>
        [SerializeField] private Image _chara1Image;
        
        /// <summary>
        /// きずな地図選択キャラ情報のキャラ２の画像
        /// </summary>
        [SerializeField] private Image _chara2Image;
        
        /// <summary>
        /// きずな地図選択キャラ情報のキャラ１の変更ボタン
        /// </summary>
        [SerializeField] private Button _chara1Button;
        
        /// <summary>
        /// きずな地図選択キャラ情報のキャラ２の変更ボタン
        /// </summary>
        [SerializeField] private Button _chara2Button;

        /// <summary>
        /// きずな地図シーン
        /// </summary>
        private AllavoMapScene _allavoMapScene;

        /// <summary>
        /// 選択中のキャラ１ID
        /// </summary>
        private int _charaId1 = -1;

        /// <summary>
        /// 選択中のキャラ２ID
        /// </summary>
        private int _charaId2 = -1;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="allavoMapScene">きずな地図シーン</param>
        public void Initialize(AllavoMapScene allavoMapScene) {
            _allavoMapScene = allavoMapScene;
            // Starts with blank text and both icons hidden. Button states are left as the prefab
            // set them until a slot is loaded.
            UpdateTwoAllavoEmpty();
            _chara1Image.gameObject.SetActive(false);
            _chara2Image.gameObject.SetActive(false);
        }

        /// <summary>
        /// キャラ１の画像を読み込む
        /// </summary>
        /// <param name="charaId">画像を読み込むキャラのID</param>
        public void LoadChara1Image(int charaId) {
            _charaId1 = charaId;
            // Only positive ids show an icon. It stays transparent until GameAssetManager's
            // callback supplies the sprite, so a previous sprite is not visible while loading.
            if (charaId > 0) {
                _chara1Image.gameObject.SetActive(true);
                _chara1Image.color = Color.clear;
                SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(charaId, (sprite) => {
                    _chara1Image.sprite = sprite;
                    _chara1Image.color = Color.white;
                });
            } else {
                // Ids of 0 or below hide the icon, but the id is still stored; 0 is not -1, so the
                // slot still counts as chosen for the buttons.
                _chara1Image.gameObject.SetActive(false);
            }

            SetCharaButtonInteractable();
        }

        /// <summary>
        /// キャラ２の画像を読み込む
        /// </summary>
        /// <param name="charaId">画像を読み込むキャラのID</param>
        public void LoadChara2Image(int charaId) {
            _charaId2 = charaId;
            // The second slot is handled the same way as the first.
            if (charaId > 0) {
                _chara2Image.gameObject.SetActive(true);
                _chara2Image.color = Color.clear;
                SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(charaId, (sprite) => {
                    _chara2Image.sprite = sprite;
                    _chara2Image.color = Color.white;
                });
            } else {
                _chara2Image.gameObject.SetActive(false);
            }

            SetCharaButtonInteractable();
        }
        
        /// <summary>
        /// きずな量を更新する
        /// </summary>
        /// <param name="allavo">きずな量</param>
        public void UpdateTwoAllavo(int allavo) {
            _twoAllavoText.text = allavo.ToString();
        }

        /// <summary>
        /// きずな量の表示を空にする
        /// </summary>
        public void UpdateTwoAllavoEmpty() {
            _twoAllavoText.text = string.Empty;
        }

        /// <summary>
        /// きずな地図選択キャラ情報のボタンの有効・無効を設定
        /// </summary>
        private void SetCharaButtonInteractable() {
            // The four branches reduce to one rule: each button is enabled exactly when its own
            // slot id is not -1. Example: ids 12 and -1 enable only button 1.
            if (_charaId1 != -1 && _charaId2 != -1) {
                _chara1Button.interactable = true;
                _chara2Button.interactable = true;
            } else if (_charaId1 != -1) {
                _chara1Button.interactable = true;
                _chara2Button.interactable = false;
            } else if(_charaId2 != -1) {
                _chara1Button.interactable = false;
                _chara2Button.interactable = true;
            } else {
                _chara1Button.interactable = false;
                _chara2Button.interactable = false;
            }
        }

        /// <summary>
        /// キャラ１の「きずな地図キャラ一覧」を再度開く
        /// </summary>
        public void OnClickChara1ChangeButton() {
            AudioManager.Instance.PlaySE((int)SoundIdConstants.SoundIdSe.SELECT);
            // The select sound plays, then the scene handles the change for slot 1.
            _allavoMapScene.OnChangeCharaChara1();
        }

        /// <summary>
        /// キャラ２の「きずな地図キャラ一覧」を再度開く
        /// </summary>
        public void OnClickChara2ChangeButton() {
            AudioManager.Instance.PlaySE((int)SoundIdConstants.SoundIdSe.SELECT);
            _allavoMapScene.OnChangeCharaChara2();
        }



    }
}
