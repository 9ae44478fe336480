/*
 * Shows a popup window with one user's details and the friend actions allowed for that user.
 * Initialize stores the scene, hides the window and loads the emblem sprites, and it must come
 * before Show. Show fills the image, texts and emblem, then sets up the YES and NO buttons from
 * friend.State and from whether the local player's friend capacity is used up. The click handlers
 * switch on the State that Show stored and start the matching FriendScene request coroutine, keyed
 * by the user's ViewId.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Allavo.View.Emblem;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Emblem;
using Allavo.Domain.Friend;
using Allavo.Scene;
using Allavo.View.Gadget;

namespace Allavo.View.Friend
{
    /// <summary>
    /// フレンド詳細ウィンドウビュー
    /// </summary>
    public class FriendDetailWindow : ViewMonoBehaviour
    {

        /// <summary>
        /// キャラ画像
        /// </summary>
        [SerializeField]
        private Image _charaImge;

        /// <summary>
        /// ユーザ名テキスト
        /// </summary>
        [SerializeField]
        private Text _userNameText;

        /// <summary>
        /// ユーザーランクテキスト
        /// </summary>
        [SerializeField]
        private Text _userRankText;

        /// <summary>
        /// viewIdテキスト
        /// </summary>
        [SerializeField]
        private Text _viewIdText;

        /// <summary>
        /// コスチューム名
        /// </summary>
        [SerializeField]
        private Text _costumeNameText;

        /// <summary>
        /// 絆度テキスト
        /// </summary>
        [SerializeField]
        private Text _allavoText;

        /// <summary>
        /// NOボタン
        /// </summary>
        [SerializeField]
        private Button _falseButton;

        /// <summary>
        /// NOボタンテキスト
        /// </summary>
        [SerializeField]
        private Text _falseButtonText;

        /// <summary>
        /// YESボタン
        /// </summary>
        [SerializeField]
        private Button _trueButton;

        /// <summary>
        /// YESボタンテキスト
        /// </summary>
        [SerializeField]
        private Text _trueButtonText;

        /// <summary>
        /// エンブレムメダルビュー
        /// </summary>
        [SerializeField]
        private EmblemMedalView _emblemMedalView;

        /// <summary>
        /// ポップアップウィンドウのキャッシュ
        /// </summary>
        private PopUpWindow _popUpWindow;

        /// <summary>
        /// フレンドシーンのキャッシュ
        /// </summary>
        private FriendScene _friendScene;

        /// <summary>
        /// フレンドデータのキャッシュ
        /// </summary>
        private Domain.Friend.Friend _friend;

        /// <summary>
        /// フレンド詳細データのキャッシュ
        /// </summary>
        private FriendUserDetail _friendUserDetail;

        /// <summary>
        /// ユーザーID
        /// </summary>
        private int _userId;

        /// <summary>
        /// エンブレム画像管理
        /// </summary>
        private EmblemSpriteStorage _spriteStorage;

        /// <summary>
        /// On first access the popup prefab is loaded from Resources and created under this
        /// window's parent, so it is a sibling of the window and not a child. Its scale and local
        /// position are then reset so it sits at the parent's origin at normal size.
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
            // A new sprite storage is created and loaded on each Initialize call and is passed to
            // the emblem view every time Show runs.
            _spriteStorage = new EmblemSpriteStorage();
            _spriteStorage.LoadSprites();
        }

        /// <summary>
        /// 表示
        /// </summary>
        public void Show(Domain.Friend.Friend friend, FriendUserDetail friendUserDetail)
        {
            _friend = friend;
            _friendUserDetail = friendUserDetail;

            gameObject.SetActive(true);

            var gd = GlobalData.Instance;
            // The character image stays transparent until the asynchronous costume image load
            // assigns the sprite and turns it white.
            _charaImge.color = Color.clear;
            // CostumeId is built from the raw costume id and supplies the chara id, month and
            // number that the image loader takes.
            var costumeId = new CostumeId(friendUserDetail.CostumeId);
            GameAssetManager.Instance.LoadCharaCostumeImageCheckGK(costumeId.CharaId, costumeId.Month, costumeId.No, (sprite) =>
            {
                _charaImge.sprite = sprite;
                _charaImge.color = Color.white;
            });
            _userNameText.text = friendUserDetail.Name;
            _userRankText.text = friendUserDetail.Rank.ToString();
            _viewIdText.text = friendUserDetail.ViewId.ToString();
            // The costume id must exist in the costume master, because the record's name is read
            // with no null check.
            MasterCostumeRecord masterCostumRecord = MasterDataManager.Instance.MasterCostume.Find(friendUserDetail.CostumeId);
            _costumeNameText.text = masterCostumRecord.name;
            _allavoText.text = friendUserDetail.Allavo.ToString();

            UpdateEmblemView(friendUserDetail.EmblemId);

            // The count includes requests the player has sent as well as current friends.
            int FriendCount = gd.FriendList.GetFriendAndRequestToCount(); //フレンドの数+申請中の数

            // Capacity comes from the local player's rank, not from the viewed user's rank.
            MasterUserRankRecord masterUserRank = MasterDataManager.Instance.MasterUserRank.Find(gd.User.Rank); //現在のランクデータ

            // isMax stays true while there is room and becomes false once the count reaches
            // max_friend. For example, with max_friend 30, a count of 29 keeps it true, and a
            // count of 30 makes it false, which hides the apply and accept buttons below.
            bool isMax = true;

            //上限に達しているなら無効にする
            if (FriendCount >= masterUserRank.max_friend)
            {
                isMax = false;
            }

            // None shows only YES labelled 申請, and only when there is room. Friend shows YES
            // labelled 解除. RequestTo shows YES labelled 取消. RequestFrom shows NO labelled 拒否, plus
            // YES labelled 承認 when there is room. Any other state leaves the buttons as an earlier
            // Show set them.
            switch (friend.State)
            {
                case FriendState.None: //何もしていない
                    _falseButton.gameObject.SetActive(false);
                    _trueButton.gameObject.SetActive(isMax);
                    _trueButtonText.text = ("申請");
                    break;
                case FriendState.Friend: //フレンド
                    _falseButton.gameObject.SetActive(false);
                    _trueButton.gameObject.SetActive(true);
                    _trueButtonText.text = ("解除");
                    break;
                case FriendState.RequestTo: //申請中
                    _falseButton.gameObject.SetActive(false);
                    _trueButton.gameObject.SetActive(true);
                    _trueButtonText.text = ("取消");
                    break;
                case FriendState.RequestFrom: //申請を受けている
                    _falseButton.gameObject.SetActive(true);
                    _trueButton.gameObject.SetActive(isMax);
                    _falseButtonText.text = ("拒否");
                    _trueButtonText.text = ("承認");
                    break;
            }
        }


        /// <summary>
        /// エンブレムビュー更新
        /// </summary>
        private void UpdateEmblemView(int emblemId)
        {
            // The emblem id must exist in the emblem master, because the record's rarity and name
            // are read with no null check.
            var emblemMasterRecord = MasterDataManager.Instance.MasterEmblem.Find(emblemId);
            _emblemMedalView.SetEmblemObject(emblemMasterRecord.rarity, emblemMasterRecord.name, _spriteStorage);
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
        public void OnClickButtonClose()
        {
            var audioManager = AudioManager.Instance;
            audioManager.PlaySE(Constants.SE_BT_02);
            // Hiding only deactivates the window; the stored friend and detail data stay until the
            // next Show.
            Hide();
        }

        /// <summary>
        /// NOボタンを押下したとき
        /// </summary>
        public void OnClickButtonFalse()
        {
            var audioManager = AudioManager.Instance;
            audioManager.PlaySE(Constants.SE_BT_01);

            // Only RequestFrom has a NO action; in every other state the button only plays the
            // sound.
            switch (_friend.State)
            {
                //フレンド申請を拒否する
                case FriendState.RequestFrom:
                    StartCoroutine(_friendScene.RequestFriendRejectAPI(_friendUserDetail.ViewId));
                    break;
            }
        }

        /// <summary>
        /// YESボタンを押下したとき
        /// </summary>
        public void OnClickButtonTrue()
        {
            var audioManager = AudioManager.Instance;
            audioManager.PlaySE(Constants.SE_BT_01);

            // The state checked here is the one stored at Show time; it is not read again from the
            // global friend list.
            switch (_friend.State)
            {
                //フレンド申請を行う
                case FriendState.None:
                    // The coroutine belongs to this window, and Unity stops it if this window's
                    // GameObject is deactivated before the request finishes.
                    StartCoroutine(_friendScene.RequestFriendRequestAPI(_friendUserDetail.ViewId));
                    break;
                //フレンドを解除する
                case FriendState.Friend:
                    StartCoroutine(_friendScene.RequestFriendRemoveAPI(_friendUserDetail.ViewId));
                    break;
                //フレンド申請を取り消す
                case FriendState.RequestTo:
                    StartCoroutine(_friendScene.RequestFriendRequestCancelAPI(_friendUserDetail.ViewId));
                    break;
                //フレンド申請を承認する
                case FriendState.RequestFrom:
                    StartCoroutine(_friendScene.RequestFriendAcceptAPI(_friendUserDetail.ViewId));
                    break;
            }
        }
    }
}
