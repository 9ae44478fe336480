/*
 * Fills a team automatically from the player's characters for one of four edit types, then picks a
 * leader, fills the bench and has LocalTeamEdit put mob characters into any field slot left empty.
 * SetAutoTeam drives the work. It starts from a blank team that keeps only the team and formation
 * ids. It then asks SetOrderPosList which slot to fill next and SetOrderChara which remaining
 * character goes there, repeating until slots or characters run out. The two share a list of
 * filled slots and a list of position types targeted by the chosen characters' skills, so each
 * pick can reorder the slots that follow.
 */
using System;
using System.Collections.Generic;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using Allavo.Infrastructure.WebAPI.Team;

namespace Allavo.Domain.TeamEdit
{
    public class AutoEdit
    {
        /// <summary>
        /// The given team supplies the team and formation ids for SetAutoTeam, and GetEditTeam
        /// returns it as is until SetAutoTeam runs.
        /// </summary>
        public AutoEdit(TeamResponse localTeam)
        {
            _localTeam = localTeam;
        }

        /// <summary>
        /// After SetAutoTeam this is a new object built from LocalTeamEdit's blank team, not the
        /// object given to the constructor.
        /// </summary>
        public TeamResponse GetEditTeam()
        {
            return _localTeam;
        }

        public void SetAutoTeam(EditType editType)
        {
            var charaList = GlobalData.Instance.CharaList;
            var formation = new Formation(_localTeam.formationId);
            // Every previous member, bench and leader id is dropped; only teamId and formationId
            // carry over into the blank team.
            var initTeamResponse = LocalTeamEdit.Instance.GetInitTeamResponse();
            initTeamResponse.teamId = _localTeam.teamId;
            initTeamResponse.formationId = _localTeam.formationId;
            _localTeam = initTeamResponse;

            // A new list, so the sorts and removals below do not change the order or contents of
            // the global character list.
            var charas = new List<Chara.Chara>(charaList.GetCharas());
            // positionTypes[n - 1] holds the position type, as an int, of slot n, and its length
            // bounds the number of slots this loop fills.
            var positionTypes = formation.MasterRecord.PositionTypes();

            // exclusion records filled slot numbers in fill order; orderSkillPositions collects
            // the position types targeted by field skills of characters picked for skill slots.
            var exclusion = new List<int>();
            var orderSkillPositions = new List<PositionType>();

            var isSkillEquip = false;

            // Skill slots are moved to the front only while at least one remaining character has a
            // field skill equipped.
            var isPrioritySkill = IsFieldSkillEquip(charas);
            var sortPos = SetOrderPosList(editType, formation, isPrioritySkill, orderSkillPositions, exclusion);

            // Iteration i fills sortPos[i]. Because sortPos always begins with the i slots already
            // in exclusion, that index is the first unfilled slot in the current order.
            for (var i = 0; i < positionTypes.Length; i++)
            {
                // When characters run out, the remaining member slots stay 0, and SetMobCharacter
                // fills them at the end.
                if (charas.Count <= 0)
                {
                    break;
                }

                // From the second pass on, the order is rebuilt, because the last pick may have
                // used up the only skill holders or added new skill target types.
                if (isSkillEquip)
                {
                    isPrioritySkill = IsFieldSkillEquip(charas);
                    sortPos = SetOrderPosList(editType, formation, isPrioritySkill, orderSkillPositions, exclusion);
                }

                // In a skill slot the character is chosen by the skill comparers and its skill
                // targets are recorded; in other slots only stats decide.
                var useSkill = formation.MasterRecord.IsSkillPosition(sortPos[i]);
                var orderChara = SetOrderChara(editType, (PositionType)positionTypes[sortPos[i] - 1], useSkill, charas, ref orderSkillPositions);

                // A slot number outside 1 to 11 sets no member, though the slot and the character
                // are still used up below.
                switch (sortPos[i])
                {
                    case 1:
                        _localTeam.memberCharaId1 = orderChara.CharaId;
                        break;
                    case 2:
                        _localTeam.memberCharaId2 = orderChara.CharaId;
                        break;
                    case 3:
                        _localTeam.memberCharaId3 = orderChara.CharaId;
                        break;
                    case 4:
                        _localTeam.memberCharaId4 = orderChara.CharaId;
                        break;
                    case 5:
                        _localTeam.memberCharaId5 = orderChara.CharaId;
                        break;
                    case 6:
                        _localTeam.memberCharaId6 = orderChara.CharaId;
                        break;
                    case 7:
                        _localTeam.memberCharaId7 = orderChara.CharaId;
                        break;
                    case 8:
                        _localTeam.memberCharaId8 = orderChara.CharaId;
                        break;
                    case 9:
                        _localTeam.memberCharaId9 = orderChara.CharaId;
                        break;
                    case 10:
                        _localTeam.memberCharaId10 = orderChara.CharaId;
                        break;
                    case 11:
                        _localTeam.memberCharaId11 = orderChara.CharaId;
                        break;
                }

                // Both steps keep the next pass consistent: the slot joins the front part of
                // sortPos, and the character cannot be picked twice.
                exclusion.Add(sortPos[i]);
                charas.Remove(orderChara);
                isSkillEquip = true;
            }

            // Empty slots are still 0 when the leader is chosen, so they cannot be picked. The
            // bench takes the leftovers in the order of the last sort.
            SetLeaderCharaId();
            SetBench(charas);
            _localTeam = LocalTeamEdit.Instance.SetMobCharacter(_localTeam);
        }

        /// <summary>
        /// Walks member slots 1 to 11 in order and keeps the member with the highest costume Allavo
        /// total; on equal totals the earlier slot wins. Example: slot 1 chara 5 with 30, slot 2
        /// chara 8 with 30 and slot 3 chara 2 with 45 give leader 2. If no member has a costume
        /// entry, the leader stays 0.
        /// </summary>
        private void SetLeaderCharaId()
        {
            var leaderCharaId = 0;
            var maxAllavo = 0;
            var totalAllavoDictionary = GetTotalCostumeAllavo();

            SetLeaderToTotalAllavo(totalAllavoDictionary, _localTeam.memberCharaId1, ref leaderCharaId, ref maxAllavo);
            SetLeaderToTotalAllavo(totalAllavoDictionary, _localTeam.memberCharaId2, ref leaderCharaId, ref maxAllavo);
            SetLeaderToTotalAllavo(totalAllavoDictionary, _localTeam.memberCharaId3, ref leaderCharaId, ref maxAllavo);
            SetLeaderToTotalAllavo(totalAllavoDictionary, _localTeam.memberCharaId4, ref leaderCharaId, ref maxAllavo);
            SetLeaderToTotalAllavo(totalAllavoDictionary, _localTeam.memberCharaId5, ref leaderCharaId, ref maxAllavo);
            SetLeaderToTotalAllavo(totalAllavoDictionary, _localTeam.memberCharaId6, ref leaderCharaId, ref maxAllavo);
            SetLeaderToTotalAllavo(totalAllavoDictionary, _localTeam.memberCharaId7, ref leaderCharaId, ref maxAllavo);
            SetLeaderToTotalAllavo(totalAllavoDictionary, _localTeam.memberCharaId8, ref leaderCharaId, ref maxAllavo);
            SetLeaderToTotalAllavo(totalAllavoDictionary, _localTeam.memberCharaId9, ref leaderCharaId, ref maxAllavo);
            SetLeaderToTotalAllavo(totalAllavoDictionary, _localTeam.memberCharaId10, ref leaderCharaId, ref maxAllavo);
            SetLeaderToTotalAllavo(totalAllavoDictionary, _localTeam.memberCharaId11, ref leaderCharaId, ref maxAllavo);
            _localTeam.leaderCharaId = leaderCharaId;
        }

        /// <summary>
        /// Sums Allavo over every owned costume per character, using the character id extracted
        /// from each costume id. Example: two costumes of chara 3 worth 10 and 15 give the entry 3
        /// → 25. A character with no costumes has no key.
        /// </summary>
        private Dictionary<int, int> GetTotalCostumeAllavo()
        {
            var masterCostume = MasterDataManager.Instance.MasterCostume;
            var costumeList = GlobalData.Instance.CostumeList.GetCostumes();
            var result = new Dictionary<int, int>();

            for (var i = 0; i < costumeList.Count; i++)
            {
                var charaId = masterCostume.ExtractCharaIdFromKey(costumeList[i].CostumeId);
                if (result.ContainsKey(charaId))
                {
                    result[charaId] += costumeList[i].Allavo;
                }
                else
                {
                    result.Add(charaId, costumeList[i].Allavo);
                }
            }

            return result;
        }

        /// <summary>
        /// Ids below 1 (empty slots) and ids with no total are skipped. The leaderId &lt;= 0 test
        /// takes the first eligible member even when its total is 0, and the strict &lt; keeps the
        /// earlier member on ties.
        /// </summary>
        private void SetLeaderToTotalAllavo(Dictionary<int, int> totalAllavoDictionary, int charaId, ref int leaderId, ref int maxAllavo)
        {
            if (charaId >= 1 && totalAllavoDictionary.ContainsKey(charaId))
            {
                var allavo = totalAllavoDictionary[charaId];
                if (maxAllavo < allavo || leaderId <= 0)
                {
                    leaderId = charaId;
                    maxAllavo = allavo;
                }
            }
        }

        /// <summary>
        /// Goes through the leftovers in their current order and puts each one not already in a
        /// team slot into the first bench slot still at 0; once all three are taken, the rest are
        /// passed over.
        /// </summary>
        private void SetBench(List<Chara.Chara> charas)
        {
            for (var i = 0; i < charas.Count; i++)
            {
                var memberCount = LocalTeamEdit.Instance.GetLocalTeamMemberCount(_localTeam, charas[i].CharaId);
                if (memberCount >= 1)
                {
                    continue;
                }
                if (_localTeam.benchCharaId1 == 0)
                {
                    _localTeam.benchCharaId1 = charas[i].CharaId;
                }
                else if (_localTeam.benchCharaId2 == 0)
                {
                    _localTeam.benchCharaId2 = charas[i].CharaId;
                }
                else if (_localTeam.benchCharaId3 == 0)
                {
                    _localTeam.benchCharaId3 = charas[i].CharaId;
                }
            }
        }

        /// <summary>
        /// True as soon as any character has a nonzero GetEquipFieldSkillNum(-1, -1), the same
        /// count the skill comparers use as their second key; an empty list gives false.
        /// </summary>
        private bool IsFieldSkillEquip(List<Chara.Chara> charas)
        {
            for (var i = 0; i < charas.Count; i++)
            {
                if (charas[i].GetEquipFieldSkillNum(-1, -1) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns 1-based slot numbers in fill order, built in layers with no slot repeated.
        /// Filled slots from exclusion come first. When isPrioritySkill is set, skill slots follow,
        /// ordered first by the recorded skill target types and then by the edit type's position
        /// order. Then come all slots, first by the recorded types and then by the edit type's
        /// order. Both lists are passed by the caller, and exclusion is required.
        /// </summary>
        private int[] SetOrderPosList(EditType editType, Formation formation, bool isPrioritySkill, List<PositionType> orderSkillPositions = null, List<int> exclusion = null)
        {
            var sortPos = new List<int>();
            var positionTypes = formation.MasterRecord.PositionTypes();

            // Copying exclusion first makes index i the next slot to fill once i slots are done.
            for (var i = 0; i < exclusion.Count; i++)
            {
                sortPos.Add(exclusion[i]);
            }

            if (isPrioritySkill)
            {
                var positions = formation.MasterRecord.SkillPositions();
                if (orderSkillPositions != null)
                {
                    for (var i = 0; i < orderSkillPositions.Count; i++)
                    {
                        for (var j = 0; j < positions.Length; j++)
                        {
                            // positions holds slot numbers, so positions[j] - 1 is the index into
                            // positionTypes.
                            if (positionTypes[positions[j] - 1] != (int)orderSkillPositions[i])
                            {
                                continue;
                            }
                            if (sortPos.IndexOf(positions[j]) != -1)
                            {
                                continue;
                            }
                            sortPos.Add(positions[j]);
                        }
                    }
                }

                for (var i = 0; i < EditTypeOrder[editType].Length; i++)
                {
                    for (var j = 0; j < positions.Length; j++)
                    {
                        if (positionTypes[positions[j] - 1] != (int)EditTypeOrder[editType][i])
                        {
                            continue;
                        }
                        if (sortPos.IndexOf(positions[j]) != -1)
                        {
                            continue;
                        }
                        sortPos.Add(positions[j]);
                    }
                }
            }

            if (orderSkillPositions != null)
            {
                for (var i = 0; i < orderSkillPositions.Count; i++)
                {
                    for (var j = 0; j < positionTypes.Length; j++)
                    {
                        var pos = j + 1;
                        if (positionTypes[j] != (int)orderSkillPositions[i])
                        {
                            continue;
                        }
                        if (sortPos.IndexOf(pos) != -1)
                        {
                            continue;
                        }
                        sortPos.Add(pos);
                    }
                }
            }

            // Example with slots 1 to 4 of types GK, DF, MF, FW, edit type Shoot and no skill
            // priority: empty lists give 4, 3, 2, 1, while exclusion 4 with recorded type DF gives
            // 4, 2, 3, 1.
            for (var i = 0; i < EditTypeOrder[editType].Length; i++)
            {
                for (var j = 0; j < positionTypes.Length; j++)
                {
                    var pos = j + 1;
                    if (positionTypes[j] != (int)EditTypeOrder[editType][i])
                    {
                        continue;
                    }
                    if (sortPos.IndexOf(pos) != -1)
                    {
                        continue;
                    }
                    sortPos.Add(pos);
                }
            }

            return sortPos.ToArray();
        }

        /// <summary>
        /// Sorts the shared list in place, so the order set here carries over to later picks and to
        /// SetBench. The list must be non-empty, which the caller checks before calling. For an
        /// edit type outside the four cases no sort happens, and the current first character is
        /// taken.
        /// </summary>
        private Chara.Chara SetOrderChara(EditType editType, PositionType positionTypes, bool isSkill, List<Chara.Chara> charas, ref List<PositionType> orderSkillPositions)
        {
            Chara.Chara decideChara = null;
            if (isSkill)
            {
                switch (editType)
                {
                    case EditType.Shoot:
                        charas.Sort(new Comparison<Chara.Chara>(SortShootSkill));
                        break;
                    case EditType.Dribble:
                        charas.Sort(new Comparison<Chara.Chara>(SortDribbleSkill));
                        break;
                    case EditType.Pass:
                        charas.Sort(new Comparison<Chara.Chara>(SortPassSkill));
                        break;
                    case EditType.Defense:
                        charas.Sort(new Comparison<Chara.Chara>(SortDefenseSkill));
                        break;
                }

                decideChara = charas[0];
                // Targets of both field skills are appended in this order, so the first skill's
                // target type is tried earlier in SetOrderPosList.
                SetOrderSkillPositions(decideChara.FieldSkill_1, ref orderSkillPositions);
                SetOrderSkillPositions(decideChara.FieldSkill_2, ref orderSkillPositions);
            }
            else
            {
                switch (editType)
                {
                    case EditType.Shoot:
                        charas.Sort(new Comparison<Chara.Chara>(SortShoot));
                        break;
                    case EditType.Dribble:
                        charas.Sort(new Comparison<Chara.Chara>(SortDribble));
                        break;
                    case EditType.Pass:
                        charas.Sort(new Comparison<Chara.Chara>(SortPass));
                        break;
                    case EditType.Defense:
                        charas.Sort(new Comparison<Chara.Chara>(SortDefense));
                        break;
                }

                decideChara = charas[0];
            }

            return decideChara;
        }

        /// <summary>
        /// A SkillId of 0 adds nothing. Targets 2, 3, 4 and 5 map to FW, MF, DF and GK, and any
        /// other target is ignored. A type already listed is not added again, so it keeps its first
        /// place.
        /// </summary>
        private void SetOrderSkillPositions(Chara.Skill skill, ref List<PositionType> orderSkillPositions)
        {
            if (skill.SkillId != 0)
            {
                switch (skill.MasterSkill.Target)
                {
                    case 2:
                        if (!orderSkillPositions.Contains(PositionType.FW))
                        {
                            orderSkillPositions.Add(PositionType.FW);
                        }
                        break;
                    case 3:
                        if (!orderSkillPositions.Contains(PositionType.MF))
                        {
                            orderSkillPositions.Add(PositionType.MF);
                        }
                        break;
                    case 4:
                        if (!orderSkillPositions.Contains(PositionType.DF))
                        {
                            orderSkillPositions.Add(PositionType.DF);
                        }
                        break;
                    case 5:
                        if (!orderSkillPositions.Contains(PositionType.GK))
                        {
                            orderSkillPositions.Add(PositionType.GK);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Ranks highest first by GetEquipFieldSkillNum(1, -1), then by GetEquipFieldSkillNum(-1,
        /// -1), then by Shoot, Dribble, Pass and Defense, and last by ascending CharaId, so
        /// characters with distinct ids never tie. The other three skill comparers differ only in
        /// the first argument and the stat order.
        /// </summary>
        private int SortShootSkill(Chara.Chara a, Chara.Chara b)
        {
            var a_num = a.GetEquipFieldSkillNum(1, -1);
            var b_num = b.GetEquipFieldSkillNum(1, -1);
            if (a_num != b_num)
            {
                return b_num - a_num;
            }

            a_num = a.GetEquipFieldSkillNum(-1, -1);
            b_num = b.GetEquipFieldSkillNum(-1, -1);
            if (a_num != b_num)
            {
                return b_num - a_num;
            }

            if (a.Shoot != b.Shoot)
            {
                return b.Shoot - a.Shoot;
            }

            if (a.Dribble != b.Dribble)
            {
                return b.Dribble - a.Dribble;
            }

            if (a.Pass != b.Pass)
            {
                return b.Pass - a.Pass;
            }

            if (a.Defense != b.Defense)
            {
                return b.Defense - a.Defense;
            }

            return a.CharaId - b.CharaId;
        }

        /// <summary>
        /// Same scheme, keyed first on GetEquipFieldSkillNum(2, -1), with stats in the order
        /// Dribble, Shoot, Pass, Defense.
        /// </summary>
        private int SortDribbleSkill(Chara.Chara a, Chara.Chara b)
        {
            var a_num = a.GetEquipFieldSkillNum(2, -1);
            var b_num = b.GetEquipFieldSkillNum(2, -1);
            if (a_num != b_num)
            {
                return b_num - a_num;
            }

            a_num = a.GetEquipFieldSkillNum(-1, -1);
            b_num = b.GetEquipFieldSkillNum(-1, -1);
            if (a_num != b_num)
            {
                return b_num - a_num;
            }

            if (a.Dribble != b.Dribble)
            {
                return b.Dribble - a.Dribble;
            }

            if (a.Shoot != b.Shoot)
            {
                return b.Shoot - a.Shoot;
            }

            if (a.Pass != b.Pass)
            {
                return b.Pass - a.Pass;
            }

            if (a.Defense != b.Defense)
            {
                return b.Defense - a.Defense;
            }

            return a.CharaId - b.CharaId;
        }

        /// <summary>
        /// Same scheme, keyed first on GetEquipFieldSkillNum(3, -1), with stats in the order Pass,
        /// Defense, Dribble, Shoot.
        /// </summary>
        private int SortPassSkill(Chara.Chara a, Chara.Chara b)
        {
            var a_num = a.GetEquipFieldSkillNum(3, -1);
            var b_num = b.GetEquipFieldSkillNum(3, -1);
            if (a_num != b_num)
            {
                return b_num - a_num;
            }

            a_num = a.GetEquipFieldSkillNum(-1, -1);
            b_num = b.GetEquipFieldSkillNum(-1, -1);
            if (a_num != b_num)
            {
                return b_num - a_num;
            }

            if (a.Pass != b.Pass)
            {
                return b.Pass - a.Pass;
            }

            if (a.Defense != b.Defense)
            {
                return b.Defense - a.Defense;
            }

            if (a.Dribble != b.Dribble)
            {
                return b.Dribble - a.Dribble;
            }

            if (a.Shoot != b.Shoot)
            {
                return b.Shoot - a.Shoot;
            }

            return a.CharaId - b.CharaId;
        }

        /// <summary>
        /// Same scheme, keyed first on GetEquipFieldSkillNum(4, -1), with stats in the order
        /// Defense, Pass, Dribble, Shoot.
        /// </summary>
        private int SortDefenseSkill(Chara.Chara a, Chara.Chara b)
        {
            var a_num = a.GetEquipFieldSkillNum(4, -1);
            var b_num = b.GetEquipFieldSkillNum(4, -1);
            if (a_num != b_num)
            {
                return b_num - a_num;
            }

            a_num = a.GetEquipFieldSkillNum(-1, -1);
            b_num = b.GetEquipFieldSkillNum(-1, -1);
            if (a_num != b_num)
            {
                return b_num - a_num;
            }

            if (a.Defense != b.Defense)
            {
                return b.Defense - a.Defense;
            }

            if (a.Pass != b.Pass)
            {
                return b.Pass - a.Pass;
            }

            if (a.Dribble != b.Dribble)
            {
                return b.Dribble - a.Dribble;
            }

            if (a.Shoot != b.Shoot)
            {
                return b.Shoot - a.Shoot;
            }

            return a.CharaId - b.CharaId;
        }

        /// <summary>
        /// Stat-only ranking for non-skill slots, highest first. Example: both characters at Shoot
        /// 80 with Dribble 70 and 75 give 75 - 70 = 5, so the second one sorts first. Fully equal
        /// stats fall back to ascending CharaId.
        /// </summary>
        private int SortShoot(Chara.Chara a, Chara.Chara b)
        {
            if (a.Shoot != b.Shoot)
            {
                return b.Shoot - a.Shoot;
            }

            if (a.Dribble != b.Dribble)
            {
                return b.Dribble - a.Dribble;
            }

            if (a.Pass != b.Pass)
            {
                return b.Pass - a.Pass;
            }

            if (a.Defense != b.Defense)
            {
                return b.Defense - a.Defense;
            }

            return a.CharaId - b.CharaId;
        }

        /// <summary>
        /// Stat order Dribble, Shoot, Pass, Defense, then ascending CharaId.
        /// </summary>
        private int SortDribble(Chara.Chara a, Chara.Chara b)
        {
            if (a.Dribble != b.Dribble)
            {
                return b.Dribble - a.Dribble;
            }

            if (a.Shoot != b.Shoot)
            {
                return b.Shoot - a.Shoot;
            }

            if (a.Pass != b.Pass)
            {
                return b.Pass - a.Pass;
            }

            if (a.Defense != b.Defense)
            {
                return b.Defense - a.Defense;
            }

            return a.CharaId - b.CharaId;
        }

        /// <summary>
        /// Stat order Pass, Defense, Dribble, Shoot, then ascending CharaId.
        /// </summary>
        private int SortPass(Chara.Chara a, Chara.Chara b)
        {
            if (a.Pass != b.Pass)
            {
                return b.Pass - a.Pass;
            }

            if (a.Defense != b.Defense)
            {
                return b.Defense - a.Defense;
            }

            if (a.Dribble != b.Dribble)
            {
                return b.Dribble - a.Dribble;
            }

            if (a.Shoot != b.Shoot)
            {
                return b.Shoot - a.Shoot;
            }

            return a.CharaId - b.CharaId;
        }

        /// <summary>
        /// Stat order Defense, Pass, Dribble, Shoot, then ascending CharaId.
        /// </summary>
        private int SortDefense(Chara.Chara a, Chara.Chara b)
        {
            if (a.Defense != b.Defense)
            {
                return b.Defense - a.Defense;
            }

            if (a.Pass != b.Pass)
            {
                return b.Pass - a.Pass;
            }

            if (a.Dribble != b.Dribble)
            {
                return b.Dribble - a.Dribble;
            }

            if (a.Shoot != b.Shoot)
            {
                return b.Shoot - a.Shoot;
            }

            return a.CharaId - b.CharaId;
        }

        /// <summary>
        /// Position type order used to rank slots for each edit type. Every array lists all four
        /// types, so every slot of those types lands in SetOrderPosList's result.
        /// </summary>
        private Dictionary<EditType, PositionType[]> EditTypeOrder = new Dictionary<EditType, PositionType[]>(){
            {
                EditType.Shoot, new PositionType[]{PositionType.FW, PositionType.MF, PositionType.DF, PositionType.GK}
            },
            {
                EditType.Dribble, new PositionType[]{PositionType.DF, PositionType.FW, PositionType.MF, PositionType.GK}  
            },
            {
                EditType.Pass, new PositionType[]{PositionType.MF, PositionType.DF, PositionType.FW, PositionType.GK}
            },
            {
                EditType.Defense, new PositionType[]{PositionType.GK, PositionType.DF, PositionType.MF, PositionType.FW}
            }
        };

        /// <summary>
        /// Replaced by a new object in SetAutoTeam; every method reads and writes slots on whatever
        /// object it currently refers to.
        /// </summary>
        private TeamResponse _localTeam;
    }
}
