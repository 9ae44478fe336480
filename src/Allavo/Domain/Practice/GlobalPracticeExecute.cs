/*
 * Singleton that sends the personal practice request in a two-id or three-id form and stores the
 * result when the callback arrives. Both request methods share one callback, which sets IsEndAPI
 * and wraps the response in a PracticeExecute. Callers check IsEndAPI and then read
 * PracticeResultData. Once IsEndAPI is true, further requests on this instance return without
 * sending anything.
 */
using System;
using Amazing;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.Practice;
using Allavo.View.Practice;



namespace Allavo.Domain.Practice
{
    /// <summary>
    /// 練習中に、個人練習の結果を入れる場所
    /// </summary>
    public class GlobalPracticeExecute : Singleton<GlobalPracticeExecute>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GlobalPracticeExecute()
        {
            IsEndAPI = false;
            PracticeResultData = null;

            // ストーリーをGlobalDataに持っていく
            MasterDataManager.Instance.LoadMasterStory();
        }

        /// <summary>
        /// API受信の完了したか
        /// </summary>
        public bool IsEndAPI
        {
            get;
            private set;
        }

        /// <summary>
        /// 練習結果
        /// </summary>
        public PracticeExecute PracticeResultData
        {
            get;
            private set;
        }

        /// <summary>
        /// 個人練習API呼び出し
        /// </summary>
        public void RequestPracticeExecuteAPI(int charaId0, int charaId1)
        {
            // Only the callback sets this flag, and nothing in this class clears it afterwards, so
            // requests made after an answer has arrived are ignored.
            if (true == IsEndAPI)
            {
                return;
            }

            PracticeExecuteAPIRequest requestParam = new PracticeExecuteAPIRequest();
            requestParam.charaId0 = charaId0;
            requestParam.charaId1 = charaId1;

            PracticeExecuteAPI api = new PracticeExecuteAPI();
            api.Request(
                requestParam,
                new Action<PracticeExecuteResponse>(
                    this.CallbackPracticeExecuteAPI));
        }


        /// <summary>
        /// 個人練習API呼び出し（三人版）
        /// </summary>
        public void RequestPracticeExecute2API(int charaId0, int charaId1, int charaId2, PracticeView.PracticeStatus status)
        {
            if (true == IsEndAPI)
            {
                return;
            }

            PracticeExecute2APIRequest requestParam = new PracticeExecute2APIRequest();
            requestParam.charaId0 = charaId0;
            requestParam.charaId1 = charaId1;
            requestParam.charaId2 = charaId2;
            // The view's status enum is sent as its integer value.
            requestParam.status = (int)status;

            PracticeExecute2API api = new PracticeExecute2API();
            api.Request(
                requestParam,
                new Action<PracticeExecuteResponse>(
                    this.CallbackPracticeExecuteAPI));
        }

        /// <summary>
        /// 個人練習APIのコールバック
        /// </summary>
        private void CallbackPracticeExecuteAPI(PracticeExecuteResponse response)
        {
            // IsEndAPI is set before the result is assigned. Unlike the little-present callbacks,
            // this one does not call UpdateGlobal on the result.
            IsEndAPI = true;
            PracticeResultData = new PracticeExecute(response);
        }
    }
}
