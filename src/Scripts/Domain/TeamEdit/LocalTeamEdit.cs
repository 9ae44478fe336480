/*
 * Shared singleton of helpers that read and write the 11 member slots and 3 bench slots of a
 * TeamResponse, treating 0 as an empty slot. Most methods change the object passed in and return
 * that same object, so a caller can assign the result back, as AutoEdit does with SetMobCharacter.
 * SetMobCharacter fills empty member slots with mob characters from master data, and SetZeroToMob
 * clears any slot holding one. A separate flag is kept through SetChangeFlag.
 */
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using Allavo.Infrastructure.WebAPI.Team;

namespace Allavo.Domain.TeamEdit
{
    public class LocalTeamEdit : Amazing.Singleton<LocalTeamEdit>
    {
        /// <summary>
        /// False until SetChangeFlag stores a value.
        /// </summary>
        public bool ChangeFlag { get { return _changeFlag; } }

        private bool _changeFlag = false;

        public void SetChangeFlag(bool isFlag)
        {
            _changeFlag = isFlag;
        }

        /// <summary>
        /// A new object on every call with every id at 0, so a caller may change it without
        /// touching any other team.
        /// </summary>
        public TeamResponse GetInitTeamResponse()
        {
            return new TeamResponse(){
                teamId = 0,
                formationId = 0,
                leaderCharaId = 0,
                memberCharaId1 = 0,
                memberCharaId2 = 0,
                memberCharaId3 = 0,
                memberCharaId4 = 0,
                memberCharaId5 = 0,
                memberCharaId6 = 0,
                memberCharaId7 = 0,
                memberCharaId8 = 0,
                memberCharaId9 = 0,
                memberCharaId10 = 0,
                memberCharaId11 = 0,
                benchCharaId1 = 0,
                benchCharaId2 = 0,
                benchCharaId3 = 0
            };
        }

        /// <summary>
        /// For every mob id from master data, any member or bench slot holding that id goes back to
        /// 0. Each mob id is checked against all 14 slots.
        /// </summary>
        public TeamResponse SetZeroToMob(TeamResponse localTeam)
        {
            var mobChara = MasterDataManager.Instance.MasterChara.GetMobCharacterIdList();
            for (var i = 0; i < mobChara.Count; i++)
            {
                localTeam.memberCharaId1 = (localTeam.memberCharaId1 == mobChara[i].CharaId) ? 0 : localTeam.memberCharaId1;
                localTeam.memberCharaId2 = (localTeam.memberCharaId2 == mobChara[i].CharaId) ? 0 : localTeam.memberCharaId2;
                localTeam.memberCharaId3 = (localTeam.memberCharaId3 == mobChara[i].CharaId) ? 0 : localTeam.memberCharaId3;
                localTeam.memberCharaId4 = (localTeam.memberCharaId4 == mobChara[i].CharaId) ? 0 : localTeam.memberCharaId4;
                localTeam.memberCharaId5 = (localTeam.memberCharaId5 == mobChara[i].CharaId) ? 0 : localTeam.memberCharaId5;
                localTeam.memberCharaId6 = (localTeam.memberCharaId6 == mobChara[i].CharaId) ? 0 : localTeam.memberCharaId6;
                localTeam.memberCharaId7 = (localTeam.memberCharaId7 == mobChara[i].CharaId) ? 0 : localTeam.memberCharaId7;
                localTeam.memberCharaId8 = (localTeam.memberCharaId8 == mobChara[i].CharaId) ? 0 : localTeam.memberCharaId8;
                localTeam.memberCharaId9 = (localTeam.memberCharaId9 == mobChara[i].CharaId) ? 0 : localTeam.memberCharaId9;
                localTeam.memberCharaId10 = (localTeam.memberCharaId10 == mobChara[i].CharaId) ? 0 : localTeam.memberCharaId10;
                localTeam.memberCharaId11 = (localTeam.memberCharaId11 == mobChara[i].CharaId) ? 0 : localTeam.memberCharaId11;

                localTeam.benchCharaId1 = (localTeam.benchCharaId1 == mobChara[i].CharaId) ? 0 : localTeam.benchCharaId1;
                localTeam.benchCharaId2 = (localTeam.benchCharaId2 == mobChara[i].CharaId) ? 0 : localTeam.benchCharaId2;
                localTeam.benchCharaId3 = (localTeam.benchCharaId3 == mobChara[i].CharaId) ? 0 : localTeam.benchCharaId3;
            }
            return localTeam;
        }

        /// <summary>
        /// Counts matches across all 14 slots. Passing 0 counts empty slots, so a blank team gives
        /// 14; a result above 1 means the id is placed more than once.
        /// </summary>
        public int GetLocalTeamMemberCount(TeamResponse localTeam, int charaId)
        {
            var count = 0;
            count += (localTeam.memberCharaId1 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId2 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId3 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId4 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId5 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId6 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId7 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId8 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId9 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId10 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId11 == charaId) ? 1 : 0;
            count += (localTeam.benchCharaId1 == charaId) ? 1 : 0;
            count += (localTeam.benchCharaId2 == charaId) ? 1 : 0;
            count += (localTeam.benchCharaId3 == charaId) ? 1 : 0;
            return count;
        }

        /// <summary>
        /// Same count limited to the 11 member slots, leaving the bench out.
        /// </summary>
        public int GetLocalTeamMainMemberCount(TeamResponse localTeam, int charaId)
        {
            var count = 0;
            count += (localTeam.memberCharaId1 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId2 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId3 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId4 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId5 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId6 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId7 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId8 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId9 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId10 == charaId) ? 1 : 0;
            count += (localTeam.memberCharaId11 == charaId) ? 1 : 0;
            return count;
        }

        /// <summary>
        /// fieldId 1 to 11 target member slots and 12 to 14 target bench slots 1 to 3; any other
        /// value leaves the team unchanged. Example: fieldId 13 writes benchCharaId2.
        /// </summary>
        public TeamResponse SaveLocalTeam(TeamResponse localTeam, int saveId, int fieldId)
        {
            switch (fieldId)
            {
                case 1:
                    localTeam.memberCharaId1 = saveId;
                    break;
                case 2:
                    localTeam.memberCharaId2 = saveId;
                    break;
                case 3:
                    localTeam.memberCharaId3 = saveId;
                    break;
                case 4:
                    localTeam.memberCharaId4 = saveId;
                    break;
                case 5:
                    localTeam.memberCharaId5 = saveId;
                    break;
                case 6:
                    localTeam.memberCharaId6 = saveId;
                    break;
                case 7:
                    localTeam.memberCharaId7 = saveId;
                    break;
                case 8:
                    localTeam.memberCharaId8 = saveId;
                    break;
                case 9:
                    localTeam.memberCharaId9 = saveId;
                    break;
                case 10:
                    localTeam.memberCharaId10 = saveId;
                    break;
                case 11:
                    localTeam.memberCharaId11 = saveId;
                    break;
                case 12:
                    localTeam.benchCharaId1 = saveId;
                    break;
                case 13:
                    localTeam.benchCharaId2 = saveId;
                    break;
                case 14:
                    localTeam.benchCharaId3 = saveId;
                    break;
                default:
                    break;
            }
            return localTeam;
        }

        /// <summary>
        /// Keeps the leader if it appears in the Team's member id list. Otherwise the leader
        /// becomes the last positive id in that list, or 0 if there is none. A leader id of 0
        /// counts as found if the list holds a 0 entry.
        /// </summary>
        public TeamResponse SetLocalTeamLeader(TeamResponse localTeam)
        {
            var team = new Allavo.Domain.Team.Team(localTeam);
            var zeroLeaderCharaId = 0;

            for (var i = 0; i < team.MemberCharaIdList.Count; i++)
            {
                if (team.MemberCharaIdList[i] == team.LeaderCharaId)
                {
                    return localTeam;
                }
                if (team.MemberCharaIdList[i] > 0)
                {
                    zeroLeaderCharaId = team.MemberCharaIdList[i];
                }
            }

            localTeam.leaderCharaId = zeroLeaderCharaId;
            return localTeam;
        }

        /// <summary>
        /// Returns the team unchanged when master data has no mob characters. Only member slots
        /// with ids of 0 or below are filled; bench slots are left alone.
        /// </summary>
        public TeamResponse SetMobCharacter(TeamResponse localTeam)
        {
            var mobChara = MasterDataManager.Instance.MasterChara.GetMobCharacterIdList();
            if (mobChara.Count <= 0)
            {
                return localTeam;
            }

            while (true)
            {
                // Pads the mob list by repeating its first entry until it holds at least 11, so
                // slot n can read index n - 1. Example: mobs A, B, C become A, B, C and eight more
                // A, so an empty slot 2 gets B and an empty slot 5 gets A.
                if (mobChara.Count >= 11)
                {
                    break;
                }
                mobChara.Add(mobChara[0]);
            }

            localTeam.memberCharaId1 = (localTeam.memberCharaId1 <= 0) ? mobChara[0].CharaId : localTeam.memberCharaId1;
            localTeam.memberCharaId2 = (localTeam.memberCharaId2 <= 0) ? mobChara[1].CharaId : localTeam.memberCharaId2;
            localTeam.memberCharaId3 = (localTeam.memberCharaId3 <= 0) ? mobChara[2].CharaId : localTeam.memberCharaId3;
            localTeam.memberCharaId4 = (localTeam.memberCharaId4 <= 0) ? mobChara[3].CharaId : localTeam.memberCharaId4;
            localTeam.memberCharaId5 = (localTeam.memberCharaId5 <= 0) ? mobChara[4].CharaId : localTeam.memberCharaId5;
            localTeam.memberCharaId6 = (localTeam.memberCharaId6 <= 0) ? mobChara[5].CharaId : localTeam.memberCharaId6;
            localTeam.memberCharaId7 = (localTeam.memberCharaId7 <= 0) ? mobChara[6].CharaId : localTeam.memberCharaId7;
            localTeam.memberCharaId8 = (localTeam.memberCharaId8 <= 0) ? mobChara[7].CharaId : localTeam.memberCharaId8;
            localTeam.memberCharaId9 = (localTeam.memberCharaId9 <= 0) ? mobChara[8].CharaId : localTeam.memberCharaId9;
            localTeam.memberCharaId10 = (localTeam.memberCharaId10 <= 0) ? mobChara[9].CharaId : localTeam.memberCharaId10;
            localTeam.memberCharaId11 = (localTeam.memberCharaId11 <= 0) ? mobChara[10].CharaId : localTeam.memberCharaId11;
            return localTeam;
        }
    }
}
