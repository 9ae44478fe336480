/*
 * Describes one granted reward as type, id and count. The constants name the objectType values
 * that RewardType and AddPostObjectType reuse.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Core
{
	/// <summary>報酬オブジェクトのレスポンス</summary>
	[Serializable]
	public class RewardObjectResponse : JsonModel
	{
		/// <summary>
		/// Const fields are not serialized by JsonUtility; they only name objectType values.
		/// </summary>
		public const int OBJECT_TYPE_SSTAR = 1;				// スター
		public const int OBJECT_TYPE_CHARA = 2;				// キャラ
		public const int OBJECT_TYPE_COSTUME = 3;			// 衣装
		public const int OBJECT_TYPE_ITEM = 4;				// アイテム
		public const int OBJECT_TYPE_MP = 5;				// MP
		public const int OBJECT_TYPE_EMP = 6;				// EMP
		public const int OBJECT_TYPE_SKILL = 7;				// スキル
		public const int OBJECT_TYPE_ROOM_ITEM = 8;			// ルームアイテム
		public const int OBJECT_TYPE_RECOVERY_ITEM = 9;		// 回復アイテム
		public const int OBJECT_TYPE_KEY_ITEM = 10;			// キーアイテム
		public const int OBJECT_TYPE_EXCHANGE_POINT = 11;	// 交換ポイント

		public int objectType;
		public int objectId;
		/// <summary>
		/// Count of objectId granted, for example 50 when objectType is OBJECT_TYPE_SSTAR.
		/// </summary>
		public int objectNum;
	}
}
