/*
 * Keeps one ItemCharaStatus per character id and merges incoming stats into it. Apply and
 * UpdateCharaStatus look the character up, add a new entry when it is absent or overwrite the four
 * stats when it is present, and then tell the global character list to refresh that character's
 * item status.
 */
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Item;

namespace Allavo.Domain.Item
{
	public class ItemCharaStatusList
	{
		List<ItemCharaStatus> _itemCharaStatuses = new List<ItemCharaStatus>();

		public ItemCharaStatusList(ItemCharaStatusResponse[] responses)
		{
			_itemCharaStatuses = new List<ItemCharaStatus>();
			for(int i =0;i < responses.Length;i++)
			{
				_itemCharaStatuses.Add(new ItemCharaStatus(responses[i]));
			}
		}

		public void Apply(ItemCharaStatusResponse response)
		{
			var itemCharaStatus = GetItemCharaStatus(response.charaId);
			if (itemCharaStatus == null)
			{
				_itemCharaStatuses.Add(new ItemCharaStatus(response));
			}
			else
			{
				itemCharaStatus.UpdateItemCharaStatus(response);
			}
			GlobalData.Instance.CharaList.UpdateItemStatus(response.charaId);
		}
		/// <summary>
		/// ステータスの更新
		/// </summary>
		/// <param name="status">Status.</param>
		public void UpdateCharaStatus(ItemCharaStatus status)
		{
			var itemCharaStatus = GetItemCharaStatus(status.CharaId);
			if (itemCharaStatus == null)
			{
				// The passed instance itself is stored, so later changes made through that
				// reference show up in this list.
				_itemCharaStatuses.Add(status);
			}
			else
			{
				itemCharaStatus.UpdateItemCharaStatus(status);
			}
			GlobalData.Instance.CharaList.UpdateItemStatus(status.CharaId);
		}
	

		public ItemCharaStatus GetItemCharaStatus(int charaId)
		{
			// Returns the first match; null tells Apply and UpdateCharaStatus to add a new entry.
			for (int i = 0; i < _itemCharaStatuses.Count; i++)
			{
				if (_itemCharaStatuses[i].CharaId == charaId)
				{
					return _itemCharaStatuses[i];
				}
			}
			return null;
		}
	}
}
