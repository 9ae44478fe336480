/*
 * Debug panel that marks a story episode as cleared. It parses part, chapter and episode ids from
 * three input fields and sends them through DebugClearStoryApi. On response it replaces the user's
 * story state in GlobalData with the returned stories and reports the ids.
 */
using Amazing;
using Allavo.Data.Master;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.DebugMenu;

namespace Allavo.View.DebugMenu
{
    public class DebugMenuStoryView : DebugMenuViewBase
    {
        [SerializeField]
        private InputField _clearStoryPartIdInputField;

        [SerializeField]
        private InputField _clearStoryChapterIdInputField;

        [SerializeField]
        private InputField _clearStoryEpisodeInputField;


        public override void InitView(global::Allavo.Scene.DebugMenuScene root)
        {
            base.InitView(root);
        }

        public void OnClickClearStoryButton()
        {
            string partId = _clearStoryPartIdInputField.text;
            string chapterId = _clearStoryChapterIdInputField.text;
            string episodeId = _clearStoryEpisodeInputField.text;

            // int.Parse throws on empty or non-numeric text, so all three fields must hold
            // integers before the request is built.
            DebugClearStoryApiRequest request = new DebugClearStoryApiRequest();
            request.partId = int.Parse(partId);
            request.chapterId = int.Parse(chapterId);
            request.episodeId = int.Parse(episodeId);

            DebugClearStoryApi api = new DebugClearStoryApi();
            api.Request(request, (response) =>
            {
                // ストーリー情報更新
                GlobalData globalData = GlobalData.Instance;
                globalData.StoryUser.UpdateStoryUserAll(response.stories);

                // The message echoes the ids from the request, since the callback captures it,
                // rather than anything read from the response.
                string comment = string.Format("ストーリーをクリア状態にしました({0},{1},{2})", request.partId, request.chapterId, request.episodeId);
                _root.SetDebugInfoTextSuccess(comment);
            });
        }
    }
}
