/*
 * Holds one character's item-granted stats by reading them from a stored response. Both update
 * overloads write the four stat values into that stored response in place and leave its charaId
 * unchanged, so the entry keeps its identity.
 */
using Allavo.Infrastructure.WebAPI.Item;

namespace Allavo.Domain.Item
{
	public class ItemCharaStatus
	{
		ItemCharaStatusResponse _response;

		public ItemCharaStatus(ItemCharaStatusResponse response)
		{
			_response = response;
		}

		public int CharaId { get { return _response.charaId; } }
		public int Shoot { get { return _response.shoot; } }
		public int Dribble { get { return _response.dribble; } }
		public int Pass { get { return _response.pass; } }
		public int Defense { get { return _response.defense; } }

		public void UpdateItemCharaStatus(ItemCharaStatusResponse response)
		{
			_response.shoot = response.shoot;
			_response.dribble = response.dribble;
			_response.pass = response.pass;
			_response.defense = response.defense;
		}

		public void UpdateItemCharaStatus(ItemCharaStatus itemCharaStatus)
		{
			_response.shoot = itemCharaStatus.Shoot;
			_response.dribble = itemCharaStatus.Dribble;
			_response.pass = itemCharaStatus.Pass;
			_response.defense = itemCharaStatus.Defense;
		}
	}
}
