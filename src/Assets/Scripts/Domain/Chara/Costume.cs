/*
 * Models an owned costume: its level and experience, its stat contributions scaled by a rate
 * chosen from its allavo value, and its waza data, all joined from the server response and master
 * tables. Constructor is the one place that resolves the master costume, its waza and the rate
 * record. Every construction and every UpdateResponse therefore recomputes them along with the
 * displayed name. CostumeId splits and rebuilds the seven-digit costume id, made of a three-digit
 * character id, a two-digit month and a two-digit number.
 */
using UnityEngine;
using System;
using Amazing;

using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Costume;

namespace Allavo.Domain.Chara {

	public class Costume {

		/// <summary>
		/// LV_MAX and EXP_MAX drive the level math; experience is cumulative, so reaching level 2
		/// takes 90 in total.
		/// </summary>
		public static int LV_MAX = 2;
		public static int EXP_MAX = 90;
		/// <summary>
		/// Copied from LV_MAX once when the class is initialised; assigning LV_MAX later does not
		/// change it.
		/// </summary>
		public static int USE_WAZA_LV = LV_MAX; // スキル発動条件
		public static int DUPLICATE_MAX = 10; // 重複上限数

		public static int USE_WAZA_EXP {//スキル発動経験値条件
			// With the current values this is (2 - 1) * 90 = 90.
			get { return (USE_WAZA_LV - 1) * EXP_MAX; }
		}

		private CostumeResponse _costume;
		private MasterCostumeRecord _masterCostume;
		private MasterWazaRecord _masterWaza;
		private MasterCostumeAllavoRateRecord _masterCostumeAllavoRate;

		public Costume (CostumeResponse response) {
			Constructor (response);
		}

		/// <summary>
		/// Builds a new response from the source's values, so the copy and the source do not share
		/// a response object.
		/// </summary>
		public Costume (Costume costume){

			var response = new CostumeResponse ();
			response.costumeId = costume._costume.costumeId;
			response.lv = costume._costume.lv;
			response.exp = costume._costume.exp;
			response.allavo = costume._costume.allavo;
			response.shoot = costume._costume.shoot;
			response.dribble = costume._costume.dribble;
			response.pass = costume._costume.pass;
			response.defense = costume._costume.defense;
			response.percent = costume._costume.percent;
			response.duplicateCount = costume._costume.duplicateCount;
			Constructor (response);
		}

		public int CostumeId {
			get { return _costume.costumeId; }
		}

		public int Month {
			get { return _masterCostume.month; }
		}

		public int No {
			get { return _masterCostume.no; }
		}

		public string Name { get; private set; }

		public string BaseName {
			get { return _masterCostume.name; }
		}

		public int Lv {
			get { return _costume.lv; }
		}

		public int Exp {
			get { return _costume.exp; }
		}

		public int Allavo {
			get { return _costume.allavo; }
		}

		public string Description {
			get { return _masterCostume.description; }
		}
			
		public int Shoot {
			get { 
				
				// The rate is a percentage looked up by the costume's allavo value, and the
				// product is floored; for example, base 33 at rate 95 gives 31.35, returned as 31.
				int value = Mathf.FloorToInt (ShootBase *(_masterCostumeAllavoRate.rate / 100f)); 

				return value;
			}
		}

		public int ShootBase {
			get { return _costume.shoot; }
		}

		public int Dribble {
			get { 
				int value = Mathf.FloorToInt (DribbleBase *(_masterCostumeAllavoRate.rate / 100f));
				return value; 
			}
		}

		public int DribbleBase {
			get { return _costume.dribble; }
		}

		public int Pass { 
			get {
				int value = Mathf.FloorToInt (PassBase * (_masterCostumeAllavoRate.rate / 100f));
				return value; 
			}
		}

		public int PassBase { 
			get { return _costume.pass; }
		}

		public int Defense {
			get { 

				int value = Mathf.FloorToInt (DefenseBase * (_masterCostumeAllavoRate.rate / 100f));
				return value; 
			}
		}

		public int DefenseBase {
			get { return _costume.defense; }
		}
			
		public int DuplicateCount {
			get { return _costume.duplicateCount; }
		}

		public int WazaId {
			get { return _masterCostume.wazaId; }
		}

		public string WazaName {
			get { return _masterWaza.Name; }
		}

		public int WazaPercent {
			get {
				// Adds the costume's own percent to the waza's base rate; for example, 20 + 5 =
				// 25.
				int percent = _masterWaza.Rate + _costume.percent;
				return percent;
			}
		}

		public int BgId {
			get { return _masterCostume.bg; }
		}

		public bool IsCGRarity { 
			get {
				return _masterCostume.IsCGRarity;
			}
		}

		// 重複報酬を獲得できるレアリティならtrue
		public bool IsDuplicateRewardObject {
			get {
				return _masterCostume.duplicateType != 0;
			}
		}

		public int CharaId {
			get { return _masterCostume.charaId; }
		}

		public void Constructor (CostumeResponse costume) {
			_costume = costume;
			_masterCostume = MasterDataManager.Instance.MasterCostume.Find (costume.costumeId);
			_masterWaza = MasterDataManager.Instance.MasterWaza.Find (_masterCostume.wazaId);
			// The rate record is chosen by the allavo value itself, so after that value changes
			// the scaled stats only follow once UpdateResponse runs.
			_masterCostumeAllavoRate = MasterDataManager.Instance.MasterCostumeAllavoRate.Find (costume.allavo);
			Name = _masterCostume.name;
			// Duplicates are shown as a suffix; for example, a count of 3 gives "Name+3".
			if (_costume.duplicateCount > 0) {
				Name = Name + "+" + _costume.duplicateCount.ToString();
			}

		}

		public void UpdateResponse (CostumeResponse response) {
			Constructor (response);
		}

		public bool IsLvMax () {
			return Lv >= LV_MAX;
		}

		public bool IsWazaUse () {
			return Lv >= USE_WAZA_LV;
		}

		public string GetLvText () {
			if (Lv >= LV_MAX) {
				// At max the text is the fixed "Lv.MAX"; below it the text reads like "Lv.1/2".
				return string.Format ("Lv.MAX", LV_MAX);
			} else {
				return string.Format ("Lv.{0}/{1}", Lv, LV_MAX);
			}
		}

		public int GetNextLvExp () {
			if ((Lv) < LV_MAX) {
				// Remaining experience to the next level, taken from the cumulative total; for
				// example, Lv 1 with Exp 30 needs 1 * 90 - 30 = 60. -1 marks max level, and
				// GetNextLvExpText relies on that value.
				int exp = Lv * EXP_MAX - Exp;
				return exp;
			} else {
				return -1;
			}				
		}

		public string GetNextLvExpText (string nextText ,string maxText) {

			int exp = GetNextLvExp ();

			if (exp == -1) {
				return maxText;
			} else {
				return string.Format (nextText , exp);
			}
		}

		public float GetLvExpRate () {

			if ((Lv) < LV_MAX) {
				// Experience gained within the current level; for example, Lv 1 with Exp 45 gives
				// 45 out of 90, which is passed to MathUtility.getRate. Max level reports 1.0.
				int lvRate = Exp - (Lv - 1) * EXP_MAX;
				int expMax = EXP_MAX;
				return MathUtility.getRate (lvRate, expMax);
			}else {
				return 1.0f;
			}
		}
	}
		
	// コスチュームIDを分解しているだけです
	public class CostumeId {

		/// <summary>
		/// Each part has a fixed digit width in the encoded id.
		/// </summary>
		private int _charaId;//3桁
		private int _month = 0;//2桁
		private int _no;//2桁

		public CostumeId (int costumeId) {
			// Splits by place value; for example, 1230405 gives character 123, month 4 and number
			// 5.
			_charaId = costumeId / 10000;
			costumeId -= (_charaId * 10000);
			_month = costumeId / 100;
			costumeId -= (_month * 100);
			_no = costumeId;
		}

		public CostumeId (int charaId ,int month , int no) {
			_charaId = charaId;
			_month = month;
			_no = no;
		}

		public int Id {
			get {
				// Zero-pads each part to its width and parses the result, so (123, 4, 5) becomes
				// "1230405" and then 1230405; leading zeros of the character part disappear in the
				// int.
				string value = string.Format ("{0:D3}{1:D2}{2:D2}",_charaId ,_month , _no);
				return Int32.Parse (value);
			}
		}

		public int CharaId {
			get { return _charaId; }
		}

		public int Month {
			get { return _month; }
		}

		public int No {
			get { return _no; }
		}

		public void ChangeGK() {
			// Only an id whose month and number are both 0 is changed, to number 6.
			if (_month == 0 && _no == 0) {
				_no = 6;
			}
		}
	}
}
