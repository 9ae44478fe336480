/*
 * Runs the club member detail screen for one character. Start gathers the global menu, background
 * music, the character's album image and backgrounds, the skill and profile views and the club
 * room state, then hides the loading overlay. After that the SD character animation loads in the
 * background. Button handlers switch between the detail and rotated full-body views or leave for
 * the costume, skill and list scenes, passing the character id as a scene argument. Choosing this
 * character for the club room only sets a flag while the scene runs. When the scene ends, that
 * flag sends the choice to the server, and IsEndSceneOK stays false until the response has been
 * stored.
 */
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Allavo.View.Common;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.View.ClubMember;
using Allavo.Domain.Chara;

namespace Allavo.Scene
{
    public class ClubMemberScene : SceneBase
    {
        public enum ScreenType
        {
            Detail, //主表示
            Zoom, // チラ見せ
        };
        /// <summary>
        /// Read by LateUpdate to pause the SD animation in Zoom. ChangeScreen sets it only for
        /// Zoom, so callers that go back to Detail must set it themselves, as
        /// OnClickJyouhanshinButton does.
        /// </summary>
        private ScreenType _screen;

        [SerializeField]
        private GameObject _buttonBushituObj;
        [SerializeField]
        private GameObject _buttonGlobalMenuObj;
        [SerializeField]
        private GameObject _settingBushituObj;
        [SerializeField]
        private Button _partnerCharaSelectButton;
        [SerializeField]
        private Text _partnerCharaNameText;

        [SerializeField]
        private Transform _globalMenuParent;
        [SerializeField]
        private Image _bgImage;
        [SerializeField]
        private Image _charaImage;
        [SerializeField]
        private Image _charaImageZoom;
        [SerializeField]
        private Image _buttonJyouhanshin;
        [SerializeField]
        private Image _buttonZenshin;
        [SerializeField]
        private Image _buttonBack;
        [SerializeField]
        private ClubMemberNameView _clubMemberNameView;
        [SerializeField]
        private ClubMemberStatusView _clubMemberStatusView;
        [SerializeField]
        private ClubMemberCostumeView _clubMemberCostumeView;
        [SerializeField]
        private ClubMemberFieldSkillView _clubMemberFieldSkill1View;
        [SerializeField]
        private ClubMemberFieldSkillView _clubMemberFieldSkill2View;
        [SerializeField]
        private ClubMemberBenchSkillView _clubMemberBenchSkillView;
        [SerializeField]
        private ClubMemberProfileView _clubMemberProfileView;
        [SerializeField]
        private ClubMemberStatusWindowView _clubMemberStatusWindowView;

        [SerializeField]
        private FooterInfoBar _footerInfoBar;

        [SerializeField]
        private GameObject _detailViewObj;
        [SerializeField]
        private RectTransform _scrollViewContent;
        [SerializeField]
        private GameObject _sdCharaView;

        [SerializeField]
        private PartnerSelectWindow _partnerSelectWindow;

        private GlobalMenuView _globalMenuView;
        private ClubMemberSdAnimationView _sdAnimation;

        /// <summary>
        /// Taken from the global character list in Start. LoadAsset reads its id and costume month
        /// and number.
        /// </summary>
        private Chara _chara;
        private int _charaId;
        /// <summary>
        /// Sent to the server as the partner. It stays 0 (shown as not set) unless Start reads it
        /// from the user or SetPartnerCharaId is called.
        /// </summary>
        private int _partnerCharaId;
        /// <summary>
        /// Set by the club room and partner buttons. OnSceneEnd checks it to decide whether to send
        /// the club room request.
        /// </summary>
        private bool _isSetBushituChara;

        private Sprite _bgSprite;
        private Sprite _bgZoomSprite;

        private TouchManager _touchManager;
        /// <summary>
        /// Names both the SD animation bundle file and the prefab asset inside it in
        /// loadAssetBundleScene.
        /// </summary>
        private string _sdCharacterAssetBundleName = "00001";
        /// <summary>
        /// Becomes true either at scene end without a pending request or after the club room
        /// response is stored. IsEndSceneOK returns it directly.
        /// </summary>
        private bool _isLoadEnd;

        private RectTransform _buttonBushituRectTransform;
        /// <summary>
        /// Cached in Start before the first reposition, so passing true to
        /// UpdateButtonBushituPosition can restore the layout position.
        /// </summary>
        private Vector2 _buttonBushituOriginalPos;

        /// <summary>
        /// Start is called just before any of the
        /// Update methods is called the first time.
        /// </summary>
        private IEnumerator Start()
        {
            // The overlay is hidden at the end of Start, only after every awaited load and the
            // music switch are done.
            Amazing.Unity.SingletonMonoBehaviour<Loading>.Instance.Show(0f);
            // 全体メニューView
            if (_globalMenuView == null)
            {
                // The menu is built once. The null check stops a second instance if this runs
                // again on the same object.
                GameObject prefab = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
                _globalMenuView = UIUtil.Instantiate<GlobalMenuView>(prefab, _globalMenuParent, false);
                _globalMenuView.Initialize();
            }

            // 共通コンテンツ等の初期化
            yield return Initialize();

            _footerInfoBar.Initialize(Amazing.Unity.SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneName());

            // Set only when the club member music is not already playing. This keeps music that
            // carries over from the previous scene from restarting.
            bool changeBGM = false;
            // 部員選択BGMが再生されていない場合
            if (AudioManager.Instance.IsPlayingBGM(SoundConstants.BGM_ClubmemberSelectScene) == false)
            {
                changeBGM = true;
                // Music loading runs alongside the asset loads below. Its completion is polled
                // near the end of Start.
                StartCoroutine(Amazing.Unity.SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadBGM(SoundConstants.BGM_ClubmemberSelectScene, false, null));

            }

            // Created before the SD load starts, because the load callback in loadAssetBundleScene
            // calls Initialize on it.
            _sdAnimation = new ClubMemberSdAnimationView();

            AllavoSceneManager sceneManager = AllavoSceneManager.Instance;

            int charaId = sceneManager.GetSceneArg<int>(SceneArg.ClubMember_CharaId, 0);
            // A missing scene argument comes back as the default 0, and the screen then falls back
            // to character 1.
            if (charaId == 0)
            {
                charaId = 1;
            }
            _charaId = charaId;
            _isSetBushituChara = false;

            _chara = GlobalData.Instance.CharaList.GetChara(charaId);
            _clubMemberStatusWindowView.SetChara(_chara);
            // Awaited because LoadAsset reads _chara and ChangeScreen needs the background sprites
            // it fills in.
            yield return StartCoroutine(LoadAsset());
            // Not awaited, so the screen is shown while the SD animation is still loading.
            // LateUpdate ignores the animation until it is ready.
            StartCoroutine(loadAssetBundleScene());

            ChangeScreen(ClubMemberScene.ScreenType.Detail);

            _clubMemberNameView.UpdateView(charaId);
            _clubMemberStatusView.UpdateView(charaId);
            _clubMemberCostumeView.UpdateView(charaId);
            _clubMemberFieldSkill1View.UpdateView(charaId, 1);
            _clubMemberFieldSkill2View.UpdateView(charaId, 2);
            _clubMemberBenchSkillView.UpdateView(charaId);
            _clubMemberProfileView.UpdateView(charaId);
            _clubMemberStatusWindowView.UpdateView();

            _buttonBushituRectTransform = _buttonBushituObj.GetComponent<RectTransform>();
            // Must run before either UpdateButtonBushituPosition call below. Otherwise true would
            // restore a zero vector.
            _buttonBushituOriginalPos = _buttonBushituRectTransform.localPosition;

            _settingBushituObj.SetActive(false);

            GlobalData globalData = GlobalData.Instance;
            User user = globalData.User;
            int bushituId = user.ClubroomCharaId;
            // When this character is already the club room character, the screen opens in the
            // selected state with the stored partner. No request is queued, because
            // _isSetBushituChara stays false.
            if (bushituId == _charaId)
            {
                _buttonBushituObj.SetActive(false);
                _settingBushituObj.SetActive(true);
                UpdateButtonBushituPosition(true);
                _partnerCharaSelectButton.gameObject.SetActive(true);
                _partnerCharaId = user.PartnerCharaId;
                UpdatePartnerCharaNameText();
            }
            else
            {
                UpdateButtonBushituPosition(false);
                _partnerCharaSelectButton.gameObject.SetActive(false);
            }

            
            _partnerSelectWindow.Initialize(this);
            // Index 0 scrolls the detail content to its top section, as worked through in
            // SetScrollViewPosition.
            SetScrollViewPosition(0);

            if (changeBGM)
            {
                // Polled once per frame until the music asset is loaded. Only then is the old
                // music stopped, so there is no silent gap while it loads.
                while (Amazing.Unity.SingletonMonoBehaviour<CriAudioAssetManager>.Instance.IsLoaded() == false)
                {
                    yield return null;
                }
                AudioManager.Instance.StopAllBGM ();
                AudioManager.Instance.PlayBGM(SoundConstants.BGM_ClubmemberSelectScene);
             }
            Amazing.Unity.SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);
        }

        /// <summary>
        /// Runs after Update each frame. It only drives the SD animation in the detail view and
        /// only once the animation root exists.
        /// </summary>
        private void LateUpdate()
        {
            if (_screen == ScreenType.Zoom)
            {
                return;
            }
            if (_sdAnimation == null)
            {
                return;
            }
            if (_sdAnimation.SpriteStudioRoot == null)
            {
                return;
            }
            _sdAnimation.UpdateSdCharaAnimation();

            // _touchManager is created only after the SD prefab loads, so taps are ignored until
            // then. Each finished touch on the SD view switches its animation.
            if (_touchManager != null && _touchManager.IsTouchObject(_sdCharaView, Amazing.Unity.TouchInfo.Ended))
            {
                _sdAnimation.ChangeSdCharaAnimation();
            }
        }

        /// <summary>
        /// シーン終了演出開始時の処理。
        /// </summary>
        public override void OnSceneEnd()
        {
            // The server request is sent only if the club room or partner button was pressed here.
            // Otherwise the scene may end right away.
            base.OnSceneEnd();
            // API送信
            if (_isSetBushituChara)
            {
                // IsEndSceneOK stays false until the response callback has updated the user data,
                // so the scene transition waits for it.
                StartCoroutine(RequestClubMemberAPI());
            }
            else
            {
                _isLoadEnd = true;
            }
        }

        public override bool IsEndSceneOK()
        {
            // Polled by the scene flow after OnSceneEnd, and false holds back the end of the
            // scene.
            if (_isLoadEnd)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ダウンロード＆更新チェック終了後、遷移前に呼ばれます。
        /// </summary>
        /// <returns></returns>
        public IEnumerator LoadAsset()
        {
            // CharaSdWindow初期化
            _charaImage.color = Color.clear;
            // Both images stay transparent until the album sprite arrives, so an empty or stale
            // sprite never shows.
            _charaImageZoom.color = Color.clear; 
            // 立ち絵を取得・初期化
            bool isComp = false;
            // The same sprite is used for the detail image and the full-body image. SetCharaScale
            // picks which one is visible.
            GameAssetManager.Instance.LoadCharaAlbumImage(_chara.CharaId, _chara.Costume.Month, _chara.Costume.No, (sprite)=> { 
                _charaImage.sprite = sprite;
                _charaImage.color = Color.white;
                
                _charaImageZoom.sprite = sprite;
                _charaImageZoom.color = Color.white;

                isComp = true;
            });
            // Waits one frame at a time for the callback to set isComp. If the callback never
            // runs, this coroutine and Start do not continue.
            while(isComp == false)
            {
                yield return 0;
            }
 
            // The classroom background is shown at once and is also kept for SetContentsView to
            // restore.
            int bgId = BgAssetManager.Instance.GetBgId(BgBaseId.Classroom);
            yield return BgAssetManager.Instance.LoadAsset(bgId, (asset) =>
            {
                _bgSprite = asset;
                _bgImage.sprite = _bgSprite;
            });

            // The noon map background is only stored here. SetZoom puts it on the background
            // image.
            bgId = BgAssetManager.Instance.GetBgId(BgBaseId.AllavoMap, BgTimeZoneId.Noon);
            yield return BgAssetManager.Instance.LoadAsset(bgId, (asset) =>
            {
                _bgZoomSprite = asset;
            });
        }

        /// <summary>
        /// Loads an asset of type T1 from an SD bundle and hands it to callback along with path.
        /// The cast (T2)(object)path only works when T2 can hold a string, and the one caller uses
        /// string.
        /// </summary>
        private IEnumerator LoadSdAssetAsync<T1, T2>(string assetBundleName, string assetName, string path, System.Action<T1, T2> callback) where T1 : UnityEngine.Object
        {
            var request = AssetBundles.SdAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T1));
            // With no request, the coroutine ends and the callback is never called.
            if (request == null)
            {
                yield break;
            }

            yield return StartCoroutine(request);

            if (request.IsError())
            {
                // A new coroutine for the same arguments is built as the retry action for the
                // error alert. Pressing retry runs the whole load again, recursively, with the
                // same callback.
                IEnumerator retryCallback = LoadSdAssetAsync<T1, T2>(assetBundleName, assetName, path, callback);
                yield return StartCoroutine(request.ShowErrorAlert(retryCallback));
            }
            else
            {
                callback(request.GetAsset<T1>(), (T2)(object)path);
            }
        }


        /// <summary>
        /// Loads the shared SpriteStudio animation prefab, then this character's SD texture. The
        /// texture is applied to a copy of the prefab placed under _sdCharaView.
        /// </summary>
        private IEnumerator loadAssetBundleScene()
        { 
            // With the default bundle name this builds "sd-animation-00001.unity3d", and "00001"
            // is also the asset name.
            string assetBundleFileName = "sd-animation-" + _sdCharacterAssetBundleName + ".unity3d";
            var request = AssetBundles.SdAssetBundleManager.LoadAssetAsync(assetBundleFileName, _sdCharacterAssetBundleName, typeof(GameObject));
            if ( request == null )
            {
                // With no request, _touchManager is never created, so LateUpdate never reacts to
                // touches.
                yield break;
            }

            yield return StartCoroutine(request);

            if (request.IsError())
            {
                // エラー時のハンドリング
                IEnumerator retryCallback = loadAssetBundleScene();
                yield return StartCoroutine(request.ShowErrorAlert(retryCallback));
            }
            // Read after the error branch too. The null check below is the only guard before the
            // prefab is used.
            GameObject prefab = request.GetAsset<GameObject>();
            if ( prefab != null )
            { 
                Script_SpriteStudio_Root script = prefab.GetComponent<Script_SpriteStudio_Root>();

                // SD
				string fileName = StringUtility.fillZero(_charaId, 5);
                // The padded character id is used both in the bundle file name and as the asset
                // name inside it.
                assetBundleFileName = "sd-" + fileName + ".unity3d";
                yield return LoadSdAssetAsync<Texture2D, string>(assetBundleFileName, fileName, string.Empty, (asset, assetPath) =>
                {
                    Texture2D sdTextureAsset = (Texture2D)asset;
                    string debugMsg = string.Empty;
                    debugMsg += "format" + sdTextureAsset.format;

                    // The loaded prefab is instantiated, and the table materials are copied before
                    // swapping texture slot 0. This way the change applies only to this instance's
                    // copies.
                    script = GameObject.Instantiate(script) as Script_SpriteStudio_Root;
                    script.TableMaterialCopySet();
                    script.TextureChangeTableMaterial(0, sdTextureAsset);
                    script.transform.SetParent(_sdCharaView.transform);
                    script.transform.localScale = Vector3.one;
                    _sdAnimation.Initialize(script, _charaId);
                    // The container is halved after the instance is parented at scale one, so the
                    // animation shows at half size.
                    _sdCharaView.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    _sdCharaView.SetActive(true);
                });

                // Created only once the SD prefab was found, which turns on touch handling in
                // LateUpdate.
                _touchManager = Amazing.Unity.SingletonMonoBehaviour<TouchManager>.CreateInstance();
            }
            
        }

        /// <summary>
        /// Sends this character as the club room character with the current partner id. It then
        /// copies the ids the server returned into the cached user data and marks the scene ready
        /// to end.
        /// </summary>
        private IEnumerator RequestClubMemberAPI()
        {
            UserSetClubroomCharaIdAPIRequest requestParam = new UserSetClubroomCharaIdAPIRequest();
            requestParam.charaId = _charaId;
            requestParam.partnerCharaId = _partnerCharaId;

            UserSetClubroomCharaIdAPI api = new UserSetClubroomCharaIdAPI();

            bool isCompFlg = false;
            api.Request(requestParam, (response) =>
            {
                GlobalData globalData = GlobalData.Instance;
                // The user data is updated from the response values, not the sent values.
                globalData.User.SetClubroomCharaId(response.charaId);
                globalData.User.SetPartnerCharaId(response.partnerCharaId);
 
                isCompFlg = true;
            });

            // Polls each frame, so _isLoadEnd, and with it the end of the scene, waits on the
            // callback.
            while(isCompFlg == false)
            {
                yield return 0;
            }
            _isLoadEnd = true;
        }

        /// <summary>
        /// Detail does not touch _screen. Only Zoom records itself here, so the callers set _screen
        /// before they call this.
        /// </summary>
        public void ChangeScreen(ScreenType screen)
        {
            switch (screen)
            {
                case ScreenType.Detail://初期画面に戻す
                    SetContentsView(screen);
                    break;
                case ScreenType.Zoom:
                    _screen = ScreenType.Zoom;
                    SetZoom(screen);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 画面の状態を詳細に
        /// </summary>
        public void SetContentsView(ScreenType screen)
        {
            // Shows the detail panel and navigation, and hides the half-body button. The
            // background rotation and scale are then reset from any earlier zoom.
            _detailViewObj.SetActive(true);
            _buttonJyouhanshin.gameObject.SetActive(false);
            _buttonZenshin.gameObject.SetActive(true);
            _buttonBack.gameObject.SetActive(true);
            _buttonGlobalMenuObj.SetActive(true);
            _footerInfoBar.gameObject.SetActive(true);

            // キャラ設定
            SetCharaScale(screen);

            _bgImage.sprite = _bgSprite;
            _bgImage.gameObject.transform.localEulerAngles = Vector3.zero;
            _bgImage.gameObject.transform.localScale =  Vector3.one;
        }

        /// <summary>
        /// 全身のチラ見せ
        /// </summary>
        public void SetZoom(ScreenType screen)
        {
            // Hides the detail panel, navigation and footer, and rotates the half-body button 90
            // degrees. The background is then swapped and rotated to match the rotated full-body
            // image.
            _detailViewObj.SetActive(false);
            _buttonJyouhanshin.gameObject.SetActive(true);
            _buttonZenshin.gameObject.SetActive(false);
            _buttonBack.gameObject.SetActive(false);
            _buttonGlobalMenuObj.SetActive(false);
            _buttonJyouhanshin.gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
            _footerInfoBar.gameObject.SetActive(false);
            
            // キャラ設定
            SetCharaScale(screen);

            // 全身のチラ見せの背景が違う
            _bgImage.sprite = _bgZoomSprite;
            // The scale is left alone here. SetContentsView resets it to one when the view goes
            // back to detail.
            _bgImage.gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
        }

        /// <summary>
        /// 立ち絵の拡大率を設定 画像差し替えだけはほかの関数でやってください
        /// </summary>
        /// <param name="screen"></param>
        private void SetCharaScale(ScreenType screen)
        {
            // Both images always get the same scale, and z is set to 0. The detail image is never
            // rotated, while the full-body image is rotated only in Zoom below.
            float scaleValue = 1.8f;

            // 立ち絵
            _charaImage.gameObject.transform.localScale = new Vector3(scaleValue, scaleValue, 0);
            _charaImage.gameObject.transform.localEulerAngles = Vector3.zero;
            
            // 立ち絵全身
            _charaImageZoom.gameObject.transform.localPosition = Vector3.zero;
            _charaImageZoom.gameObject.transform.localScale = new Vector3(scaleValue, scaleValue, 0);
            _charaImageZoom.gameObject.transform.localEulerAngles =  Vector3.zero;

            // ボタン表示切替え
            switch (screen)
            {
                case ScreenType.Detail://初期画面に戻す
                    _charaImage.gameObject.SetActive(true);
                    _charaImageZoom.gameObject.SetActive(false);
                    break;
                case ScreenType.Zoom:
                    _charaImage.gameObject.SetActive(false);
                    _charaImageZoom.gameObject.SetActive(true);
                    _charaImageZoom.gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
                    break;
                default:
                    break;
            }
        }

        #region public関数

        /// <summary>
        /// 初期位置を指定
        /// </summary>
        private void SetScrollViewPosition(int index)
        {
            //表示されているUIの縦のピクセル数
            RectTransform mask = _scrollViewContent.parent as RectTransform;
            // Scrolls the content so the child at index is centred in the mask. This assumes all
            // children have equal height.
            float maskDisplayHeight = mask.sizeDelta.y;

            //全体のUIの縦のピクセル数
            float contentsHeight = _scrollViewContent.sizeDelta.y;
            // When the content fits inside the mask there is nothing to scroll, so the position is
            // left as it is.
            if (contentsHeight <= maskDisplayHeight)
            {
                return;
            }

            //スクロールが可能な全体画面数
            int slideCount = _scrollViewContent.childCount;

            //全体のUIのノーマライズされた縦のピクセル数
            float selfNormalizedPos = (index + 0.5f) / slideCount;

            //表示されているUIのピクセル数に対応するスクロール位置
            float displayHeightNormalizedPos = selfNormalizedPos - 0.5f * maskDisplayHeight / contentsHeight;

            //uGUIのスクロール制御でのスクロール位置
            float maxScrollPossit = displayHeightNormalizedPos / (1.0f - (maskDisplayHeight / contentsHeight));

            // Divides by the scrollable fraction, 1 − 1000/3000 = 0.667, so index 0 gives 0 and
            // index 1 gives 0.5.
            ScrollRect scrollRect = mask.GetComponent<ScrollRect>();
            // uGUI measures vertical position from the bottom, so it is inverted and clamped.
            // Index 0 gives 1 (top) and index 1 gives 0.5 (middle).
            scrollRect.verticalNormalizedPosition = Mathf.Clamp((1.0f - maxScrollPossit), 0, 1);
        }

        /// <summary>
        /// 全身見せることボタン　
        /// </summary>
        public void OnClickZenshinButton()
        {
            AudioManager.Instance.PlaySE(SoundConstants.SE_System_SelectButtonType1);
            // The state is set before ChangeScreen so that LateUpdate stops driving the SD
            // animation.
            _screen = ScreenType.Zoom;
            ChangeScreen(_screen);
        }

        /// <summary>
        /// 上半身見せることボタン　
        /// </summary>
        public void OnClickJyouhanshinButton()
        {
            AudioManager.Instance.PlaySE(SoundConstants.SE_System_SelectButtonType1);
            // Resets the state that ChangeScreen leaves alone for Detail, so that LateUpdate
            // resumes the SD animation.
            _screen = ScreenType.Detail;
            ChangeScreen(_screen);
        }

        /// <summary>
        /// 衣装ボタン
        /// </summary>
        public void OnClickCostumeButton()
        {
            AudioManager.Instance.PlaySE(SoundConstants.SE_System_SelectButtonType1);
            AllavoSceneManager sceneManager = AllavoSceneManager.Instance;
            // The costume scene reads this character from the argument under its own key.
            sceneManager.AddSceneArg(SceneArg.Costume_CharaId, _charaId);
            sceneManager.LoadScene("Costume", false);
        }

        /// <summary>
        /// Overlayスキルボタン  
        /// </summary>
        /// 
        public void OnClickFieldSkillButton(int num)
        {
            AudioManager.Instance.PlaySE(SoundConstants.SE_System_SelectButtonType1);
            AllavoSceneManager sceneManager = AllavoSceneManager.Instance;
            sceneManager.AddSceneArg(SceneArg.Skill_CharaId, _charaId);
            // The skill scene is told which kind of slot to change and, for field skills, which
            // slot number (1 or 2, as passed by the two field skill views in Start).
            sceneManager.AddSceneArg(SceneArg.Skill_ChangeSkillType, (int)SkillChangeType.Field);
            sceneManager.AddSceneArg(SceneArg.Skill_FieldSkillNum, num);
            sceneManager.LoadScene("Skill", false);
        }

        /// <summary>
        /// Benchスキルボタン   
        /// </summary>
        public void OnClickBenchSkillButton()
        {
            AllavoSceneManager sceneManager = AllavoSceneManager.Instance;
            // Unlike the field skill button, no slot number is passed for the bench skill.
            sceneManager.AddSceneArg(SceneArg.Skill_CharaId, _charaId);
            sceneManager.AddSceneArg(SceneArg.Skill_ChangeSkillType, (int)SkillChangeType.Bench);
            sceneManager.LoadScene("Skill", false);
        }

        /// <summary>
        /// 部室ボタン   
        /// </summary>
        public void OnClickBushituButton()
        {
            AudioManager.Instance.PlaySE(SoundConstants.SE_System_SelectButtonType1);
            // Nothing is sent yet. OnSceneEnd sends the request with the current _partnerCharaId,
            // which may still be 0.
            _isSetBushituChara = true;

            _buttonBushituObj.SetActive(false);
            _settingBushituObj.SetActive(true);
            UpdateButtonBushituPosition(true);
            _partnerCharaSelectButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// お相手キャラ選択ボタン   
        /// </summary>
        public void OnClickPartnerSelectButton()
        {
            AudioManager.Instance.PlaySE(SoundConstants.SE_System_SelectButtonType1);
            // Marks the club room choice too, since the partner is sent in the same request as the
            // club room character.
            _isSetBushituChara = true;

            _buttonBushituObj.SetActive(false);
            _settingBushituObj.SetActive(true);

            // The window was given this scene in Start. SetPartnerCharaId and
            // UpdatePartnerCharaNameText are the public entry points for reporting a choice back.
            _partnerSelectWindow.Display(_charaId);
        }

        /// <summary>
        /// 戻るボタン   
        /// </summary>
        public void OnClickBackButton()
        {
            AudioManager.Instance.PlaySE(SoundConstants.SE_System_CancelButton);
            AllavoSceneManager sceneManager = AllavoSceneManager.Instance;
            // The list scene gets this character's id under its own key.
            sceneManager.AddSceneArg(SceneArg.ClubMemberList_CharaId, _charaId);
            sceneManager.LoadScene("ClubMemberList", false);
        }

        /// <summary>
        /// パートナーキャラID設定 
        /// </summary>
        public void SetPartnerCharaId(int charaId)
        {
            // Only stores the id. The label changes only after UpdatePartnerCharaNameText is
            // called.
            _partnerCharaId = charaId;
        }

        /// <summary>
        /// パートナー文言設定 
        /// </summary>
        public void UpdatePartnerCharaNameText()
        {
            string name;
            // A partner id of 0 means no partner, and shows the placeholder text instead of a
            // master data lookup.
            if (_partnerCharaId == 0)
            {
                name = "未設定";
            }
            else
            {
                // Non-zero ids are looked up in the character master data by id.
                MasterCharaRecord record = MasterDataManager.Instance.MasterChara.Find(_partnerCharaId);
                name = record.Name;
            }

            // The name is wrapped in a rich-text color tag, which the Text component shows only if
            // rich text is on.
            string text = string.Format("<color=#{0}>{1}</color>", "37271E", name);
            _partnerCharaNameText.text = text;
        }

        /// <summary>
        /// 部室ボタン再配置 
        /// </summary>
        public void UpdateButtonBushituPosition(bool isSelected)
        {

            // true puts the button back at the layout position cached in Start. false moves it to
            // a fixed local position of (0, 10).
            if (isSelected)
            {
                _buttonBushituRectTransform.localPosition = (Vector3)_buttonBushituOriginalPos;
            }
            else
            {
                _buttonBushituRectTransform.localPosition = (Vector3)new Vector2(0,10);
            }
        }
        #endregion
    }
}
