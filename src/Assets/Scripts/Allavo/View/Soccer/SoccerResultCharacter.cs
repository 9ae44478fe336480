/*
 * Drives one character's panel on the soccer result screen. It shows the costume name, the costume
 * level and experience slider, and the costume Allavo total with its gain. Initialize reads the
 * character from GlobalData and the before-match values from ResultCharacter. It builds one-slot
 * lists indexed by display number and starts a coroutine that reports CountingReady to the owning
 * SoccerResultCharacterView once the icon sprite arrives. The view then calls UpdateCharacter
 * every frame: a SliderLevelUp animates the slider from the before level to the current one, a
 * per-call countdown follows, and a scroll to the next slot is queued with _isWait set until the
 * view calls StartScroll.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;
using Allavo.View.Adv;
using Allavo.View.Gadget;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Soccer;
using Allavo.Domain.Gadget;
using Allavo.Data.Master;

namespace Allavo.View.Soccer {
    public class SoccerResultCharacter : ViewMonoBehaviour {
        /// <summary>
        /// Number of UpdateCharacter calls to hold after a slider finishes before moving to the
        /// next slot; the countdown drops once per call, not once per real second.
        /// </summary>
        [SerializeField] private int _movingSecond = 30;
        [SerializeField] private Image _lvUpImage;
        [SerializeField] private GameObject _contents;
        [SerializeField] private Image _charaIconImage;
        [SerializeField] private Text _costumeNameText;
        [SerializeField] private Text _costumeLvText;
        [SerializeField] private Slider _costumeSlider;
        [SerializeField] private Text _allavoCostumeNameText;
        [SerializeField] private Text _afterAllavoText;

        /// <summary>
        /// Horizontal offset of one slot; _contentPositionList holds 0, -240 and -480 for slots 0,
        /// 1 and 2.
        /// </summary>
        private const float _movePosX = -240.0f;

        /// <summary>
        /// Number of display slots; every per-slot list is sized to it, and UpdateCharacter reports
        /// done once _displayNumber reaches it.
        /// </summary>
        private const int _displayNumberMax = 1;
        private const int _sliderNumberMax = 1;
        private Domain.Chara.Chara _chara = null;
        private ResultCharacter _resultChara = null;
        private PositionScroll _moveScroll = null;
        private List<float> _contentPositionList = null;
        private List<int> _nowLvList = null;
        private List<SliderLevelUp> _sliderLevelUpList = null;
        private List<Text> _lvTextList = null;
        private List<Slider> _lvSliderList = null;
        private int _moveSecondCounter = 0;
        private int _displayNumber = 0;
        private bool _isLoadedIcon = false;
        /// <summary>
        /// Set when a scroll to the next slot is queued; the view clears it through StartScroll
        /// only when every character is waiting, so all panels move together.
        /// </summary>
        private bool _isWait = false;

        public void Initialize(ResultCharacter resultData, SoccerResultCharacterView resultView) {
            GlobalData globalData = GlobalData.Instance;
            _chara = globalData.CharaList.GetChara(resultData.CharaId);
            _resultChara = resultData;

            _lvUpImage.gameObject.SetActive(true);

            GameAssetManager.Instance.LoadCharaIconImage(_chara.CharaId, asset => {
                _charaIconImage.sprite = asset;
                _isLoadedIcon = true;
            });

            _moveSecondCounter = _movingSecond;
            _displayNumber = 0;

            _moveScroll = new PositionScroll(10.0f ,1f ,1f ,true);

            // The per-slot lists must exist before InitializeCostumeLevel, which writes into them
            // by index; a list indexer cannot add a new element.
            _nowLvList = GenerateList(0);
            _sliderLevelUpList = GenerateList<SliderLevelUp>(null);
            _lvTextList = GenerateList<Text>(null);
            _lvSliderList = GenerateList<Slider>(null);
            _contentPositionList = new List<float>() {0.0f, _movePosX, _movePosX * 2};

            InitializeCostumeLevel(0);
            InitializeAllavo();

            // The coroutine runs up to its first yield right here, so it hides _lvUpImage before
            // Initialize returns, even though the image was just switched on above.
            StartCoroutine(LoadAsset(resultView));
        }

        /// <summary>
        /// Snaps the contents to a slot's offset without animation; indices at or beyond
        /// _displayNumberMax are ignored, so with one slot only index 0 has any effect.
        /// </summary>
        public void SetDisplayPosition(int displayNumber) {
            if (displayNumber >= _displayNumberMax) {
                return;
            }

            Vector3 pos = _contents.transform.localPosition;
            pos.x = _contentPositionList[displayNumber];
            _contents.transform.localPosition = pos;
        }

        public void StartScroll() {
            _isWait = false;
        }

        public bool IsWaiting() {
            return _isWait;
        }

        /// <summary>
        /// Called once per frame by the view; returns true once every slot is done. While a scroll
        /// is pending and _isWait is set, it holds still. Once released, it moves the contents
        /// through PositionScroll. When no scroll is active, it advances the current slot's slider.
        /// </summary>
        public bool UpdateCharacter() {
            if (_displayNumber < _displayNumberMax) {
                if (_moveScroll.ScrollFlag) {
                    if (_isWait) {
                        return false;
                    }
                    _contents.transform.localPosition = _moveScroll.GetScrollPosition(_contents.transform.localPosition);
                } else {
                    // リストサイズでチェックするか
                    if (_sliderLevelUpList.Count > _displayNumber) {
                        UpdateLevelDisplay();
                    }
                }
            } else {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Advances the slider until SliderLevelUp reports its end, then counts down
        /// _moveSecondCounter. At zero it moves to the next slot, resets the countdown and queues a
        /// scroll of _movePosX from the current position. Example: with _movingSecond 30, the slot
        /// advances on the 30th call after the slider ends.
        /// </summary>
        private void UpdateLevelDisplay() {
            SliderLevelUp currentLevelUp = _sliderLevelUpList[_displayNumber];
            if (currentLevelUp.isEnd()) {
                if (_moveSecondCounter > 0) {
                    _moveSecondCounter--;
                }

                if (_moveSecondCounter <= 0) {
                    _displayNumber++;
                    _moveSecondCounter = _movingSecond;

                    Vector3 pos = _contents.transform.localPosition;
                    pos.x += _movePosX;
                    _moveScroll.SetNextPosition(pos);
                    _moveScroll.SetScrollStart();
                    _isWait = true;
                }
            } else {
                _lvSliderList[_displayNumber].value = currentLevelUp.UpdateNowSliderValue();
            }
        }

        /// <summary>
        /// Binds the single costume text and slider to the slot, and hides both when the costume's
        /// waza id is not above zero. It then computes the experience band for the current level
        /// and for the before level, and builds the slider from them.
        /// </summary>
        private void InitializeCostumeLevel(int displayNumber) {
            _costumeNameText.SetText("{0}", _chara.Costume.Name);

            _lvTextList[displayNumber] = _costumeLvText;
            _lvSliderList[displayNumber] = _costumeSlider;

            // わざを習得していない時は表示しない
            if (_chara.Costume.WazaId <= 0) {
                // テキストを非表示にする
                if (_lvTextList[displayNumber].gameObject.activeSelf) {
                    _lvTextList[displayNumber].gameObject.SetActive(false);
                }

                // スライダーを非表示にする
                if (_lvSliderList[displayNumber].gameObject.activeSelf) {
                    _lvSliderList[displayNumber].gameObject.SetActive(false);
                }
            }

            int costumeMaxLv = Domain.Chara.Costume.LV_MAX;

            int afterMaxExp;
            int afterMinExp;
            // The out arguments go max first, then min, matching the parameter order of
            // GetCostumeExpMinAndMax.
            GetCostumeExpMinAndMax(_chara.Costume.Lv, costumeMaxLv, out afterMaxExp, out afterMinExp);

            int beforeMaxExp;
            int beforeMinExp;
            GetCostumeExpMinAndMax(_resultChara.CostumeBeforeLv, costumeMaxLv, out beforeMaxExp, out beforeMinExp);

            InitializeLevelSlider(displayNumber,
                                 _chara.Costume.Lv,
                                 _chara.Costume.Exp,
                                 _resultChara.CostumeBeforeLv,
                                 _resultChara.CostumeBeforeExp,
                                 afterMinExp,
                                 afterMaxExp,
                                 beforeMinExp,
                                 beforeMaxExp,
                                 costumeMaxLv);
        }

        /// <summary>
        /// Shows the current costume Allavo, adding the gain in parentheses when it rose; e.g. 120
        /// now and 100 before gives "120(+20)", while 100 now and 100 before gives just "100".
        /// </summary>
        private void InitializeAllavo() {
            _allavoCostumeNameText.SetText("({0})", _chara.Costume.Name);

            var afterAllavo = _chara.Costume.Allavo - _resultChara.CostumeBeforeAllavo;
            if (afterAllavo <= 0)
                _afterAllavoText.SetText("{0}", _chara.Costume.Allavo);
            else
                _afterAllavoText.SetText("{0}(+{1})", _chara.Costume.Allavo, afterAllavo);
        }

        /// <summary>
        /// Starts the level text at the before level and creates the SliderLevelUp that animates
        /// from the before level and exp to the current ones. The constructor takes max before min
        /// for each band, unlike this method's parameter order.
        /// </summary>
        private void InitializeLevelSlider(int displayNumber, 
                                           int nowLv, 
                                           int nowExp, 
                                           int beforeLv, 
                                           int beforeExp,
                                           int afterMinExp,
                                           int afterMaxExp,
                                           int beforeMinExp,
                                           int beforeMaxExp,
                                           int maxLv) {
            _nowLvList[displayNumber] = beforeLv;
            _lvTextList[displayNumber].SetText("{0}", _nowLvList[displayNumber]);
            _sliderLevelUpList[displayNumber] = new SliderLevelUp(nowLv,
                                                                  nowExp,
                                                                  afterMaxExp,
                                                                  afterMinExp,
                                                                  beforeLv,
                                                                  beforeExp,
                                                                  beforeMaxExp,
                                                                  beforeMinExp,
                                                                  maxLv,
                                                                  () => {
                                                                      // Level-up callback: each call raises the shown
                                                                      // level by one, counting up from the before level.
                                                                      // Turning _lvUpImage off and on again re-runs its
                                                                      // enable behavior every time a level is gained.
                                                                      _nowLvList[displayNumber]++;
                                                                      _lvTextList[displayNumber].SetText("{0}", _nowLvList[displayNumber]);
                                                                      _lvUpImage.gameObject.SetActive(false);
                                                                      _lvUpImage.gameObject.SetActive(true);
                                                                  });
            // Sets the slider's starting value right away, so it shows the before position from
            // the first frame.
            _lvSliderList[displayNumber].value = _sliderLevelUpList[displayNumber].GetNowSliderValue();
        }

        /// <summary>
        /// Experience band for a level in units of EXP_MAX: max is level × EXP_MAX and min is one
        /// EXP_MAX lower, so level 3 spans 2×EXP_MAX to 3×EXP_MAX. At or above LV_MAX, min equals
        /// max, leaving an empty band.
        /// </summary>
        private void GetCostumeExpMinAndMax(int level, int maxLv, out int maxExp, out int minExp) {
            maxExp = level * Domain.Chara.Costume.EXP_MAX;
            minExp = level >= Domain.Chara.Costume.LV_MAX ?
                maxExp :
                maxExp - Domain.Chara.Costume.EXP_MAX;
        }

        /// <summary>
        /// Returns a list holding _displayNumberMax copies of the given filler. The constructor
        /// sets Capacity to exactly that count, so the loop fills every slot and later index writes
        /// stay in range.
        /// </summary>
        private List<T> GenerateList<T>(T nullObject) {
            List<T> rList = new List<T>(_displayNumberMax);
            for (int i = 0; i < rList.Capacity; i++) {
                rList.Add(nullObject);
            }
            return rList;
        }

        /// <summary>
        /// Hides the level-up image, waits a frame at a time until the icon callback has set
        /// _isLoadedIcon, then reports readiness to the view once.
        /// </summary>
        private IEnumerator LoadAsset(SoccerResultCharacterView resultView) {
            _lvUpImage.gameObject.SetActive(false);
            while (!_isLoadedIcon) {
                yield return null;
            }

            resultView.CountingReady();
        }
    }
}
