/*
 * Displays one friend user as a row in a scrolling list: character icon, name, rank, time since
 * last play, and a greet button. Initialize must run first, because UpdateData reads the scene and
 * the greet button calls it. UpdateData stores the user in Content and decides whether the greet
 * button shows, using the global friend list and greet list. SetListenerButton gets the row's
 * Button on first use and wires a click that passes Content as it is at click time, so a reused
 * row reports the user most recently given to UpdateData.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Amazing;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Gadget;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Emblem;
using Allavo.Domain.Friend;
using Allavo.Scene;
using Allavo.View.Gadget;
using Allavo.View.Emblem;

namespace Allavo.View.Friend
{
    /// <summary>
    /// フレンドコンテンツコンポーネント
    /// </summary>
    public class FriendContentsView : ViewMonoBehaviour
    {

        /// <summary>
        /// コンテンツオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _contentsObject;

        /// <summary>
        /// 背景画像
        /// </summary>
        [SerializeField]
        private Image _parentImage;

        /// <summary>
        /// キャラ画像
        /// </summary>
        [SerializeField]
        private Image _charaImage;

        /// <summary>
        /// ユーザ名テキスト
        /// </summary>
        [SerializeField]
        private Text _userNameText;

        /// <summary>
        /// ユーザランクテキスト
        /// </summary>
        [SerializeField]
        private Text _userRankText;

        /// <summary>
        /// 最終プレイ時間
        /// </summary>
        [SerializeField]
        private Text _lastPlayTimeText;

        /// <summary>
        /// あいさつボタン
        /// </summary>
        [SerializeField]
        private Button _greetButton;

        /// <summary>
        /// シーンコンポーネントのキャッシュ
        /// </summary>
        private FriendScene _friendScene;

        /// <summary>
        /// コンテンツ
        /// </summary>
        public FriendUser Content { get; private set; }

        /// <summary>
        /// 追加スクロールマネージャのキャッシュ
        /// </summary>
        private ScrollManager _scrollManager;

        /// <summary>
        /// ボタンのキャッシュ
        /// </summary>
        private Button _button;

        private bool _updateOpen;

        /// <summary>
        /// シナリオモードかどうか
        /// </summary>
        private bool _updateScenarioMode;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(FriendScene scene, ScrollManager scrollManager)
        {
            _friendScene = scene;
            _scrollManager = scrollManager;
        }

        /// <summary>
        /// データの更新
        /// </summary>
        public void UpdateData(FriendUser friendUser)
        {

            // Records the scene's scenario-mode flag as it is at the moment of this update.
            _updateScenarioMode = _friendScene.IsScenarioMode;

            // Content is replaced before anything else reads it, so the row click and the greet
            // request both act on this user from now on.
            Content = friendUser;

            if (_contentsObject.activeSelf == false)
            {
                _contentsObject.SetActive(true);
            }

            // The icon is made transparent until the asynchronous load callback sets the new
            // sprite and restores white, so a reused row does not show the previous user's
            // character meanwhile.
            _charaImage.color = Color.clear;
            GameAssetManager.Instance.LoadCharaIconImage(friendUser.ClubroomCharaId, (sprite) =>
            {
                _charaImage.color = Color.white;
                _charaImage.sprite = sprite;
            });
            _userNameText.text = friendUser.Name;
            _userRankText.text =string.Format("監督ランク:{0}" , friendUser.Rank);
            // Takes the time between UpdatedAt, converted to a DateTimeOffset, and the current
            // time; the formatted unit text is placed into the "最終プレイ:{0}前" label.
            var time = Amazing.TimeFormatter.DiffTimeUnit(Amazing.TimeUtil.ToDateTimeOffset(friendUser.UpdatedAt), Amazing.TimeUtil.GetNowDateTime());
            _lastPlayTimeText.text = string.Format("最終プレイ:{0}前", time);

            //あいさつボタン表示
            var gd = GlobalData.Instance;
            var friend = gd.FriendList.GetByFriendUserId(friendUser.UserId);
            // The greet button shows only for a confirmed friend who has not been greeted today. A
            // user missing from FriendList, or present but not yet a friend, hides it. A friend
            // with no greet record, or whose greet record is not from today, shows it. A friend
            // already greeted today hides it.
            if (friend == null || friend.IsFriend == false)
            {
                _greetButton.gameObject.SetActive(false);
            }
            else {
                var greet = gd.GreetList.GetByFriendUserId(friendUser.UserId);
                if (greet == null || greet.IsGreetToday() == false)
                {
                    _greetButton.gameObject.SetActive(true);
                }
                else {
                    _greetButton.gameObject.SetActive(false);
                }
            }

        }

        /// <summary>
        /// ボタン処理を登録
        /// </summary>
        public void SetListenerButton(Action<FriendUser> callback)
        {
            // The Button is looked up on first use; InitListenerButton also disables it and clears
            // listeners, and the next lines enable it again.
            if (_button == null)
            {
                InitListenerButton();
            }
            _button.enabled = true;
            // Old listeners are removed first so that repeated calls on a reused row leave exactly
            // one callback per click.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() =>
            {
                var audioManager = AudioManager.Instance;
                audioManager.PlaySE(Constants.SE_BT_01);
                // Content is read when the click happens, not when the listener is added.
                callback.Invoke(Content);
            });
        }

        /// <summary>
        /// ボタン登録初期化
        /// </summary>
        public void InitListenerButton()
        {
            if (_button == null)
            {
                // The Button is taken from _contentsObject, not from this component's own
                // GameObject.
                _button = _contentsObject.GetComponent<Button>();
            }
            // The row stays unclickable until SetListenerButton enables it again.
            _button.enabled = false;
            _button.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// あいさつボタンを押したときの処理
        /// </summary>
        public void OnClickGreetButton()
        {
            var audioManager = AudioManager.Instance;
            audioManager.PlaySE(Constants.SE_BT_01);
            // The request is identified by the user's ViewId, and its coroutine runs on this row
            // component.
            StartCoroutine(_friendScene.RequestFriendGreetAPI(Content.ViewId));
        }

    }
}
