/*
 * Keeps the scenarios known to the player. Each one is parsed from a string response by
 * ScenarioResponse.SetFromStrResponse, and later strings are merged in by scenario id.
 * IsUnlockScenario treats presence in the list as unlocked, and IsRead also needs the read flag to
 * be exactly 1. The list keeps insertion order and is never sorted.
 */
using UnityEngine;

using Allavo.Infrastructure.WebAPI.Scenario;

using System.Collections.Generic;

namespace Allavo.Domain.Scenario
{
    public class ScenarioList
    {
        List<Scenario> _scenarios;

        public ScenarioList(string[] responses)
        {
            _scenarios = new List<Scenario>();

            // A null array throws here, unlike UpdateScenarios, which returns early on null.
            for (int i = 0; i < responses.Length; i++)
            {
                ScenarioResponse response = new ScenarioResponse();
                response.SetFromStrResponse(responses[i]);
                Scenario Scenario = new Scenario(response);
                _scenarios.Add(Scenario);
            }
        }
        
        //一つだけ更新
        public void UpdateScenario(string response)
        {
            // Null or empty strings are skipped before any parsing.
            if (string.IsNullOrEmpty(response))
            {
                return;
            }

            ScenarioResponse responseData = new ScenarioResponse();
            responseData.SetFromStrResponse(response);

            //対象のアイテムがあったら書き換える
            for (int i = 0; i < _scenarios.Count; i++)
            {
                // An existing entry with the same id has its whole response replaced. Otherwise
                // the scenario is appended at the end.
                if (_scenarios[i].ScenarioId == responseData.scenarioId)
                {
                    _scenarios[i].UpdateResponse(responseData);
                    return;
                }
            }

            //対象のアイテムが見つからなかったら追加する
            Scenario Scenario = new Scenario(responseData);
            _scenarios.Add(Scenario);
        }

        //全部更新
        public void UpdateScenarios(string[] responses)
        {
            if (responses == null)
            {
                return;
            }

            foreach (string response in responses)
            {
                //一つずつ更新
                UpdateScenario(response);
            }
        }

        public bool IsUnlockScenario(int scenarioId)
        {
            for (int i = 0; i < _scenarios.Count; i++)
            {
                if (_scenarios[i].ScenarioId == scenarioId)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsRead(int scenarioId)
        {
            for (int i = 0; i < _scenarios.Count; i++)
            {
                // A scenario that is present but has any read flag other than 1 counts as unread.
                if ((_scenarios[i].ScenarioId == scenarioId) && (_scenarios[i].ReadFlag == 1))
                {
                    return true;
                }
            }

            return false;
        }

        public List<Scenario> GetScenarios()
        {
            // Returns the live list, so changes made by the caller alter this object.
            return _scenarios;
        }

        public Scenario GetScenario(int scenarioId)
        {
            for (int i = 0; i < _scenarios.Count; i++)
            {
                if (_scenarios[i].ScenarioId == scenarioId)
                {
                    return _scenarios[i];
                }
            }

            return null;
        }
    }
}
