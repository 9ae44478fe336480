/*
 * Holds one chara's stat gains from a present, a favorite food flag and an
 * ItemCharaStatusResponse.
 */
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Item;

namespace Allavo.Infrastructure.WebAPI.Practice
{

[System.Serializable]
public class LittlePresentAddStatusResponse : JsonModel
{
	public int   charaId;
	public int   addAllavo;
	public int   addShoot;
	public int   addDribble;
	public int   addPass;
	public int   addDefense;
	public int   isFavoriteFood;
	public ItemCharaStatusResponse itemCharaStatus;
}

}
