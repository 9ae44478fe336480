/*
 * Shows practice narration as a line being typed plus a three-line history, and runs the result
 * sequences that pair messages with stat-gain effects. The public coroutines build a message, pass
 * it to AddMessage and then wait TEXT_NEXT_WAIT seconds, so a caller that yields on them paces the
 * next message. PutTextDraw types the string one character at a time and, when it finishes or is
 * told to stop, moves the whole string into the history through UpdateText. Two fields, the
 * running typing coroutine and its stop flag, handle a new message that arrives while an earlier
 * one is still being typed.
 */
using System.Collections;
using System.Collections.Generic;
using Amazing;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Practice;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Practice
{
	using Chara = Domain.Chara.Chara;
	public class PracticeInfomationView : MonoBehaviour
	{
		/// <summary>テキストに次のテキストを表示するまでの時間</summary>
		private const float TEXT_NEXT_WAIT = 2f;
		/// <summary>テキスト１文字が表示されるまでの時間</summary>
		private const float TEXT_PUT_WAIT = 0.05f;

        [SerializeField]
        private Text _messageText;

        [SerializeField]
        private Text _putMessageText;

        /// <summary>パラメータプラス演出のview</summary>
        [SerializeField]
        private PlacticeResultParamView _resultParamChara1View;

        /// <summary>パラメータプラス演出のview</summary>
        [SerializeField]
        private PlacticeResultParamView _resultParamChara2View;

        /// <summary>パラメータプラス演出のview</summary>
        [SerializeField]
        private PlacticeResultParamView _resultParamChara3View;

        /// <summary>
        /// The typing coroutine in progress, or null when there is none; PutTextDraw clears it when
        /// it ends.
        /// </summary>
        IEnumerator _putTextDrawCoroutine;
        /// <summary>
        /// Tells the running typing loop to stop after its current character and commit its full
        /// string.
        /// </summary>
        bool _isPutTextDrawBreak;

        /// <summary>
        /// History lines, oldest first; UpdateText shifts them.
        /// </summary>
        string[] _messageStr = new string[3];
		/// <summary>
		/// Clears both texts and the history and stops every coroutine on this component.
		/// </summary>
		public void init() {
            this._messageText.text = string.Empty;
            this._putMessageText.text = string.Empty;
            this._messageStr[0] = string.Empty;
            this._messageStr[1] = string.Empty;
            this._messageStr[2] = string.Empty;
            this.StopAllCoroutines();
		}

        /// <summary>
        /// テキストを更新
        /// </summary>
        /// <param name="putStr"></param>
        void AddMessage(string putStr) {

            // Messages sent while the object is inactive are dropped, since a coroutine cannot
            // start on an inactive object.
            if ( this.gameObject.activeSelf ) {
                if (this._putTextDrawCoroutine == null) {
                    this._putTextDrawCoroutine = this.PutTextDraw(putStr);
                    this.StartCoroutine(this._putTextDrawCoroutine);
                }
                else {
                    // A message that arrives during typing cuts the current one short and goes to
                    // WaitPutTextDraw.
                    this._isPutTextDrawBreak = true;
                    this.StartCoroutine(this.WaitPutTextDraw(putStr));
                }
            }
        }

        public IEnumerator CreateInfomationStateMessage( MasterPracticeMessage masterPracticeMessage, int practiceType, List<Chara> charaList, bool isSuccess = false ) {

            // Random.Range with int bounds excludes the upper bound, so this is a valid index only
            // when charaList has at least one entry.
            int randomCharaIndex = Random.Range(0, charaList.Count);

            string name = charaList[randomCharaIndex].Name;
            // On success with two or more characters, a group word replaces the single name.
            if (isSuccess && charaList.Count == 2) {
                name = "ふたり";
            }
            else if(isSuccess && 2 < charaList.Count){
                name = "みんな";
            }

            string message = string.Empty;
            
            if ( isSuccess ) {
                message = masterPracticeMessage.GetSuccessMessage(name);
            }
            else  {
                // A practice type outside the four cases leaves the message empty.
                switch (practiceType) {

                    case (int)PracticeDefine.PracticeType.SHOOT_PRACTICE:
                        message = masterPracticeMessage.GetShootMessage(name);
                        break;

                    case (int)PracticeDefine.PracticeType.DRIBBLE_PRACTICE:
                        message = masterPracticeMessage.GetDribbleMessage(name);
                        break;

                    case (int)PracticeDefine.PracticeType.PASS_PRACTICE:
                        message = masterPracticeMessage.GetPassMessage(name);
                        break;

                    case (int)PracticeDefine.PracticeType.DEFENSE_PRACTICE:
                        message = masterPracticeMessage.GetDefenseMessage(name);
                        break;
                }
            }

            this.AddMessage(message);

            yield return new WaitForSeconds(TEXT_NEXT_WAIT);
        }

        /// <summary>
        /// 練習完了時の演出
        /// 技習得度
        /// キズナ上昇
        /// </summary>
        public IEnumerator CreateInfomationResultMessage(PracticeExecute practiceExecute,int charaId1,int charaId2,int charaId3, Transform target1 , Transform target2 , Transform target3) {

            // Waits first so the earlier messages stay readable before the results begin.
            yield return new WaitForSeconds(TEXT_NEXT_WAIT);

            if(0 < practiceExecute.AddCostumeExp){

                Chara chara1 = null;
                Chara chara2 = null;
                Chara chara3 = null;

                MasterCostumeRecord masterCostume1 = null;
                MasterCostumeRecord masterCostume2= null;
                MasterCostumeRecord masterCostume3 = null;

                int wazaId1 = 0   ;
                int wazaId2 = 0;   
                int wazaId3 = 0;
                
                // An id of zero or less marks an empty slot; its waza id stays zero, so its effect
                // is skipped.
                if (0 < charaId1) {
                    chara1 = GlobalData.Instance.CharaList.GetChara(charaId1);
                    masterCostume1 = MasterDataManager.Instance.MasterCostume.Find(chara1.Costume.CostumeId);
                    wazaId1 = masterCostume1.wazaId;
                }
                if (0 < charaId2) {
                    chara2 = GlobalData.Instance.CharaList.GetChara(charaId2);
                    masterCostume2 = MasterDataManager.Instance.MasterCostume.Find(chara2.Costume.CostumeId);
                    wazaId2 = masterCostume2.wazaId;
                }
                if (0 < charaId3) {
                    chara3 = GlobalData.Instance.CharaList.GetChara(charaId3);
                    masterCostume3 = MasterDataManager.Instance.MasterCostume.Find(chara3.Costume.CostumeId);
                    wazaId3 = masterCostume3.wazaId;
                }

                this.AddMessage("技習得度が" + practiceExecute.AddCostumeExp + "上がった！");

                // The experience effect plays only for slots with a target transform and a costume
                // whose waza id is positive.
                if (target1 != null && 0 < wazaId1) {
                    this._resultParamChara1View.SetPracticeResultExp(practiceExecute.AddCostumeExp, target1);
                }
                if (target2 != null && 0 < wazaId2) {
                    this._resultParamChara2View.SetPracticeResultExp(practiceExecute.AddCostumeExp, target2);
                }
                if (target3 != null && 0 < wazaId3) {
                    this._resultParamChara3View.SetPracticeResultExp(practiceExecute.AddCostumeExp, target3);
                }
                yield return new WaitForSeconds(TEXT_NEXT_WAIT);
            }

            // The bond wording depends on NumberPeople: one, two, or any other count.
            if ( practiceExecute.NumberPeople == 1 ) {
                this.AddMessage("監督とのキズナが" + practiceExecute.AddAllavo + "深まった！");
            }
            else if (practiceExecute.NumberPeople == 2) {
                this.AddMessage("ふたりのキズナが" + practiceExecute.AddAllavo + "深まった！");
            }
            else {
                this.AddMessage("それぞれのキズナが" + practiceExecute.AddAllavo + "深まった！");
            }

            // Every slot with a target gets the bond effect, without the waza check used above.
            if(target1 != null) {
                this._resultParamChara1View.SetPracticeResultAllavo(practiceExecute.AddAllavo, target1);
            }
            if (target2 != null) {
                this._resultParamChara2View.SetPracticeResultAllavo(practiceExecute.AddAllavo, target2);
            }
            if(target3 != null) {
                this._resultParamChara3View.SetPracticeResultAllavo(practiceExecute.AddAllavo, target3);
            }

            yield return new WaitForSeconds(TEXT_NEXT_WAIT);
        }

        /// <summary>
        /// 練習完了時の演出
        /// </summary>
        public IEnumerator CreateInfomationResultMessageParam( int charaId, PracticeExecute practiceExecute, Transform target) {
            
            int addShoot = 0;
            int addDribble = 0;
            int addPass = 0;
            int addDefense = 0;

            // Each gain is the updated value in the response minus the chara's base value; for
            // example, a response shoot of 55 against a BaseShoot of 50 gives +5. With no
            // response, all gains stay zero and nothing is shown.
            Chara chara = GlobalData.Instance.CharaList.GetChara(charaId);
            Infrastructure.WebAPI.Chara.CharaResponse charaResponse = practiceExecute.GetUpdateCharaResponseFromCharaId(charaId);
            if(charaResponse != null) {
                addShoot = charaResponse.shoot - chara.BaseShoot;
                addDribble = charaResponse.dribble - chara.BaseDribble;
                addPass = charaResponse.pass - chara.BasePass;
                addDefense = charaResponse.defense - chara.BaseDefense;
            }

            string name = chara.Name;

            // Each positive gain with a target adds a message and plays its effect on the first
            // result view, in the order shoot, dribble, pass, defense, each followed by the wait.
            if (0 < addShoot && target != null) {
                this.AddMessage(name + "のシュートが" + addShoot + "上がった！");
                this._resultParamChara1View.SetPracticeResultShoot(addShoot, target);
                yield return new WaitForSeconds(TEXT_NEXT_WAIT);
            }

            if (0 < addDribble && target != null) {
                this.AddMessage(name + "のドリブルが" + addDribble + "上がった！");
                this._resultParamChara1View.SetPracticeResultDribble(addDribble, target);
                yield return new WaitForSeconds(TEXT_NEXT_WAIT);
            }
            
            if (0 < addPass && target != null) {
                this.AddMessage(name + "のパスが" + addPass + "上がった！");
                this._resultParamChara1View.SetPracticeResultPass(addPass, target);
                yield return new WaitForSeconds(TEXT_NEXT_WAIT);
            }

            if (0 < addDefense && target != null) {
                this.AddMessage(name + "のディフェンスが" + addDefense + "上がった！");
                this._resultParamChara1View.SetPracticeResultDefense(addDefense, target);
                yield return new WaitForSeconds(TEXT_NEXT_WAIT);
                
            }           
        }

        /// <summary>
        /// テキスト演出処理
        /// </summary>
        /// <param name="putStr"></param>
        IEnumerator PutTextDraw(string putStr) {
            // Shows growing prefixes, e.g. "abc" as "a", "ab", "abc", waiting TEXT_PUT_WAIT after
            // each.
            int len = putStr.Length;

            for (int i = 1; i <= len; i++) {
                string str = putStr.Substring(0, i);
                this._putMessageText.text = str;

                yield return new WaitForSeconds(TEXT_PUT_WAIT);

                // The stop flag is checked after the wait, so at least one character shows before
                // a cut.
                if (this._isPutTextDrawBreak) {
                    break;
                }
            }

            this._putMessageText.text = string.Empty;

            // The full string goes to the history, not just the typed part; an empty string adds
            // an empty line.
            this.UpdateText(putStr);

            // Resetting both fields lets AddMessage start the next message directly.
            this._putTextDrawCoroutine = null;
            this._isPutTextDrawBreak = false;
        }

        IEnumerator WaitPutTextDraw( string putStr ) {

            // The loop yields only while no typing coroutine is recorded; once one is recorded,
            // putStr starts typing and becomes the recorded coroutine.
            while (this._putTextDrawCoroutine == null) {
                yield return null;
            }
            this._putTextDrawCoroutine = this.PutTextDraw(putStr);
            this.StartCoroutine(this._putTextDrawCoroutine);
        }

        /// <summary>
        /// Drops the oldest line and appends the newest, then joins all lines with a newline after
        /// each; for example, A, B, C plus D leaves B, C and D on three lines.
        /// </summary>
        private void UpdateText( string putStr ) {
            int max = this._messageStr.Length;
            for (int i = 0; i < max-1; i++) {
                this._messageStr[i] = this._messageStr[i+1];
            }
            this._messageStr[max-1] = putStr;

            string str = string.Empty ;
            for (int i = 0; i < max; i++) {
                str += this._messageStr[i]+"\n";
            }
            this._messageText.text = str;
        }

      
	}
}
