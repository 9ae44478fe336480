/*
 * Fills a fixed set of skill cut-in views from a list of character/skill pairs and plays them as a
 * staggered group. LoadSkillData is a coroutine that, for each entry up to the number of views,
 * requests the character's costume image, waits for it, and passes image, skill name and
 * description to the next view. It then marks skill data as loaded. StartCutInSkill starts one
 * delayed play coroutine per filled view and returns the summed delays. CancelCutInSkill asks
 * every view to stop.
 */
using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.SoccerGame;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    ///     試合結果画面のスキル発動演出の画像、名前、説明のコントローラー
    /// </summary>
    public class SoccerGameSkillCutInGroupController : MonoBehaviour
    {
        /// <summary>
        ///     スキル発動演出の画像、名前、説明のビュー
        /// </summary>
        [SerializeField]
        private SoccerGameSkillCutInView[] _skillCutInView;

        /// <summary>
        ///     スキル発動キャラの人数
        /// </summary>
        private int _skillDataNum;

        /// <summary>
        ///     スキルデータのロード完了かどうか
        /// </summary>
        private bool _isLoadEndSkillData = false;

        /// <summary>
        ///     必殺技のロード完了かどうか
        /// </summary>
        private bool _isLoadEndWazaData = false;

        /// <summary>
        ///     ロードが完了したかを取得します
        /// </summary>
        public bool IsLoadEndAll
        {
            get
            {
                return this._isLoadEndSkillData && this._isLoadEndWazaData;
            }
        }

        /// <summary>
        ///     スキルデータのロード
        /// </summary>
        /// <param name="skillDataList">スキルデータの一覧</param>
        /// <returns>処理用のコルーチン</returns>
        public IEnumerator LoadSkillData(List<SoccerGameSkillCharaDataResponse> skillDataList)
        {
            MasterSkill masterSkill = Singleton<MasterDataManager>.Instance.MasterSkill;

            // 名前の反映
            int viewNum = this._skillCutInView.Length;
            // This keeps the full list count even when there are more entries than views. The play
            // coroutines pass it to the views, so their layout reflects every entry.
            this._skillDataNum = skillDataList.Count;
            int viewIndex = 0;
            for (int i = 0; i < this._skillDataNum; i++)
            {
                int charaId = skillDataList[i].charaId;
                int skillId = skillDataList[i].skillId;

                // キャラクター情報取得
                Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(charaId);
                Domain.Chara.Costume costume = chara.Costume;

                // image
                Sprite imageSprite = null;
                // The sprite arrives through the callback. The loop below yields one frame at a
                // time until imageSprite is non-null.
                SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaCostumeImage(charaId, costume.Month, costume.No, (sprite) =>
                {
                    imageSprite = sprite;
                });

                // スキル
                Domain.Chara.Skill skill = GlobalData.Instance.SkillList.GetSkill(skillId);

                while (imageSprite == null)
                {
                    yield return null;
                }

                // 名前設定
                string charaName = chara.Name;
                string skillName = skill.SkillName;
                string skillInfo = skill.SkillDescription;
                this._skillCutInView[viewIndex].SetupSkill(imageSprite, skillName, skillInfo);

                viewIndex++;
                // Stops once every view is filled. With 5 entries and 4 views, views 0–3 are
                // filled and entry 4 is ignored.
                if (viewIndex >= viewNum)
                {
                    break;
                }
            }

            this._isLoadEndSkillData = true;
        }

        /// <summary>
        ///     スキル発動の演出を開始します
        /// </summary>
        /// <returns>演出の全体の再生時間</returns>
        public float StartCutInSkill()
        {
            int index = 0;
            float addSeconds = 0.1f;
            float totalSeconds = 0.0f;
            for (int i = 0; i < this._skillDataNum && i < this._skillCutInView.Length; i++)
            {
                // Delays grow by 0.1 s per view: 0, 0.1, 0.2 and 0.3 for four views. The returned
                // total is their sum, 0.6 s, not the last delay.
                float waitSeconds = addSeconds * index;
                totalSeconds += waitSeconds;
                this.StartCoroutine(this.PlayCutInAnimationDelayCoroutine(this._skillCutInView[i], waitSeconds, index, this._skillDataNum));
                index++;
            }

            return totalSeconds;
        }

        /// <summary>
        ///     スキル発動の演出をキャンセルします
        /// </summary>
        public void CancelCutInSkill()
        {
            int skillViewNum = this._skillCutInView.Length;
            for(int i = 0; i < skillViewNum; i++)
            {
                this._skillCutInView[i].CancelCutInAnimation();
            }
        }

        /// <summary>
        ///     遅れて再生するコルーチン
        /// </summary>
        /// <param name="view">カットインビュー</param>
        /// <param name="waitSeconds">待ち時間</param>
        /// <param name="index">人数インデックス</param>
        /// <param name="skkillNum">必殺技の数</param>
        private IEnumerator PlayCutInAnimationDelayCoroutine(SoccerGameSkillCutInView view, float waitSeconds, int index, int skkillNum)
        {
            // Reserving before the delay means a CancelCutInAnimation during the wait is recorded,
            // and the later play is skipped.
            view.ReserveCutInAnimation();
            // Index 0 plays in the same frame without waiting.
            if (index > 0)
            {
                yield return new WaitForSeconds(waitSeconds);
            }
            view.PlayCutInAnimation(index, skkillNum);
        }

        /// <summary>
        ///     指定の時間だけ待ちます
        /// </summary>
        /// <param name="waitSeconds">秒数</param>
        public IEnumerator WaitCutInCoroutine(float waitSeconds)
        {
            float seconds = 0.0f;
            while(seconds < waitSeconds)
            {
                yield return new WaitForSeconds(0.05f);
                // Counts in 0.05 s steps, rounding the wait up. For example, 0.12 takes three
                // steps, about 0.15 s.
                seconds += 0.05f;
            }
        }

    }
}
