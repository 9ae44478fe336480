/*
 * Models the player's profile, built from a server UserResponse or from explicit values. Its
 * read-only properties change only through the Set methods. CP is stored as a snapshot plus the
 * time of that snapshot. GetCP derives the current value by adding one point per 300 elapsed
 * seconds, capped at MaxCP, and IsCPFull and GetOneCPRecoveryRemainingSecond build on it. Rank
 * progress comes from the master user-rank table, where the record for the next rank gives the exp
 * threshold.
 */
using UnityEngine;
using Amazing;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Data.Master;

namespace Allavo.Domain.Core
{
	public class User
	{
		public static int MP_MIN = 0;
		public static int MP_MAX = 999999999;
		
		public int UserId { get; private set; }
		public int ViewId { get; private set; }
		public string Name { get; private set; }
		public int CP { get; private set; }
		public int MaxCP { get; private set; }
		public int Rank { get; private set; }
		public int Exp { get; private set; }
		public int MP { get; private set; }
		public int ClubroomCharaId { get; private set; }
		public int PartnerCharaId { get; private set; }
		public long CPRecoveryTime { get; private set; }
		public long CreatedAt { get; private set; }
		
		public User(int userId, string name, int cp, int maxCP, int rank, int exp, int clubroomCharaId, int partnerCharaId){
			UserId = userId;
			Name = name;
			CP = cp;
			MaxCP = maxCP;
			Rank = rank;
			Exp = exp;
			ClubroomCharaId = clubroomCharaId;
			PartnerCharaId = partnerCharaId;
			// This constructor leaves ViewId, MP and CreatedAt at 0 and starts the CP recovery
			// clock at the current time.
			CPRecoveryTime = Amazing.TimeUtil.GetNowUnixTime ();
		}
		
		public User(UserResponse user){
			UserId = user.userId;
			ViewId = user.viewId;
			Name = user.name;
			CP = user.cp;
			MaxCP = user.maxCP;
			Rank = user.rank;
			Exp = user.exp;
			MP = user.mp;
			ClubroomCharaId = user.clubroomCharaId;
			PartnerCharaId = user.partnerCharaId;
			CPRecoveryTime = user.cpRecoveryTime;
			CreatedAt = user.createdAt;
		}
		
		public void SetCP(int cp, long cpRecoveryTime){
			CP = cp;
			CPRecoveryTime = cpRecoveryTime;
		}

		public void SetMP(int mp){
			this.MP = mp;
		}
		
		//CP回復
		public int GetCP(){
			int recoveryCP = CP;
			if (recoveryCP < MaxCP) {
				long nowTime = Amazing.TimeUtil.GetNowUnixTime ();
				// For example, CP 10, MaxCP 20 and a snapshot taken 1000 seconds ago give 1000 /
				// 300 = 3 by integer division, so GetCP returns 13. A snapshot time in the future
				// gives a negative count, which is clamped to 0.
				int recoveryCount = (int)((nowTime - CPRecoveryTime) / 300);
				if (recoveryCount < 0) {
					recoveryCount = 0;
				}
				recoveryCP += recoveryCount;
				if (recoveryCP > MaxCP) {
					recoveryCP = MaxCP;
				}
			}
			
			return recoveryCP;
		}

		public long GetOneCPRecoveryRemainingSecond(){
			if (GetCP () >= MaxCP) {
				return 0;
			}
			
			var nowTime = Amazing.TimeUtil.GetNowUnixTime ();
			var difSecond = nowTime - CPRecoveryTime;
			// For example, 700 elapsed seconds give 700 % 300 = 100, so 200 seconds remain. At an
			// exact multiple of 300 the result is the full 300.
			var remainingSecond = 300 - (difSecond % 300);
			return remainingSecond;
		}
		
		public void SetClubroomCharaId(int charaId){
			ClubroomCharaId = charaId;
		}
		
		public void SetPartnerCharaId(int charaId){
			PartnerCharaId = charaId;
		}
		
		public void SetUserName(string name){
			Name = name;
		}
		
		public bool IsCPFull(){
			int cp = GetCP ();
			
			if (cp >= MaxCP) {
				return true;
			}
			return false;
		}

		public int GetNextRankExp(){
			var nextMasterUserRank = Singleton<MasterDataManager>.Instance.MasterUserRank.Find(Rank + 1);
			if (nextMasterUserRank != null) {
				// Exp still needed to reach the next rank. When no record exists for Rank + 1, the
				// method returns -1, and GetNextRankExpText shows maxText for it.
				var nextRankExp = nextMasterUserRank.exp - Exp;
				return nextRankExp;
			}
			return -1;
		}
		
		public string GetNextRankExpText(string nextText, string maxText){
			var nextRankExp = GetNextRankExp();
			if (nextRankExp == -1) {
				return maxText;
			}
			// nextText must be a format string whose {0} receives the remaining exp.
			return string.Format(nextText, nextRankExp);
		}

		public float GetRankExpRate(){
			var nextMasterUserRank = Singleton<MasterDataManager>.Instance.MasterUserRank.Find(Rank + 1);
			if (nextMasterUserRank != null) {
				var nowMasterUserRank = Singleton<MasterDataManager>.Instance.MasterUserRank.Find(Rank);
				// Progress is measured inside the current rank band, from this rank's threshold to
				// the next one. At the top rank the method returns 1.
				var nowRankExp = Exp - nowMasterUserRank.exp;
				var nextRankExp = nextMasterUserRank.exp - nowMasterUserRank.exp;
				return Amazing.MathUtility.getRate(nowRankExp, nextRankExp);
			}
			return 1;
		}

		public bool HasMP(int mp){
			// Having exactly mp points counts as enough.
			if (MP < mp) {
				return false;
			}
			return true;
		}
	}
}
