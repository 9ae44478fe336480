/*
 * Animates an experience gauge from a starting level and fill to a final one, one step per
 * UpdateNowSliderValue call. While levels remain, the fill rises by 0.04 per call to 1, then the
 * level counter advances, the callback runs and the fill restarts at 0, or stays 1 at the cap.
 * After the last level it rises by 0.01 per call to the target fill. isEnd turns true on the first
 * call that finds nothing left to do.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Amazing.Audio;

namespace Allavo.Domain.Gadget
{
	public class SliderLevelUp
	{
		//スライダーが1に到達するまでのレベルアップ時の1フレームの増加量
		private const float _sliderLvUpSpeed = 0.04f;
		//通常スライダーが動く速度
		private const float _sliderSpeed = 0.01f;
		//ゲージ音が鳴るまでの時間
		private const int _gageUpSETimer = 3;

		//最終的なレベル
		private int _afterLv;

		//開始時のレベル
		private int _beforeLv;

		//最大レベル
		private int _maxLv;

		//目標のスライダーの値
		private float _targetSliderValue;

		//更新していっている現在のスライダーの値
		private float _nowSliderValue;

		//レベルアップ時に呼ばれるコールバック
		private UnityEngine.Events.UnityAction _levelUpCoroutine;


		//スライダーが到達済みのインジケーター
		private bool _isSliderEnd;

		//ゲージ音のカウンタ
		private int _SETimer = 1;


		//比較元&変更後のデータのコンストラクタ
		public SliderLevelUp(int afterLv,int afterExp,int afterMaxExp,int afterMinExp,int beforeLv,int beforeExp,int beforeMaxExp,int beforeMinExp,int maxLv,UnityEngine.Events.UnityAction levelUpCoroutine = null)
		{
			_afterLv = afterLv;
			_beforeLv = beforeLv;
			_maxLv = maxLv;

			//目標のスライダーの値と現在のスライダーの値は経験値から算出する
			_targetSliderValue = CalcLevelSliderValue(afterLv,afterExp,afterMinExp,afterMaxExp);
			_nowSliderValue = CalcLevelSliderValue(beforeLv,beforeExp,beforeMinExp,beforeMaxExp);

			//メソッド引数からレベルアップ時の演出用コールバックの設定
			_levelUpCoroutine = levelUpCoroutine;

			//スライダーの動きが完了しているインジケーターをオフに
			_isSliderEnd = false;
		}

		//現在のスライダーのレベルを取得
		public int NowLv{ get{ return _beforeLv; } }

		//更新した現在のスライダーの値を返す
		public float UpdateNowSliderValue()
		{
			//演出が終了していれば処理を抜ける
			if(_nowSliderValue >= _targetSliderValue && !IsLvUp() )
			{
				if(!_isSliderEnd)
				{
					_isSliderEnd = true;
				}
				return _nowSliderValue;
			}

			//ゲージ音のカウンタを処理する
			_SETimer--;
			// _SETimer starts at 1, so the gauge sound plays on the first moving call and then
			// every third call.
			if(_SETimer <= 0)
			{
				_SETimer = _gageUpSETimer;
				AudioManager.Instance.PlaySE(4);
			}

			//更新する値を準備。本体を使うと演出が進み過ぎるのでコピーを使用
			float newSliderValue = _nowSliderValue;

			//レベルアップ処理かそうじゃないかの判定をした
			if(IsLvUp())
			{
				//詰める数値を設定してから算出
				newSliderValue = Mathf.Min(newSliderValue + _sliderLvUpSpeed,1.0f);

				//最大値に到達したらレベルアップし、最大レベルでなければ0に戻す
				if(newSliderValue >= 1.0f)
				{
					UpdateLevelUp();
					newSliderValue = (_beforeLv >= _maxLv) ? 1 : 0;
				}
			}
			else
			{
				//残りだけ伸ばす場合
				newSliderValue = Mathf.Min(newSliderValue + _sliderSpeed,_targetSliderValue);
			}

			_nowSliderValue = newSliderValue;

			return newSliderValue;
		}

		//演出を強制的に終了させる場合に使用
		public void SetSliderEnd()
		{
			// Jumps straight to the final fill and level without running the level-up callback for
			// skipped levels; isEnd stays false until the next UpdateNowSliderValue call finds
			// nothing left.
			_nowSliderValue = _targetSliderValue;
			_beforeLv = _afterLv;
		}

		//演出が完了しているかを判定する
		public bool isEnd()
		{
			return _isSliderEnd;
		}

		//現在のスライダーの値を取得する
		public float GetNowSliderValue()
		{
			return _nowSliderValue;
		}


		//スライダーの値を求める
		private float CalcLevelSliderValue(int lv,int exp,float minExp,float maxExp)
		{
			// Fill is the share of the level's range already earned: exp 150 in a range of
			// 100..300 gives 50 / 200 = 0.25. A range of zero width counts as full.
			float nowExp = exp - minExp;
			float maxLvUpExp = Mathf.Abs(maxExp - minExp);

			if(maxLvUpExp <= 0)
			{
				return 1.0f;
			}

			float value = nowExp / maxLvUpExp;

            // Rounded to two decimals through a string round trip, so 0.256 becomes 0.26.
            string strValue = value.ToString("N2");
            float scr = float.Parse(strValue);

			return scr;
		}

		//レベルアップのコールバックを呼ぶ
		private void UpdateLevelUp()
		{
			//レベルを1つ上げる
			_beforeLv++;

			//データ本体が引数でもらっているコールバックを呼び出す
			if(_levelUpCoroutine != null)
			{
				_levelUpCoroutine.Invoke();
			}
		}

		//レベルアップ時の値かどうか判定する
		private bool IsLvUp()
		{
			return _beforeLv < _afterLv;
		}
	}
}
