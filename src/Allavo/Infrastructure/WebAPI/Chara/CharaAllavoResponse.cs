/*
 * Holds the bond value between two characters as one JSON object, used in character-add and
 * bond-add replies.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Chara
{
	/// <summary>キャラ同士のキズナのレスポンス (charaId &lt; targetCharaId)</summary>
	[Serializable]
	public class CharaAllavoResponse : JsonModel
	{
		public int charaId;
		public int targetCharaId;
		public int allavo;
	}
}
