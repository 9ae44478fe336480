/*
 * Debug panel with two server actions, adding CP and setting the user rank. Each parses its input,
 * records the current value from GlobalData, sends the request, and on response stores the
 * server's result and shows the old and new values.
 */
using Amazing;
using Allavo.Data.Master;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.DebugMenu;

namespace Allavo.View.DebugMenu
{
    public class DebugMenuUserView : DebugMenuViewBase
    {

        [SerializeField]
        private InputField _addCPInputField;

        [SerializeField]
        private InputField _setUserRankInputField;

        public override void InitView(global::Allavo.Scene.DebugMenuScene root)
        {
            base.InitView(root);
        }

        public void OnClickAddCPButton()
        {
            var addCP = _addCPInputField.text;

            DebugAddCPAPIRequest request = new DebugAddCPAPIRequest();

            // int.Parse throws on empty or non-numeric text, before any request is sent.
            request.addCP = int.Parse(addCP);

            // 加算する前のCP
            int beforeCP = GlobalData.Instance.User.GetCP();

            DebugAddCPAPI api = new DebugAddCPAPI();
            api.Request(request, (response) =>
            {
                GlobalData globalData = GlobalData.Instance;
                // Stores the CP and recovery time returned by the server, not a locally computed
                // sum.
                globalData.User.SetCP(response.cp, response.cpRecoveryTime);
               
                string comment = string.Format("CPを加算しました({0}->{1})", beforeCP, response.cp);
                _root.SetDebugInfoTextSuccess(comment);
            });
        }

        public void OnClickSetUserRankButton()
        {
            var userRank = _setUserRankInputField.text;

            DebugSetUserRankAPIRequest request = new DebugSetUserRankAPIRequest();

            request.userRank = int.Parse(userRank);

            // 加算する前のランク
            int beforeRank = GlobalData.Instance.User.Rank;

            DebugSetUserRankAPI api = new DebugSetUserRankAPI();
            api.Request(request, (response) =>
            {
                GlobalData globalData = GlobalData.Instance;
                // The whole user record is replaced, and the new rank shown is read from
                // response.user.
                globalData.UpdateUser(response.user);

                string comment = string.Format("監督ランクを設定しました({0}->{1})", beforeRank, response.user.rank);
                _root.SetDebugInfoTextSuccess(comment);
            });
        }
    }
}
