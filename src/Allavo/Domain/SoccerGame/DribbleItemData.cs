/*
 * Read-only view over one item that can be picked up during the dribble, exposing its type, id,
 * count and x/y position from the response.
 */
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.SoccerGame;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ドリブル中に拾えるアイテムのデータ.
	/// </summary>
	public class DribbleItemData {
		public DribbleItemData(SoccerGameDribbleItemResponse item) {
			_item = item;
			// Built once from the same type, id and count, so the displayed reward matches the raw
			// values.
			RewardObject = new RewardObject(item.objectType, item.itemId, item.itemNum);
		}

		#region 機能
		public int ObjectType { get { return _item.objectType; } }	// オブジェクトタイプ
		public int ItemId     { get { return _item.itemId; } }		// アイテムID
		public int ItemNum    { get { return _item.itemNum; } }		// 取得数
		public int PositionX  { get { return _item.positionX; } }	// x座標
		public int PositionY  { get { return _item.positionY; } }	// y座標
		public RewardObject RewardObject { get; private set; }		// 表示用の報酬
		#endregion

		private SoccerGameDribbleItemResponse _item;
	}
}
