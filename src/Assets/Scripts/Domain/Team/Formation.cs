/*
 * Builds a formation's data from three master tables, all looked up by the same formation id. The
 * constructor goes through the eleven slots in order and records each slot's position type and its
 * field position. Index i in PositionTypeList and FormationPositionList therefore describes the
 * same slot, and Team relies on that to match its eleven member ids to positions. The class also
 * scales master coordinates for team icons and computes the stat bonus a formation adds, as a
 * percentage rounded up.
 */
using System.Collections.Generic;
using Amazing;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Team;
using Allavo.Domain.Chara;
using Allavo.Data.Master;
using UnityEngine;

namespace Allavo.Domain.Team
{
	public class Formation
	{
		#region Member
		private MasterFormationRecord _formation;
		private MasterFormationParamRecord _formationParam;
		private MasterFormationPositionRecord _formationPosition;

		/// <summary>
		/// Scale factors GetTeamIconPosition applies to master coordinates: x by 2, y by 1.5.
		/// </summary>
		private const float _iconPositionWidthRate = 2.0f;
		private const float _iconPositionHeightRate = 1.5f;

		#endregion

		#region Constructor

		public Formation(int formationId)
		{
			MasterFormation masterFormation = MasterDataManager.Instance.MasterFormation;
			_formation = masterFormation.Find(formationId);
			MasterFormationParam masterFormationParam = MasterDataManager.Instance.MasterFormationParam;
			_formationParam = masterFormationParam.Find(formationId);
			MasterFormationPosition masterFormationPosition = MasterDataManager.Instance.MasterFormationPosition;
			_formationPosition = masterFormationPosition.Find (formationId);

			// The lists must exist before the CountPositionType calls below append to them.
			PositionTypeList = new List<int>();
			FormationPositionList = new List<Vector2>();

			// The call order fixes the list index: slot 1 goes to index 0, through slot 11 at
			// index 10.
			CountPositionType(_formation.PositionType1);
			CountPositionType(_formation.PositionType2);
			CountPositionType(_formation.PositionType3);
			CountPositionType(_formation.PositionType4);
			CountPositionType(_formation.PositionType5);
			CountPositionType(_formation.PositionType6);
			CountPositionType(_formation.PositionType7);
			CountPositionType(_formation.PositionType8);
			CountPositionType(_formation.PositionType9);
			CountPositionType(_formation.PositionType10);
			CountPositionType(_formation.PositionType11);

			FormationPositionList.Add (_formationPosition.Type1Position);
			FormationPositionList.Add (_formationPosition.Type2Position);
			FormationPositionList.Add (_formationPosition.Type3Position);
			FormationPositionList.Add (_formationPosition.Type4Position);
			FormationPositionList.Add (_formationPosition.Type5Position);
			FormationPositionList.Add (_formationPosition.Type6Position);
			FormationPositionList.Add (_formationPosition.Type7Position);
			FormationPositionList.Add (_formationPosition.Type8Position);
			FormationPositionList.Add (_formationPosition.Type9Position);
			FormationPositionList.Add (_formationPosition.Type10Position);
			FormationPositionList.Add (_formationPosition.Type11Position);

		}

		#endregion

		#region property

		public int FormationId
		{
			get { return _formation.FormationId; }
		}

		public string FormationName
		{
			get { return _formation.FormationName; }
		}

		public string FormationDescription
		{
			get { return _formation.Description; }
		}

		public MasterFormationRecord MasterRecord
		{
			get { return _formation; }
		}

		public MasterFormationParamRecord MasterParamRecord
		{
			get { return _formationParam; }
		}

		public int GoalKeeperNum { get; private set; }

		public int DefenseNum { get; private set; }

		public int MidFielderNum { get; private set; }

		public int ForwardNum { get; private set; }

		public List<int> PositionTypeList { get; private set; }

		public List<Vector2> FormationPositionList { get; private set; } 

		#endregion

		#region Method

		/// <summary>
		/// z is left as given; for example (10, 20, 5) becomes (20, 30, 5).
		/// </summary>
		public Vector3 GetTeamIconPosition(Vector3 masterPoint)
		{
			masterPoint.x *= _iconPositionWidthRate;
			masterPoint.y *= _iconPositionHeightRate;
			return masterPoint;
		}

		/// <summary>
		/// フォーメーション補正値を算出する
		/// </summary>
		public int GetFormationParamShoot(int status)
		{
			return GetFormationParam(1, status);
		}
		public int GetFormationParamDribble(int status)
		{
			return GetFormationParam(2, status);
		}
		public int GetFormationParamPass(int status)
		{
			return GetFormationParam(3, status);
		}
		public int GetFormationParamDefense(int status)
		{
			return GetFormationParam(4, status);
		}

		/// <summary>
		/// Types 1 to 4 select shoot, dribble, pass or defense; any other type leaves the
		/// percentage at 0, so the bonus is 0.
		/// </summary>
		public int GetFormationParam(int statusType,int status)
		{
			int add = 0;

			switch (statusType)
			{
			case 1:
				add = _formationParam.Shoot;
				break;
			case 2:
				add = _formationParam.Dribble;
				break;
			case 3:
				add = _formationParam.Pass;
				break;
			case 4:
				add = _formationParam.Defense;
				break;
			}

			// The bonus is status times percent/100, rounded up. For example 15 with status 33
			// gives 4.95, which becomes 5, and -10 with status 33 gives -3.3, which becomes -3.
			float value = add / 100f;
			float newStatusTotal = status * value;
			int intStatusTotal = Mathf.CeilToInt(newStatusTotal);
			return intStatusTotal;
		}

		private void CountPositionType(int type)
		{
			// フォーメーションのポジション登場回数
			PositionTypeList.Add(type);
			// Every type is appended to keep slot indexes aligned, but only GK, DF, MF and FW
			// raise a count, so other values are listed without being counted.
			switch ((PositionType)type)
			{
				case PositionType.GK:
					GoalKeeperNum++;
					break;
				case PositionType.DF:
					DefenseNum++;
					break;
				case PositionType.MF:
					MidFielderNum++;
					break;
				case PositionType.FW:
					ForwardNum++;
					break;
				default:
					break;
			}
		}

		#endregion
	}
}
