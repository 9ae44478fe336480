/*
 * Wraps a UserEmblemResponse and exposes its emblem id, alongside the NON_CONFIG_ID constant.
 */
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Data.Master;

namespace Allavo.Domain.Core
{
	public class UserEmblem
	{
		public const int NON_CONFIG_ID = 0;
		
		private UserEmblemResponse _userEmblem;
		
		public UserEmblem(UserEmblemResponse userEmblem){
			_userEmblem = userEmblem;
		}

		public int EmblemId {
			get {
				return _userEmblem.emblemId;
			}
		}
	}
}
