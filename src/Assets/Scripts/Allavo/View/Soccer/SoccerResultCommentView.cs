/*
 * Fills the post-match comment panel: four stat comparison blocks, an optional total block, and a
 * line from the master comment table spoken by a bust-up character. Initialize reads SoccerEnd
 * from GlobalSoccerEnd and sets each block's icon from its stat diff. It sets scores that pair
 * each user stat with the opposing enemy stat, then picks a comment. GetSettingComment gathers one
 * random record per stat that matches the match outcome and picks one of those at random, with
 * GetKind grading losses by margin. The coroutine yields until the character image is entered,
 * then displays it with the comment's face.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;
using Allavo.View.Adv;
using Allavo.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Soccer;
using Allavo.Domain.Core;
using Allavo.Data.Master;

namespace Allavo.View.Soccer {
    public class SoccerResultCommentView : ViewMonoBehaviour {
        /// <summary>
        /// Values start at 1 and are passed to the master table as ints, so their order matters.
        /// </summary>
        private enum CommentKind {
            WIN = 1,
            LOSE_SMALL,
            LOSE_MIDDLE,
            LOSE_LARGE,
        }
        /// <summary>
        /// Fixed character id used both to enter the bust-up image and to display it.
        /// </summary>
        private const int COMMENT_CHARA = 18; // 花ちゃん

        [SerializeField] private RectTransform _charaRect;
        [SerializeField] private AdvCharaBustUpController _commentAdvCharaBustUpController;
        [SerializeField] private Text _fkdsText;
        [SerializeField] private SoccerResultCommentBlock _shootCommentBlock;
        [SerializeField] private SoccerResultCommentBlock _dribbleCommentBlock;
        [SerializeField] private SoccerResultCommentBlock _passCommentBlock;
        [SerializeField] private SoccerResultCommentBlock _defenseCommentBlock;
        [SerializeField] private SoccerResultCommentBlock _totalCommentBlock;
        /// <summary>
        /// Applied to _charaRect at the start of Initialize, replacing the prefab's position.
        /// </summary>
        [SerializeField] private Vector3 _hanachanPosition = new Vector3(250, 0);


        public IEnumerator Initialize() {
            // プレハブから設定してしまうヤツ
            _charaRect.localPosition = _hanachanPosition;

            // 初期化
            _shootCommentBlock.Initialize();
            _dribbleCommentBlock.Initialize();
            _passCommentBlock.Initialize();
            _defenseCommentBlock.Initialize();
            _totalCommentBlock.Initialize();

            // アクティブ状態設定
            SoccerEnd resultData = GlobalSoccerEnd.Instance.SoccerResultData;
            // The total block is shown only when exactly two of the four diffs are positive, a 2–2
            // split; its icon and score are set only in that case.
            bool isTotal = IsTotalStatusActive(resultData.ShootDiff,
                                               resultData.DribbleDiff,
                                               resultData.PassDiff,
                                               resultData.DefenseDiff);
            if (isTotal) {
                _totalCommentBlock.SetActive(true);
            } else {
                _totalCommentBlock.SetActive(false);
            }

            // アイコン設定
            SetResultCommentIcon(PositionStyleStatus.Shoot, resultData.ShootDiff);
            SetResultCommentIcon(PositionStyleStatus.Dribble, resultData.DribbleDiff);
            SetResultCommentIcon(PositionStyleStatus.Pass, resultData.PassDiff);
            SetResultCommentIcon(PositionStyleStatus.Defense, resultData.DefenseDiff);
            if (isTotal) {
                SetResultCommentIcon(PositionStyleStatus.NonSpecial, resultData.AllDiff);
            }

            // スコア設定
            _shootCommentBlock.SetScore(resultData.UserTotalShoot, resultData.EnemyTotalDefense);
            _dribbleCommentBlock.SetScore(resultData.UserTotalDribble, resultData.EnemyTotalPass);
            _passCommentBlock.SetScore(resultData.UserTotalPass, resultData.EnemyTotalDribble);
            _defenseCommentBlock.SetScore(resultData.UserTotalDefense, resultData.EnemyTotalShoot);
            if (isTotal) {
                _totalCommentBlock.SetScore(resultData.UserAllTotalStatus, resultData.EnemyAllTotalStatus);
            }

            // コメント設定
            MasterSoccerResultCommentRecord comment = GetSettingComment();
            _fkdsText.SetText(comment.Message);

            // 表情設定
            yield return _commentAdvCharaBustUpController.EntryCharaImage(COMMENT_CHARA, 0, 0, comment.Face);
            _commentAdvCharaBustUpController.DisplayChara(COMMENT_CHARA, 0, 0, comment.Face);
        }

        /// <summary>
        /// Counts the positive diffs, with zero counting as not positive. Example: diffs 5, -3, 0
        /// and 12 give a count of 2, so the result is true.
        /// </summary>
        private bool IsTotalStatusActive(int shootDiff, int dribbleDiff, int passDiff, int defenseDiff) {
            int count = 0;
            count += shootDiff > 0 ? 1 : 0;
            count += dribbleDiff > 0 ? 1 : 0;
            count += passDiff > 0 ? 1 : 0;
            count += defenseDiff > 0 ? 1 : 0;

            return count == 2 ? true : false;
        }

        private void SetResultCommentIcon(PositionStyleStatus statusType, int diff) {
            // A diff of zero or below maps to DOWN; any status not listed below, such as
            // NonSpecial, goes to the total block.
            int isPlus = diff > 0 ? (int)StatusDiffIcon.UP : (int)StatusDiffIcon.DOWN;
            switch (statusType) {
                case PositionStyleStatus.Shoot:
                    _shootCommentBlock.SetIcon(isPlus);
                    break;
                case PositionStyleStatus.Dribble:
                    _dribbleCommentBlock.SetIcon(isPlus);
                    break;
                case PositionStyleStatus.Pass:
                    _passCommentBlock.SetIcon(isPlus);
                    break;
                case PositionStyleStatus.Defense:
                    _defenseCommentBlock.SetIcon(isPlus);
                    break;
                default:
                    _totalCommentBlock.SetIcon(isPlus);
                    break;
            }
        }



        /// <summary>
        /// On a win the candidates are the records of stats with a positive diff; otherwise they
        /// are those with a zero or negative diff, and one is then picked uniformly. All four
        /// records are fetched first, each with its own random draw. If no stat qualifies, the list
        /// is empty, Random.Range(0, 0) gives 0, and indexing the list throws.
        /// </summary>
        private MasterSoccerResultCommentRecord GetSettingComment() {
            // 種類を決定する
            SoccerEnd resultData = GlobalSoccerEnd.Instance.SoccerResultData;
            bool shootDiffIsWin = (resultData.ShootDiff > 0) ? true : false;
            bool dribbleDiffIsWin = (resultData.DribbleDiff > 0) ? true : false;
            bool passDiffIsWin = (resultData.PassDiff > 0) ? true : false;
            bool defenseDiffIsWin = (resultData.DefenseDiff > 0) ? true : false;

            MasterSoccerResultCommentRecord shootRecord = GetCommentRecord(PositionStyleStatus.Shoot);
            MasterSoccerResultCommentRecord dribbleRecord = GetCommentRecord(PositionStyleStatus.Dribble);
            MasterSoccerResultCommentRecord passRecord = GetCommentRecord(PositionStyleStatus.Pass);
            MasterSoccerResultCommentRecord defenseRecord = GetCommentRecord(PositionStyleStatus.Defense);

            // ちょっと面倒な場合分け
            List<MasterSoccerResultCommentRecord> commentRecord = new List<MasterSoccerResultCommentRecord>();
            if (resultData.isWin()) {
                if (shootDiffIsWin) {
                    commentRecord.Add(shootRecord);
                }
                if (dribbleDiffIsWin) {
                    commentRecord.Add(dribbleRecord);
                }
                if (passDiffIsWin) {
                    commentRecord.Add(passRecord);
                }
                if (defenseDiffIsWin) {
                    commentRecord.Add(defenseRecord);
                }
            } else {
                if (!shootDiffIsWin) {
                    commentRecord.Add(shootRecord);
                }
                if (!dribbleDiffIsWin) {
                    commentRecord.Add(dribbleRecord);
                }
                if (!passDiffIsWin) {
                    commentRecord.Add(passRecord);
                }
                if (!defenseDiffIsWin) {
                    commentRecord.Add(defenseRecord);
                }
            }

            int randomIndex = UnityEngine.Random.Range(0, commentRecord.Count);
            return commentRecord[randomIndex];
        }

        /// <summary>
        /// Picks a random record among those stored for this stat and kind; the int overload of
        /// Random.Range excludes its upper bound, so indices run from 0 to count−1. Statuses
        /// outside the four cases keep kind WIN.
        /// </summary>
        private MasterSoccerResultCommentRecord GetCommentRecord(PositionStyleStatus statusType) {
            int status = (int)statusType;
            SoccerEnd resultData = GlobalSoccerEnd.Instance.SoccerResultData;
            MasterSoccerResultComment comment = MasterDataManager.Instance.MasterSoccerResultComment;
            bool isWin = resultData.isWin();
            int kind = (int)CommentKind.WIN;
            switch (statusType) {
                case PositionStyleStatus.Shoot:
                    kind = GetKind(isWin, resultData.ShootDiff);
                    break;
                case PositionStyleStatus.Dribble:
                    kind = GetKind(isWin, resultData.DribbleDiff);
                    break;
                case PositionStyleStatus.Pass:
                    kind = GetKind(isWin, resultData.PassDiff);
                    break;
                case PositionStyleStatus.Defense:
                    kind = GetKind(isWin, resultData.DefenseDiff);
                    break;
            }

            int recordCounter = comment.GetRecordCounter(status, kind);
            int random = UnityEngine.Random.Range(0, recordCounter);
            MasterSoccerResultCommentRecord record = comment.Find(status, kind, random);
            return record;
        }

        /// <summary>
        /// A win always yields WIN, whatever the diff. On a loss the absolute diff is graded: below
        /// 34 is small, below 89 is middle, and anything else is large; e.g. -50 becomes 50 and
        /// gives LOSE_MIDDLE (3). Stats with a positive diff in a lost match are graded the same
        /// way.
        /// </summary>
        private int GetKind(bool isWin, int diff) {
            var kind = CommentKind.WIN;
            if (!isWin) {
                diff = Mathf.Abs(diff);
                if (diff < 34) {
                    kind = CommentKind.LOSE_SMALL;
                } else if (diff < 89) {
                    kind = CommentKind.LOSE_MIDDLE;
                } else {
                    kind = CommentKind.LOSE_LARGE;
                }
            }

            return (int)kind;
        }
    }
}
