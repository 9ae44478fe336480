/*
 * Collects emblems to announce and shows them in a popup window. SetNoticeEmblem, or
 * SetNoticeEmblemClubroom for a fixed set of conditions, picks from the global notice list every
 * emblem whose condition id matches, skipping condition ids already handled. Prep then builds or
 * reuses the popup and fills it, setting IsNotice only when something was picked, and Show opens
 * the popup only in that case. Closing the popup runs CallbackClosedPopUp, which hides and cleans
 * the window and empties both local lists and the global notice list. The next round therefore
 * starts fresh while the window object is kept.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Allavo.View.Emblem;
using Amazing;
using Allavo.Domain.Core;

namespace Allavo.Domain.Emblem
{
	public class EmblemNotice
	{
        /// <summary>
        /// Emblems picked for the current popup, in the order they were found.
        /// </summary>
        private List<Emblem> _noticeEmblems;
        /// <summary>
        /// Condition ids already scanned this round; a repeated SetNoticeEmblem call with the same
        /// id would otherwise add the same emblems twice.
        /// </summary>
        private List<EmblemConditionId> _noticeConditionIds;
        private ResultGetEmblemPopUpWindowViw _noticePopUpWindow;
        /// <summary>
        /// Set by CreatePopUp when there is something to show, and cleared on close or when nothing
        /// was picked.
        /// </summary>
        private bool _isNotice;
        public ResultGetEmblemPopUpWindowViw NoticePopUpWindow
        {
            get { return _noticePopUpWindow; }
        }

        public bool IsNotice
        {
            get { return _isNotice; }
        }

        public EmblemNotice()
        {
            _noticeEmblems = new List<Emblem>();
            _noticeConditionIds = new List<EmblemConditionId>();
        }

        /// <summary>
        /// 通知するエンブレムを抽出
        /// </summary>
        public void SetNoticeEmblem(EmblemConditionId conditionId)
        {
            if(_noticeConditionIds.Contains(conditionId))
            {
                return;
            }
            _noticeConditionIds.Add(conditionId);

            // Emblem stores its condition id as an int, so the enum is cast before comparing.
            int cid = (int)conditionId;
            List<Emblem> emblemList = GlobalData.Instance.EmblemList.GetNoticeEmblemList();
            int count = emblemList.Count;
            for(int i = 0; i < count; ++i)
            {
                if (emblemList[i].EmblemConditionId == cid)
                {
                    _noticeEmblems.Add(emblemList[i]);
                }
            }
        }

        /// <summary>
        /// 通知するエンブレムを抽出(クラブルーム用)
        /// </summary>
        public void SetNoticeEmblemClubroom()
        {
            // サッカー勝利回数
            SetNoticeEmblem(EmblemConditionId.SOCCER_WIN_NUM);

            // リーダーサッカー勝利回数
            SetNoticeEmblem(EmblemConditionId.LEADER_SOCCER_WIN_NUM);

            // キズナ最大数
            SetNoticeEmblem(EmblemConditionId.CHARA_ALLAVO_NUM);

            // コスチュームキズナ最大数
            SetNoticeEmblem(EmblemConditionId.COSTUME_ALLAVO_NUM);

            // ストーリークリア数
            SetNoticeEmblem(EmblemConditionId.STORY_CLEAR);
        }

        /// <summary>
        /// 準備
        /// </summary>
        public void Prep(Transform popUpParent = null)
        {
            //エンブレムの登録と出力
            CreatePopUp(popUpParent);
        }

        /// <summary>
        /// 表示
        /// </summary>
        public void Show()
        {
            if(_isNotice == false)
            {
                return;
            }
            _noticePopUpWindow.UpdatePopUp(true);
        }

        /// <summary>
        /// エンブレムポップアップを作成
        /// </summary>
        private void CreatePopUp(Transform popUpParent)
        {
            // 通知すべきエンブレムがない
            if (_noticeEmblems.Count <= 0)
            {
                // With nothing to show, the scanned ids are forgotten so the same conditions can
                // be checked again in a later round.
                _noticeConditionIds.Clear();
                _isNotice = false;
                return;
            }

            // The window is created only once and reused on later rounds.
            if(_noticePopUpWindow == null)
            {
                CreatePopUpBase(popUpParent);
            }

            // The close callback is attached before the emblems are set, so closing runs the
            // cleanup in CallbackClosedPopUp.
            _noticePopUpWindow.SetCloseOnClickCallback(CallbackClosedPopUp);
            _noticePopUpWindow.SetEmblemObject(_noticeEmblems);
            _isNotice = true;
        }

        /// <summary>
        /// エンブレムポップアップベース作成
        /// </summary>
        public void CreatePopUpBase(Transform popUpParent)
        {
            GameObject obj = Resources.Load("Prefabs/Emblem/ResultGetEmblemPopUpWindowView") as GameObject;
            // popUpParent may be the default null from Prep; it is passed unchanged to
            // UIUtil.Instantiate.
            _noticePopUpWindow = UIUtil.Instantiate<ResultGetEmblemPopUpWindowViw>(obj, popUpParent, false);
            // Scale and position are reset so the popup sits at its parent's origin at natural
            // size.
            _noticePopUpWindow.transform.localScale = Vector3.one;
            _noticePopUpWindow.transform.localPosition = Vector3.zero;
            _noticePopUpWindow.Init();
        }

        private void CallbackClosedPopUp()
        {
            _noticePopUpWindow.UpdatePopUp(false);
            _noticePopUpWindow.CleanUp();
            _noticeEmblems.Clear();

            if(_noticeConditionIds.Count >= 1)
            {
                _noticeConditionIds.Clear();
            }

            //通知リストの削除
            GlobalData.Instance.EmblemList.DeleteNoticeEmblemList();
            _isNotice = false;
        }
    }
}
