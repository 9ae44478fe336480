/*
 * Keeps the player's save records built from server responses and answers whether a given save id
 * is recorded.
 */
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.User;

namespace Allavo.Domain.Core
{	
	public class UserSaveList
	{
		private List<UserSave> _userSaves = new List<UserSave>();
		
		public UserSaveList(UserSaveResponse[] responses){
			// A null array leaves the list empty instead of throwing.
			if (responses == null) {
				return;
			}

			foreach (var response in responses) {
				var userSave = new UserSave(response);
				_userSaves.Add(userSave);
			}
		}
		
		public void UpdateUserSave(UserSaveResponse userSaveResponse){
			var userSave = new UserSave(userSaveResponse);
			// A save id already in the list leaves it unchanged, so this method stores each id at
			// most once.
			foreach (var data in _userSaves) {
				if (data.SaveId == userSaveResponse.saveId) {
					return;
				}
			}
			_userSaves.Add(userSave);
		}
		
		public bool isSave(int saveId){
			foreach (var data in _userSaves) {
				if (data.SaveId == saveId) { return true; }
			}
			return false;
		}
	}
}
