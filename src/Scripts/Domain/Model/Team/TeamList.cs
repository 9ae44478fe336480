/*
 * Holds the player's teams built from web API responses. It offers lookups by index or team id and
 * an upsert that replaces the team with a matching id or appends a new one.
 */
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Team;

namespace Allavo.Domain.Team
{
	public class TeamList
	{
		//-------------------------------------------------------------------------
		// Public Access
		//-------------------------------------------------------------------------

		public TeamList(TeamResponse[] teams)
		{
			for (int i = 0; i < teams.Length; ++i)
			{
				var team = new Team(teams[i]);
				_teams.Add(team);
			}
		}

		public int GetTeamNum() { return _teams.Count; }
		/// <summary>
		/// Returns the internal list itself, so callers that change it change this TeamList.
		/// </summary>
		public List<Team> GetTeams() { return _teams; }
		public Team GetTeamByIndex(int index)
		{
			// An out-of-range index, whether negative or too large, yields null instead of
			// throwing.
			if (_teams.Count > index && 0 <= index)
			{
				return _teams[index];
			}

			return null;
		}

		public Team GetTeamByTeamId(int teamId)
		{
			for (int i = 0; i < _teams.Count; ++i)
			{
				if (_teams[i].TeamId == teamId)
				{
					return _teams[i];
				}
			}

			return null;
		}

		public void UpdateTeam(TeamResponse team)
		{
			var nextTeam = new Team(team);

			for (int i = 0; i < _teams.Count; ++i)
			{
				if (_teams[i].TeamId == team.teamId)
				{
					_teams[i] = nextTeam;
					return;
				}
			}
			//存在しなかったら末尾に追加する
			_teams.Add(nextTeam);
		}

		//-------------------------------------------------------------------------
		// Private
		//-------------------------------------------------------------------------

		private List<Team> _teams = new List<Team>();
	}
}
