/*
 * Wraps one special-skill master record keyed by event id and skill id. SkillValue computes the
 * skill's effect for a given number of duplicates by interpolating from Value towards MaxValue.
 * The calc type flags only compare against the two constants; the add or multiply itself is not
 * applied in this class.
 */
using UnityEngine;

using Allavo.Infrastructure.WebAPI.Event;

using Allavo.Domain.Core;
using Allavo.Domain.Event;

namespace Allavo.Domain.Skill
{
    public class MasterSkillSpecial
    {
        public const int STATUS_EMP = 1;

        public const int EVENT_SOCCER_GAME_ENCOUNTER = 2;       // S-1グランプリ サッカーゲームの出会い

        public const int CALC_TYPE_ADD = 1;
        public const int CALC_TYPE_MULTIPLY = 2;

        private MasterSkillSpecialResponse _response;

        public MasterSkillSpecial(MasterSkillSpecialResponse response)
        {
            // Construction goes through UpdateResponse, so both paths set the response the same
            // way.
            UpdateResponse(response);
        }

        public int EventId { get { return _response.eventId; } }

        public int SkillId { get { return _response.skillId; } }

        public int Status { get { return _response.status; } }

        /// <summary>
        /// このスキルのデフォルト値
        /// </summary>
        public int Value { get { return _response.value; } }

        /// <summary>
        /// 重複時のこのスキルの最大値
        /// </summary>
        public int MaxValue { get { return _response.maxValue; } }      

        /// <summary>
        /// 重複最大値
        /// </summary>
        public long MaxDuplicate { get { return _response.maxDuplicate; } }
        
        /// <summary>
        /// 演算タイプ
        /// </summary>
        public long CalcType { get { return _response.calcType; } }

        /// <summary>
        /// 演算タイプが加算
        /// </summary>
        public bool IsCalcTypeAdd { get { return _response.calcType == CALC_TYPE_ADD; } }
        
        /// <summary>
        /// 演算タイプが乗算
        /// </summary>
        public bool IsCalcTypeMultiply { get { return _response.calcType == CALC_TYPE_MULTIPLY; } }

        public void UpdateResponse(MasterSkillSpecialResponse response)
        {
            _response = response;
        }

		public float SkillValue(int skillDuplicateCount)
		{
			float result = (float)_response.value;
			// With no duplicates, or when maxDuplicate is 0 (which would divide by zero), Value is
			// returned unchanged.
			if( skillDuplicateCount > 0 && _response.maxDuplicate > 0 )
			{
				// With value 10, maxValue 30, maxDuplicate 4 and 2 duplicates, t is 0.5 and the
				// result is 20. Mathf.Lerp clamps t to 0..1, so 6 duplicates still give 30.
				float lerpValue = (float)skillDuplicateCount / (float)_response.maxDuplicate;
				result = Mathf.Lerp( (float)_response.value, (float)_response.maxValue, lerpValue );
			}

			return result;
		}
    }
}
