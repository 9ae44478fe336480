/*
 * Builds a player character from a server response plus master data and global lists, and exposes
 * its effective stats and equipped skills. The constructor resolves the master record, pulls
 * costume, map status and item status for the character from GlobalData, and records the three
 * skill ids. Each effective stat adds the base value to the costume, map and item contributions,
 * counting a missing source as zero, and caps the sum at 9999. Skills are resolved lazily: the Set
 * methods store an id and clear the cached object, and the next property read looks it up again.
 */
using Amazing;
using Allavo.Domain.Core;
using Allavo.Domain.Item;
using Allavo.Data.Master;
using Allavo.Infrastructure.WebAPI.Chara;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.Domain.Chara {
	public class Chara {
		
		private CharaResponse _chara;
		private MasterCharaRecord _masterChara;

		/// <summary>
		/// Each skill id is paired with a cached Skill; a null cache means the object is resolved
		/// again on the next read.
		/// </summary>
		private int _fieldSkillId_1;
		private Skill _fieldSkill_1;

		private int _fieldSkillId_2;
		private Skill _fieldSkill_2;

		private int _benchSkillId;
		private Skill _benchSkill;
		
		/// <summary>
		/// _chara is assigned first because the map and item status updates read its charaId.
		/// </summary>
		public Chara (CharaResponse charaResponse) {
			_chara = charaResponse;
			MasterDataManager masterDataManager = MasterDataManager.Instance;
			_masterChara = masterDataManager.MasterChara.Find (charaResponse.charaId);

			UpdateCostume (charaResponse.costumeId);
			UpdateAllavoMapCharaStatus ();
			UpdateItemStatus ();
			SetFieldSkillId (charaResponse.fieldSkillId1,1);
			SetFieldSkillId (charaResponse.fieldSkillId2,2);
			SetBenchSkillId (charaResponse.benchSkillId);
		}

		public int CharaId {
			get { return _chara.charaId; }
		}

		public string Name {
			get { return _masterChara.Name; }
		}

		public string NameRuby {
			get { return _masterChara.NameRuby; }
		}

		public int Lv {
			get { return _chara.lv; }
		}

		public int MaxLv {
			get { return _chara.maxLv; }
		}

		public int Exp {
			get { return _chara.exp; }
		}

		public int BaseShoot {
			get { return _chara.shoot; }
		}

		public int BaseDribble {
			get { return _chara.dribble; }
		}

		public int BasePass {
			get { return _chara.pass; }
		}

		public int BaseDefense {
			get { return _chara.defense; }
		}

		/// <summary>
		/// For example, base 5000, costume 3000, map 1500 and item 1000 sum to 10500, which the cap
		/// reduces to 9999. The costume adds its rate-scaled value, not its raw base.
		/// </summary>
		public int Shoot {
			get {
				int shoot = 0;
				shoot += _chara != null ? _chara.shoot : 0;
				shoot += Costume != null ? Costume.Shoot : 0;
				shoot += AllavoMapCharaStatus != null ? AllavoMapCharaStatus.Shoot : 0;
				shoot += ItemCharaStatus != null ? ItemCharaStatus.Shoot : 0;

				shoot = Math.Min (shoot, 9999);

				return shoot;
			}
		}

		public int Dribble {
			get {
				int dribble = 0;
				dribble += _chara != null ? _chara.dribble : 0;
				dribble += Costume != null ? Costume.Dribble : 0;
				dribble += AllavoMapCharaStatus != null ? AllavoMapCharaStatus.Dribble : 0;
				dribble += ItemCharaStatus != null ? ItemCharaStatus.Dribble : 0;

				dribble = Math.Min (dribble, 9999);

				return dribble;
			}
		}

		public int Pass { 
			get {
				int pass = 0;
				pass += _chara != null ? _chara.pass : 0;
				pass += Costume != null ? Costume.Pass : 0;
				pass += AllavoMapCharaStatus != null ? AllavoMapCharaStatus.Pass : 0;
				pass += ItemCharaStatus != null ? ItemCharaStatus.Pass : 0;
				pass = Math.Min (pass, 9999);

				return pass;
			}
		}

		public int Defense {
			get {
				int defense = 0;
				defense += _chara != null ? _chara.defense : 0;
				defense += Costume != null ? Costume.Defense : 0;
				defense += AllavoMapCharaStatus != null ? AllavoMapCharaStatus.Defense : 0;
				defense += ItemCharaStatus != null ? ItemCharaStatus.Defense : 0;
				defense = Math.Min (defense, 9999);
				return defense;
			}
		}
			
		/// <summary>
		/// Reads through Costume, so it depends on UpdateCostume having found a costume for the
		/// stored id.
		/// </summary>
		public int CostumeId {
			get { return Costume.CostumeId; }
		}

		/// <summary>
		/// Set by UpdateCostume from the global costume list; it is replaced, not mutated, on each
		/// update.
		/// </summary>
		public Costume Costume { get; private set; }

		public Allavo.Domain.AllavoMap.AllavoMapCharaStatus AllavoMapCharaStatus { get; private set; }

		public ItemCharaStatus ItemCharaStatus { get; private set; }


		public Skill FieldSkill_1 {
			get { 				
				// Id 0 marks an empty slot and yields a Skill built with id 0 instead of a list
				// lookup, so an empty slot still returns an object whose SkillId is 0;
				// GetEquipFieldSkillNum relies on this.
				if (_fieldSkill_1 == null) {
					if (_fieldSkillId_1 == 0) {
						_fieldSkill_1 = new Skill (0);
					} else {
						_fieldSkill_1 = GlobalData.Instance.SkillList.GetSkill (_fieldSkillId_1);
					}
				}
				return _fieldSkill_1; 
			}
		}

		public Skill FieldSkill_2 {
			get { 
				if (_fieldSkill_2 == null) {
					if (_fieldSkillId_2 == 0) {
						_fieldSkill_2 = new Skill (0);
					} else {
						_fieldSkill_2 = GlobalData.Instance.SkillList.GetSkill (_fieldSkillId_2);
					}
				}
				return _fieldSkill_2; 
			}
		}

		public Skill BenchSkill { 
			get { 				
				if (_benchSkill == null) {
					if (_benchSkillId == 0) {
						_benchSkill = new Skill (0);
					} else {
						_benchSkill = GlobalData.Instance.SkillList.GetSkill (_benchSkillId);
					}
				}
				return _benchSkill; 
			}
		}

		/// <summary>
		/// Looks the costume up in GlobalData by id; Costume is not refreshed otherwise, so call
		/// this again after the costume list changes to pick up new values.
		/// </summary>
		public void UpdateCostume (int costumeId) {
			Costume = GlobalData.Instance.CostumeList.GetCostume (costumeId);
		}
		
		/// <summary>
		/// Re-reads this character's map status from GlobalData;
		/// CharaList.UpdateAllavoMapCharaStatus calls this after that data changes.
		/// </summary>
		public void UpdateAllavoMapCharaStatus () {
			AllavoMapCharaStatus = GlobalData.Instance.AllavoMapCharaStatusList.GetAllavoMapCharaStatus (_chara.charaId);
		}

		public void UpdateItemStatus () {
			ItemCharaStatus = GlobalData.Instance.ItemCharaStatusList.GetItemCharaStatus (_chara.charaId);
		}

		public void SetFieldSkillId(int fieldSkillId,int skillNum) {
			// Any skillNum other than 1 writes slot 2.
			if (skillNum == 1) {
				_fieldSkillId_1 = fieldSkillId;
				_fieldSkill_1 = null;
			} else {
				_fieldSkillId_2 = fieldSkillId;
				_fieldSkill_2 = null;
			}
		}

		public void SetBenchSkillId (int benchSkillId) { 
			_benchSkillId = benchSkillId;
			_benchSkill = null;
		}

		/// <summary>
		/// Compares ids only, across both field slots and the bench slot; an id of 0 returns true
		/// whenever some slot holds 0.
		/// </summary>
		public bool IsEquipSkill(int skillId) {
			if (_fieldSkillId_1 == skillId) {
				return true;
			}
			if (_fieldSkillId_2 == skillId) {
				return true;
			}
			if (_benchSkillId == skillId) {
				return true;
			}
			return false;
		}

		/**
		 * 装備しているフィールドスキルでステータス(status)を増加させているスキルの数を取得
		 */
		public int GetEquipFieldSkillNum(int status = -1, int calcType = -1) {
			// -1 for status or calcType means no filter, so (-1, -1) counts every non-empty field
			// slot; the bench skill is not counted. Reading the properties here triggers their
			// lazy lookup.
			int num = 0;
			if (FieldSkill_1.SkillId != 0) {
				if (status == -1 || FieldSkill_1.MasterSkill.Status == status) {
					if (calcType == -1 || FieldSkill_1.MasterSkill.CalcType == calcType) {
						num++;
					}
				}
			}
			if (FieldSkill_2.SkillId != 0) {
				if (status == -1 || FieldSkill_2.MasterSkill.Status == status) {
					if (calcType == -1 || FieldSkill_2.MasterSkill.CalcType == calcType) {
						num++;
					}
				}
			}
			return num;
		}
	}
}
