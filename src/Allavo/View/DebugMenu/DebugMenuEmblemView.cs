/*
 * Debug-menu panel whose single button sends a parameterless debug request to unlock emblems. It
 * passes the returned emblem list to the shared GlobalData and then reports success on the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Scene;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.DebugMenu;

namespace Allavo.View.DebugMenu
{
    public class DebugMenuEmblemView : DebugMenuViewBase
    {
        public override void InitView (DebugMenuScene root)
        {
            base.InitView (root);
        }

        public void OnClickOpenEmblemButton()
        {
            var request = new DebugOpenEmblemAPIRequest();

            var api = new DebugOpenEmblemAPI();
            api.Request(request, (response) =>
            {
                GlobalData.Instance.UpdateEmblemList(response.emblems);

                var message = string.Format ("期間が有効な称号を全開放しました");
                _root.SetDebugInfoTextSuccess (message);
            });
        }
    }
}
