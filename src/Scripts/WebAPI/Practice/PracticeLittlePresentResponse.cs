/*
 * Holds one chara's present result: the favorite food flag, gains to shoot, dribble, pass, defense
 * and allavo, and the updated item, item status and costume string.
 */
using System;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Practice
{

[System.Serializable]
public class PracticeLittlePresentResponse : JsonModel
{
	public int   charaId;
	public int   isFavoriteFood;
	public int   addShoot;
	public int   addDribble;
	public int   addPass;
	public int   addDefense;
	public int   addAllavo;
	public ItemResponse              updateItem;
	public ItemCharaStatusResponse   updateItemCharaStatus;
	public string                    updateCostume;
}

}
