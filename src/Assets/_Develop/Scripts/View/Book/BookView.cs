/*
 * One cell of the collection grid, whose look depends on its object id. A positive id is an entry:
 * it shows its icon and can be clicked when isBookOn reports it owned, and otherwise shows a
 * question-mark placeholder. Zero is a blank filler and a negative id is a character heading. The
 * click handler opens the shared detail view with the type and id last set, so a reused cell
 * always opens its current entry.
 */
using UnityEngine;
using UnityEngine.UI;

using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Master;
using Allavo.View.Common;

namespace Allavo.View.Book
{
    public class BookView : ViewMonoBehaviour
    {
        [SerializeField]
        private Sprite _BgCostume; // コスチューム用の背景
        [SerializeField]
        private Sprite _BgOther; // その他用の背景

        [SerializeField]
        private GameObject _onObject; // 取得している
        [SerializeField]
        private GameObject _offObject; // 空欄・キャラクター見出し用
        [SerializeField]
        private GameObject _hatenaObject; // 取得していない（はてな表示）

        [SerializeField]
        private BookDetailView _itemDetailView = null;

        [SerializeField]
        private Button _button = null;
        [SerializeField]
        private Image _backOffImage = null;
        [SerializeField]
        private Text _backText = null;
        [SerializeField]
        private Text _underTriangleText = null;
        [SerializeField]
        private GameObject _edgeObject = null;
        [SerializeField]
        private CommonObjectView _commonObjectView = null;

        // リワードオブジェクト
        private int _objectType = RewardObject.OBJECT_TYPE_INVALID;
        /// <summary>
        /// -1 until SetObject runs; the click handler reads these values when it is clicked.
        /// </summary>
        private int _objectId = -1;

        public BookView()
        {
        }

        public void Initialize()
        {
            // Listeners are cleared before adding, so repeated Initialize calls leave exactly one
            // handler.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() =>
            {
                _itemDetailView.Open(_objectType, _objectId);
            });
        }

        // オブジェクトを設定
        public void SetObject(int objectType, int objectId)
        {
            _objectType = objectType;
            _objectId = objectId;

            // Blanks and headings show only the off object and cannot be clicked.
            if (_objectId <= 0)
            {
                _onObject.SetActive(false);
                _offObject.SetActive(true);
                _hatenaObject.SetActive(false);
                _button.enabled = false;

                if (_objectId == 0)
                {
                    // The blank background depends on type: the costume background for costumes,
                    // no sprite for skills and the other background for the rest, all tinted gray
                    // with no label.
                    if (_objectType == RewardObject.OBJECT_TYPE_COSTUME)
                    {
                        _backOffImage.sprite = _BgCostume;
                    }
                    else
                    if (_objectType == RewardObject.OBJECT_TYPE_SKILL)
                    {
                        _backOffImage.sprite = null;
                    }
                    else
                    {
                        _backOffImage.sprite = _BgOther;
                    }

                    _backOffImage.color = Color.gray;
                    _backText.text = string.Empty;
                    _underTriangleText.gameObject.SetActive(false);
                    _edgeObject.SetActive(false);
                }
                else
                {
                    // A heading stores the negated chara id, so the absolute value recovers it;
                    // for -5, the record of character 5 gives the background color from
                    // PersonalColor and the name label.
                    int charaId = Mathf.Abs(_objectId);
                    MasterCharaRecord record = MasterDataManager.Instance.MasterChara.Find(charaId);
                    _backOffImage.sprite = null;
                    _backOffImage.color = DefineColor.HexToColor(record.PersonalColor);
                    _backText.text = string.Format("{0}", record.Name);
                    _underTriangleText.gameObject.SetActive(true);
                    _edgeObject.SetActive(true);
                }
            }
            else
            {
                // Ownership decides between the full icon view and the question-mark placeholder,
                // and only owned entries enable the button.
                bool enable = RewardObject.isBookOn(objectType, objectId);
                if (enable)
                {
                    // 取得している
                    _onObject.SetActive(true);
                    _offObject.SetActive(false);
                    _hatenaObject.SetActive(false);
                    _button.enabled = enable;

                    _commonObjectView.SetObject(objectType, objectId, MemoryStateActive.EVENT_CHALLENGE_ID_NONE, false);
                    _commonObjectView.SetStateActive(false);
                }
                else
                {
                    // 取得していない
                    _onObject.SetActive(false);
                    _offObject.SetActive(false);
                    _hatenaObject.SetActive(true);
                    _button.enabled = false;
                }
            }
        }

        // 画像を設定する
        public void UpdateImage(Sprite sprite)
        {
            // Only the inner CommonObjectView image changes; the list passes null here for blanks
            // and headings.
            _commonObjectView.UpdateImage(sprite);
        }

        public void UpdateBackImage(Sprite sprite)
        {
            _commonObjectView.UpdateBackImage(sprite);
        }
    }
}
