/*
 * Holds one room item's id and owned count by keeping a response object. Both constructors and
 * UpdateResponse only store a response. The copy constructor builds a fresh response carrying the
 * source's id and count, so the copy does not share the source's response object.
 */
using Allavo.Infrastructure.WebAPI.Room;



namespace Allavo.Domain.Room
{
    /// <summary>
    /// ルームアイテムドメインモデル
    /// </summary>
    public class RoomItem
    {
        /// <summary>
        /// Public static rather than const, so these can be reassigned; no member of this class
        /// applies them to RoomItemNum.
        /// </summary>
        public static int MIN_NUM = 0;	// 所持最低数
        public static int MAX_NUM = 999;	// 所持上限

        private RoomItemResponse _response;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RoomItem(RoomItemResponse response)
        {
            this.Constracter(response);
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        public RoomItem(RoomItem roomItem)
        {
            RoomItemResponse response = new RoomItemResponse();
            response.roomItemId = roomItem._response.roomItemId;
            response.roomItemNum = roomItem._response.roomItemNum;
            this.Constracter(response);
        }

        /// <summary>
        /// ルームアイテムID
        /// </summary>
        public int RoomItemId
        {
            get { return _response.roomItemId; }
        }

        /// <summary>
        /// 所持数
        /// </summary>
        public int RoomItemNum
        {
            get { return _response.roomItemNum; }
        }

        /// <summary>
        /// 上書き
        /// </summary>
        public void UpdateResponse(RoomItemResponse response)
        {
            // Replaces the stored response object itself, so a copy made earlier keeps its own
            // values.
            _response = response;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public void Constracter(RoomItemResponse response)
        {
            _response = response;
        }
    }
}
