/*
 * One user's record parsed from JSON: ids, name, rank, exp, cp and maxCP, mp, two character ids
 * and two long values.
 */
using Allavo.Domain.Core;
using System;

namespace Allavo.Infrastructure.WebAPI.User
{
		[Serializable]
	public class UserResponse : JsonModel
	{
			/**
			 * User
			 */
			public int userId;
			public int viewId;
			public string name;
			public int rank;
			public int exp;
			public int cp;
			public int maxCP;
			public int mp;

			public int clubroomCharaId;
			public int partnerCharaId;
			//CP回復の復元時間
			public long cpRecoveryTime;
		
			public long createdAt;
	}
}
