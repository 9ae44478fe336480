using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Event
{
	/// <summary>特殊スキルアイテムマスターのレスポンス</summary>
	[Serializable]
	public class MasterSkillSpecialResponse : JsonModel
	{
		/// <summary>イベントID</summary>
		public int eventId;
		
		/// <summary>スキルID</summary>
		public int skillId;

		/// <summary>状態</summary>
		public int status;

		/// <summary>効果値</summary>
		public int value;
		
		/// <summary>最大値</summary>
		public int maxValue;

		/// <summary>最大重複数</summary>
		public long maxDuplicate;
		
		/// <summary>計算型</summary>
		public long calcType;
	}
}
