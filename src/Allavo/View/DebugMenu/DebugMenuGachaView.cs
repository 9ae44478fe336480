/*
 * Debug-menu panel for resetting gacha state on the server. Pressing load fetches the gacha master
 * list, fills a dropdown with "id:name" entries and fills a lookup keyed by id. Selecting an entry
 * parses the id back out of the option text and shows only the button groups that fit that gacha's
 * total limit, daily limit or box type. The reset buttons send the selected id, map the server's
 * status code to a message, and name the gacha by finding its dropdown text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Scene;
using Allavo.Domain.Gacha;
using Allavo.Infrastructure.WebAPI.DebugMenu;

namespace Allavo.View.DebugMenu
{
	using Gacha = Domain.Gacha.Gacha;
	public class DebugMenuGachaView : DebugMenuViewBase
	{
		[SerializeField]
		Dropdown _gachaDropdown;
		[SerializeField]
		GameObject _totalLimitGachaButtons;
		[SerializeField]
		GameObject _dailyGachaButtons;
		[SerializeField]
		GameObject _boxGachaButtons;

		/// <summary>
		/// Filled only from a load response; its keys match the ids at the front of the dropdown
		/// option texts.
		/// </summary>
		Dictionary<int, Gacha> _gachaDictionary = new Dictionary<int, Gacha> ();
		/// <summary>
		/// -1 means no gacha has been chosen; it is also the id of the placeholder entry.
		/// </summary>
		int _selectGachaId = -1;

		public override void InitView (DebugMenuScene root)
		{
			base.InitView (root);

			InitGacha(false);
		}

		/// <summary>
		/// Without requestAPI the dropdown gets a single "-1:..." placeholder. With it, the options
		/// stay empty until the asynchronous response adds one entry per gacha. Either way the
		/// three button groups are hidden at once, so none shows until a gacha is selected.
		/// </summary>
		public void InitGacha(bool requestAPI = false)
		{
			_gachaDropdown.options.Clear ();

			if (requestAPI) {
				var requestParam = new DebugLoadGachaAPIRequest ();

				var api = new DebugLoadGachaAPI ();
				api.Request (requestParam, (response) => {
					_gachaDropdown.RefreshShownValue ();

					_selectGachaId = -1;
					_gachaDictionary.Clear ();

					// A duplicate gachaId overwrites its dictionary entry but still adds another
					// dropdown option.
					foreach(var gacha in response.masterGachaResponses)
					{
						_gachaDictionary[gacha.gachaId] = new Gacha(gacha);

						var op = new Dropdown.OptionData(string.Format ("{0}:{1}", gacha.gachaId, gacha.name));
						_gachaDropdown.options.Add (op);
					}

					var message = string.Format ("ガチャ一覧をロードしました");
					_root.SetDebugInfoTextSuccess(message);
				});
			} else {
				var op = new Dropdown.OptionData(string.Format ("{0}:{1}", -1, "更新してください"));
				_gachaDropdown.options.Add (op);
			}

			_totalLimitGachaButtons.SetActive (false);
			_dailyGachaButtons.SetActive(false);
			_boxGachaButtons.SetActive (false);

			_gachaDropdown.RefreshShownValue ();
		}

		public void OnSelectGacha()
		{
			var selectString = _gachaDropdown.options[_gachaDropdown.value].text;
			// Takes the text before the first ':', e.g. "12:Name" gives "12"; the placeholder
			// yields -1.
			var gachaIdString = selectString.Substring (0, selectString.IndexOf (':'));

			_selectGachaId = int.Parse (gachaIdString);

			// Ids missing from the dictionary, such as the placeholder -1, hide all three groups.
			if (_gachaDictionary.ContainsKey (_selectGachaId)) {
				_totalLimitGachaButtons.SetActive (_gachaDictionary[_selectGachaId].TotalLimitCount > 0);
				_dailyGachaButtons.SetActive (_gachaDictionary[_selectGachaId].DailyLimitCount > 0);
				_boxGachaButtons.SetActive (_gachaDictionary[_selectGachaId].IsBoxGacha ());
			} else {
				_totalLimitGachaButtons.SetActive (false);
				_dailyGachaButtons.SetActive (false);
				_boxGachaButtons.SetActive (false);
			}
		}

		public void OnClickLoadGacha()
		{
			InitGacha (true);
		}

		public void OnClickReset()
		{
			var message = string.Format ("機能未実装");
			_root.SetDebugInfoTextError (message);
		}

		public void OnClickResetDaily()
		{
			var request = new DebugResetGachaDailyAPIRequest ();
			request.gachaId = _selectGachaId;

			var api = new DebugResetGachaDailyAPI ();
			api.Request (request, (response) => {
				string message = string.Empty;

				// Status 0 means success and 1 means the gacha was not found; any other status
				// matches no case and shows no message.
				switch(response.status)
				{
					case 0:
						message = string.Format ("【{0}】をデイリー回数をリセットしました(ガチャシーンに入りなおしてください)", GetText_fromDropdown(_selectGachaId));
						_root.SetDebugInfoTextSuccess(message);
						break;
					case 1:
						message = string.Format ("【{0}】のガチャがありませんでした", GetText_fromDropdown(_selectGachaId));
						_root.SetDebugInfoTextError(message);
						break;
				}
			});
		}

		public void OnClickResetBoxGacha()
		{
			var request = new DebugResetBoxGachaAPIRequest ();
			request.gachaId = _selectGachaId;

			var api = new DebugResetBoxGachaAPI ();
			api.Request (request, (response) => {
				string message = string.Empty;

				// Here status 2 also reports that the gacha is not a box gacha.
				switch(response.status)
				{
					case 0:
						message = string.Format ("【{0}】のボックスを強制リセットしました(ガチャシーンに入りなおしてください)", GetText_fromDropdown(_selectGachaId));
						_root.SetDebugInfoTextSuccess(message);
						break;
					case 1:
						message = string.Format ("【{0}】のガチャがありませんでした", GetText_fromDropdown(_selectGachaId));
						_root.SetDebugInfoTextError(message);
						break;
					case 2:
						message = string.Format ("【{0}】のガチャはボックスガチャではありませんでした", GetText_fromDropdown(_selectGachaId));
						_root.SetDebugInfoTextError(message);
						break;
				}
			});
		}
		
		public void OnClickToResetBoxGacha()
		{
			var request = new DebugToResetBoxGachaAPIRequest ();
			request.gachaId = _selectGachaId;

			var api = new DebugToResetBoxGachaAPI ();
			api.Request (request, (response) => {
				string message = string.Empty;
				
				// Status 2 here reports that the gacha has no contents configured.
				switch(response.status)
				{
				case 0:
					message = string.Format ("【{0}】のリセット対象の残りを0にしました(ガチャシーンに入りなおしてください)", GetText_fromDropdown(_selectGachaId));
					_root.SetDebugInfoTextSuccess(message);
					break;
				case 1:
					message = string.Format ("【{0}】のガチャがありませんでした", GetText_fromDropdown(_selectGachaId));
					_root.SetDebugInfoTextError(message);
					break;
				case 2:
					message = string.Format ("【{0}】の中身が設定されてませんでした", GetText_fromDropdown(_selectGachaId));
					_root.SetDebugInfoTextError(message);
					break;
				}
			});
		}

		/// <summary>
		/// Scans the options in order and returns the whole text of the first one whose id prefix
		/// equals gachaId, e.g. 12 gives "12:Name". If none matches it returns an empty string, so
		/// the message shows empty brackets.
		/// </summary>
		string GetText_fromDropdown(int gachaId)
		{
			foreach (var op in _gachaDropdown.options) {
				var idText = op.text.Substring (0, op.text.IndexOf (':'));
				if (idText == gachaId.ToString ()) {
					return op.text;			
				}
			}
			return string.Empty;
		}
	}
}
