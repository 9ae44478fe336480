/*
 * Provides the friend search panel, which finds users either by a typed view id or by a playable
 * character picked from a dropdown. Initialize hides the panel and fills the dropdown from the
 * playable character master list. It keeps that list in _dropdownMasterCharas so that a dropdown
 * index maps back to its record. Show displays the player's own id. The two search handlers check
 * their input and start the matching FriendScene request coroutine.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Scene;
using Allavo.View.Gadget;

namespace Allavo.View.Friend
{
    /// <summary>
    /// フレンド検索 ウィンドウビュー
    /// </summary>
    public class FriendSearchWindow : ViewMonoBehaviour
    {

        /// <summary>
        /// マイViewIDテキスト
        /// </summary>
        [SerializeField]
        private Text _myViewIdText;

        /// <summary>
        /// ViewIDフィールド
        /// </summary>
        [SerializeField]
        private InputField _viewIdInputField;

        /// <summary>
        /// ViewId検索ボタン
        /// </summary>
        [SerializeField]
        private Button _searchViewIdButton;

        /// <summary>
        /// CharaIDドロップダウンフィールド
        /// </summary>
        [SerializeField]
        private Dropdown _charaIdDropdown;

        /// <summary>
        /// CharaId検索ボタン
        /// </summary>
        [SerializeField]
        private Button _searchCharaIdButton;

        /// <summary>
        /// ポップアップウィンドウのキャッシュ
        /// </summary>
        private PopUpWindow _popUpWindow;

        /// <summary>
        /// フレンドシーンのキャッシュ
        /// </summary>
        private FriendScene _friendScene;

        /// <summary>
        /// キャラマスターデータのキャッシュ
        /// </summary>
        private List<MasterCharaRecord> _dropdownMasterCharas;

        /// <summary>
        /// Loads the popup prefab on first access and creates it as a sibling of this window, with
        /// scale and position reset.
        /// </summary>
        public PopUpWindow PopUpWindow
        {
            get
            {
                if (_popUpWindow == null)
                {
                    GameObject obj = Resources.Load("Prefabs/Gadget/PopUp") as GameObject;
                    _popUpWindow = UIUtil.Instantiate<PopUpWindow>(obj, gameObject.transform.parent, false);
                    _popUpWindow.transform.localScale = Vector3.one;
                    _popUpWindow.transform.localPosition = Vector3.zero;
                }
                return _popUpWindow;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="scene"></param>
        public void Initialize(FriendScene scene)
        {

            _friendScene = scene;
            gameObject.SetActive(false);

            //プレイアブルキャラリストを取得
            _dropdownMasterCharas = MasterDataManager.Instance.MasterChara.FindPlayableCharaList();

            // Existing options are cleared so that calling Initialize again does not add duplicate
            // entries.
            _charaIdDropdown.options.Clear();

            for (int i = 0; i < _dropdownMasterCharas.Count; i++)
            {
                var chara = _dropdownMasterCharas[i];
                //文字の色を付ける
                Color color = DefineColor.HexToColor(chara.PersonalColor);
                var colorStr = ColorUtility.ToHtmlStringRGB(color);
                var text = string.Format("<color=#{0}>{1}</color>", colorStr, chara.Name);

                var option = new Dropdown.OptionData(text);
                _charaIdDropdown.options.Add(option);
            }

            // Updates the dropdown's caption so it matches the rebuilt option list.
            _charaIdDropdown.RefreshShownValue();
        }

        /// <summary>
        /// 表示
        /// </summary>
        public void Show()
        {

            var audioManager = AudioManager.Instance;
            audioManager.PlaySE(Constants.SE_BT_01);
            gameObject.SetActive(true);

            _myViewIdText.text = string.Format("あなたのID\n{0}", GlobalData.Instance.User.ViewId);
        }

        /// <summary>
        /// 隠す
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 閉じるボタンを押下したとき
        /// </summary>
        public void OnClickButtonFalse()
        {
            var audioManager = AudioManager.Instance;
            audioManager.PlaySE(Constants.SE_BT_02);
            Hide();
        }

        /// <summary>
        /// ViewId検索ボタンを押下したとき
        /// </summary>
        public void OnClickButtonSearchViewId()
        {
            var audioManager = AudioManager.Instance;
            audioManager.PlaySE(Constants.SE_BT_01);

            // Empty input is ignored after the button sound plays, and nothing is shown to the
            // user.
            if (string.IsNullOrEmpty(_viewIdInputField.text)) return;

            // int.Parse throws if the text is not a whole number that fits in an int, so the field
            // must hold digits only.
            int viewId = int.Parse(_viewIdInputField.text);

            //マイIDチェック
            if (viewId == GlobalData.Instance.User.ViewId) return;

            StartCoroutine(_friendScene.RequestFriendSearchViewIdAPI(viewId));

        }

        /// <summary>
        /// CharaId検索ボタンを押下したとき
        /// </summary>
        public void OnClickButtonSearchCharaId()
        {
            var audioManager = AudioManager.Instance;
            audioManager.PlaySE(Constants.SE_BT_01);

            // The dropdown index maps directly into _dropdownMasterCharas because the options were
            // added in the same order, so Initialize must have run first.
            MasterCharaRecord masterCharaRecord = _dropdownMasterCharas[_charaIdDropdown.value];

            int charaId = masterCharaRecord.CharaId;

            StartCoroutine(_friendScene.RequestFriendSearchCharaIdAPI(charaId));

        }
    }
}
