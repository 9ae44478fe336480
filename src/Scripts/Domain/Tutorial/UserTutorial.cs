/*
 * Wraps the tutorial response and answers two questions about its progress value: whether it is at
 * one of the map scene steps, and whether the tutorial has ended.
 */
using System;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Tutorial;

namespace Allavo.Domain.Tutorial
{
    // チュートリアルユーザー
    public class UserTutorial
    {
        // キズナマップのチュートリアルの進行度
        public enum ProgressStep
        {
            AllavoMapStart = 31,
            AllavoMapYaibaCostume = 51,
            AllavoMapCommentYaibaUniform = 52,
        }

        public enum Status
        {
            完了 = 99,
        }

        public UserTutorial(TutorialResponse response)
        {
            _response = response;
        }

        public int Progress { get { return _response.progress; } }

        public bool IsAllavoMapSceneTutorial()
        {
            // These are the values of the three ProgressStep members; any other progress returns
            // false.
            if (Progress == 31
            || Progress == 51
            || Progress == 52)
            {
                return true;
            }

            return false;
        }

        // チュートリアル終了判定
        public bool IsTutorialEnd()
        {
            // 99 is the value of Status.完了, and any larger progress also counts as ended.
            if (Progress >= 99)
            {
                return true;
            }
            return false;
        }

        TutorialResponse _response;
    }
}
