/*
 * One team parsed from JSON. It holds ids for the team, the formation and the leader, eleven
 * numbered member slots and three bench slots, and each slot is its own key.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Team
{
	[Serializable]
	public class TeamResponse : JsonModel
	{
			/// <summary>
			/// Teams
			/// </summary>
			public int teamId;
			public int formationId;
			public int leaderCharaId;
			/// <summary>
			/// These are numbered fields, not an array, so the keys run from memberCharaId1 to
			/// memberCharaId11.
			/// </summary>
			public int memberCharaId1;
			public int memberCharaId2;
			public int memberCharaId3;
			public int memberCharaId4;
			public int memberCharaId5;
			public int memberCharaId6;
			public int memberCharaId7;
			public int memberCharaId8;
			public int memberCharaId9;
			public int memberCharaId10;
			public int memberCharaId11;
			public int benchCharaId1;
			public int benchCharaId2;
			public int benchCharaId3;
	}
}
