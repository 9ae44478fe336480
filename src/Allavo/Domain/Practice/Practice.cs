/*
 * PracticeExecute wraps a personal practice response. It exposes the response values, and
 * UpdateGlobal copies the state changes the response carries into the GlobalData singleton's
 * lists. The constructor records how many characters were updated and their ids, in response
 * order. UpdateGlobal sets a flag at its end, so only the first completed call on an instance
 * writes to GlobalData. Several members index response arrays directly and need those arrays to be
 * present and non-empty.
 */
using System;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.AllavoMap;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.Costume;
using Allavo.Infrastructure.WebAPI.AllavoMap;
using Allavo.Infrastructure.WebAPI.Practice;
using Allavo.Infrastructure.WebAPI.SoccerGameEncounter;
using System.Collections.Generic;
using Allavo.View.Practice;
using Allavo.Infrastructure.WebAPI.Item;



namespace Allavo.Domain.Practice
{
    /// <summary>
    /// 個人練習の結果クラス
    /// </summary>
    public class PracticeExecute
    {
        /// <summary>
        /// レスポンスデータ
        /// </summary>
        private PracticeExecuteResponse _practiceExecuteResponse;

        /// <summary>
        /// キャラのデータ反映
        /// </summary>
        private bool _isUpdate;

        /// <summary>
        /// キャラの数
        /// </summary>
        private int _numberPeople;

        /// <summary>
        /// キャラのid
        /// </summary>
        private List<int> _charaIdList;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PracticeExecute(PracticeExecuteResponse practice)
        {
            // updateCharas must be non-null. With three updated characters, NumberPeople is 3 and
            // CharaIdList holds their three ids in that order.
            _practiceExecuteResponse = practice;
            _numberPeople = _practiceExecuteResponse.updateCharas.Count;

            _charaIdList = new List<int>();
            for (int i = 0; i < _numberPeople; i++)
            {
                _charaIdList.Add(_practiceExecuteResponse.updateCharas[i].charaId);
            }
        }

        /// <summary>
        /// 練習成功したか
        /// </summary>
        public bool IsSuccess
        {
            // Only an exact value of 1 counts as success; 0 or any other number means failure.
            get { return _practiceExecuteResponse.isSuccess == 1; }
        }

        /// <summary>
        /// 練習タイプ
        /// </summary>
        public int PracticeType
        {
            get { return _practiceExecuteResponse.practiceType; }
        }

        /// <summary>
        /// バリエーション
        /// </summary>
        public int Variation
        {
            get { return _practiceExecuteResponse.variation; }
        }

        /// <summary>
        /// 加算経験値
        /// </summary>
        public int AddExp
        {
            get { return _practiceExecuteResponse.addExp; }
        }

        /// <summary>
        /// 加算絆値
        /// </summary>
        public int AddAllavo
        {
            get { return _practiceExecuteResponse.addAllavo; }
        }

        /// <summary>
        /// 加算経験値
        /// </summary>
        public int AddCostumeExp
        {
            get { return _practiceExecuteResponse.addCostumeExp; }
        }

        /// <summary>
        /// コスチュームレベルアップ到達数
        /// </summary>
        public int CostumeLvUpArrival
        {
            get { return _practiceExecuteResponse.costumeLvUpArrival; }
        }

        /// <summary>
        /// コスチュームレベルの上限到達数
        /// </summary>
        public int CostumeLvMax
        {
            get { return _practiceExecuteResponse.costumeLvMax; }
        }

        /// <summary>
        /// 人数
        /// </summary>
        public int NumberPeople
        {
            get { return _numberPeople; }
        }

        /// <summary>
        /// キャラIDリスト
        /// </summary>
        public List<int> CharaIdList
        {
            get { return _charaIdList; }
        }

        /// <summary>
        /// 開放で成功したキャラIDリスト
        /// </summary>
        public int[] WazaOpenCharaIds
        {
            get { return _practiceExecuteResponse.wazaOpenCharaIds; }
        }

        /// <summary>
        /// 絆マップキャラ
        /// </summary>
        public AllavoMapCharaResponse[] AllavoMapCharas
        {
            get { return _practiceExecuteResponse.allavoMapCharas; }
        }

        /// <summary>
        /// 絆マップコスチューム
        /// </summary>
        public AllavoMapCostumeResponse[] AllavoMapCostumes
        {
            get { return _practiceExecuteResponse.allavoMapCostumes; }
        }

        /// <summary>
        /// エンカウントしたか
        /// </summary>
        public bool IsEncount
        {
            get
            {
                if (_practiceExecuteResponse.encounters == null)
                {
                    return false;
                }

                // A missing array and an empty array both mean no encounter.
                return _practiceExecuteResponse.encounters.Length != 0;
            }
        }

        /// <summary>
        /// エンカウント
        /// </summary>
        public SoccerGameEncounterResponse[] Encounters
        {
            get { return _practiceExecuteResponse.encounters; }
        }

        /// <summary>
        /// エンカウント
        /// </summary>
        public SoccerGameEncounterResponse Encounter
        {
            // Reads the first element with no checks, so it throws when encounters is null or
            // empty. Check IsEncount first.
            get { return _practiceExecuteResponse.encounters[0]; }
        }

        /// <summary>
        /// キャラIDに該当するキャラレスポンスを取得
        /// </summary>
        public CharaResponse GetUpdateCharaResponseFromCharaId(int charaId)
        {
            CharaResponse target = null;
            // Does not stop at the first hit, so if an id appears twice the last matching response
            // is returned. Returns null when none match.
            for (int i = 0; i < _practiceExecuteResponse.updateCharas.Count; ++i)
            {
                if (_practiceExecuteResponse.updateCharas[i].charaId == charaId)
                {
                    target = _practiceExecuteResponse.updateCharas[i];
                }
            }

            return target;
        }

        /// <summary>
        /// シナリオID取得
        /// </summary>
        public int GetScenarioId()
        {
            // Takes the first scenario string and parses the text before its first comma: an entry
            // of 1203,2 gives 1203, and one with no comma is parsed whole. Needs at least one
            // scenario and a numeric leading field, or this throws.
            string[] str = _practiceExecuteResponse.scenarios[0].Split(',');
            return int.Parse(str[0]);
        }

        /// <summary>
        /// グローバルに反映
        /// </summary>
        public void UpdateGlobal()
        {
            // _isUpdate starts false and is set only at the end of this method, so repeated calls
            // on the same instance do nothing. If one of the updates below throws, the flag stays
            // false and a later call reruns all of them.
            if (_isUpdate)
            {
                return;
            }

            // Each step below passes a value from the response straight to one GlobalData list,
            // starting with CP and its recovery time.
            GlobalData globalData = GlobalData.Instance;

            // CP反映
            globalData.User.SetCP(_practiceExecuteResponse.cp, _practiceExecuteResponse.cpRecoveryTime);

            // キャラ絆
            globalData.CharaAllavoList.UpdateCharaKizunas(_practiceExecuteResponse.updateCharaKizunas);

            // コスチューム
            globalData.CostumeList.UpdateCostumes(_practiceExecuteResponse.updateCostumes);

            for (int i = 0; i < _practiceExecuteResponse.updateCharas.Count; i++)
            {
                // キャラ情報更新
                globalData.CharaList.UpdateChara(_practiceExecuteResponse.updateCharas[i]);
            }

            // シナリオ反映
            GlobalData.Instance.ScenarioList.UpdateScenarios(_practiceExecuteResponse.scenarios);

            // エンブレム反映
            globalData.EmblemList.UpdateEmblems(_practiceExecuteResponse.emblems);
            // The same emblem array feeds both the emblem list and its notice state.
            globalData.EmblemList.UpdateNoticeEmblem(_practiceExecuteResponse.emblems);

            // 絆マップ反映
            globalData.AllavoMapCharaList.UpdateAllavoMapCharas(_practiceExecuteResponse.allavoMapCharas);
            globalData.AllavoMapCostumeList.UpdateAllavoMapCostumes(_practiceExecuteResponse.allavoMapCostumes);

            // ボイス反映
            globalData.VoiceList.UpdateVoiceIds(_practiceExecuteResponse.voiceIds);

            // 更新したかフラグ
            _isUpdate = true;
        }

        /// <summary>
        /// 絆マップを開くか
        /// </summary>
        public bool IsAllavoMapAutoOpen()
        {
            // True when either AllavoMap array has entries. Both arrays must be non-null for this
            // check.
            if (_practiceExecuteResponse.allavoMapCharas.Length > 0 || _practiceExecuteResponse.allavoMapCostumes.Length > 0)
            {
                return true;
            }

            return false;
        }
    }
}
