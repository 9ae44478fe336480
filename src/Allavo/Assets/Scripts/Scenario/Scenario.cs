/*
 * Wraps one ScenarioResponse, exposes its id and read flag, and decodes its selectFlag bit field;
 * UpdateResponse swaps in a whole new response.
 */
using UnityEngine;
using Allavo.Infrastructure;
using Allavo.Infrastructure.WebAPI;
using Allavo.Infrastructure.WebAPI.Scenario;

namespace Allavo.Domain.Scenario
{
    public class Scenario
    {
        private ScenarioResponse _response;

        public Scenario(ScenarioResponse response)
        {
            _response = response;
        }

        public int ScenarioId
        {
            get { return _response.scenarioId; }
        }

        public int ReadFlag
        {
            get { return _response.readFlag; }
        }

        //一つだけ更新
        public void UpdateResponse(ScenarioResponse response)
        {
            _response = response;
        }

        /// <summary>
        /// Tests bit number index of selectFlag: index 2 gives mask 4, so a selectFlag of 5 (binary
        /// 101) returns true and 2 (binary 010) returns false. C# uses only the low five bits of
        /// the shift count.
        /// </summary>
        public bool GetSelectedFlag(int index)
        {
            int bitCalc = 1 << index;
            return ((bitCalc & _response.selectFlag) != 0);
        }
    }
}
