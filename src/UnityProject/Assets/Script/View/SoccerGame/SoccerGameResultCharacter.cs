/*
 * Shows one character's result after a match: costume name, an animated costume level bar, the
 * bond gain and the character icon. Initialize looks up the character, creates one-slot lists
 * (because _displayNumberMax is 1), sets the bar's starting state, and starts a coroutine that
 * reports readiness to the parent view once the icon has loaded. The parent then calls
 * UpdateCharacter every frame. It advances the bar through SliderLevelUp, counts down
 * _movingSecond calls after the bar finishes, and then starts returning true. IsWaiting and
 * StartScroll let the parent hold every panel's scroll until all of them are waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using Allavo.Domain.Soccer;
using Allavo.Core;

namespace Allavo.View.SoccerGame
{
    public class SoccerGameResultCharacter : ViewMonoBehaviour
    {
        /// <summary>
        /// 移動するポジションX.
        /// </summary>
        private const float _movePosX = -240f;

        /// <summary>
        /// 表示できる人数.
        /// </summary>
        private const int _displayNumberMax = 1;

        /// <summary>
        /// スライダーの余りの個数.
        /// </summary>
        private const int _sliderNumberMax = 1;

        #region サムネイルとスライドを配置する位置

        [SerializeField]
        private Image _lvUpImage;

        [SerializeField]
        private GameObject _contents;

        [SerializeField]
        private Image _charaIconImage;

        [SerializeField]
        private Text _costumeNameText;

        [SerializeField]
        private Text _costumeLvText;

        [SerializeField]
        private Slider _costumeSlider;

        [SerializeField]
        private Text _allavoCostumeNameText;

        [SerializeField]
        private Text _afterAllavoText;

        /// <summary>
        /// Number of UpdateLevelDisplay calls to wait after the bar finishes; despite the name, it
        /// counts calls rather than seconds.
        /// </summary>
        [SerializeField]
        private int _movingSecond = 30;

        #endregion

        #region 内部変数

        private Domain.Chara.Chara _chara;

        private ResultCharacter _resultChara;

        private PositionScroll _moveScroll;

        /// <summary>
        /// コンテンツの位置リスト.
        /// </summary>
        private List<float> _contentPositionList;

        /// <summary>
        /// 現在のレベルリスト（最初＋１）.
        /// </summary>
        private List<int> _nowLvList;

        /// <summary>
        /// スライダーが上がる量.
        /// </summary>
        private List<SliderLevelUp> _sliderLevelUpList;

        /// <summary>
        /// レベルのテキスト挿入リスト.
        /// </summary>
        private List<Text> _lvTextList;

        /// <summary>
        /// レベルのスライダーリスト.
        /// </summary>
        private List<Slider> _lvSliderList;

        /// <summary>
        /// 移動する秒数カウンター（フレーム越し）.
        /// </summary>
        private int _moveSecondCounter;

        /// <summary>
        /// 表示する番号.
        /// </summary>
        private int _displayNumber;

        /// <summary>
        /// アイコンのロードが終わったフラグ.
        /// </summary>
        private bool _isLoadedIcon;

        /// <summary>
        /// スクロール後の待機処理.
        /// </summary>
        private bool _isWait;
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="resultData">Result data.</param>
        public void Initialize(ResultCharacter resultData, SoccerGameResultCharacterView resultView)
        {
            var globalData = GlobalData.Instance;
            _chara = globalData.CharaList.GetChara(resultData.CharaId);
            _resultChara = resultData;
            // The image is shown here and hidden again by LoadAsset, which runs up to its first
            // yield as soon as it is started below.
            _lvUpImage.gameObject.SetActive(true);

            // The callback sets _isLoadedIcon, which LoadAsset polls before telling the parent
            // that this panel is ready.
            SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(_chara.CharaId,
            (asset) =>
            {
                _charaIconImage.sprite = asset;
                _isLoadedIcon = true;
            });
            // Dividing by 1 leaves the value as it is, so the wait is exactly _movingSecond calls.
            _moveSecondCounter = _movingSecond / 1;
            _displayNumber = 0;

            _moveScroll = new PositionScroll(10f, 1f, 1f, true);

            // リストは必要な分を作っておく
            _nowLvList = GenerateList(0);
            // Each list holds one placeholder entry per display slot, so InitializeLevelSlider can
            // assign by index without calling Add.
            _sliderLevelUpList = GenerateList<SliderLevelUp>(null);
            _lvTextList = GenerateList<Text>(null);
            _lvSliderList = GenerateList<Slider>(null);

            // コンテンツの位置をとっておく
            _contentPositionList = new List<float>() { 0, _movePosX, _movePosX * 2, };

            // Slot 0 is the only slot, and it is filled from the costume's level data.
            InitializeCostumeLevel(0);

            InitializeAllavo();

            // Started last, so the icon callback registered above already exists when the
            // coroutine begins waiting on its flag.
            StartCoroutine(LoadAsset(resultView));
        }

        /// <summary>
        /// 表示位置
        /// </summary>
        /// <param name="displayNumber">Display number.</param>
        public void SetDisplayPosition(int displayNumber)
        {
            // Only indexes below _displayNumberMax are accepted: with a max of 1, only index 0
            // snaps the contents to x = 0, and other values are ignored.
            if (_displayNumberMax > displayNumber)
            {
                var position = _contents.transform.localPosition;
                position.x = _contentPositionList[displayNumber];
                _contents.transform.localPosition = position;
            }
        }

        /// <summary>
        /// ロード後に呼ばれます
        /// </summary>
        public void StartScroll()
        {
            // Releases the hold set in UpdateLevelDisplay; the parent calls this only when every
            // panel reports waiting.
            _isWait = false;
        }

        /// <summary>
        /// 待機中かどうかを返します.
        /// </summary>
        public bool IsWaiting()
        {
            return _isWait;
        }

        /// <summary>
        /// うごく
        /// </summary>
        public bool UpdateCharacter()
        {
            // Returns true once _displayNumber has passed the last slot. Before that, while a
            // scroll is active and held it does nothing; otherwise it advances the current slot's
            // level bar.
            if (_displayNumberMax > _displayNumber)
            {
                if (_moveScroll.ScrollFlag)
                {
                    if (_isWait)
                    {
                        return false;
                    }
                    _contents.transform.localPosition = _moveScroll.GetScrollPosition(_contents.transform.localPosition);
                }
                else
                {
                    // つかうコレクションがあるかどうか
                    if (_sliderLevelUpList.Count > _displayNumber)
                    {
                        UpdateLevelDisplay();
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// レベル表示の更新
        /// </summary>
        private void UpdateLevelDisplay()
        {
            // Until SliderLevelUp reports its end, each call moves the bar one step, and its
            // level-up callback updates the text.
            if (!_sliderLevelUpList[_displayNumber].isEnd())
            {
                _lvSliderList[_displayNumber].value = _sliderLevelUpList[_displayNumber].UpdateNowSliderValue();
            }
            else
            {
                // After the bar ends, the counter runs down once per call; with the default 30,
                // the move happens on the 30th call.
                if (_moveSecondCounter > 0)
                {
                    _moveSecondCounter--;
                }

                if (_moveSecondCounter <= 0)
                {
                    // With _displayNumberMax at 1, moving past slot 0 makes the next
                    // UpdateCharacter call return true.
                    _displayNumber++;
                    _moveSecondCounter = _movingSecond / 1;

                    // 次のコンテンツへスクロール
                    var moveX = _contents.transform.localPosition;
                    // The scroll target is one panel width (240) to the left, and _isWait holds
                    // the scroll until the parent calls StartScroll.
                    moveX.x += _movePosX;
                    _moveScroll.SetNextPosition(moveX);
                    _moveScroll.SetScrollStart();
                    _isWait = true;
                }
            }
        }

        /// <summary>
        /// コスチュームレベルの初期化
        /// </summary>
        /// <param name="displayNumber">Display number.</param>
        private void InitializeCostumeLevel(int displayNumber)
        {
            _costumeNameText.SetText("{0}", _chara.Costume.Name);
            // The serialized text and slider are stored in this slot so the level-up callback and
            // UpdateLevelDisplay can reach them by index.
            _lvTextList[displayNumber] = _costumeLvText;
            _lvSliderList[displayNumber] = _costumeSlider;

            // 変数
            int levelMax = Domain.Chara.Costume.LV_MAX;

            int costumeMaxExp;
            int costumeMinExp;
            // The exp bounds of the current level and of the pre-match level both go to
            // SliderLevelUp, which animates from the old bar position to the new one.
            GetCostumeExpMinAndMax(_chara.Costume.Lv, levelMax, out costumeMaxExp, out costumeMinExp);

            // 過去データ
            int resultCostumeMaxExp;
            int resultCostumeMinExp;
            GetCostumeExpMinAndMax(_resultChara.CostumeBeforeLv, levelMax, out resultCostumeMaxExp, out resultCostumeMinExp);

            // 初期化
            InitializeLevelSlider(displayNumber, _chara.Costume.Lv, _chara.Costume.Exp, _resultChara.CostumeBeforeLv, _resultChara.CostumeBeforeExp, costumeMinExp, costumeMaxExp, resultCostumeMinExp, resultCostumeMaxExp, levelMax);
        }

        /// <summary>
        /// キズナ初期化
        /// </summary>
        private void InitializeAllavo()
        {
            _allavoCostumeNameText.SetText("({0})", _chara.Costume.Name);

            // The gain is the current bond value minus the pre-match value: 12 now and 9 before
            // shows "12(+3)", while no gain or a drop shows just the current value.
            int addAllavo = _chara.Costume.Allavo - _resultChara.CostumeBeforeAllavo;
            if (addAllavo <= 0)
            {
                _afterAllavoText.SetText("{0}", _chara.Costume.Allavo);
            }
            else
            {
                _afterAllavoText.SetText("{0}(+{1})", _chara.Costume.Allavo, addAllavo);
            }
        }

        /// <summary>
        /// レベル表示の初期化関数
        /// </summary>
        /// <param name="displayNumber">表示した際どの数値を表示するか</param>
        /// <param name="nowLv">今現在のレベル.</param>
        /// <param name="nowExp">コスチュームの今EXP.</param>
        /// <param name="beforeLv">戦闘していない状態のベースのレベル..</param>
        /// <param name="beforeExp">戦闘していない状態のベースのEXP.</param>
        /// <param name="afterMinExp">レベルアップした後の最小のEXP..</param>
        /// <param name="afterMaxExp">レベルアップした後の最大のEXP.</param>
        /// <param name="beforeMinExp">戦闘前の最小のEXP.</param>
        /// <param name="beforeMaxExp">戦闘前の最大のEXP.</param>
        /// <param name="maxLv">最大レベル.</param>
        private void InitializeLevelSlider(
            int displayNumber,
            int nowLv, 
            int nowExp, 
            int beforeLv, 
            int beforeExp, 
            int afterMinExp, 
            int afterMaxExp, 
            int beforeMinExp, 
            int beforeMaxExp, 
            int maxLv)
        {
            // The displayed level starts at the pre-match level and goes up by one each time
            // SliderLevelUp calls the level-up callback.
            _nowLvList[displayNumber] = beforeLv;
            _lvTextList[displayNumber].SetText("{0}", _nowLvList[displayNumber]);
            _sliderLevelUpList[displayNumber] = new SliderLevelUp(nowLv, nowExp, afterMaxExp, afterMinExp, beforeLv, beforeExp, beforeMaxExp, beforeMinExp, maxLv, () =>
            {
                _nowLvList[displayNumber]++;
                _lvTextList[displayNumber].SetText("{0}", _nowLvList[displayNumber]);
                // Switching the image off and on again reruns its enable-time behavior for each
                // level gained.
                _lvUpImage.gameObject.SetActive(false);
                _lvUpImage.gameObject.SetActive(true);
            });
            _lvSliderList[displayNumber].value = _sliderLevelUpList[displayNumber].GetNowSliderValue();
        }

        /// <summary>
        /// レベルからコスチュームの経験値の最大と最小を取得します.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="maxLv"></param>
        /// <param name="maxExp"></param>
        /// <param name="minExp"></param>
        private void GetCostumeExpMinAndMax(int level, int maxLv, out int maxExp, out int minExp)
        {
            // A level's range spans one EXP_MAX: level 3 gives max 3×EXP_MAX and min 2×EXP_MAX. At
            // or above LV_MAX, min equals max.
            maxExp = level * Domain.Chara.Costume.EXP_MAX;
            minExp = level >= Domain.Chara.Costume.LV_MAX ? maxExp : (maxExp - Domain.Chara.Costume.EXP_MAX);
        }

        #region 汎用性のある処理

        /// <summary>
        /// リスト作る汎用メソッド.
        /// </summary>
        /// <returns>The list.</returns>
        /// <param name="nullObject">Null object.（例 0なら{"0","0","0"}みたいになる）</param>
        private List<T> GenerateList<T>(T nullObject)
        {
            // A new list's Capacity equals the requested size, so the loop adds exactly
            // _displayNumberMax copies of the placeholder.
            List<T> list = new List<T>(_displayNumberMax);
            for (int i = 0; i < list.Capacity; i++)
            {
                list.Add(nullObject);
            }

            return list;
        }

        /// <summary>
        /// アイコンのロード完了を待ってから準備完了を通知する.
        /// </summary>
        /// <returns>The asset.</returns>
        private IEnumerator LoadAsset(SoccerGameResultCharacterView resultView)
        {
            // This runs as soon as the coroutine starts, so the image is hidden in the same frame
            // that Initialize showed it.
            _lvUpImage.gameObject.SetActive(false);
            // Checks once per frame; the parent counts this panel as ready only after the icon
            // callback has fired.
            while (!_isLoadedIcon)
            {
                yield return null;
            }

            resultView.CountingReady();
        }
        #endregion
    }
}
