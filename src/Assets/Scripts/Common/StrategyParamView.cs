/*
 * Drives one strategy slider with up and down buttons. It keeps the starting value and holds the
 * slider between that value and a cap set from outside. It shows the total and the added amount,
 * and it notifies its owner of each change through the callback given to Initialize. The owner
 * sets values with SetValue, reads GetPlusValue and narrows the cap with SetMaxValue. Update plays
 * a sound when the value moves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;

namespace Allavo.View.Common
{
	/// <summary>
	/// 戦略パラメータ表示ビュー
	/// </summary>
	public class StrategyParamView : ViewMonoBehaviour
	{
		[SerializeField]
		private Text _valueText = null;	// 振り分け値

		[SerializeField]
		private Text _plusValueText = null;	// 振り分け値かぶせ描画

		[SerializeField]
		private Slider _valueSlider = null;	// 振り分け値スライド描画

		private float _nowValue;		//現在値
		private float _backValue;		//直前値
		private int _selectableNum;		//振り分け制限数
		private bool isPlaySe;			//SE鳴らした？フラグ
		private int _initValue;			// 初期値
		private Action _changeValueCallback = null;	// 値更新ボタン押下時
		private Button _downButton;		// 下向き矢印ボタン
		private Button _upButton;		// 上向き矢印ボタン

		// 下向き矢印ボタン
		public Button DownButton
		{
			get
			{
				if(_downButton == null)
				{
					// Looked up by child path on first use and cached afterwards.
					_downButton = ObjectUtility.GetFindGameObjFormPath(gameObject, "AreaNumSelect/ButtonValueDown").GetComponent<Button>();
				}
				return _downButton;
			}
		}

		// 上向きボタン
		public Button UpBotton
		{
			get
			{
				if(_upButton == null)
				{
					_upButton = ObjectUtility.GetFindGameObjFormPath(gameObject, "AreaNumSelect/ButtonValueUp").GetComponent<Button>();
				}
				return _upButton;
			}
		}

		// 初期化処理
		public void Initialize(Action callback)
		{
			// Runs before the callback is stored, so this first refresh notifies nobody.
			OnValueChanged();
			_changeValueCallback = callback;
			_valueSlider.value = 0.0f;
			_valueSlider.minValue = 1.0f;
			_valueSlider.maxValue = 1.0f;
		}

		// 値設定
		public void SetValue(int now, int max, int maximum)
		{
			_initValue = now;
			_nowValue = _initValue;
			_backValue = _initValue;
			// max is the number of points that may still be added, so the cap becomes now + max.
			SetMaxValue(max);

			_valueSlider.value = 0.0f;
			_valueSlider.minValue = 1.0f;
			_valueSlider.maxValue = maximum;
			OnValueChanged();
		}

		// プラス値取得(戦略振り分け数値取得)
		public int GetPlusValue()
		{
			// Rounded because the slider holds a float. The result is the amount above the
			// starting value: 7 on a start of 4 gives 3.
			var value = Mathf.RoundToInt(_valueSlider.value);
			return value - _initValue;
		}

		// 上限数値の設定
		public void SetMaxValue(int max)
		{
			// Built from the current shown value, so the cap shrinks as other views spend points.
			// Example: value 5 with 2 free points gives a cap of 7.
			_selectableNum = (int)_nowValue + max;
			var now = _valueSlider.value;
			UpBotton.gameObject.SetActive(now >= _selectableNum ? false : true);
			DownButton.gameObject.SetActive(now <= _initValue ? false : true);
		}

		// Updateでのフレーム毎の処理　※ループ処理なので注意
		private void Update()
		{
			// 値が変更されていればSE鳴らす
			if(_nowValue != _backValue)
			{
				// The flag alternates, so only every second detected change plays the sound. The
				// button handlers clear the flag so that each button step plays it.
				if(isPlaySe)
				{
					isPlaySe = false;
				}
				else
				{
					AudioManager.Instance.PlaySE(SEList.SE_BLOCK_1_17);
					isPlaySe = true;
				}

				_backValue = _nowValue;
			}
		}

		// トグル処理
		public void OnValueChanged()
		{
			// スライダ用変数
			var value = Mathf.RoundToInt(_valueSlider.value);

			// 振り分け可能数が変動し、値の上限を超えていたら上限値を代入
			if (value > _selectableNum)
			{
				value = _selectableNum;
				UpBotton.gameObject.SetActive (false);
			}		
			// 現在表示値が初期値を下回っている時
			else if (value < _initValue)
			{
				value = _initValue;
				DownButton.gameObject.SetActive (false);
			}
			_valueSlider.value = value;

			_nowValue = _valueSlider.value;
			_valueText.text = string.Format("{0}",_nowValue);

			// 振り分け値の変更を通知
			var plusValue = GetPlusValue();
			// Values at or below the start show as 0 rather than a negative number.
			if(plusValue <= 0)
			{
				_plusValueText.text = "0";
			}
			else
			{
				_plusValueText.text = string.Format("+{0}", plusValue);
			}

			if(_changeValueCallback != null)
			{
				_changeValueCallback();
			}
		}

		// 値下げボタン押下
		public void OnPointerDownValueDown()
		{
			// Steps by one and clears isPlaySe, so Update plays the sound for this step.
			_valueSlider.value -= 1;
			_nowValue = _valueSlider.value;
			isPlaySe = false;
		}

		// 値上げボタン押下
		public void OnPointerDownValueUp()
		{
			_valueSlider.value += 1;
			_nowValue = _valueSlider.value;
			isPlaySe = false;
		}
	}
}
