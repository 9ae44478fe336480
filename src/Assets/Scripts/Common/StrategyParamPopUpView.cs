/*
 * Shows a pop-up where the player spreads unused strategy points over four strategy views and
 * sends the added amounts to the server. Open copies the current values and the point count from
 * GlobalData into the views. Each view reports slider changes to changeValueCallback, which
 * recomputes the free points, caps every view by them and shows the confirm button once anything
 * is assigned. Confirming posts the four deltas, stores the returned strategy, closes the window
 * and calls the callback given to SetUpdateCallback. Init must run before Open.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Strategy;
using Allavo.Infrastructure.WebAPI.Strategy;
using Allavo.View.Gadget;

namespace Allavo.View.Common
{
	/// <summary>
	/// 戦略パラメータ割り振りビュー
	/// </summary>
	public class StrategyParamPopUpView : PopUpWindow
	{
		[SerializeField]
		private StrategyParamView _strategyParamShoot = null;

		[SerializeField]
		private StrategyParamView _strategyParamDribble = null;

		[SerializeField]
		private StrategyParamView _strategyParamPass = null;

		[SerializeField]
		private StrategyParamView _strategyParamDefense = null;

		[SerializeField]
		private Text _infoText = null;	// インフォメーションテキスト

		private int _point;				// 戦略ポイント
		private Action _updateCallback;	// 更新時処理

		public void Init()
		{
			// Every view reports its changes here, so the remaining point count is shared across
			// all four.
			_strategyParamShoot.Initialize(changeValueCallback);
			_strategyParamDribble.Initialize(changeValueCallback);
			_strategyParamPass.Initialize(changeValueCallback);
			_strategyParamDefense.Initialize(changeValueCallback);
			this.Initialize();
			this.SetButtonOne(false);
			// Confirm stays hidden until changeValueCallback sees at least one point assigned.
			this.SetTrueButtonActive(false);
			this.SetTrueOnClickCallback(delegate()
			{
				this.StartCoroutine(this.RequestStrategyUpdateAPICoroutine());
			});

			this.SetFalseButtonActive(true);
			this.SetFalseOnClickCallback(delegate()
			{
				this.UpdatePopUp(false);
			});
			// Stays hidden until Open shows it through UpdatePopUp(true).
			this.gameObject.SetActive(false);
		}

		public void SetUpdateCallback(Action callback)
		{
			_updateCallback = callback;
		}

		public void Open(bool isUserRankUp)
		{
			var global = GlobalData.Instance;
			var strategy = global.Strategy;

			_point = strategy.StrategyPoint;
			var shoot = strategy.StrategyShoot;
			var dribble = strategy.StrategyDribble;
			var pass = strategy.StrategyPass;
			var defense = strategy.StrategyDefense;

			// Every slider gets the same upper bound, so all four bars share one scale, while each
			// view is still capped by its own value plus the free points. Example: values 3, 5, 2,
			// 4 with 4 points give 5 + 4 = 9.
			var maximum = Mathf.Max(shoot, dribble, pass, defense) + _point;
			_strategyParamShoot.SetValue(shoot, _point, maximum);
			_strategyParamDribble.SetValue(dribble, _point, maximum);
			_strategyParamPass.SetValue(pass, _point, maximum);
			// Each SetValue fires changeValueCallback. After this last one, the callback sees all
			// four views reset and recomputes the caps and the confirm button.
			_strategyParamDefense.SetValue(defense, _point, maximum);
			
			SetWindowText(string.Format("{0}", _point), 20);

			_infoText.text = string.Empty;
			// The rank-up summary is filled only when requested; otherwise the text stays empty.
			if (isUserRankUp)
			{
				this.SetInfoText();
			}

			this.UpdatePopUp(true);
		}

		// 戦略ポイント割り振り反映
		IEnumerator RequestStrategyUpdateAPICoroutine()
		{
			// 戦略更新API
			var requestParam = new StrategyUpdateAPIRequest();
			// Only the amounts added above the current values are sent, not the new totals.
			requestParam.strategyShoot = _strategyParamShoot.GetPlusValue();
			requestParam.strategyDribble = _strategyParamDribble.GetPlusValue();
			requestParam.strategyPass = _strategyParamPass.GetPlusValue();
			requestParam.strategyDefense = _strategyParamDefense.GetPlusValue();
			var api = new StrategyUpdateAPI();
			api.Request(requestParam, response =>
				{
					GlobalData.Instance.UpdateStrategy(response.strategy);
				});
			// Polls once per frame. The window closes and the update callback runs only after the
			// request reports completion.
			while (api.IsCompleted == false)
			{
				yield return 0;
			}
			
			this.UpdatePopUp(false);
			if (_updateCallback != null)
			{
				_updateCallback();
			}

			yield return 0;
		}

		private void changeValueCallback()
		{
			var shoot = _strategyParamShoot.GetPlusValue();
			var dribble = _strategyParamDribble.GetPlusValue();
			var pass = _strategyParamPass.GetPlusValue();
			var defense = _strategyParamDefense.GetPlusValue();

			// Points still free. Example: 4 points with +1 shoot and +2 pass leave 1, so each
			// view's cap becomes its current value plus 1.
			var max = _point - shoot - dribble - pass - defense;
			_strategyParamShoot.SetMaxValue(max);
			_strategyParamDribble.SetMaxValue(max);
			_strategyParamPass.SetMaxValue(max);
			_strategyParamDefense.SetMaxValue(max);

			SetWindowText(string.Format("{0}", max), 20);

			// Confirm shows only when the free count differs from the starting count, meaning some
			// points are assigned.
			SetTrueButtonActive(max != _point);
		}	


		/// <summary>
		/// 戦略ポイント件数の増減情報
		/// </summary>
		private void SetInfoText()
		{
			var global = GlobalData.Instance;
			var nowUser = global.User;
			var prevUser = global.PrevUser;
			// Without a previous user snapshot there is nothing to compare, so the text stays
			// empty.
			if(global.PrevUser == null)
			{
				return;
			}

			var sb = new StringBuilder();

			// 最大CP
			if (prevUser.MaxCP != nowUser.MaxCP)
			{
				sb.AppendFormat("最大CPが「{0}」になりました！({1}→{2})",
						nowUser.MaxCP, prevUser.MaxCP, nowUser.MaxCP);
			}

			// フレンド上限数
			MasterUserRankRecord prevSetting = MasterDataManager.Instance.MasterUserRank.Find(prevUser.Rank);
			MasterUserRankRecord nowSettings = MasterDataManager.Instance.MasterUserRank.Find(nowUser.Rank);
			// Friend capacity comes from the master rank table for each user's rank, not from the
			// user records.
			if (prevSetting.max_friend != nowSettings.max_friend)
			{
				// A line break is added only when the CP message was already written.
				if (sb.Length > 0)
				{
					sb.AppendLine();
				}
				sb.AppendFormat("フレンド枠が「{0}」になりました！({1}→{2})",
						nowSettings.max_friend, prevSetting.max_friend, nowSettings.max_friend);
			}

			_infoText.text = sb.ToString();
		}
	}
}
