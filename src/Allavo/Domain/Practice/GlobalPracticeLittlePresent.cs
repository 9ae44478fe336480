/*
 * Singleton that sends the little-present practice request, in a single-character form or the 三人版
 * form taking two character ids, and holds the result. Init clears the flag and both results, and
 * the constructor runs it. Each callback sets IsEndAPI, builds its own result object, and applies
 * it to GlobalData right away through UpdateGlobal. Only the property for the form that was
 * requested gets filled, and the other stays null.
 */
using System;
using Amazing;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Practice;
using Allavo.View.Practice;


namespace Allavo.Domain.Practice
{
    /// <summary>
    /// 結果を一時格納場所
    /// </summary>
    public class GlobalPracticeLittlePresent : Singleton<GlobalPracticeLittlePresent>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GlobalPracticeLittlePresent()
        {
            this.Init();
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
        /// 差し入れ結果
        /// </summary>
        public PracticeLittlePresent PracticeResultData
        {
            get;
            private set;
        }

        /// <summary>
        /// 差し入れ結果
        /// </summary>
        public PracticeLittlePresent2 PracticeResult2Data
        {
            get;
            private set;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Init()
        {
            // Must be called before a new request on this singleton, because the request methods
            // return early while IsEndAPI is still true from an earlier answer.
            this.IsEndAPI = false;
            this.PracticeResultData = null;
            this.PracticeResult2Data = null;
        }

        /// <summary>
        /// 差し入れ練習API呼び出し
        /// </summary>
        public void RequestPracticeLittlePresentAPI(int charaId, int itemId, int itemUseNum)
        {
            // Ignored once an answer has arrived, until Init resets the flag.
            if (true == this.IsEndAPI)
            {
                return;
            }

            PracticeLittlePresentAPIRequest requestParam = new PracticeLittlePresentAPIRequest();
            requestParam.charaId = charaId;
            requestParam.itemId = itemId;
            requestParam.itemUseNum = itemUseNum;

            PracticeLittlePresentAPI api = new PracticeLittlePresentAPI();
            api.Request(
                requestParam,
                new Action<PracticeLittlePresentResponse>(
                    this.CallbackPracticeLittlePresentAPI));
        }

        /// <summary>
        /// 差し入れ練習APIのコールバック
        /// </summary>
        private void CallbackPracticeLittlePresentAPI(PracticeLittlePresentResponse response)
        {
            // UpdateGlobal runs inside the callback right after the result is stored, so the
            // global data changes in the same call that sets IsEndAPI.
            this.IsEndAPI = true;
            this.PracticeResultData = new PracticeLittlePresent(response);
            this.PracticeResultData.UpdateGlobal();
        }


        /// <summary>
        /// 差し入れ練習API呼び出し（三人版）
        /// </summary>
        public void RequestPracticeLittlePresent2API(int charaId0, int charaId1, int itemId, int itemUseNum)
        {
            if (true == this.IsEndAPI)
            {
                return;
            }

            PracticeLittlePresent2APIRequest requestParam = new PracticeLittlePresent2APIRequest();
            requestParam.charaId0 = charaId0;
            requestParam.charaId1 = charaId1;
            requestParam.itemId = itemId;
            // The count goes out in a field named itemNum here, while the single form uses
            // itemUseNum.
            requestParam.itemNum = itemUseNum;

            PracticeLittlePresent2API api = new PracticeLittlePresent2API();
            api.Request(
                requestParam,
                new Action<PracticeLittlePresent2Response>(
                    this.CallbackPracticeLittlePresent2API));
        }

        /// <summary>
        /// 差し入れ練習（三人版）APIのコールバック
        /// </summary>
        private void CallbackPracticeLittlePresent2API(PracticeLittlePresent2Response response)
        {
            // Same sequence for the 三人版 result, which is stored in PracticeResult2Data instead.
            this.IsEndAPI = true;
            this.PracticeResult2Data = new PracticeLittlePresent2(response);
            this.PracticeResult2Data.UpdateGlobal();
        }
    }
}
