/*
 * A debug panel that lists login bonuses in a dropdown and sends "delete" or "receive again"
 * requests for the selected one. InitView fills the dropdown with a single placeholder entry whose
 * id is -1, so the real list appears only after the load button fetches it from the server. Each
 * entry's text starts with the numeric id and a colon, and both action handlers recover the id by
 * cutting the text at the first colon, so the label format and the parsing must stay in step. Each
 * action's response updates the global next-login-bonus time before its status is checked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.DebugMenu;
using Allavo.Scene;
using Allavo.View.Common;

namespace Allavo.View.DebugMenu
{
	public class DebugMenuLoginBonusView : DebugMenuViewBase
	{
        [SerializeField]
        private Dropdown _loginBonusDropdown;


		//初期化
		public override void InitView(DebugMenuScene root)
		{
			// 親
			base.InitView(root);
            InitLoginBonus();
		}


        //ログインボーナス一覧ロード
        public void InitLoginBonus(bool requestAPI = false)
        {
            // Clearing first makes a reload replace the list instead of appending to it; with
            // requestAPI true the new options are added later, inside the response callback.
            _loginBonusDropdown.options.Clear();

            if (requestAPI)
            {
                //ログインボーナス一覧
                var request = new DebugLoadLoginBonusAPIRequest();
                var api = new DebugLoadLoginBonusAPI();
                api.Request(request, response =>
                {
                    _loginBonusDropdown.RefreshShownValue();

                    foreach (var loginBonus in response.masterLoginBonusResponses)
                    {
                        // Label format is "id:[group]name", so loginBonusId 12, GroupId 3, name
                        // "A" gives "12:[3]A", from which the handlers take "12".
                        var item = new Dropdown.OptionData(string.Format("{0}:[{1}]{2}", loginBonus.loginBonusId, loginBonus.GroupId, loginBonus.name));
                        _loginBonusDropdown.options.Add(item);
                    }

                    string debugInfoStr = string.Format("ログインボーナス一覧をロードしました");
                    _root.SetDebugInfoTextSuccess(debugInfoStr);
                });
            }
            else
            {
                // Placeholder "-1:[-1]更新してください"; the handlers read its id as "-1" and stop with an
                // error, so nothing is sent before the list is loaded.
                var item = new Dropdown.OptionData(string.Format("{0}:[{1}]{2}", -1, -1, "更新してください"));
                _loginBonusDropdown.options.Add(item);
            }

            _loginBonusDropdown.RefreshShownValue();
        }


        //ログインボーナス一覧ロードのクリック
        public void OnClickLoadLoginBonus()
        {
            //ログインボーナス
            InitLoginBonus(true);
        }


        //ログインボーナスの処理
        public void OnClickDeleteLoginBonus()
        {
            // `value` is the index of the selected option; the id is the label text before its
            // first colon.
            string loginBonusStr = _loginBonusDropdown.options[_loginBonusDropdown.value].text;
            string loginBonusId = loginBonusStr.Substring(0, loginBonusStr.IndexOf(':'));
            if (loginBonusId == "-1")
            {
                _root.SetDebugInfoTextError("ログインボーナスが選択されていません");
                return;
            }

            //ログインボーナス
            var request = new DebugDeleteLoginBonusAPIRequest();
            // The id string comes from a label built with an integer, so it parses back to the
            // same number.
            request.loginBonusId = int.Parse(loginBonusId);
            var api = new DebugDeleteLoginBonusAPI();
            api.Request(request, response =>
            {
                // Runs for every response passed to this callback, whatever its status; only the
                // two success statuses below write a message, any other leaves the info text as it
                // was.
                GlobalData.Instance.UpdateLoginBonusNextTime(response.loginBonusNextTime);

                // デバッグ情報
                string debugInfoStr = string.Empty;
                switch (response.status)
                {
                    case (int)DebugDeleteLoginBonusAPIStatus.SUCCESS:
                    case (int)DebugDeleteLoginBonusAPIStatus.SUCCESS_ADD_PRESENT_POST:
                        debugInfoStr = string.Format("【{0}】のログインボーナスをクリアしました", loginBonusId);
                        _root.SetDebugInfoTextSuccess(debugInfoStr);
                        break;
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// Asks the server to make the selected bonus receivable again, with the same label
        /// parsing, placeholder check and response handling as OnClickDeleteLoginBonus.
        /// </summary>
        public void OnClickReceiveAgainLoginBonus()
        {
            string loginBonusStr = _loginBonusDropdown.options[_loginBonusDropdown.value].text;
            string loginBonusId = loginBonusStr.Substring(0, loginBonusStr.IndexOf(':'));
            if (loginBonusId == "-1")
            {
                _root.SetDebugInfoTextError("ログインボーナスが選択されていません");
                return;
            }

            //ログインボーナス
            var request = new DebugReceiveAgainLoginBonusAPIRequest();
            request.loginBonusId = int.Parse(loginBonusId);
            var api = new DebugReceiveAgainLoginBonusAPI();
            api.Request(request, response =>
            {
                GlobalData.Instance.UpdateLoginBonusNextTime(response.loginBonusNextTime);

                // デバッグ情報
                string debugInfoStr = string.Empty;
                switch (response.status)
                {
                    case (int)DebugReceiveAgainLoginBonusAPIStatus.SUCCESS:
                    case (int)DebugReceiveAgainLoginBonusAPIStatus.SUCCESS_ADD_PRESENT_POST:
                        debugInfoStr = string.Format("【{0}】のログインボーナスをもう一度受け取れるようにしました", loginBonusId);
                        _root.SetDebugInfoTextSuccess(debugInfoStr);
                        break;
                    default:
                        break;
                }
            });
        }
    }
}
