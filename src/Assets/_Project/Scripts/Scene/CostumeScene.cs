/*
 * Runs the costume selection screen for one character. Start shows a loading screen while it loads
 * the background, the character's current costume, the owned-costume list and the confirmation
 * popup, and it switches to the costume BGM if that is not already playing. Picking a costume in
 * the list opens ShowConfirmWindow, and its OK button calls SetCostumeId, which changes only the
 * local selection and the list cursor. Nothing goes to the server until OnSceneEnd, which calls
 * the change-costume API only when the selection differs from the character's stored costume.
 * _isLoadEnd is the shared flag that IsEndSceneOK reports, so the scene transition waits for that
 * request to finish.
 */
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Costume;
using Allavo.View.Costume;
using Allavo.View.Gadget;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using UnityEngine.Events;
using Allavo.View.Common;

namespace Allavo.Scene
{
    /// <summary>
    /// 衣装設定画面.
    /// </summary>
    public class CostumeScene : SceneBase
    {
        /// <summary>背景画像.</summary>
        [SerializeField]
        private Image _bgImage;
        /// <summary>選択されている衣装のディテール.</summary>
        [SerializeField]
        private ObjectDetail _costumeSelectedView;
        /// <summary>衣装リスト表示ビュー.</summary>
        [SerializeField]
        private Allavo.View.Costume.CostumeListView _costumeListView;
        /// <summary>衣装選択確認ダイアログ.</summary>
        [SerializeField]
        private CostumePopUpWindowView _popUpWindow;
        /// <summary>フッター情報.</summary>
        [SerializeField]
        private Allavo.View.Common.FooterInfoBar _footerInfoBar;

        /// <summary>主人公.</summary>
        private Chara _chara;
        /// <summary>選択中の衣装.</summary>
        private MasterCostumeRecord _selectMasterCostume;

        /// <summary>マスターデータマネージャ.</summary>
        private MasterDataManager _masterData;
        /// <summary>グローバルデータ.</summary>
        private GlobalData _grobalData;
        /// <summary>ロード終了.</summary>
        private bool _isLoadEnd;
        /// <summary> 選択された衣装ID </summary>
        private int _selectCostumeId = -1;
        /// <summary>戻るシーン.</summary>
        private string _backScene;

        /// <summary>
        /// 開始.
        /// </summary>
        /// <returns>コルーチン.</returns>
        private IEnumerator Start()
        {
            //ローディング表示
            Loading.Instance.Show(0f);

            // 初期化
            yield return Initialize();

            _footerInfoBar.Initialize(AllavoSceneManager.Instance.GetSceneName());

            // changeBGM records whether this scene started loading the costume BGM. Later it
            // decides whether Start waits for that load and restarts playback.
            bool changeBGM = false;

            // 衣装画面のBGMが流れていたらスキップ
            if (!AudioManager.Instance.IsPlayingBGM((int)BgmId.Costume) == true)
            {
                changeBGM = true;
                // The BGM load runs as its own coroutine alongside the rest of setup. The wait for
                // it happens near the end of Start.
                StartCoroutine(CriAudioAssetManager.Instance.LoadBGM((int)BgmId.Costume));
            }

            AllavoSceneManager sceneManager = AllavoSceneManager.Instance;
            // The character id comes from a scene argument. When the argument is absent it
            // defaults to 0, and 0 falls back to character 1.
            int charaId = sceneManager.GetSceneArg<int>(SceneArg.Costume_CharaId, 0);
            if (charaId == 0)
            {
                charaId = 1;
            }

            _masterData = MasterDataManager.Instance;
            _grobalData = GlobalData.Instance;
            _chara = _grobalData.CharaList.GetChara(charaId);

            //背景,ライト読み込み
            yield return StartCoroutine(LoadAsset());

            // _selectCostumeId starts equal to the character's current costume. This is what lets
            // OnSceneEnd detect that nothing changed.
            _selectCostumeId = _chara.Costume.CostumeId;
            _selectMasterCostume = _masterData.MasterCostume.Find(_selectCostumeId);

            //選択中の衣装詳細
            _costumeSelectedView.SetCostume(_selectMasterCostume.costumeId);
            _costumeSelectedView.InitListenerButton();
			_costumeSelectedView.LoadAssetCoroutine(this, true);

            // The list view is given this scene before it is filled. CreateCostumeList then adds
            // the entries and resets scrolling.
            _costumeListView.InitView(this);
            CreateCostumeList();

            _popUpWindow.Initialize();

            if (changeBGM == true)
            {
                // Waits one frame at a time until the BGM started above has loaded, so PlayBGM
                // runs only on a loaded track.
                while (CriAudioAssetManager.Instance.IsLoaded() == false)
                {
                    yield return null;
                }

                AudioManager.Instance.StopAllBGM(); // このシーンから移動してくる場合、違うBGMが流れている場合もあるので
                AudioManager.Instance.PlayBGM((int)BgmId.Costume);
            }

            // The return scene is read and then removed from the scene arguments. When it is
            // absent it defaults to "Clubmember", which OnClickBackButton treats specially.
            _backScene = sceneManager.GetSceneArgAndDelete<string>(SceneArg.Costume_BackScene);
            if (_backScene == null)
            {
                _backScene = "Clubmember";
            }

            //ローディング非表示
            Loading.Instance.Hide(.5f);
            yield break;
        }

        /// <summary>
        /// シーン終了.
        /// </summary>
        public override void OnSceneEnd()
        {
            base.OnSceneEnd();

            // This compares against the character's stored costume. So picking another costume and
            // then picking the original one again also skips the request.
            if (_selectCostumeId == _chara.Costume.CostumeId)
            {
                //選択中の衣装が変わってない時はリクエストスキップ
                _isLoadEnd = true;
                return;
            }

            // Otherwise _isLoadEnd stays false until RequestCostumeAPI completes, and IsEndSceneOK
            // holds the transition until then.
            StartCoroutine(RequestCostumeAPI());
        }

        /// <summary>
        /// 次に移るシーンの事前ロードが終わったか.
        /// </summary>
        /// <returns>終わったらtrue.</returns>
        public override bool IsEndSceneOK()
        {
            if (_isLoadEnd == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// アセットの読み込み.
        /// </summary>
        /// <returns>コルーチン</returns>
        public IEnumerator LoadAsset()
        {
            // The background is always the classroom base background. Its id is resolved first,
            // and the sprite is assigned to _bgImage in the load callback.
            int bgId = BgAssetManager.Instance.GetBgId(BgBaseId.Classroom);
            yield return BgAssetManager.Instance.LoadAsset(bgId, (asset) => _bgImage.sprite = asset);
        }

        /// <summary>
        /// 衣装変更API呼び出し.
        /// </summary>
        /// <returns>コルーチン.</returns>
        private IEnumerator RequestCostumeAPI()
        {
            var requestParam = new CharaChangeCostumeAPIRequest();
            CharaChangeCostumeAPI api = new CharaChangeCostumeAPI();

            requestParam.charaId = _chara.CharaId;
            requestParam.costumeId = _selectCostumeId;

            bool isCompFlg = false;
            api.Request(requestParam, (response) =>
            {
                // The character is updated from the costume id in the response, not from
                // _selectCostumeId.
                _chara.UpdateCostume(response.costumeId);
                _isLoadEnd = true;
                isCompFlg = true;
            });

            // Yields every frame until the response callback sets isCompFlg.
            while (isCompFlg == false)
            {
                yield return 0;
            }

            _isLoadEnd = true;
        }

        // リストに表示する衣装を生成する
        private void CreateCostumeList()
        {
            // 持っている衣装のリスト.
            var costumes = _grobalData.CostumeList.GetCostumes();
            for (int costumeIndex = 0; costumeIndex < costumes.Count; costumeIndex++)
            {
                // Each owned costume is resolved to its master record. The record's charaId
                // decides whether the costume belongs to the shown character.
                var masterCostume = _masterData.MasterCostume.Find(costumes[costumeIndex].CostumeId);
                // 同キャラの衣装のみ表示.
                if (masterCostume.charaId != _chara.CharaId)
                {
                    continue;
                }

                // Every entry receives the currently selected costume id along with its own
                // record.
                _costumeListView.AddCostume(_selectMasterCostume.costumeId, masterCostume);
            }

            // After the list is filled, scrolling restarts from position 0.
            _costumeListView.CostumeScrollManager.SetScrollPos(0);
            _costumeListView.CostumeScrollManager.StartScroll();
        }

        /// <summary>
        /// 選択された衣装ID設定
        /// </summary>
        /// <param name="costumeId"></param>
        private void SetCostumeId(int costumeId)
        {
            // The previous id is kept so UpdateView receives both the new selection and the old
            // one.
            int lastCostumeId = _selectCostumeId;

            _selectCostumeId = costumeId;
            _selectMasterCostume = _masterData.MasterCostume.Find(_selectCostumeId);

            //選択中の衣装詳細
            _costumeSelectedView.SetCostume(_selectMasterCostume.costumeId);
			_costumeSelectedView.LoadAssetCoroutine(this, true);
            // カーソル更新.
            _costumeListView.UpdateView(_selectCostumeId, lastCostumeId);
        }

        /// <summary>
        /// 承認ウィンドウ表示
        /// </summary>
        public void ShowConfirmWindow(MasterCostumeRecord masterCostume)
        {
            // The message embeds the target costume's name. For example, a costume named X gives
            // "[X]に変更します".
            string popUpMessage = string.Format("[{0}]に変更します", masterCostume.name);

            _popUpWindow.SetButtonOne(false);
            _popUpWindow.SetPopUpWindowActive(true);
            _popUpWindow.SetWindowText(popUpMessage);
            _popUpWindow.SetTrueButtonText("OK");
            // OK applies the candidate through SetCostumeId and closes the popup. Cancel only
            // closes it, leaving the selection unchanged.
            _popUpWindow.SetTrueOnClickCallback(() =>
            {
                SetCostumeId(masterCostume.costumeId);
                _popUpWindow.UpdatePopUp(false);
            });
            _popUpWindow.SetFalseButtonText("キャンセル");
            _popUpWindow.SetFalseOnClickCallback(() =>
            {
                _popUpWindow.UpdatePopUp(false);
            });
            _popUpWindow.UpdatePopUp(true);
            // After the popup is opened, the before and after panels are filled with the current
            // selection and the candidate.
            _popUpWindow.SetBeforeCostumeDetail(_selectMasterCostume);
            _popUpWindow.SetAfterCostumeDetail(masterCostume);
        }

        /// <summary>
        /// 戻るボタンを押した時に呼ばれます.
        /// </summary>
        public void OnClickBackButton()
        {
            // SE再生.
            AudioManager.Instance.PlaySE(SeId.Cancel);

            var sceneManager = AllavoSceneManager.Instance;
            // Only the Clubmember destination receives the character id as a scene argument.
            if (_backScene == "Clubmember")
            {
                sceneManager.AddSceneArg<int>(SceneArg.ClubMember_CharaId, _chara.CharaId);
            }
            sceneManager.LoadScene(_backScene, false);
        }
    }
}
