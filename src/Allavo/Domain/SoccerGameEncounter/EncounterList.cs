/*
 * Keeps the current practice-match encounters, with at most one per person id. An update removes
 * any entry with the same id and appends the new one, so a replaced encounter moves to the end of
 * the list.
 */
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.SoccerGameEncounter;

namespace Allavo.Domain.SoccerGameEncounter
{
	/// <summary>
	/// 遭遇中の練習試合の相手リスト.
	/// </summary>
	public class EncounterList
	{
		public EncounterList(SoccerGameEncounterResponse[] responses)
		{
			UpdateEncounters(responses);
		}

		public List<Encounter> GetEncounters()
		{
			// Returns the live list, so changes made by the caller also change this object.
			return _encounters;
		}

		public void UpdateEncounters(SoccerGameEncounterResponse[] responses)
		{
			for (int i = 0; i < responses.Length; i++)
			{
				UpdateEncounter(responses[i]);
			}
		}

		/// <summary>
		/// 同じ人IDがあれば置き換え、なければ追加する
		/// </summary>
		public void UpdateEncounter(SoccerGameEncounterResponse response)
		{
			Reject(response.manId);
			_encounters.Add(new Encounter(response));
		}

		/// <summary>
		/// 拒否した（試合した）相手を外す
		/// </summary>
		public void Reject(int manId)
		{
			_encounters.RemoveAll(encounter => encounter.ManId == manId);
		}

		/// <summary>
		/// 遭遇中の相手がいるか（isSoccerGame なら期限内の相手だけ）
		/// </summary>
		public bool IsEncounter(bool isSoccerGame = false)
		{
			for (int i = 0; i < _encounters.Count; i++)
			{
				// Entries whose enemy id is -1 never count as an encounter.
				if (_encounters[i].EncounterEnemyId == -1)
				{
					continue;
				}
				// With isSoccerGame false, any valid enemy counts. With isSoccerGame true, the
				// encounter must also be within its time limit.
				if (!isSoccerGame || _encounters[i].IsSoccerGame())
				{
					return true;
				}
			}
			return false;
		}

		private List<Encounter> _encounters = new List<Encounter>();
	}
}
