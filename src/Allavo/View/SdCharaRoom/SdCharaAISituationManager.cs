/*
 * Keeps one registered controller. Once all characters have entered, it has a random available
 * character call another. EntryController must come before EntryEnd; without it, EntryEnd does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.View.SdCharaRoom
{
    /// <summary>
    /// SDキャラ同士のシチュエーション（呼びかけて会話させる）を管理する
    /// </summary>
    public static class SdCharaAISituationManager
    {
        private static SdCharaController _controller;

        /// <summary>
        /// 対象のコントローラーを登録する. 全キャラの登場が終わるまでシチュエーションは起こさない
        /// </summary>
        public static void EntryController(SdCharaController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// 全キャラの登場が終わった. 手の空いているキャラのひとりが別のキャラを呼ぶ
        /// </summary>
        public static void EntryEnd()
        {
            if (_controller == null)
            {
                return;
            }
            List<SdCharaView> viewList = _controller.CharaViewList;
            var indexList = new List<int>();
            for (int i = 0; i < viewList.Count; i++)
            {
                // Only shown characters that are not already an approach target can take part.
                if (!viewList[i].IsHide() && !viewList[i].IsApproachTarget)
                {
                    indexList.Add(i);
                }
            }
            // A call needs two distinct characters.
            if (indexList.Count < 2)
            {
                return;
            }
            int call = indexList[Random.Range(0, indexList.Count)];
            // Removing the caller keeps the target different. For example, from eligible [0, 2, 3]
            // with caller 2, the target is drawn from [0, 3]. The int Random.Range excludes its
            // maximum, so every element can be drawn.
            indexList.Remove(call);
            int target = indexList[Random.Range(0, indexList.Count)];
            _controller.CalledToChara(call, target);
        }
    }
}
