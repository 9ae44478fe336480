/*
 * Debug-menu panel that adds event map points for an event. It reads an event id and an amount
 * from two input fields, sends them to the server, and stores the returned total in GlobalData for
 * that event id.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Scene;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.DebugMenu;

namespace Allavo.View.DebugMenu
{
    public class DebugMenuEventView : DebugMenuViewBase
    {
        [SerializeField]
        InputField _addEventIdInputField;
        [SerializeField]
        InputField _addEMPInputField;

        public override void InitView (DebugMenuScene root)
        {
            base.InitView (root);
        }

        public void OnClickAddEMPButton()
        {
            // Both fields must hold integer text; int.Parse throws on empty or non-numeric input,
            // and then no request is sent.
            var eventIdStr = _addEventIdInputField.text;
            var empStr = _addEMPInputField.text;


            var requestParam = new DebugAddEMPAPIRequest();
            requestParam.eventId = int.Parse(eventIdStr);
            requestParam.addNum = int.Parse(empStr);

            // Read before the request so the success message can show the old and new totals, e.g.
            // 100->150.
            var beforeEMP = GlobalData.Instance.EventMapPoint.EMP;

            var api = new DebugAddEMPAPI();
            api.Request(requestParam, (response) =>
            {
                GlobalData.Instance.UpdateEventMapPoint(requestParam.eventId, response.emp);

                var message = string.Format("EMPを加算しました({0}->{1})", beforeEMP, response.emp);
                _root.SetDebugInfoTextSuccess(message);
            });
        }
    }
}
