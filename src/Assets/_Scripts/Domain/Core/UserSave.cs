/*
 * Wraps a UserSaveResponse and exposes its save id. SaveTypeId lists ids 1 to 6, and
 * UpdateResponse swaps in a newer response.
 */
using Allavo.Infrastructure.WebAPI.User;

namespace Allavo.Domain.Core
{
	public class UserSave
	{	
		public enum SaveTypeId:int {
			NAME_CHANGE = 1, //キズナマッププロフィールでの名前変更
			TEAM_EDIT_TIPS = 2, //チーム編集のTIPS
			MAINSTORY_INDUCTION = 3, //メインストーリー誘導
			LOSED_PRACTICE_GUIDE = 4, //敗北時部活ガイド
			STORE_REVIEW = 5, //ストアレビュー
			ROOM_TIPS = 6, //部室TIPS
		};

		/// <summary>
		/// An int alias of LOSED_PRACTICE_GUIDE (4), so callers can compare save ids without
		/// casting the enum.
		/// </summary>
		public const int SOCCER_END_PRACTICE_RECOMENT_SEEN = (int)SaveTypeId.LOSED_PRACTICE_GUIDE;
		
		private UserSaveResponse _response;
		
		public UserSave(UserSaveResponse response){
			_response = response;
		}
		
		public int SaveId {
			get {
				return _response.saveId;
			}
		}
		
		public void UpdateResponse(UserSaveResponse response)
		{
			_response = response;
		}
	}
}
