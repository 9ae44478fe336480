/*
 * Slider for how many items to hand over. DisplayPopup and Switching set the range from the
 * selectable count and the held count. OnValueChanged rounds the value to a whole number, caps it
 * at the selectable count, and asks the what/who area to redraw its preview. GetUseItemNum gives
 * the count for the request, and GetAddParam turns a per-use bonus into a total for that count.
 * Update plays the slider sound when the value changes.
 */
using UnityEngine;
using UnityEngine.UI;

using Amazing;
using Amazing.Audio;
using Allavo.Domain;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Scene;
using Allavo.View.SdChara;

namespace Allavo.View.Practice.LittlePresent
{
    public class PracticeItemNumSelectAreaNumSelect : MonoBehaviour
    {
		[SerializeField] private Text _handOverNumText;
		[SerializeField] private Slider _valueSlider;
		[SerializeField] private PracticeItemNumSelectAreaWhatWho _areaWhatWho;
		[SerializeField] private PracticeItemNumSelectAreaButton _areaButton;

		private PracticeItemListLayoutView.ItemData _itemData;
		private float _nowValue;
		private float _backValue;
		private int _selectableNum;
		private bool isPlaySe;
		private bool _isTutorial;

		public void Setup()
		{
			_handOverNumText.text = string.Empty;
		}

        /// <summary>
        /// Plays the sound on every other change it detects, since isPlaySe flips each time. The
        /// minus and plus buttons reset isPlaySe, so the next change after a button press plays.
        /// </summary>
        private void Update(){
            if(_nowValue != _backValue){
                if(isPlaySe){
                    isPlaySe = false;
                }else{
                    AudioManager.Instance.PlaySE((int)AUDIO_SE.PRESENT_SLIDER);
                    isPlaySe = true;
                }
                _backValue = _nowValue;
            }
        }

		public void DisplayPopup(PracticeItemListLayoutView.ItemData itemData, bool isTutorial)
		{
			_itemData = itemData;
			_selectableNum = _itemData.GetSelectableNum(_areaWhatWho.OnePersonCharaId, _areaWhatWho.TwoPersonCharaId);
			var minValue = 1;
            // When nothing is selectable, the minimum drops to 0 so the slider can rest at 0.
            // Otherwise it is 1.
            if (minValue > _selectableNum) minValue = _selectableNum;
			_valueSlider.minValue = minValue;
            // The maximum is the held count, not the selectable count. For example, with 10 held
            // and 3 selectable, dragging to 7 snaps back to 3 in OnValueChanged.
            _valueSlider.maxValue = _itemData.itemNum;
			_valueSlider.value = _valueSlider.minValue;
			_handOverNumText.text = string.Empty + _valueSlider.minValue;
			_isTutorial = isTutorial;

			_nowValue = _valueSlider.value;
			_backValue = _nowValue;
		}

		/// <summary>
		/// Keeps the current maximum and resets the value to the new minimum for the people now
		/// chosen.
		/// </summary>
		public void Switching()
		{
			_selectableNum = _itemData.GetSelectableNum(_areaWhatWho.OnePersonCharaId, _areaWhatWho.TwoPersonCharaId);
			var minValue = 1;
			if (minValue > _selectableNum) minValue = _selectableNum;
			_valueSlider.minValue = minValue;
			_valueSlider.value = _valueSlider.minValue;
			_handOverNumText.text = string.Empty + _valueSlider.minValue;

			_nowValue = _valueSlider.value;
			_backValue = _nowValue;
		}

		public void OnValueChanged()
		{
			var roundValue = Mathf.RoundToInt(_valueSlider.value);
			if (roundValue > _selectableNum) roundValue = _selectableNum;
			_valueSlider.value = roundValue;
			_handOverNumText.text = string.Empty + roundValue;

			// In the tutorial, presenting is allowed only at the minimum count.
			if (_isTutorial)
			{
				if (roundValue == _valueSlider.minValue)
				{
					_areaButton.SetButtonInteractable(true);
				}
				else
				{
					_areaButton.SetButtonInteractable(false);
				}
			}
            
            _nowValue = _valueSlider.value;

			_areaWhatWho.UpdateAllavoView();
			_areaWhatWho.UpdateParamView();
		}
		public void OnPointerDownValueDown()
        {
            // Unity's Slider keeps the value within minValue and maxValue.
            _valueSlider.value -= 1;

            _nowValue = _valueSlider.value;
            isPlaySe = false;
		}
		public void OnPointerDownValueUp()
        {
            _valueSlider.value += 1;

            _nowValue = _valueSlider.value;
            isPlaySe = false;
		}

		public int GetUseItemNum()
		{
			int addValue = Mathf.RoundToInt(_valueSlider.value);
			return addValue;
		}

		/// <summary>
		/// The favourite rate is applied to one use and rounded up before multiplying by the count.
		/// For example, a bonus of 10, a rate of 1.5 and 3 uses give ceil(15) * 3 = 45.
		/// </summary>
		public int GetAddParam(int addOneUse, bool isFavorite)
		{
			var addValue = Mathf.RoundToInt(_valueSlider.value);
			var rate = GlobalData.Instance.GameDefine.LittlePresentFavoriteRate;
			int result = 0;
			if (isFavorite)
			{
				result = Mathf.CeilToInt(addOneUse * rate) * addValue;
			}
			else
			{
				result = addOneUse * addValue;
			}

			return result;
		}


    }
}
